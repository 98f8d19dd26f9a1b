/*
 * Describes a venture task: a deposit group, a derelict building, an exploration request or an
 * event request. It resolves the logistic priority from whichever of these is set.
 */
using PC.Buildings;
using PC.Laws;
using PC.Logistics;

namespace PC.ViewModels
{
    public class PCVentureTaskModel : PCStorageTaskModelWithPriority
    {
        public IDepositGroup DepositGroup;
        public PCBuildingDerelictModulesController DerelictModulesController;
        public PCLogisticRequestExplore ExploreTask;
        public PCLogisticRequestEvent EventTask;
        public override PCLogisticPriority GetLogisticPriority() => LogisticPriority;
        /// <summary>
        /// The checks run in order: derelict controller, deposit group (only a concrete
        /// PCDepositGroup), exploration request, event request. The first one set wins, and the
        /// result is null when none applies.
        /// </summary>
        private PCLogisticPriority LogisticPriority
        {
            get
            {
                if (DerelictModulesController)
                    return DerelictModulesController.RelatedBuildingInstance.LogisticPriority;
                else if (DepositGroup is PCDepositGroup depositGroup)
                    return depositGroup.LogisticPriority;
                else
                if (ExploreTask)
                    return ExploreTask.ExplorationPoint.LogisticPriority;
                else
                    if (EventTask)
                    return EventTask.EventProvider.RequestProvider.LogisticPoint.StructureInstance.BuildingInstance.LogisticPriority;
                return null;
            }
        }
    }
}
