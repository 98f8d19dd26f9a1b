/*
 * Drives one issue-category indicator: for three problem tiers it counts citizens with the
 * matching active status, either citywide or only within a chosen cluster, and offers a hyperlink
 * to the building named by the category. Set swaps the model and moves the subscription to that
 * building's perk-lock event, so that unlocking a perk makes bound views refresh. Callbacks are
 * removed before the base assignment and added again afterwards, and are also removed when the
 * component is disabled.
 */
using System.Collections.Generic;
using PC.Extensions;
using VM.MVVM;
using Zenject;

namespace PC
{
    [MVVMBiding]
    public class PCCitizenIssueIndicatorViewModel : MVVMGenericDefaultViewModel<IssueCategoryIndicatorModel>
    {
        [Inject] private Citizens.PCCitizenManager CitizenManager;
        [Inject] private PCBuildingManager BuildingManager;
        /// <summary>
        /// The building this instance is currently subscribed to, kept so RemoveCallbacks detaches
        /// from the same building even after the model has changed.
        /// </summary>
        private PCBuilding HyperlinkBuilding;
        
        
        public override void Set(IssueCategoryIndicatorModel model)
        {
            // Unsubscribes from the previous model's building before the new model replaces it;
            // AddCallbacks then reads CategoryAsset from the new model.
            RemoveCallbacks();
            base.Set(model);
            AddCallbacks(model);
        }

        [MVVMBiding] 
        public Citizens.Needs.PCCitizenStatusCategoryAsset CategoryAsset => Model.Category;
        
        [MVVMBiding] 
        public int IssueLvl0Citizens
        {
            get
            {
                // The city-wide count is used when filtering is off or when no cluster is
                // assigned, so a filter without a cluster does not fail.
                if (!Model.FilterByCluster || !Model.ClusterForFilter)
                {
                    // A null Critical indicator queries with an empty status id.
                    return CitizenManager.GetTotalCitizensWithActiveStatus(Model.Indicators[PCDataCitizenStatusesTuple.EProblemTier.Critical]?.IssueId ?? "");
                }
                return Model.ClusterForFilter.ClusterCitizenManager.GetCitizensInClusterWithActiveStatus(Model.Indicators[PCDataCitizenStatusesTuple.EProblemTier.Critical]?.IssueId ?? "");
            }
        }

        [MVVMBiding] 
        public int IssueLvl1Citizens
        {
            get
            {
                if (!Model.FilterByCluster || !Model.ClusterForFilter)
                {
                    // The same lookup for the Warning tier.
                    return CitizenManager.GetTotalCitizensWithActiveStatus(Model.Indicators[PCDataCitizenStatusesTuple.EProblemTier.Warning]?.IssueId ?? "");
                }
                return Model.ClusterForFilter.ClusterCitizenManager.GetCitizensInClusterWithActiveStatus(Model.Indicators[PCDataCitizenStatusesTuple.EProblemTier.Warning]?.IssueId ?? "");
            }
        }
        
        [MVVMBiding] 
        public int IssueLvl2Citizens
        {
            get
            {
                if (!Model.FilterByCluster || !Model.ClusterForFilter)
                {
                    // The same lookup for the Danger tier.
                    return CitizenManager.GetTotalCitizensWithActiveStatus(Model.Indicators[PCDataCitizenStatusesTuple.EProblemTier.Danger]?.IssueId ?? "");
                }
                return Model.ClusterForFilter.ClusterCitizenManager.GetCitizensInClusterWithActiveStatus(Model.Indicators[PCDataCitizenStatusesTuple.EProblemTier.Danger]?.IssueId ?? "");
            }
        }

        /// <summary>
        /// Zero is displayed as "-"; any other count is shown as its number.
        /// </summary>
        [MVVMBiding]
        public string IssueLvl0CitizensString => GetValueOrNoneIndicator(IssueLvl0Citizens);
        
        [MVVMBiding]
        public string IssueLvl1CitizensString => GetValueOrNoneIndicator(IssueLvl1Citizens);
        
        [MVVMBiding]
        public string IssueLvl2CitizensString => GetValueOrNoneIndicator(IssueLvl2Citizens);

        [MVVMBiding]
        public bool AnyIssueLvl0Citizens => IssueLvl0Citizens > 0;

        [MVVMBiding]
        public bool AnyIssueLvl1Citizens => IssueLvl1Citizens > 0;

        [MVVMBiding]
        public bool AnyIssueLvl2Citizens => IssueLvl2Citizens > 0;

        [MVVMBiding]
        public string CategoryName => Model.Category.Data.NameKey.GetTranslationFromId();

        [MVVMBiding]
        public string CategoryDescription => Model.Category.Data.DescriptionKey.GetTranslationFromId();

        [MVVMBiding] 
        public UnityEngine.Sprite Icon => Model.Category.GetIcon;

        [MVVMBiding]
        public KeyValuePair<Hyperlinks.PCHyperlinkAsset, string> HyperlinkData
        {
            get
            {
                string hyperlinkBuildingId = CategoryAsset.Data.HyperlinkBuildingID;
                // With no building id, or an id the building manager cannot resolve, a default
                // pair (null asset, null string) is returned.
                if (hyperlinkBuildingId.IsNullOrEmpty() || !BuildingManager.TryGetBuilding(hyperlinkBuildingId, out PCBuilding building))
                {
                    return new KeyValuePair<Hyperlinks.PCHyperlinkAsset, string>();
                }

                return building.GetHyperlinkData();
            }
        }

        private string GetValueOrNoneIndicator(int value)
        {
            return value == 0 ? "-" : value.ToString();
        }
        
        private void AddCallbacks(IssueCategoryIndicatorModel model)
        {
            // Without a category asset there is no building id to resolve, so no subscription is
            // made and HyperlinkBuilding stays null.
            if (!CategoryAsset)
            {
                return;
            }
            
            string hyperlinkBuildingId = CategoryAsset.Data.HyperlinkBuildingID;
            if (!hyperlinkBuildingId.IsNullOrEmpty() && BuildingManager.TryGetBuilding(hyperlinkBuildingId, out PCBuilding building))
            {
                HyperlinkBuilding = building;
                // Each Set removes this handler before adding it again, so one view model holds at
                // most one subscription at a time.
                HyperlinkBuilding.EventPerkLockUnlocked += InvokeHyperlinkBuildingUnlocked;
            }
        }

        private void RemoveCallbacks()
        {
            // The Unity null check also skips a destroyed building.
            if (HyperlinkBuilding)
            {
                HyperlinkBuilding.EventPerkLockUnlocked -= InvokeHyperlinkBuildingUnlocked;
            }

            HyperlinkBuilding = null;
        }

        private void InvokeHyperlinkBuildingUnlocked(TechTree.IPerkLock a)
        {
            // The perk argument is ignored; any lock change simply makes bound views re-read every
            // property.
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Called by Unity when the component is disabled, so a disabled indicator stops reacting
        /// to building events.
        /// </summary>
        private void OnDisable()
        {
            RemoveCallbacks();
        }
    }
}
