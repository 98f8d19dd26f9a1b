/*
 * Exposes a derelict structure's discovered people and stored resources to bound UI elements. Most
 * bindings start from ResourcesAndCitizensInDerelict, the model's resource deposit collection.
 * From it they derive the tribe and its citizen count, any tribeless human resource, and a plain
 * resource dictionary. Whether the first derelict module was approached decides if a tribe's count
 * and emblem are revealed. Every getter recomputes from the current model on each read, so nothing
 * is cached between bindings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PC.Citizens;
using PC.Extensions;
using PC.GameEvents;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using VM.MVVM;
using Zenject;
using Object = UnityEngine.Object;


#nullable enable
namespace PC.ViewModels
{
    public class PCDerelictNewCitizensViewModel : MVVMGenericDefaultViewModel<PCStructureInstance>
    {
        [Inject]
        private PCCitizenManager CitizenManager = null!;
        /// <summary>
        /// Reads the count half of HumanResourcesInDerelict, which stays zero until the first
        /// derelict module has been approached.
        /// </summary>
        private int TribeCitizenCountInDerelict => HumanResourcesInDerelict.Value;
        [Inject]
        private PCGameEventsManager GameEventsManager = null!;
        /// <summary>
        /// Optional lazy injections: ResourceManager is resolved only when a deposit is searched
        /// for human resources, and GridController only when ShowOnMap runs.
        /// </summary>
        [InjectOptional]
        private LazyInject<PCResourceManager> ResourceManager = null!;
        [InjectOptional]
        private LazyInject<PC.TerrainGrid.PCTerrainGridController> GridController = null!;
        /// <summary>
        /// Fallback emblem that TribeInDerelictIcon returns when neither a revealed tribe emblem
        /// nor the single-active-tribe case applies.
        /// </summary>
        [SerializeField]
        public Sprite? EmblemNoClan;

        public PC.Buildings.PCBuildingDerelictModulesController? ModulesController =>
            Model.BuildingInstance.DerelictModulesController;

        [MVVMBiding]
        public bool ShowTribeCitizenCountInDerelict => TribeCitizenCountInDerelict > 0;

        /// <summary>
        /// Follows model, then resource deposit instance, then its collection, returning null at
        /// whichever link is missing, so callers test the result before reading it.
        /// </summary>
        private PCResourceSet? ResourcesAndCitizensInDerelict
        {
            get
            {
                if (Model)
                {
                    var model = Model;
                    if (model == null)
                    {
                        return null;
                    }

                    var resourceDepositInstance = model.GetResourceDepositInstance();
                    if (resourceDepositInstance == null)
                    {
                        return null;
                    }

                    return resourceDepositInstance.ResourceDepositsCollection;
                }

                return null;
            }
        }

        /// <summary>
        /// Asks the grid controller to focus on the model structure with the focus sound enabled.
        /// </summary>
        public void ShowOnMap()
        {
            GridController.Value.RequestFocusOnStructureInstance(Model, false,focusAfterDirtyGridUpdate: false, playFocusSound:true);
        }

        public bool IsModelSet => IsModelNotNull();

        /// <summary>
        /// Pairs the tribe found among the deposit's resources with its amount, or returns a null
        /// tribe and zero when there is no deposit or no tribe.
        /// </summary>
        private KeyValuePair<PCCitizenTribe?, int> HumanResourcesInDerelict
        {
            get
            {
                var resAndCitInDerelict = ResourcesAndCitizensInDerelict;
                PCCitizenTribe? tribe = null;
                if (resAndCitInDerelict)
                {
                    // The lambda writes tribe through its out parameter on every entry it tests,
                    // and FirstOrDefault stops at the first match, so tribe ends up holding what
                    // the last tested entry produced.
                    var res = resAndCitInDerelict.ValueByResource.FirstOrDefault(res => ResourceManager.Value.IsHumanResource(res.Key, out tribe));
                    if (tribe)
                    {
                        // Example: a deposit holding 5 of a tribe's human resource yields (tribe,
                        // 5) once the first module was approached, but (tribe, 0) before that,
                        // which hides the count.
                        if (Model.BuildingInstance.DerelictModulesController.DerelictModules.FirstOrDefault().WasApproached)
                        {
                            return new KeyValuePair<PCCitizenTribe?, int>(tribe, res.Value);
                        }
                        
                        return new KeyValuePair<PCCitizenTribe?, int>(tribe,0);
                    }
                }
                return new KeyValuePair<PCCitizenTribe?, int>(null, 0);
            }
        }
        
        /// <summary>
        /// Finds the first deposit entry whose resource is a human type, or returns a null key with
        /// zero when there is no deposit.
        /// </summary>
        private KeyValuePair<PCResource?, int> PeopleWithNoTribeInDerelictKv
        {
            get
            {
                var resAndCitInDerelict = ResourcesAndCitizensInDerelict;
                if (resAndCitInDerelict)
                {
                    return resAndCitInDerelict.ValueByResource.FirstOrDefault(res => res.Key.IsHumanTypeResource());
                }

                return new KeyValuePair<PCResource?, int>(null, 0);
            }
        }
        
        
        
        public PCCitizenTribe? TribeInDerelict
        {
            get
            {
                return HumanResourcesInDerelict.Key;
            }
        }
        private PCResource? PeopleWithNoTribeInDerelict
        {
            get
            {
                return PeopleWithNoTribeInDerelictKv.Key;
            }
        }

        [MVVMBiding]
        public bool DerelictContainsTribe
        {
            get
            {
                if (!Model || Model.BuildingInstance == null || Model.BuildingInstance.DerelictModulesController == null)
                {
                    return false;
                }

                var module = Model.BuildingInstance.DerelictModulesController.DerelictModules.FirstOrDefault();
                // A first module that still has citizens to found and was not yet approached
                // counts as holding people, even before any human resource appears in the deposit.
                bool hasUnapprovedModule = module && module.DataInstance.CitizensToFound != 0 && !module.WasApproached;
                return Model && (TribeInDerelict || PeopleWithNoTribeInDerelict || hasUnapprovedModule);
            }
        }
        [MVVMBiding]
        public bool ShowNewTribeLabel
        {
            get
            {
                // The label shows when the module controller reports that people will be found, or
                // when the derelict's tribe is not among the active tribes and the first module is
                // still unapproached.
                bool peopleWillBeFound = Model.BuildingInstance.DerelictModulesController.PeopleWillBeFound();
                bool? foundPeopleAreUnlockedButUnapproved = TribeInDerelict && !CitizenManager.GetActiveTribes().Contains(TribeInDerelict) &&
                                                            !Model.BuildingInstance.DerelictModulesController
                                                                .DerelictModules.FirstOrDefault().WasApproached;
                return peopleWillBeFound || foundPeopleAreUnlockedButUnapproved.Value;
            }
        }


        [MVVMBiding]
        public string DerelictName
        {
            get
            {
                if (!Model)
                {
                    return "";
                }
                return Model.GetName();
            }
        }
        
        [MVVMBiding]
        public string TribeInDerelictName
        {
            get
            {
                // Without a tribe, the generic people description text stands in for a name.
                if (!TribeInDerelict)
                {
                    return LocalizationStaticKeys.EVENTWINDOWVIEW_EventPeopleDesctriptionBase.GetTranslationFromId();
                }

                return TribeInDerelict!.GetName();
            }
        }

        [MVVMBiding]
        public string TribeInDerelictNameKey
        {
            get
            {
                if (!TribeInDerelict)
                {
                    // Without a tribe this returns the raw localization key, not a translation,
                    // unlike TribeInDerelictName.
                    return LocalizationStaticKeys.BUILDINGPANEL_Derelict_NewTribeDiscovered;
                }
                return TribeInDerelict!.GetNameKey();
            }
        }
        
        [MVVMBiding]
        public Sprite? TribeInDerelictIcon
        {
            get
            {
                // The order of checks sets priority: a tribe whose first module was approached
                // shows its own emblem.
                if (TribeInDerelict && Model.BuildingInstance.DerelictModulesController.DerelictModules.FirstOrDefault().WasApproached)
                {
                    return TribeInDerelict!.EmblemIcon;
                }
                
                
                // Next, if the event with this ID exists and exactly one tribe is active, that
                // tribe's emblem is shown; otherwise EmblemNoClan is returned.
                if (GameEventsManager.GetState().GetEventByID("MainStory_NewMenFound1_H0") && CitizenManager.GetState().GetActiveTribes().Count == 1)
                {
                    return CitizenManager.GetState().GetActiveTribes().FirstOrDefault()?.EmblemIcon;
                }

                return EmblemNoClan;
            }
        }

        [MVVMBiding]
        public string PeopleFoundDescription
        {
            get
            {
                // With a tribe, the text is the base sentence, a space, the clan sentence with
                // ClanName filled from TribeInDerelictName, a space, then the resources sentence.
                // Without a tribe, the clan sentence and its space are skipped.
                StringBuilder peopleFoundDescription = new StringBuilder();
                peopleFoundDescription.Append(LocalizationStaticKeys.EVENTWINDOWVIEW_EventPeopleDesctriptionBase
                    .GetTranslationFromId());
                peopleFoundDescription.Append(" ");

                if (TribeInDerelict)
                {
                    var tags = new Dictionary<string, string>
                    {
                        {"ClanName", TribeInDerelictName}
                    };
                
                    peopleFoundDescription.Append(LocalizationStaticKeys.EVENTWINDOWVIEW_EventPeopleDesctriptionClan
                        .GetTranslationFromId(tags));
                    peopleFoundDescription.Append(" ");
                }
            
                peopleFoundDescription.Append(LocalizationStaticKeys.EVENTWINDOWVIEW_EventPeopleDesctriptionResources.GetTranslationFromId());

                return peopleFoundDescription.ToString();
            }
        }

        /// <summary>
        /// Uses Unity's object-to-bool conversion, so this is true whenever TribeInDerelictIcon
        /// returns a sprite, including an assigned EmblemNoClan.
        /// </summary>
        [MVVMBiding]
        public bool ShowTribeInDerelictIcon => TribeInDerelictIcon;

        [MVVMBiding]
        public string TribeCitizenCountInDerelictString => TribeCitizenCountInDerelict.ToString();

        /// <summary>
        /// True while any module of the provided building is being scavenged; it also switches
        /// ResourcesHeaderLabel to the in-progress text.
        /// </summary>
        [MVVMBiding]
        public bool IsDuringScavenging =>
            Model != null && Model.ProvideBuildingInstance &&
            Model.ProvideBuildingInstance.DerelictModulesController.IsAnyModuleDuringScavenging();

        [MVVMBiding]
        public string ResourcesHeaderLabel =>
            IsDuringScavenging
                ? LocalizationStaticKeys.BUILDINGPANEL_Derelict_ScavengingInProgress.GetTranslationFromId()
                : LocalizationStaticKeys.BUILDINGPANEL_Building_Resources_Header.GetTranslationFromId();

        /// <summary>
        /// False both when there is no deposit, which gives null, and when the deposit is empty.
        /// </summary>
        [MVVMBiding]
        public bool AnyResourcesInDerelict => ValueByResourceInDerelict?.Any() ?? false;

        
        /// <summary>
        /// Copies the deposit's value data into a new dictionary on every read, so changes made to
        /// the returned dictionary do not reach the deposit.
        /// </summary>
        [MVVMBiding]
        public Dictionary<PCResource, int>? ValueByResourceInDerelict
        {
            get
            {
                var resAndCitInDerelict = ResourcesAndCitizensInDerelict;
                if (resAndCitInDerelict)
                {
                    return resAndCitInDerelict.GetValueByResourceData()
                        .ToDictionary(x=>x.Key, y=>y.Value);
                }

                return null;
            }
        }
    }
}
