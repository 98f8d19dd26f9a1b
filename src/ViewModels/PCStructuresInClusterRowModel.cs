/*
 * Holds a filter cluster and the buildings shown in one row. Row view models pair each building
 * with this cluster.
 */
using System.Collections.Generic;

namespace PC.ViewModels
{
    public class PCStructuresInClusterRowModel
    {
        
        public PCCluster ClusterForFilter;
        public List<PCBuilding> BuildingsInOneRow = new List<PCBuilding>();

        public PCStructuresInClusterRowModel(PCCluster clusterForFilter)
        {
            ClusterForFilter = clusterForFilter;
        }
    }
}
