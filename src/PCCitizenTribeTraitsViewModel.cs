/*
 * Exposes a tribe's active traits to bindings, grouped by functional type. Set stores the tribe in
 * a serialized field as well as passing it to the base view model. Every per-type property filters
 * the dictionary returned by the tribe's AffectedByTraits through one helper, which asks the tribe
 * again on each read.
 */
using PC.Citizens;
using PC.Traits;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC
{
    [MVVMBiding]
    public class PCCitizenTribeTraitsViewModel : MVVMGenericDefaultViewModel<PCCitizenTribe>
    {
        /// <summary>
        /// Fixed localized text, independent of the bound tribe.
        /// </summary>
        [MVVMBiding] public string TooltipAdditionalInfo => PC.Extensions.LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.CITIZEN_Tribe_GeneralInfo);

        [SerializeField] PCCitizenTribe CitizenTribe;

        public override void Set(PCCitizenTribe citizenTribe)
        {
            CitizenTribe = citizenTribe;
            base.Set(citizenTribe);
        }

        [MVVMBiding] public PCCitizenTribe Tribe => CitizenTribe;

        /// <summary>
        /// Calls the tribe on every access; nothing is cached between bindings.
        /// </summary>
        [MVVMBiding] public Dictionary<PCDataTraitsTuple.EFunctionalType, List<PCTraitInstance>> AffectedByTraits => Tribe.AffectedByTraits();

        /// <summary>
        /// Each property below differs only in the functional type it asks for; a type with no
        /// entry yields an empty list.
        /// </summary>
        [MVVMBiding] public List<PCTraitInstance> ModifySkillValueActiveTraits => GetAffectingTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifySkillValue);
        [MVVMBiding] public List<PCTraitInstance> ModifyConstructionCostActiveTraits => GetAffectingTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyConstructionCost);
        [MVVMBiding] public List<PCTraitInstance> ModifyDeconstructionCostActiveTraits => GetAffectingTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyDeconstructionCost);
        [MVVMBiding] public List<PCTraitInstance> UnlockContentActiveTraits => GetAffectingTraitsByType(PCDataTraitsTuple.EFunctionalType.UnlockContent);
        [MVVMBiding] public List<PCTraitInstance> ModifyBuildingProductionTimeActiveTraits => GetAffectingTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyBuildingProductionTime);
        [MVVMBiding] public List<PCTraitInstance> GenerateResourceActiveTraits => GetAffectingTraitsByType(PCDataTraitsTuple.EFunctionalType.GenerateResource);
        [MVVMBiding] public List<PCTraitInstance> ModifyRelationChangeSpeedActiveTraits => GetAffectingTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyRelationChangeSpeed);
        [MVVMBiding] public List<PCTraitInstance> ModifyCarryingCapacityActiveTraits => GetAffectingTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyCarryingCapacity);
        [MVVMBiding] public List<PCTraitInstance> ModifyBuildingServiceCapacityActiveTraits => GetAffectingTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyBuildingServiceCapacity);
        [MVVMBiding] public List<PCTraitInstance> ModifyScavengeSpeedActiveTraits => GetAffectingTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyScavengeSpeed);

        List<PCTraitInstance> GetAffectingTraitsByType(PCDataTraitsTuple.EFunctionalType type)
        {
            // A missing key gives a fresh empty list rather than null, so bindings can iterate
            // without checks; AffectedByTraits is evaluated once here and again for the lookup.
            if (!AffectedByTraits.ContainsKey(type))
                return new List<PCTraitInstance>();

            // Select then ToList copies the entries into a new list, so callers can change it
            // without touching the tribe's dictionary.
            return AffectedByTraits[type].Select(t => t).ToList();
        }
    }
}
