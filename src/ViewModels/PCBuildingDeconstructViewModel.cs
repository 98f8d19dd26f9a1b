/*
 * Backs a deconstruction panel for whichever building or road an IStructureDetailsProvider
 * supplies. Set first rebinds the model through TryBindToStructureDetailsProvider, which finds the
 * closest deconstruction request receiver and subscribes to its workforce so that any workforce
 * change raises a view-changed event. Every bound property is recomputed on each read from the
 * current model. They consult the building's derelict modules, storage range and workforce, and
 * the resource, tech tree, skill and content lock managers. UnbindFromStructureDetailsProvider,
 * also reached from OnDisable, removes that subscription before clearing the model.
 */
using PC.Buildings;
using PC.Citizens;
using PC.Conditions;
using PC.ContentLock;
using PC.Extensions;
using PC.Logistics;
using PC.TechTree;
using PC.Traits;
using System.Collections.Generic;
using System.Linq;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCBuildingDeconstructViewModel : MVVMGenericDefaultViewModel<IStructureDetailsProvider>
    {
        /// <summary>
        /// Injected dependencies, read only inside the bound getters; none of them is checked for
        /// null before use.
        /// </summary>
        [Inject] private PCDefaults Defaults;
        [Inject] private PCTraitsManager TraitsManager;
        [Inject] private PCCitizenManager CitizenManager;
        [Inject] private PCContentLockManager ContentLockManager;
        [Inject] private PCResourceManager ResourceManager;
        [Inject] private PCTechTreeManager TechTreeManager;

        /// <summary>
        /// TryBindToStructureDetailsProvider assigns Model and wires the workforce event before
        /// base.Set runs, so the model and subscription are in place by the time the base handles
        /// the new model.
        /// </summary>
        public override void Set(IStructureDetailsProvider model)
        {
            TryBindToStructureDetailsProvider(model);

            base.Set(model);
        }

        /// <summary>
        /// Raised by the receiver's workforce; it forwards every change as a view-changed event so
        /// the bound workforce text and color are read again.
        /// </summary>
        private void OnWorkforceValueChanged(PCCitizenWorkforce workforce)
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Hides a base member of the same name; null when there is no model, and otherwise
        /// whatever building the provider reports.
        /// </summary>
        [MVVMBiding]
        public new PCBuildingInstance BuildingInstance => Model?.ProvideBuildingInstance;

        /// <summary>
        /// Also hides a base member; a provider may supply a road instead of a building, and the
        /// getters below branch on which one is present.
        /// </summary>
        [MVVMBiding] 
        public new PCLogisticRoadInstance RoadInstance => Model?.ProvideRoadInstance;

        [MVVMBiding]
        public PCLogisticRequestReceiver Receiver
        {
            // Looked up again on every read, so Workforce, Color and TooltipText each repeat the
            // search. Returns null for roads and when there is no building.
            get
            {
                if (!BuildingInstance)
                {
                    return null;
                }

                // Asks the structure's state manager for the receiver nearest the structure's own
                // logistic point that handles the DeconstructBuilding constraint.
                return BuildingInstance.GetStructureInstance().StatesManager.GetClosestLogisticRequestReceiver(ERequestConstrain.DeconstructBuilding, BuildingInstance.GetStructureInstance().LogisticPoint);
            }
        }

        [MVVMBiding]
        public PCCitizenWorkforce Workforce
        {
            // Null whenever no receiver was found, which is the case the tooltip and color getters
            // treat as having no workers.
            get
            {
                if (!Receiver)
                {
                    return null;
                }

                return Receiver.RelatedWorkforce;
            }
        }

        [MVVMBiding] public PCResourceSet DemountMaterials
        {
            // A building's own deconstruction products win over the road's; null when the model
            // has neither.
            get
            {
                if (BuildingInstance)
                {
                    return BuildingInstance.DeconstructionProducts;
                }
                else if (RoadInstance)
                {
                    return RoadInstance.LogisticRoad.DeconstructionProducts;
                }

                return null;
            }
        }
        
        [MVVMBiding] 
        public string WorkersCountString => !Workforce ? "0" : Workforce.GetWaitingForTaskWorkers().ToString();

        [MVVMBiding] public string ConditionalTooltipString
        {
            // Builds the action description. It starts from the default text, swaps in the
            // unavailable text when the building is out of range of every storage building, then
            // may append a paragraph naming what the derelict modules are tied to.
            get
            {
                string descriptionString = LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Deconstruction_ActionDescription);

                if (BuildingInstance && !BuildingInstance.IsInRangeOfAnyStorageBuilding())
                {
                    descriptionString = LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Deconstruction_ActionUnavailableDescription);
                }

                if (BuildingInstance && BuildingInstance.DerelictModulesController)
                {
                    // The Any check and the Where below use the same predicate: a module qualifies
                    // if any one of its key, skill or tech entries is non-empty.
                    if (BuildingInstance.DerelictModulesController.DerelictModules.Any(m => !m.DataInstance.Asset.Data.DeconstructKey.IsNullOrEmpty() || !m.DataInstance.Asset.Data.DeconstructSkill.IsNullOrEmpty() || !m.DataInstance.Asset.Data.DeconstructTech.IsNullOrEmpty()))
                    {
                        List<PCBuildingDerelictModule> modules = BuildingInstance.DerelictModulesController.DerelictModules.Where(m => !m.DataInstance.Asset.Data.DeconstructKey.IsNullOrEmpty() || !m.DataInstance.Asset.Data.DeconstructSkill.IsNullOrEmpty() || !m.DataInstance.Asset.Data.DeconstructTech.IsNullOrEmpty()).ToList();

                        // Collects names separated by ", ". A key resource A with a value of 2 and
                        // an unlocked perk B give "A, B".
                        string lockNames = "";
                        foreach (PCBuildingDerelictModule module in modules)
                        {
                            // A key resource is named only when the resource manager knows it and
                            // its current value is above zero.
                            if (!module.DataInstance.Asset.Data.DeconstructKey.IsNullOrEmpty() && ResourceManager.TryGetResource(module.DataInstance.Asset.Data.DeconstructKey, out PCResource resource) && resource.GetResourceValue() > 0)
                            {
                                if (!lockNames.IsNullOrEmpty())
                                {
                                    lockNames += ", ";
                                }

                                lockNames += resource.GetNameKey.GetTranslationFromId();
                            }

                            // Only the first tech id of the module's list is looked up. Its perk
                            // is added only when it is already unlocked.
                            if (!module.DataInstance.Asset.Data.DeconstructTech.IsNullOrEmpty() && TechTreeManager.GetPerkById(module.DataInstance.Asset.Data.DeconstructTech.FirstOrDefault()))
                            {
                                PCTechTreePerk perk = TechTreeManager.GetPerkById(module.DataInstance.Asset.Data.DeconstructTech.FirstOrDefault());
                                if (perk != null && !perk.IsLocked())
                                {
                                    if(!lockNames.IsNullOrEmpty())
                                    {
                                        lockNames += ", ";
                                    }
                                        
                                    lockNames += perk.GetName();
                                }
                            }

                            // Only the first skill entry is used, and only its id (Item1); the
                            // required level is not shown here.
                            if (!module.DataInstance.Asset.Data.DeconstructSkill.IsNullOrEmpty() && CitizenManager.TryGetSkillById(module.DataInstance.Asset.Data.DeconstructSkill.FirstOrDefault().Item1, out PCCitizenSkill skill))
                            {
                                if (!lockNames.IsNullOrEmpty())
                                {
                                    lockNames += ", ";
                                }

                                lockNames += skill.Asset.Data.NameKey.GetTranslationFromId();
                            }
                        }

                        // When nothing was collected the description stays as it was. Otherwise
                        // the names fill the KeyName parameter of a paragraph added after a blank
                        // line.
                        if (!lockNames.IsNullOrEmpty())
                        {
                            descriptionString += $"\n\n{LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Deconstruction_ActionUseTechDescription, new Dictionary<string, string>() { { "KeyName", lockNames } })}";
                        }
                    }
                }

                return descriptionString;
            }
        }

        [MVVMBiding] public string WarningTooltipText
        {
            // Returns an empty string when nothing blocks deconstruction; each warning goes on its
            // own line, joined by "\n".
            get
            {
                string warningString = "";

                // The storage range warning, when present, always comes first.
                if (BuildingInstance && !BuildingInstance.IsInRangeOfAnyStorageBuilding())
                {
                    warningString = LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Building_NeedStorageInProximityWarning);
                }

                // Per-module warnings are listed only when the controller reports at least one
                // deconstruction lock, and then only for modules whose own lock flag is set.
                if (BuildingInstance && BuildingInstance.DerelictModulesController && BuildingInstance.DerelictModulesController.HasAnyDeconstructionLock())
                {
                    foreach(PCBuildingDerelictModule module in BuildingInstance.DerelictModulesController.DerelictModules)
                    {
                        if (module.HasDeconstructionLock)
                        {
                            if (module.HasDeconstructionSkillLock)
                            {
                                // Emits one line per locking skill, so a module with two locking
                                // skills yields two lines.
                                foreach(PCCitizenSkill skill in module.LockingSkills)
                                {
                                    if(!warningString.IsNullOrEmpty())
                                    {
                                        warningString += "\n";
                                    }

                                    // Each line names the locking skill and the level this module
                                    // requires for it.
                                    string skillLevel = "";
                                    // The level comes from the module data entry whose id resolves
                                    // to this same skill object. With no match the SkillLevel
                                    // parameter stays empty.
                                    foreach (var skillLock in module.DataInstance.Asset.Data.DeconstructSkill)
                                    {
                                        if (CitizenManager.TryGetSkillById(skillLock.Item1, out PCCitizenSkill lockSkill) && lockSkill == skill)
                                        {
                                            skillLevel = skillLock.Item2.ToString();
                                            break;
                                        }
                                    }
                                    Dictionary<string, string> param = new Dictionary<string, string>() { { "Skill", skill.Asset.Data.NameKey.GetTranslationFromId() }, { "SkillLevel", skillLevel } };
                                    warningString += LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Deconstruction_ActionUnavailableDescriptionSkill, param);
                                }
                            }

                            // A key lock warns only while the key is not ready.
                            if (module.DeconstructionKeyLock && !module.DeconstructionKeyReady)
                            {
                                if (!warningString.IsNullOrEmpty())
                                {
                                    warningString += "\n";
                                }

                                // The resource name comes from ResourceTooltipText, which names
                                // the first module with a key lock in the building, not
                                // necessarily this module.
                                Dictionary<string, string> param = new Dictionary<string, string>() { { "Resource", ResourceTooltipText } };
                                warningString += LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Deconstruction_ActionUnavailableDescriptionResource, param);
                            }

                            if (module.HasDeconstructionTechLock)
                            {
                                // Emits one line per locking perk of this module.
                                foreach(PCTechTreePerk perk in module.LockingTechTreePerks)
                                {
                                    if(!warningString.IsNullOrEmpty())
                                    {
                                        warningString += "\n";
                                    }

                                    // Each line names the locking perk being listed.
                                    Dictionary<string, string> param = new Dictionary<string, string>() { { "Tech", perk.Asset.Data.NameKey.GetTranslationFromId() } };
                                    warningString += LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Deconstruction_ActionUnavailableDescriptionTech, param);
                                }
                            }                            
                        }
                    }
                }

                return warningString;
            }
        }

        [MVVMBiding] public List<PCDerelictModuleLock> DeconstructionLocks
        {
            // Never returns null. Without a building or a derelict controller the list is empty,
            // so roads always get an empty list.
            get
            {
                List<PCDerelictModuleLock> locks = new List<PCDerelictModuleLock>();

                if (!BuildingInstance)
                {
                    return locks;
                }
                else if (!BuildingInstance.DerelictModulesController)
                {
                    return locks;
                }

                foreach (PCBuildingDerelictModule module in BuildingInstance.DerelictModulesController.DerelictModules)
                {
                    // Skill locks are built from every skill entry in each module's data, whether
                    // or not the module currently reports a lock. They carry the required level
                    // taken from Item2.
                    foreach(var skillLock in module.DataInstance.Asset.Data.DeconstructSkill)
                    {
                        // Skill ids with no matching skill are skipped and produce no lock.
                        if (!CitizenManager.TryGetSkillById(skillLock.Item1, out PCCitizenSkill skill) || skill == null)
                        {
                            continue;
                        }

                        locks.Add(new PCDerelictModuleLock(skill.Asset.GetIcon, skillLock.Item2, skill.Asset.GetLocalizedName(), skill.Asset.GetLocalizedDescription()));
                    }

                    // Perk locks, by contrast, are added only for perks that are non-null and
                    // still locked.
                    foreach(PCTechTreePerk perk in module.LockingTechTreePerks)
                    {
                        if (perk && perk.IsLocked())
                        {
                            // A tech lock passes -1 where a skill lock passes a level, and it
                            // takes its name and description from the content the perk unlocks.
                            PCDerelictModuleLock techLock = new PCDerelictModuleLock(perk.Asset.GetIcon, -1, perk.GetNameOfUnlockedContent, perk.GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription);
                            techLock.SetTechRelatedData(true, perk);
                            // Marks the tech tree as reachable only when the TechTree content lock
                            // type is not active.
                            techLock.IsTechTreeAvailable = !ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree);
                            locks.Add(techLock);
                        }
                    }
                }                

                return locks;
            }
        }

        [MVVMBiding] public System.String SkillTooltipText
        {
            get
            {
                // Read through the bindings for every model, so a road, or a building without a
                // derelict controller, returns an empty string here.
                if (!BuildingInstance || !BuildingInstance.DerelictModulesController)
                {
                    return "";
                }

                // The first module with a skill lock decides the result; later modules are
                // ignored.
                foreach (PCBuildingDerelictModule module in BuildingInstance.DerelictModulesController.DerelictModules)
                {
                    if (module.HasDeconstructionSkillLock)
                    {
                        // Reads the first entry of LockingSkills, so a module flagged with a skill
                        // lock is expected to have at least one there.
                        return module.LockingSkills[0].Asset.Data.NameKey.GetTranslationFromId();
                    }
                }

                return "";
            }
        }

        [MVVMBiding] public System.String SkillLevelTooltipText
        {
            get
            {
                if (!BuildingInstance || !BuildingInstance.DerelictModulesController)
                {
                    return "";
                }

                foreach (PCBuildingDerelictModule module in BuildingInstance.DerelictModulesController.DerelictModules)
                {
                    if (module.HasDeconstructionSkillLock)
                    {
                        // Takes the level from the first entry of the module's data list,
                        // independent of which skill LockingSkills[0] names.
                        return module.DataInstance.Asset.Data.DeconstructSkill[0].Item2.ToString();
                    }
                }

                return "";
            }
        }

        [MVVMBiding] public System.String TechTooltipText
        {
            get
            {
                if (!BuildingInstance || !BuildingInstance.DerelictModulesController)
                {
                    return "";
                }

                // The first module with a tech lock decides, and the name is that of its first
                // locking perk.
                foreach (PCBuildingDerelictModule module in BuildingInstance.DerelictModulesController.DerelictModules)
                {
                    if (module.HasDeconstructionTechLock)
                    {
                        return module.LockingTechTreePerks[0].Asset.Data.NameKey.GetTranslationFromId();
                    }
                }

                return "";
            }
        }

        [MVVMBiding] public System.String ResourceTooltipText
        {
            get
            {
                if (!BuildingInstance || !BuildingInstance.DerelictModulesController)
                {
                    return "";
                }

                // The first module with a key lock decides, whether or not its key is already
                // ready; WarningTooltipText reuses this value.
                foreach (PCBuildingDerelictModule module in BuildingInstance.DerelictModulesController.DerelictModules)
                {
                    if (module.DeconstructionKeyLock)
                    {
                        return module.LockingResource.Asset.Data.NameKey.GetTranslationFromId();
                    }
                }

                return "";
            }
        }

        [MVVMBiding] public UnityEngine.Color Color
        {
            // Red only for a building whose workforce is missing or has a total count of zero or
            // less. Roads and empty models stay white.
            get
            {
                if (BuildingInstance)
                {
                    if ((Workforce ? Workforce.GetTotalWorkforceCount() : 0) <= 0)
                    {
                        return UnityEngine.Color.red;
                    }
                    else
                    {
                        return UnityEngine.Color.white;
                    }
                }
                else
                {
                    return UnityEngine.Color.white;
                }
            }
        }        

        [MVVMBiding] public string TooltipText
        {
            get 
            {
                // Stays empty when the model has neither a building nor a road.
                string toolTip = "";
                
                if (BuildingInstance)
                {
                    // For a building, the workforce text comes first, followed by the returns line
                    // after a blank line.
                    toolTip = GetWorkforceTooltipText(Workforce, ERequestConstrain.DeconstructBuilding);

                    toolTip += $"\n\n{LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Deconstruct_Returns_Building)}";
                }
                else if(RoadInstance)
                {
                    // For a road, the returns are stated per tile, with TileAmount taken from the
                    // RoadTilesPerPrice default.
                    Dictionary<string, string> paremeters = new Dictionary<string, string>();
                    paremeters.Add("TileAmount", Defaults.RoadTilesPerPrice.ToString());
                    
                    toolTip += $"{LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Deconstruct_Returns_PerTile, paremeters)}";
                }
                
                return toolTip;
            }
        }

        [MVVMBiding] public List<PCTraitInstance> ActivatedModifyDeconstructionCostTraits
        {
            // Returns null, not an empty list, when there is no building or
            // IsDeconstructable(true, false) fails. Otherwise it returns the activated traits of
            // the ModifyDeconstructionCost type.
            get
            {
                if (BuildingInstance && BuildingInstance.IsDeconstructable(true, false))
                {
                    return TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyDeconstructionCost);
                }

                return null;
            }
        }

        [MVVMBiding] public bool CanDeconstruct
        {
            // A road can always be deconstructed. A building also needs to be interactable, to
            // have no derelict controller or none with a deconstruction lock, and to be in range
            // of a storage building.
            get
            {
                if(!Model.ProvideRoadInstance)
                {
                    if (BuildingInstance && BuildingInstance.IsStructureInteractable)
                    {
                        if(BuildingInstance.DerelictModulesController == null || !BuildingInstance.DerelictModulesController.HasAnyDeconstructionLock())
                        {
                            return BuildingInstance.IsInRangeOfAnyStorageBuilding();
                        }
                    }
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// A missing workforce counts as zero. With zero in total it returns the no-workers text;
        /// otherwise it reports the waiting count, so a total of 3 with 1 waiting passes "1" as
        /// WorkersCount.
        /// </summary>
        private string GetWorkforceTooltipText(PCCitizenWorkforce workforce, ERequestConstrain requestType)
        {
            int total = workforce ? workforce.GetTotalWorkforceCount() : 0;

            if(total == 0)
            {
                return LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Deconstruct_NoWorkers);
            }

            Dictionary<string, string> paremeters = new Dictionary<string, string>() { { "WorkersCount", workforce.GetWaitingForTaskWorkers().ToString() } };
            return LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.BUILDINGPANEL_Deconstruct_WorkersWaiting, paremeters);
        }        

        private void TryBindToStructureDetailsProvider(IStructureDetailsProvider model)
        {
            // Detaches from the previous model first, while it is still set, so its receiver can
            // still be found and unsubscribed.
            if (Model != null)
            {
                UnbindFromStructureDetailsProvider();
            }

            Model = model;

            // The receiver is looked up through the new Model just assigned. Removing before
            // adding keeps this handler attached at most once, even if Set is called again with
            // the same model.
            if (Receiver)
            {
                Receiver.RelatedWorkforce.EventWorkforceValueChanged -= OnWorkforceValueChanged;
                Receiver.RelatedWorkforce.EventWorkforceValueChanged += OnWorkforceValueChanged;
            }
        }

        private void UnbindFromStructureDetailsProvider()
        {
            // Unsubscribes before clearing Model, because Receiver is derived from Model. Clearing
            // it first would make Receiver null and leave the handler attached.
            if (Model != null && Receiver)
            {
                Receiver.RelatedWorkforce.EventWorkforceValueChanged -= OnWorkforceValueChanged;
            }

            Model = null;
        }

        private void OnDisable()
        {
            // Releases the workforce subscription and the model reference when this object is
            // disabled.
            UnbindFromStructureDetailsProvider();
        }
    }
}
