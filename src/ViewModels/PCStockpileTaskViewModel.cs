/*
 * Drives one row of the stockpile task list. It reads a PCResourceStructureInstanceManager through
 * its StockpileTaskModel and shows how many of that manager's requests have an executor, out of
 * the total. Row actions are passed on as UnityEvents. Set subscribes the row to the manager's
 * state changes and to executor assignments, and OnDisable removes those handlers, so a row must
 * go through Set again before it is shown after a rebind. Priority moves are sent with type 2,
 * which PCStorageTasksViewModel.ChangePriority treats as the stockpile list.
 */
using System.Linq;
using PC;
using PC.Logistics;
using PC.Extensions;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCStockpileTaskViewModel : MVVMGenericDefaultViewModel<StockpileTaskModel>
    {
        //eventy specyficzne dla tego viewmodelu
        public UnityEvent<PCStructureInstance> EventDestinationStructure;
        public UnityEvent<PCLogisticPriority> EventSetTopPriority;
        [Inject] private PCExecutorsManager ExecutorsManager;

        public UnityEvent EventPlayPriorityChangedAnimation;
        public UnityEvent EventCancelPriorityChangedAnimation;
        public UnityEvent<PCStorageTaskModelWithPriority, int, int> EventMoveTaskPriority;


        private PCStructureInstance StructureInstance => Model.StructureInstance;
        private PCResourceStructureInstanceManager ResourceStructureInstanceManager => Model.ResourceStructureInstanceManager;

        /// <summary>
        /// These manager bindings return null while no model is set, instead of reaching the
        /// manager through a missing model.
        /// </summary>
        [MVVMBiding] public PCResourceSupplyManager SupplyManager
        {
            get
            {
                if (Model == null) return null;

                return ResourceStructureInstanceManager.SupplyManager;
            }
        }

        [MVVMBiding] public PCResourceHeapManager HeapManager
        {
            get
            {
                if (Model == null) return null;

                return ResourceStructureInstanceManager.HeapManager;
            }
        }

        /// <summary>
        /// With 3 requests, 2 of which have an executor, these two bindings show "2" and "/3".
        /// </summary>
        [MVVMBiding] public string ActiveWorkersCountString => ActiveWorkersCount.ToString();
        [MVVMBiding] public string WorkersSlotCountString => "/"+ WorkersSlotCount;
        /// <summary>
        /// IsFirstOnList and IsLastOnList are set by the list builder after sorting. The top row
        /// therefore cannot move up, and the bottom row cannot move down and has no separator below
        /// it.
        /// </summary>
        [MVVMBiding] public bool ShowSeparator => !Model.IsLastOnList;
        [MVVMBiding] public bool MoveUpButtonInteractable => !Model.IsFirstOnList;
        [MVVMBiding] public bool MoveDownButtonInteractable => !Model.IsLastOnList;
        [MVVMBiding]
        public string TaskName
        {
            get
            {
                // When there is no structure at the manager's logistic point, the row falls back
                // to the generic resource delivery task name.
                if (!StructureInstance) return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ResourceDeliveryTaskName.GetTranslationFromId();
                else return StructureInstance.GetNameKey().GetTranslationFromId();
            }
        }

        public override void Set(StockpileTaskModel model)
        {
            // Any running priority animation is cancelled before the null check, so binding the
            // row to nothing also stops it.
            EventCancelPriorityChangedAnimation?.Invoke();
            if (model == null) return;

            base.Set(model);

            // Each handler is removed before it is added, so repeated Set calls do not stack
            // duplicate subscriptions.
            ResourceStructureInstanceManager.EventNonSerializedStateChanged -= Refresh;
            ResourceStructureInstanceManager.EventNonSerializedStateChanged += Refresh;
            ExecutorsManager.EventNonSerializedExecutorSet -= Refresh;
            ExecutorsManager.EventNonSerializedExecutorSet += Refresh;
            if (Model.PlayPriorityChangedAnimationOnEnable)
            {
                EventPlayPriorityChangedAnimation?.Invoke();
                // The flag is cleared right after the animation starts, so the animation plays
                // once per priority change and not on every later rebind.
                Model.GetLogisticPriority().TopPriorityModified = false;
            }
        }
        private void OnDisable()
        {
            ExecutorsManager.EventNonSerializedExecutorSet -= Refresh;
            // The manager handler is removed only when a model exists, because the manager is
            // reached through the model.
            if (Model == null) return;

            ResourceStructureInstanceManager.EventNonSerializedStateChanged -= Refresh;
        }
        private void Refresh(PCLogisticRequestProvider provider)
        {
            InvokeEventModelViewChanged();
        }
        private void Refresh(PCLogisticRequestExecutor executor)
        {
            if (Model == null) return;
            // The executor event fires for any executor, so the row refreshes only when that
            // executor serves one of its own manager's requests.
            if (ResourceStructureInstanceManager.Requests.All(r => r.Executor != executor)) return;

            InvokeEventModelViewChanged();
        }
        private int ActiveWorkersCount
        {
            get
            {
                if (Model == null) return 0;
                return ResourceStructureInstanceManager.Requests.Count(r => r.Executor != null);
            }
        }
        private int WorkersSlotCount
        {
            get
            {
                // With no model the slot count is 1, so the text reads "/1".
                if (Model == null) return 1;
                return ResourceStructureInstanceManager.Requests.Count();
            }
        }
        public void FocusCameraOnRequestEndPoint()
        {
            EventDestinationStructure?.Invoke(StructureInstance);
        }
        public void MakeTopPriority()
        {
            if (!StructureInstance) return;

            EventSetTopPriority?.Invoke(StructureInstance.BuildingInstance.LogisticPriority);
        }
        /// <summary>
        /// The literal 2 selects the stockpile list in ChangePriority. A positive step moves the
        /// row up, and zero or less moves it down.
        /// </summary>
        public void InvokeEventChangePriority(int step)
        {
            EventMoveTaskPriority?.Invoke(Model, 2, step);
        }
    }
}
