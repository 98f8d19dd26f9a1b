/*
 * Stockpile row model that wraps one PCResourceStructureInstanceManager. It reaches the structure
 * and its priority through the manager's logistic point.
 */
using PC.Logistics;
using UnityEngine;
namespace PC.ViewModels
{
    public class StockpileTaskModel : PCStorageTaskModelWithPriority
    {
        public PCResourceStructureInstanceManager ResourceStructureInstanceManager;
        public PCStructureInstance StructureInstance
        {
            get
            {
                PCLogisticPoint logisticPoint = ResourceStructureInstanceManager.LogisticPoint;
                // With no logistic point there is no structure, and the row shows the generic
                // delivery task name instead.
                if (!logisticPoint) return null;

                return logisticPoint.StructureInstance;
            }
        }

        public override PCLogisticPriority GetLogisticPriority()
        {
            return LogisticPriority;
        }

        private PCLogisticPriority LogisticPriority
        {
            get
            {
                // A missing structure or building gives no priority. The base values then read 0,
                // and ChangePriority leaves the row's order unchanged.
                if (!StructureInstance || !StructureInstance.BuildingInstance) return null;

                return StructureInstance.BuildingInstance.LogisticPriority;
            }
        }
    }
}
