/*
 * Presents a shelter's citizen holder: its capacity, the accommodated and relocating citizens, a
 * padded slot list, and the activated capacity-modifying traits for the shelter's building. Set
 * stores the model and creates the trait selection pipeline once, with its building-id filter, and
 * the traits property needs that pipeline. The traits manager comes from Zenject injection.
 * Refresh is public and only raises the view-changed event.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Traits;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCShelterViewModel : MVVMGenericDefaultViewModel<PCBuildingFunctionModuleCitizensHolder>
    {
        [Inject]
        private PCTraitsManager TraitsManager;

        private TraitInstanceSelectionPipeline TraitsSelector;

        public override void Set(PCBuildingFunctionModuleCitizensHolder model)
        {
            base.Set(model);

            // The pipeline is created once, with its building filter registered once, and reused
            // across every later Set call.
            if (TraitsSelector == null)
            {
                TraitsSelector = new TraitInstanceSelectionPipeline();
                TraitsSelector.Register(new TraitAffectingBuildingWithIDFilter());
            }
        }

        public void Refresh()
        {
            InvokeEventModelViewChanged();
        }


        #region Binded Properties

        [MVVMBiding]
        public int TotalSlots
        {
            get
            {
                return Model.TotalSlots;
            }
        }

        [MVVMBiding]
        public List<PCCitizen> AccomodatedCitizens
        {
            get
            {
                // When Model tests false, the list properties return null and the count strings
                // return an empty string.
                if (!Model)
                {
                    return null;
                }

                return Model.AccommodatedCitizens;
            }
        }

        [MVVMBiding]
        public List<PCCitizen> DuringRelocationCitizens
        {
            get
            {
                if (!Model)
                {
                    return null;
                }

                return Model.CitizensDuringRelocation;
            }
        }

        [MVVMBiding]
        public string ResidentsString
        {
            get
            {
                if (!Model)
                {
                    return "";
                }

                return $"{AccomodatedCitizens.Count}";
            }
        }

        [MVVMBiding]
        public string TotalSlotsString
        {
            get
            {
                if (!Model)
                {
                    return "";
                }

                return $"/{Model.TotalSlots}";
            }
        }

        [MVVMBiding]
        public List<PCCitizen> Slots
        {
            get
            {
                if (AccomodatedCitizens == null)
                {
                    return new List<PCCitizen>();
                }

                // Accommodated citizens come first, then relocating ones, then null entries until
                // TotalSlots is reached. For example, 3 accommodated, 1 relocating and 6 slots
                // give 4 citizens and 2 nulls. No padding is added once the citizens already reach
                // TotalSlots.
                var slotRepresentations = new List<PCCitizen>();

                slotRepresentations.AddRange(AccomodatedCitizens);
                slotRepresentations.AddRange(DuringRelocationCitizens);

                while (slotRepresentations.Count < TotalSlots)
                {
                    slotRepresentations.Add(null);
                }

                return slotRepresentations;
            }
        }

        [MVVMBiding]
        public List<PCTraitInstance> ActiveModifyBuildingFunctionCapacityTraits
        {
            get
            {
                // TraitsSelector stays null until the first Set, so this returns null before then,
                // just as it does when there is no model or root function.
                if (Model && Model.RootFunction && TraitsSelector != null)
                {
                    // The building's id is passed to the pipeline along with the activated traits
                    // of that functional type. The result is copied into a new list, or is null if
                    // Process returns null.
                    var processed = TraitsSelector.Process(TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyBuildingFunctionCapacity, true), 
                        Model.RootFunction.BuildingInstance.Building.GetId());

                    return processed?.ToList();
                }

                return null;
            }
        }

        #endregion
    }
}
