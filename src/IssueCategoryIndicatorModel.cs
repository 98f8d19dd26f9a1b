/*
 * Holds the indicator data for one status category, with one optional IssueIndicatorModel per
 * problem tier and an optional cluster to filter by. AreAllIndicatorsNull reports whether no tier
 * has been given an indicator.
 */
using System.Collections.Generic;
using PC.Citizens.Needs;
using VM;

namespace PC
{
    [JsonIgnoreSerialization]
    public class IssueCategoryIndicatorModel
    {
        public PCCitizenStatusCategoryAsset Category;

        /// <summary>
        /// All three tier keys are present from the start, so the indexer reads in
        /// AreAllIndicatorsNull find a key; dropping any key here would make that method throw
        /// KeyNotFoundException.
        /// </summary>
        public Dictionary<PCDataCitizenStatusesTuple.EProblemTier, IssueIndicatorModel> Indicators = new Dictionary<PCDataCitizenStatusesTuple.EProblemTier, IssueIndicatorModel>
        {
            { PCDataCitizenStatusesTuple.EProblemTier.Severe, null },
            { PCDataCitizenStatusesTuple.EProblemTier.None, null },
            { PCDataCitizenStatusesTuple.EProblemTier.Mild, null }
        };

        public PCCluster ClusterForFilter;

        public bool FilterByCluster;

        public bool AreAllIndicatorsNull()
        {
            return Indicators[PCDataCitizenStatusesTuple.EProblemTier.Severe] == null &&
                   Indicators[PCDataCitizenStatusesTuple.EProblemTier.None] == null &&
                   Indicators[PCDataCitizenStatusesTuple.EProblemTier.Mild] == null;
        }
    }
}
