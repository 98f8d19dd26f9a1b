/*
 * Presents one trait instance for UI bindings: icon, color, localized name and description, the
 * localized source of the trait, and a dimmed color when it is not activated. Name and source
 * texts are translated through GetTranslationFromId on each read. Two inspector-linked view models
 * add context. The tribe summary tells whether this trait is the last in its list, and the tribe
 * relations details supply the relation used to show how much a relation-changing trait shifts it.
 */
using PC.Citizens;
using PC.ViewModels;
using UnityEngine;
using VM.MVVM;
using Zenject;
using static PC.Extensions.LocalizationExtensionMethods;

namespace PC
{
    [MVVMBiding]
    public class PCTraitViewModel : MVVMGenericDefaultViewModel<PC.Traits.PCTraitInstance>
    {
        [Inject]
        PCDefaults Defaults;
        [SerializeField]
        PCTribeSummaryViewModel TribeSummaryViewModel;
        [SerializeField]
        PCTribeRelationsDetailsViewModel TribeRelationsViewModel;

        [MVVMBiding]
        public PC.Traits.PCTraitInstance GetTrait => Model;

        [MVVMBiding]
        public Sprite TraitIcon => Model?.Icon;

        [MVVMBiding]
        public Color TraitColor => (Model != null) ? Model.Color : Color.white;

        /// <summary>
        /// Leader traits get the translated leader source appended in brackets; with no model
        /// IsLeaderTrait is false and the name interpolates to an empty string.
        /// </summary>
        [MVVMBiding]
        public string TraitName
        {
            get
            {
                if (IsLeaderTrait)
                {
                    return $"{Model?.NameKey.GetTranslationFromId()} ({LocalizationStaticKeys.TRAITSNAMES_TraitSource_Leader.GetTranslationFromId()})";
                }
                return $"{Model?.NameKey.GetTranslationFromId()}";
            }
        }

        [MVVMBiding]
        public string TraitNameNoOwner => Model?.NameKey.GetTranslationFromId();

        [MVVMBiding]
        public string TraitDesription => Model?.LocalizedMechDesc;

        private string LocalizedOwner
        {
            get
            {
                // Returns an empty string when there is no model or the owner type is none of the
                // six listed cases.
                if (Model)
                    switch (Model.Owner)
                    {
                        case PC.Traits.ETraitActivatorType.BUILDING:
                            return LocalizationStaticKeys.TRAITSNAMES_TraitSource_Law.GetTranslationFromId();
                        case PC.Traits.ETraitActivatorType.LEADER:
                            return LocalizationStaticKeys.TRAITSNAMES_TraitSource_Leader.GetTranslationFromId();
                        case PC.Traits.ETraitActivatorType.STATUS:
                            return LocalizationStaticKeys.TRAITSNAMES_TraitSource_Status.GetTranslationFromId();
                        case PC.Traits.ETraitActivatorType.CLAN:
                            return LocalizationStaticKeys.TRAITSNAMES_TraitSource_Clan.GetTranslationFromId();
                        case PC.Traits.ETraitActivatorType.PLACEABLE:
                            return LocalizationStaticKeys.TRAITSNAMES_TraitSource_BuildingMode.GetTranslationFromId();
                        case PC.Traits.ETraitActivatorType.TECH:
                            return LocalizationStaticKeys.TRAITSNAMES_TraitSource_TechTree.GetTranslationFromId();
                    }
                return "";
            }
        }

        [MVVMBiding]
        public string TraitOwner => LocalizedOwner;

        [MVVMBiding]
        public bool IsLeaderTrait => (Model?.Owner == PC.Traits.ETraitActivatorType.LEADER);

        /// <summary>
        /// Activated traits are opaque white; the rest use white at half alpha.
        /// </summary>
        [MVVMBiding]
        public Color ActivationColor => Model.IsActivated ? Color.white : new Color(1f, 1f, 1f, 0.5f);

        /// <summary>
        /// True unless the trait sits at the last index. A trait missing from the list gives
        /// IndexOf -1, which still yields true except when the list is empty, where Count - 1 is
        /// also -1.
        /// </summary>
        [MVVMBiding]
        public bool IsNotLastTrait => TribeSummaryViewModel.TribeAndLaderTraits.IndexOf(Model) == TribeSummaryViewModel.TribeAndLaderTraits.Count - 1 ? false : true;

        /// <summary>
        /// Wraps TraitName in rich-text style and link tags so the name acts as a tooltip link.
        /// </summary>
        [MVVMBiding]
        public string LinkedTraitName => "<style=\"Link\"><link=\"NewWorldAutocracyTooltip\">" + TraitName + "</style></link>";

        [MVVMBiding]
        public string TraitRelationChangeInfluence
        {
            get
            {
                // Shows nothing without a relations view model or without its model.
                if (!TribeRelationsViewModel)
                    return "";
                if (TribeRelationsViewModel.ProvideModel == null)
                    return "";
                PCCitizenTribeRelation relation = TribeRelationsViewModel.RelationModel;
                float value = 0;
                // Ideology-change traits show their first integer value as is, without the tribe
                // multiplier; traits that are none of the three relation kinds show nothing.
                if (Model is PC.Traits.PCTraitInstanceModifyRelationIdeologyChange someTrait)
                    value = someTrait.IntValues[0];
                else if (!(Model is PC.Traits.PCTraitInstanceModifyRelationChange || Model is PC.Traits.PCTraitInstanceModifyRelationsChangeByBrackets))
                    return "";
                else
                {
                    // The two remaining relation kinds are read as tribe-feature traits to reach
                    // their affected tribes, scale and float values.
                    PC.Traits.PCTraitInstanceModifyTribeFeature trait = Model as PC.Traits.PCTraitInstanceModifyTribeFeature;
                    float multiplier = 0;
                    // The multiplier counts how many of the relation's two tribes the trait
                    // affects (0, 1 or 2) and is halved at biome scale; both tribes at biome scale
                    // gives 1, a single tribe at biome scale gives 0.5.
                    if (trait.AffectedTribes.Contains(relation.Tribe1))
                        multiplier++;
                    if (trait.AffectedTribes.Contains(relation.Tribe2))
                        multiplier++;
                    if (trait.TraitScale == PCDataTraitsTuple.EScale.BIOME)
                        multiplier *= 0.5f;


                    // Percentage traits are scaled from the relation's last change, bracket traits
                    // from its current value, each through Defaults with the trait's float values.
                    if (Model is PC.Traits.PCTraitInstanceModifyRelationChange)
                        value = Defaults.GetRelationChangeTraitModifier(TribeRelationsViewModel.RelationModel.GetLastChange(), PC.Traits.ECitizenTribeModifiers.RELATIONS_CHANGE_PERCENTAGE, trait.FloatValues);
                    else
                        value = Defaults.GetRelationChangeTraitModifier(TribeRelationsViewModel.RelationModel.GetValue(), PC.Traits.ECitizenTribeModifiers.RELATION_CHANGE_BY_BRACKETS, trait.FloatValues);

                    value *= multiplier;
                }

                // Prefixes a relations sprite and adds a plus sign for zero or positive values;
                // negatives carry their own minus, so 3 prints as +3 and -2.5 as -2.5.
                return $"<size=\"30%\"><sprite name=\"IconRelations\"></size>" + ((value >= 0) ? "+" : "") + value;
            }
        }
    }
}
