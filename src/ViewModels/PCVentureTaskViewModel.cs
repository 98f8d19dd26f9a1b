/*
 * Drives one venture task row from a PCVentureTaskModel, exposing which module to show, the task
 * name, the priority and the worker counts. Set stores the model, subscribes to the derelict
 * building's primary workforce so worker changes refresh the row, and may play the
 * priority-changed animation. FocusCameraOnRequestEndPoint and MakeTopPriority check the task
 * kinds in a fixed order and raise the matching UnityEvent. The priority step buttons only forward
 * the model and step.
 */
using PC.Citizens;
using PC.Laws;
using PC.Logistics;
using VM.MVVM;
using UnityEngine;
using UnityEngine.Events;
using PC.Extensions;
using PC.Buildings;
using PC.TerrainGrid;

namespace PC.ViewModels
{
    public class PCVentureTaskViewModel : MVVMGenericDefaultViewModel<PCVentureTaskModel>
    {
        public UnityEvent<PCTerrainGridTile, PCLogisticRequest> EventDestinationTile;
        public UnityEvent<PCStructureInstance> EventDestinationStructure;
        public UnityEvent<IDepositGroup> EventDestinationDepositGroup;
        public UnityEvent<PCLogisticPriority> EventSetTopPriority;
        public UnityEvent<PCStorageTaskModelWithPriority, int, int> EventMoveTaskPriority;
        public UnityEvent EventPlayPriorityChangedAnimation;
        public UnityEvent EventCancelPriorityChangedAnimation;
        [MVVMBiding] public IDepositGroup DepositGroup => Model.DepositGroup;
        [MVVMBiding] public PCBuildingDerelictModulesController DerelictModulesController => Model.DerelictModulesController;
        [MVVMBiding] public PCLogisticRequestExplore ExploreLogisticRequest => Model.ExploreTask;
        [MVVMBiding] public PCLogisticRequestEvent EventLogisticRequest => Model.EventTask;
        /// <summary>
        /// An exploration request takes precedence over an event request; the result is null when
        /// neither is set.
        /// </summary>
        [MVVMBiding] public PCLogisticRequest LogisticRequest => ExploreLogisticRequest ? Model.ExploreTask : !EventLogisticRequest ? null : Model.EventTask;
        [MVVMBiding] public bool ShowDepositInstanceModule => DepositGroup != null;
        [MVVMBiding] public bool ShowDerelictInstanceModule => DerelictModulesController;
        /// <summary>
        /// Several modules can be shown at once, because each flag checks its own field
        /// independently.
        /// </summary>
        [MVVMBiding] public bool ShowExplorationModule => ExploreLogisticRequest || EventLogisticRequest;
        [MVVMBiding] public int Priority => Model.Priority;
        [MVVMBiding] public string PriorityString => Model.CurrentTopPriorityValue.ToString();
        /// <summary>
        /// Without a workforce the active count falls back to 1 and the slot count to 0, so the row
        /// reads "1" and "/0".
        /// </summary>
        [MVVMBiding] public string ActiveWorkersCountString => ActiveWorkersCount.ToString();
        [MVVMBiding] public string WorkersSlotCountString => "/" + WorkersSlotCount;
        [MVVMBiding] public bool ShowSeparator => !Model.IsLastOnList;
        [MVVMBiding] public bool MoveUpButtonInteractable => !Model.IsFirstOnList;
        [MVVMBiding] public bool MoveDownButtonInteractable => !Model.IsLastOnList;
        /// <summary>
        /// Names are chosen in this order: exploration, event, derelict building. Anything else,
        /// such as a deposit group, gets the scavenge header.
        /// </summary>
        [MVVMBiding] public string TaskName
        {
            get
            {
                if (ExploreLogisticRequest)
                    return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ExplorationHeader.GetTranslationFromId();

                if (EventLogisticRequest)
                    return LocalizationStaticKeys.BUILDINGPANEL_Derelict_Approach_Button.GetTranslationFromId();

                else if (DerelictModulesController)
                    return DerelictModulesController.RelatedBuildingInstance.GetNameKey().GetTranslationFromId();

                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ScavengeExploreHeader.GetTranslationFromId();
            }
        }
        private PCCitizenWorkforce Workforce { get; set; }
        private int ActiveWorkersCount => !Workforce ? 1 : Workforce.GetTotalWorkforceCount();
        private int WorkersSlotCount => !Workforce ? 0 : Workforce.GetWorkforceSlots();
        /// <summary>
        /// Unlike the construction row, there is no null check on the model, so a null model throws
        /// when BindToEvents reads it.
        /// </summary>
        public override void Set(PCVentureTaskModel model)
        {
            EventCancelPriorityChangedAnimation?.Invoke();
            Model = model;
            BindToEvents();
            InvokeEventModelViewChanged();

            if (Model.PlayPriorityChangedAnimationOnEnable)
            {
                EventPlayPriorityChangedAnimation?.Invoke();
                // The animation event is raised before the TopPriorityModified flag is reset.
                // Resetting the flag relies on the model resolving a non-null priority.
                Model.GetLogisticPriority().TopPriorityModified = false;
            }
        }
        /// <summary>
        /// A workforce exists only for derelict tasks, taken from the related building's primary
        /// workforce. Removing before adding prevents a second subscription when the same workforce
        /// is bound again.
        /// </summary>
        private void BindToEvents()
        {
            if (DerelictModulesController)
                Workforce = DerelictModulesController.RelatedBuildingInstance.GetPrimaryWorkforce();
            else
                Workforce = null;

            if (Workforce)
            {
                Workforce.EventWorkforceValueChanged -= Refresh;
                Workforce.EventWorkforceValueChanged += Refresh;
            }
        }
        /// <summary>
        /// Detaches only from the currently bound workforce.
        /// </summary>
        private void OnDisable()
        {
            if (Workforce)
                Workforce.EventWorkforceValueChanged -= Refresh;
        }
        private void Refresh(PCCitizenWorkforce _) => InvokeEventModelViewChanged();
        private void Refresh(PCDepositGroup _) => InvokeEventModelViewChanged();

        /// <summary>
        /// The focus target is picked in order. A derelict building with a live related instance
        /// comes first, then a deposit group. An exploration request comes next, using its path
        /// destination tile or else its provider's logistic point tile; if it has neither, the
        /// event check still runs. Each match raises one event and returns.
        /// </summary>
        public void FocusCameraOnRequestEndPoint()
        {
            if (DerelictModulesController && DerelictModulesController.RelatedBuildingInstance)
            {
                EventDestinationStructure?.Invoke(DerelictModulesController.RelatedBuildingInstance.ProvideStructureInstance);
                return;
            }

            if (DepositGroup != null)
            {
                EventDestinationDepositGroup?.Invoke(DepositGroup);
                return;
            }

            if (ExploreLogisticRequest)
            {
                PCLogisticPoint logisticPathDestination = ExploreLogisticRequest.LogisticPath ? ExploreLogisticRequest.LogisticPath.GetDestination() : null;
                if (logisticPathDestination)
                {
                    EventDestinationTile?.Invoke(logisticPathDestination.Tile, ExploreLogisticRequest);
                    return;
                }

                PCLogisticPoint logisticProviderPoint = ExploreLogisticRequest.GetProvider() ? ExploreLogisticRequest.GetProvider().LogisticPoint : null;
                if (logisticProviderPoint)
                {
                    EventDestinationTile?.Invoke(logisticProviderPoint.Tile, ExploreLogisticRequest);
                    return;
                }
            }

            if (EventLogisticRequest)
            {
                // Follows the event provider's request chain to the structure that owns the
                // logistic point; this assumes every link is set.
                var requestingStructure = EventLogisticRequest.EventProvider.RequestProvider.LogisticPoint.StructureInstance;
                EventDestinationStructure?.Invoke(requestingStructure);
                return;
            }
        }
        /// <summary>
        /// Uses the same order as the model's LogisticPriority. For event requests, the priority is
        /// raised only when the requesting structure and its building instance both exist.
        /// </summary>
        public void MakeTopPriority()
        {
            if (DerelictModulesController)
                EventSetTopPriority?.Invoke(DerelictModulesController.RelatedBuildingInstance.LogisticPriority);
            else if (DepositGroup is PCDepositGroup depositGroup)
                EventSetTopPriority?.Invoke(depositGroup.LogisticPriority);
            else
                if (ExploreLogisticRequest)
                EventSetTopPriority?.Invoke(ExploreLogisticRequest.ExplorationPoint.LogisticPriority);
            else
                if (EventLogisticRequest)
            {
                PCStructureInstance requestStructure = EventLogisticRequest.EventProvider.RequestProvider.LogisticPoint.StructureInstance;
                if (requestStructure && requestStructure.BuildingInstance)
                    EventSetTopPriority?.Invoke(requestStructure.BuildingInstance.LogisticPriority);
            }
        }
        /// <summary>
        /// Passes 1 as the second argument, where the construction row passes 0.
        /// </summary>
        public void InvokeEventChangePriority(int step)
        {
            EventMoveTaskPriority?.Invoke(Model, 1, step);
        }
    }
}
