/*
 * Exposes, to bound UI, the upgrade target of a selected building instance, whether that upgrade
 * can start now, the button label and a cost line. Set picks the target from the instance's
 * building and subscribes to resource changes. Ordinary buildings listen to each resource needed
 * for the upgrade, and scavenger camps listen to their structure's supply manager. Those events
 * refresh the view while the upgrade is, or just was, possible. Upgrade starts the work, leaves
 * construction mode and announces construction. PCBuildingWorkerEfficiencyData only groups worker,
 * skill and production module references.
 */
using PC.Citizens;
using PC.Core;
using PC.Extensions;
using PC.TechTree;
using System.Linq;
using UnityEngine;
using Zenject;
using UnityEngine.Events;
using System;
using I2.Loc;
using System.Text;

namespace PC.ViewModels
{
    public class PCBuildingUpgradeViewModel : VM.MVVM.MVVMGenericDefaultViewModel<PCBuildingInstance>
    {
        /// <summary>
        /// Raised by InvokeEventProvideUpgradeBuilding with the pair (upgrade target, current
        /// instance).
        /// </summary>
        [SerializeField] UnityEvent<Tuple<PCBuilding, PCBuildingInstance>> EventProvideUpgradeBuilding;
        /// <summary>
        /// Raised at the start of every Set and in OnDisable.
        /// </summary>
        [SerializeField] UnityEvent EventResetUpgradeHighlight;

        [Inject] PCBuildingManager BuildingManager;
        [Inject(Id = "CoreEventBuildingConstructionStarted")] PCCoreEventIBuildableArchetypeParameter CoreEventBuildingConstructionStarted;
        [Inject] PCTechTreeManager TechTreeManager;
        [Inject] PCResourceSet.Factory ResourceSetFactory;

        /// <summary>
        /// Backing field; write it through UpgradedBuilding so the view is notified.
        /// </summary>
        PCBuilding _UpgradedBuilding;
        [VM.MVVM.MVVMBiding]
        public bool IsJapaneseHandlingEnabled => LocalizationManager.CurrentLanguageCode == "ja";
        [VM.MVVM.MVVMBiding]
        public bool IsJapaneseHandlingDisabled => !IsJapaneseHandlingEnabled;

        [VM.MVVM.MVVMBiding]
        public PCBuilding UpgradedBuilding
        {
            get { return _UpgradedBuilding; }
            // Notifies bound views on every assignment, even if the value is unchanged.
            private set { _UpgradedBuilding = value; InvokeEventModelViewChanged(); }
        }

        [VM.MVVM.MVVMBiding]
        public IStructureDetailsProvider UpgradedBuildingDetailsProvider => UpgradedBuilding;
        /// <summary>
        /// Empty string when the building has no upgrade target.
        /// </summary>
        [VM.MVVM.MVVMBiding]
        public string UpgradedBuildingNameKey => UpgradedBuilding ? UpgradedBuilding.GetNameKey() : "";
        [VM.MVVM.MVVMBiding]
        public string CanBeUpgradedButtonLabel
        {
            get
            {
                // Checked in priority order: a derelict building comes first, then an inactive
                // cluster with a warehouse target, else the generic upgrade label.
                if (Model && Model.Building && Model.Building.IsDerelict)
                {
                    return LocalizationStaticKeys.BUILDINGPANEL_Building_CanBeTurnedInto_Header.GetTranslationFromId();
                }
                else if (Model && Model.ClusterInfo && Model.ClusterInfo.Cluster && !Model.ClusterInfo.Cluster.Active && UpgradedBuilding && UpgradedBuilding.IsWarehouse())
                {
                    return LocalizationStaticKeys.BUILDINGPANEL_Building_CanBeTurnedInto_NewDistrict_Header.GetTranslationFromId();
                }
                else
                {
                    // The NextLevelBuilding parameter is given an empty string, so no building
                    // name is inserted into this label.
                    return LocalizationStaticKeys.BUILDINGPANEL_Encampment_UpgradeButton.GetTranslationFromId(new System.Collections.Generic.Dictionary<string, string>
                    {
                        { "NextLevelBuilding", "" }
                    });
                }

            }
        }
        [VM.MVVM.MVVMBiding]
        public bool CanUpgrade
        {
            get
            {
                // No instance or no upgrade target means no upgrade; this also guards the Model
                // dereferences below.
                if (Model == null || UpgradedBuilding == null)
                {
                    return false;
                }

                var isBuildingGroupDeposit = Model.Building.Asset.Data.UseGroupForDepositProduction;
                // Null when the structure has no resource deposit instance.
                var isDepositEmpty = Model.GetStructureInstance().GetResourceDepositInstance()?.ResourceDepositsCollection.IsEmptyOrHasEmptyResources();

                // True only for group-deposit buildings whose deposit exists and is reported not
                // empty; a missing deposit (null) leaves it false.
                var cannotUpgradeBecauseOfEmptyDeposit = isBuildingGroupDeposit && isDepositEmpty.HasValue && isDepositEmpty.Value == false;

                // Every condition must hold; evaluation stops at the first failing one, so later
                // checks run only when the earlier ones pass.
                return
                    Model != null &&
                    Model.IsStructureInteractable &&
                    cannotUpgradeBecauseOfEmptyDeposit == false &&
                    Model.CanStartUpgrade() &&
                    Model.CheckUpgradeAreaCohesion(UpgradedBuilding) &&
                    Model.IsInRangeOfAnyStorageBuilding() &&
                    ScavengerCampToWarehousePossible;
            }
        }
        [VM.MVVM.MVVMBiding]
        public bool ScavengerCampToWarehousePossible
        {
            get
            {
                // Dereferences Model without a check, so it needs Model to be set. Buildings other
                // than scavenger camps pass this gate.
                if (!Model.Building.IsScavengeCamp())
                {
                    return true;
                }

                var techTree = TechTreeManager.GetState();

                // if we have not yet unlocked the upgrade to warehouse - deny upgrading
                return techTree.ScavengerCampToWarehouse.IsLocked() == false;
            }
        }
        /// <summary>
        /// True when the instance carries a scavenger camp function that is not currently running
        /// as an encampment. Set and UnbindFromResources use it to choose which event to hook.
        /// </summary>
        [VM.MVVM.MVVMBiding]
        public bool IsScavengerCamp => Model && Model.GetFunctionInstanceByType<PCBuildingFunctionScavengerCamp>() && (Model.ActiveFunction is PCBuildingFunctionEncampment) == false;
        [VM.MVVM.MVVMBiding]
        public PCBuildingFunctionScavengerCamp ScavengerCamp => Model ? Model.GetFunctionInstanceByType<PCBuildingFunctionScavengerCamp>() : null;
        
        [VM.MVVM.MVVMBiding]
        public string DerelictUpgradeResourceCost
        {
            get
            {
                // Even with nothing to list, the result holds the translated cost header followed
                // by ": ".
                var sb = new StringBuilder();
                
                sb.Append(LocalizationStaticKeys.BUILDINGPANEL_ScavCamp_Cost.GetTranslationFromId());
                sb.Append(": ");

                if (!UpgradedBuilding || !Model || !Model.Building)
                {
                    return sb.ToString();
                }

                var valuesByResourcesNeed = Model.Building.GetValuesByResourcesNeedForUpgrade();

                if (valuesByResourcesNeed.IsNullOrEmpty())
                {
                    return sb.ToString();
                }

                // Each entry adds icon, space, amount and two spaces; for amounts 5 and 3 this
                // gives "<icon> 5  <icon> 3  " before the closing size tag. That tag is added only
                // when entries exist.
                foreach (var i in valuesByResourcesNeed)
                {
                    sb.Append(i.Key.Asset.TextIcon);
                    sb.Append(" ");
                    sb.Append(i.Value);
                    sb.Append("  ");
                }
                sb.Append("</size>");

                return sb.ToString();
            }
        }
        /// <summary>
        /// Remembers whether the last check allowed upgrading, so a drop from allowed to not
        /// allowed still refreshes the view.
        /// </summary>
        bool CouldUpgrade;

        public void Upgrade()
        {
            // Removing before adding keeps one handler per resource even if Upgrade runs several
            // times.
            foreach (var (resource, value) in Model.Building.GetValuesByResourcesNeedForUpgrade())
            {
                resource.ValueChanged -= OnRequiredResourceValueChanged;
                resource.ValueChanged += OnRequiredResourceValueChanged;
            }

            // Uses the instant path only when the test controller exists and its InstantBuilding
            // flag is set.
            if (PCArchTestController.Instance && PCArchTestController.Instance.InstantBuilding)
            {
                Model.UpgradeImmediate(UpgradedBuilding);
            }
            else
            {
                Model.Upgrade(UpgradedBuilding);
            }

            // Clears the distance line and construction mode before announcing that construction
            // of the target started.
            BuildingManager.ChooseBuildingToVisualizeDistanceLine(null);
            BuildingManager.GetState().NotifyConstructionModeOff();
            CoreEventBuildingConstructionStarted.Invoke(UpgradedBuilding);
        }
        
        public override void Set(PCBuildingInstance buildingInstance)
        {
            // Unbinding must run while Model is still the previous instance, before base.Set
            // replaces it; otherwise the old handlers could not be removed.
            InvokeEventResetUpgradeHighlight();

            UnbindFromResources();

            // A null instance stops here, after the old subscriptions are removed.
            if (!buildingInstance)
            {
                return;
            }

            // The target is assigned before base.Set, so it is already in place when the new model
            // is applied.
            UpgradedBuilding = buildingInstance.Building.GetUpgradeBuilding();
            base.Set(buildingInstance);

            // Now evaluated against the new Model, and it must pick the same branch later in
            // UnbindFromResources.
            if (!IsScavengerCamp)
            {
                var resourcesNeedForUpgrade = Model.Building.GetValuesByResourcesNeedForUpgrade();

                if (resourcesNeedForUpgrade.IsNullOrEmpty() == false)
                {
                    foreach (var (resource, value) in resourcesNeedForUpgrade)
                    {
                        resource.ValueChanged += OnRequiredResourceValueChanged;
                    }
                }

            }
            else
            {
                // Scavenger camps refresh on supply changes of their structure rather than on
                // individual resources.
                var structureInstance = Model.ProvideStructureInstance;
                if (structureInstance)
                {
                    structureInstance.StructureResourceManager.SupplyManager.EventSupplyResourceChanged += OnRequiredResourceValueChanged;
                }
            }

            // Seeds CouldUpgrade, so a later loss of upgradeability triggers one refresh.
            if (CanUpgrade)
            {
                CouldUpgrade = true;
            }
        }

        /// <summary>
        /// Unsubscribes while Model is still set, then clears it, so the next Set starts with
        /// nothing bound.
        /// </summary>
        private void OnDisable()
        {
            InvokeEventResetUpgradeHighlight();

            UnbindFromResources();

            this.Model = null;
        }

        void UnbindFromResources()
        {
            if (Model == null)
            {
                return;
            }

            // Mirrors the branch in Set so exactly the handlers added there are removed.
            if (!IsScavengerCamp)
            {
                var resourcesNeedForUpgrade = Model.Building.GetValuesByResourcesNeedForUpgrade();
                if (resourcesNeedForUpgrade.IsNullOrEmpty())
                {
                    return;
                }

                foreach (var (resource, value) in resourcesNeedForUpgrade)
                {
                    resource.ValueChanged -= OnRequiredResourceValueChanged;
                }
            }
            else
            {
                var structureInstance = Model.ProvideStructureInstance;
                if (structureInstance)
                {
                    structureInstance.StructureResourceManager.SupplyManager.EventSupplyResourceChanged -= OnRequiredResourceValueChanged;
                }
            }
        }

        private void OnRequiredResourceValueChanged(PCResource resource)
        {
            // Reduces to CanUpgrade || CouldUpgrade. If upgrading was possible and a resource
            // drops, the view refreshes once and CouldUpgrade becomes false. Further changes while
            // still impossible skip the refresh.
            if (CanUpgrade || (!CanUpgrade && CouldUpgrade))
            {
                InvokeEventModelViewChanged();
                // CanUpgrade is evaluated again here, so the stored flag reflects the state after
                // the change.
                CouldUpgrade = CanUpgrade;
            }
        }

        /// <summary>
        /// Collects the camp's supplies and heaps into a temporary resource set and checks that it
        /// covers every amount the upgrade needs. The temporary set is destroyed on every exit
        /// path.
        /// </summary>
        private bool CanUpgradeScavengerCamp()
        {
            var r = ResourceSetFactory.Create();

            foreach (var i in ScavengerCamp.StockModule.SupplyManager.Supplies)
            {
                r.AddResource(i.Resource, i.SupplyAmount, 1f);
            }

            foreach (var i in ScavengerCamp.StockModule.HeapManager.Heaps)
            {
                r.AddResource(i.Resource, i.HeapAmount, 1f);
            }

            // With no stocked resources at all, the camp cannot upgrade.
            if (r.ValueByResource.IsNullOrEmpty())
            {
                GameObject.DestroyImmediate(r);
                return false;
            }

            foreach (var (resource, value) in Model.Building.GetValuesByResourcesNeedForUpgrade())
            {
                // A required resource that is missing from the set, or below its needed amount,
                // fails the whole check.
                if (r.ValueByResource.Keys.Contains(resource))
                {
                    if (r.ValueByResource[resource] >= value)
                    {
                        continue;
                    }
                    else
                    {
                        GameObject.DestroyImmediate(r);
                        return false;
                    }
                }
                else
                {
                    GameObject.DestroyImmediate(r);
                    return false;
                }
            }

            GameObject.DestroyImmediate(r);

            return true;
        }

        public void InvokeEventProvideUpgradeBuilding()
        {
            // Packs the current upgrade target with the instance it would replace.
            EventProvideUpgradeBuilding?.Invoke(new Tuple<PCBuilding, PCBuildingInstance>(UpgradedBuilding, Model));
        }
        
        public void InvokeEventResetUpgradeHighlight()
        {
            EventResetUpgradeHighlight?.Invoke();
        }
    }

    /// <summary>
    /// Immutable grouping, set only through the constructor, of the workforce, skill slot, citizen,
    /// skill and production module.
    /// </summary>
    public class PCBuildingWorkerEfficiencyData
    {
        public PCCitizenWorkforce CitizenWorkforce { get; private set; }
        public PCCitizenWorkforceSkillSlots SkillSlots { get; private set; }
        public PCCitizen Citizen{ get; private set; }
        public PCCitizenSkill Skill { get; private set; }
        public PCBuildingFunctionModuleResourceProduction BuildingResourceProductionModule { get; private set; }

        public PCBuildingWorkerEfficiencyData(
            PCCitizenWorkforce citizenWorkforce,
            PCCitizenWorkforceSkillSlots skillSlots,
            PCCitizen citizen,
            PCCitizenSkill skill,
            PCBuildingFunctionModuleResourceProduction buildingResourceProductionModule)
        {
            CitizenWorkforce = citizenWorkforce;
            SkillSlots = skillSlots;
            Citizen = citizen;
            Skill = skill;
            BuildingResourceProductionModule = buildingResourceProductionModule;
        }
    }
}
