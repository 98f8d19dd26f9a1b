/*
 * Exposes one IssueIndicatorModel to bound UI as citizen counts per issue level, population
 * fractions, ring rotations, display strings, traits and hyperlink data. Counts come from the
 * model's tribe when one is set, otherwise from the citizen manager across all citizens. Set swaps
 * event subscriptions around the model change, so a perk lock unlocking on the category's
 * hyperlink building raises a view refresh. OnDisable drops that subscription.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Citizens.Needs;
using PC.Hyperlinks;
using PC.TechTree;
using PC.Traits;
using UnityEngine;
using VM;
using VM.MVVM;
using Zenject;

namespace PC
{
    [MVVMBiding]
    public class PCTribeSummaryIssueIndicatorViewModel : MVVMGenericDefaultViewModel<IssueIndicatorModel>
    {
        [Inject]
        private PCCitizenManager CitizenManager;

        [Inject]
        private PCCitizenNeedsDataManager NeedsDataManager;

        [Inject]
        private PCBuildingManager BuildingManager;

        private PCBuilding HyperlinkBuilding;

        /// <summary>
        /// RemoveCallbacks needs only the stored building, but AddCallbacks reads CategoryAsset
        /// through Model, so base.Set has to run before AddCallbacks.
        /// </summary>
        public override void Set(IssueIndicatorModel model)
        {
            RemoveCallbacks();

            base.Set(model);

            AddCallbacks(model);
        }

        private int PopulationValue => Model.TribeModel
            ? Model.TribeModel.TribeCitizensManager.GetTotalCitizensCount(false)
            : CitizenManager.GetTotalCitizenCount();

        /// <summary>
        /// Only the prefix "Homeless" is looked up as is; any other prefix P is looked up as "P_1"
        /// to reach its category.
        /// </summary>
        [MVVMBiding]
        public PCCitizenStatusInstance StatusForCategoryAsset =>
            Model.IssuePrefixId == "Homeless"
                ? NeedsDataManager.GetStatusInstanceByID("Homeless")
                : NeedsDataManager.GetStatusInstanceByID($"{Model.IssuePrefixId}_1");

        [MVVMBiding]
        public PCCitizenStatusCategoryAsset CategoryAsset => StatusForCategoryAsset.CategoryAsset;

        /// <summary>
        /// For example, a population of 10 with 3 level 1 and 2 level 2 citizens gives 5; citizens
        /// with the unleveled status are not subtracted.
        /// </summary>
        [MVVMBiding]
        public int FulfilledCitizens => PopulationValue - IssueLvl1Citizens - IssueLvl2Citizens;

        [MVVMBiding]
        public int IssueLvl1Citizens => Model.TribeModel
            ? Model.TribeModel.TribeCitizensManager.GetTotalCitizensWithActiveStatus($"{Model.IssuePrefixId}_1")
            : CitizenManager.GetTotalCitizensWithActiveStatus($"{Model.IssuePrefixId}_1");

        [MVVMBiding]
        public int IssueLvl2Citizens => Model.TribeModel
            ? Model.TribeModel.TribeCitizensManager.GetTotalCitizensWithActiveStatus($"{Model.IssuePrefixId}_2")
            : CitizenManager.GetTotalCitizensWithActiveStatus($"{Model.IssuePrefixId}_2");

        [MVVMBiding]
        public int IssueNoLvlCitizens => Model.TribeModel
            ? Model.TribeModel.TribeCitizensManager.GetTotalCitizensWithActiveStatus($"{Model.IssuePrefixId}")
            : CitizenManager.GetTotalCitizensWithActiveStatus($"{Model.IssuePrefixId}");

        /// <summary>
        /// A population of zero yields 0 instead of dividing by zero; with the example above this
        /// is 5 / 10 = 0.5.
        /// </summary>
        [MVVMBiding]
        public float NoIssueCitizensPercent => PopulationValue != 0 ? (float)FulfilledCitizens / PopulationValue : 0;

        [MVVMBiding]
        public float IssueLvl1CitizensPercent => PopulationValue != 0 ? (float)IssueLvl1Citizens / PopulationValue : 0;

        [MVVMBiding]
        public float IssueLvl2CitizensPercent => PopulationValue != 0 ? (float)IssueLvl2Citizens / PopulationValue : 0;

        /// <summary>
        /// The level 1 ring segment starts after the fulfilled share: a 0.5 share gives -180
        /// degrees.
        /// </summary>
        [MVVMBiding]
        public float IssueLvl1RingRotation => -360 * NoIssueCitizensPercent;

        /// <summary>
        /// The level 2 segment starts after both earlier shares: 0.5 fulfilled plus 0.3 level 1
        /// gives -288 degrees.
        /// </summary>
        [MVVMBiding]
        public float IssueLvl2RingRotation => -360 * (IssueLvl1CitizensPercent + NoIssueCitizensPercent);

        [MVVMBiding]
        public string IssueLvl1CitizensString => GetValueOrNoneIndicator(IssueLvl1Citizens);

        [MVVMBiding]
        public string IssueLvl2CitizensString => GetValueOrNoneIndicator(IssueLvl2Citizens);

        [MVVMBiding]
        public string IssueNoLvlCitizensString => GetValueOrNoneIndicator(IssueNoLvlCitizens);

        [MVVMBiding]
        public bool AnyIssueLvl1Citizens => IssueLvl1Citizens > 0;

        [MVVMBiding]
        public bool AnyIssueLvl2Citizens => IssueLvl2Citizens > 0;

        [MVVMBiding]
        public bool AnyIssueNoLvlCitizens => IssueNoLvlCitizens > 0;

        [MVVMBiding]
        public bool AnyIssuedCitizens => AnyIssueLvl1Citizens || AnyIssueLvl2Citizens || AnyIssueNoLvlCitizens;

        [MVVMBiding]
        public bool AnyFulfilledCitizens => FulfilledCitizens > 0;

        [MVVMBiding]
        public bool NoIssueLvl1Citizens => !AnyIssueLvl1Citizens;

        [MVVMBiding]
        public bool NoIssueLvl2Citizens => !AnyIssueLvl2Citizens;

        [MVVMBiding]
        public KeyValuePair<PCHyperlinkAsset, string> HyperlinkData
        {
            get
            {
                // Returns a default pair when the category names no building or the building
                // manager cannot find it.
                string buildingId = CategoryAsset.Data.HyperlinkBuildingID;

                if (buildingId.IsNullOrEmpty() || !BuildingManager.TryGetBuilding(buildingId, out PCBuilding building))
                    return new KeyValuePair<PCHyperlinkAsset, string>();

                return building.GetHyperlinkData();
            }
        }

        [MVVMBiding]
        public List<PCTraitInstance> ModifyDiseaseProgressRateActiveTraits
        {
            get
            {
                // Without a tribe there is no traits manager to ask, so the list is empty.
                if (!Model.TribeModel)
                    return new List<PCTraitInstance>();

                return Model.TribeModel.TribeTraitsManager
                    .GetAllInfluencingTraitsInTribeAndItsCitizensByType(PCDataTraitsTuple.EFunctionalType.ModifyDiseaseProgressRate, true)
                    .ToList();
            }
        }

        private string GetValueOrNoneIndicator(int value)
        {
            // Zero is shown as "-" rather than "0".
            return value == 0 ? "-" : value.ToString();
        }

        private void AddCallbacks(IssueIndicatorModel model)
        {
            // With no category asset there is no building to follow, so nothing is subscribed.
            if (!CategoryAsset)
                return;

            string buildingId = CategoryAsset.Data.HyperlinkBuildingID;

            if (!buildingId.IsNullOrEmpty() && BuildingManager.TryGetBuilding(buildingId, out PCBuilding building))
            {
                // The building is kept so RemoveCallbacks can unsubscribe from the same instance
                // it subscribed to.
                HyperlinkBuilding = building;
                HyperlinkBuilding.EventPerkLockUnlocked += InvokeHyperlinkBuildingUnlocked;
            }
        }

        private void RemoveCallbacks()
        {
            // The handler is detached before the reference is cleared so that the old building
            // stops refreshing this view.
            if (HyperlinkBuilding)
                HyperlinkBuilding.EventPerkLockUnlocked -= InvokeHyperlinkBuildingUnlocked;

            HyperlinkBuilding = null;
        }

        /// <summary>
        /// The perk lock argument is not used; any unlock refreshes every binding.
        /// </summary>
        private void InvokeHyperlinkBuildingUnlocked(IPerkLock perkLock)
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Drops the building subscription so the building's events do not reach the view while it
        /// is disabled.
        /// </summary>
        private void OnDisable()
        {
            RemoveCallbacks();
        }
    }
}
