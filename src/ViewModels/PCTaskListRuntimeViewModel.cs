/*
 * Sorts the notification manager's current tasks into urgent, important and normal lists, each
 * wrapping a task in an element model that tracks whether the player has seen it.
 * PCTaskListViewModel fills the lists on Set, then follows the state's task-added and task-removed
 * events. After each change it re-marks which element is last and refreshes the view.
 * PCTaskListElementViewModel shows one element, refreshes when its task's stack value changes, and
 * can mark the element seen or jump to the task's location. Unread and total counts are summed
 * across all three lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using KP.Utils;
using PC.Managers;
using PC.Notifications;
using PC.ShoppingList;
using PC.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCTaskElementModel
    {
        public PCNotificationTask TaskElement;
        private bool _IsSeen;
        public event Action EventIsSeenChanged;
        /// <summary>
        /// Changes the flag without raising EventIsSeenChanged, so a bulk update can send a single
        /// notification afterwards.
        /// </summary>
        public void SetIsSeenWithoutNotify(bool value) => _IsSeen = value;

        public bool IsSeen
        {
            get => _IsSeen;
            set
            {
                _IsSeen = value;
                EventIsSeenChanged?.Invoke();
            }
        }

        /// <summary>
        /// Only MarkLastElementOnList sets this flag, and the element view hides its separator when
        /// it is set.
        /// </summary>
        public bool IsLastItem;
    }

    public class PCTaskListElementViewModel : MVVMGenericDefaultViewModel<PCTaskElementModel>
    {
        [SerializeField] private Sprite DefaultTaskElementIcon;
        private PCNotificationTask TaskElement => Model.TaskElement;

        [MVVMBiding] public string TaskElementText => TaskElement.Text;
        /// <summary>
        /// A missing or destroyed task icon falls back to the serialized default sprite.
        /// </summary>
        [MVVMBiding] public Sprite TaskElementIcon => TaskElement.Icon ? TaskElement.Icon : DefaultTaskElementIcon;
        [MVVMBiding] public bool IsMarkedAsNotSeen => !Model.IsSeen;

        [MVVMBiding] public bool ShowSeparator => !Model.IsLastItem;

        public void MarkAsSeen()
        {
            // Marking an already seen element raises no event and causes no refresh.
            if(Model.IsSeen) return;
            Model.IsSeen = true;
            InvokeEventModelViewChanged();
        }

        public void CallGoToLocationAction()
        {
            TaskElement.CallGoToLocationAction();
        }

        public override void Set(PCTaskElementModel model)
        {
            BindToEvents(model);
            base.Set(model);
        }

        void BindToEvents(PCTaskElementModel model)
        {
            if (model == null)
            {
                UnbindFromEvents();
                Model = null;
                return;
            }

            // Model is still the previous element here, because base.Set runs after binding.
            if (Model == model) return;
            UnbindFromEvents();
            model.TaskElement.EventNotificationStackValueChanged += Refresh;
        }

        /// <summary>
        /// The new stack value is ignored, and the element view simply re-reads its bindings.
        /// </summary>
        private void Refresh(int a)
        {
            InvokeEventModelViewChanged();
        }

        void UnbindFromEvents()
        {
            if (Model == null) return;
            // TaskElement reads Model.TaskElement, so this unsubscribes from the previously bound
            // task.
            TaskElement.EventNotificationStackValueChanged -= Refresh;
        }
    }

    public class PCTaskListViewModel : MVVMGenericDefaultViewModel<PCNotificationManager>
    {
        public event Action EventIsSeenChangedInModel;
        public event Action EventTaskListEmpty;
        [MVVMBiding] public List<PCTaskElementModel> UrgentTaskList { get; set; }
        [MVVMBiding] public List<PCTaskElementModel> ImportantTaskList { get; set; }
        [MVVMBiding] public List<PCTaskElementModel> NormalTaskList { get; set; }
        [MVVMBiding] public bool AnyUrgentTask => UrgentTaskList.Any();
        [MVVMBiding] public bool AnyImportantTask => ImportantTaskList.Any();
        [MVVMBiding] public bool AnyNormalTask => NormalTaskList.Any();

        /// <summary>
        /// Counts the elements not yet seen across all three lists. For example, 1 unseen urgent
        /// task plus 2 unseen normal tasks gives 3.
        /// </summary>
        public int UnreadTaskCount => 
            UrgentTaskList.Count(task => task.IsSeen == false) +
            ImportantTaskList.Count(task => task.IsSeen == false) + 
            NormalTaskList.Count(task => task.IsSeen == false);
        public int TaskCount => 
            UrgentTaskList.Count() +
            ImportantTaskList.Count() + 
            NormalTaskList.Count();

        [MVVMBiding] public string UnreadTaskCountString => UnreadTaskCount.ToString();
        [MVVMBiding] public string TaskCountString => TaskCount.ToString();

        public void Refresh() => InvokeEventModelViewChanged();

        public override void Set(PCNotificationManager model)
        {
            UrgentTaskList = new List<PCTaskElementModel>();
            ImportantTaskList = new List<PCTaskElementModel>();
            NormalTaskList = new List<PCTaskElementModel>();
            // Tasks present at Set are added without calling MarkLastElementOnList, so their
            // IsLastItem flag is first assigned on the next add or remove.
            if (model != null)
            foreach (PCNotificationTask log in model.GetState().GetCurrentTasks())
            {
                AddLog(log);
            }
            BindToEvents(model);
            base.Set(model);
        }
        
        void BindToEvents(PCNotificationManager model)
        {
            if (model == null)
            {
                UnbindFromEvents();
                Model = null;
                return;
            }
            if (Model == model) return;
            
            UnbindFromEvents();
            model.GetState().EventTaskAdded += AddLogAndRefresh;
            model.GetState().EventTaskRemoved += RemoveLog;
        }
        
        void InvokeIsSeenChangedInModel() => EventIsSeenChangedInModel?.Invoke();

        /// <summary>
        /// Unseen elements are flagged silently, so no element-level event fires.
        /// EventIsSeenChangedInModel is then raised once, and no view refresh is requested.
        /// </summary>
        public void SetAllElementAsSeenByPlayer()
        {
            foreach (PCTaskElementModel logModel in UrgentTaskList.Where(t => t.IsSeen == false))
            {
                logModel.SetIsSeenWithoutNotify(true);
            }   
            foreach (PCTaskElementModel logModel in ImportantTaskList.Where(t => t.IsSeen == false))
            {
                logModel.SetIsSeenWithoutNotify(true);
            }   
            foreach (PCTaskElementModel logModel in NormalTaskList.Where(t => t.IsSeen == false))
            {
                logModel.SetIsSeenWithoutNotify(true);
            }   
            InvokeIsSeenChangedInModel();
        }

        void AddLog(PCNotificationTask task)
        {
            if (task == null) return;
            PCTaskElementModel newElement = new PCTaskElementModel(){TaskElement = task};
            // Any priority level other than urgent or important goes to the normal list. RemoveLog
            // uses the same mapping, so a task is searched for in the list it was added to.
            switch (task.NotificationPriorityLevel)
            {
                case ENotificationPriorityLevel.urgent:
                    UrgentTaskList.Add(newElement);
                    break;
                case ENotificationPriorityLevel.important:
                    ImportantTaskList.Add(newElement);
                    break;
                case ENotificationPriorityLevel.normal:
                default:
                    NormalTaskList.Add(newElement);
                    break;
            }
        }

        void AddLogAndRefresh(PCNotificationTask task)
        {
            AddLog(task);
            MarkLastElementOnList();
            InvokeEventModelViewChanged();
        }

        void RemoveLog(PCNotificationTask task)
        {
            switch (task.NotificationPriorityLevel)
            {
                case ENotificationPriorityLevel.urgent:
                    RemoveTaskFromList(task, UrgentTaskList);
                    break;
                case ENotificationPriorityLevel.important:
                    RemoveTaskFromList(task, ImportantTaskList);
                    break;
                case ENotificationPriorityLevel.normal:
                default:
                    RemoveTaskFromList(task, NormalTaskList);
                    break;
            }

            // EventTaskListEmpty is raised after every removal that leaves all three lists empty,
            // before the last-item flags are recomputed.
            if (TaskCount <= 0)
            {
                EventTaskListEmpty?.Invoke();
            }
            MarkLastElementOnList();
            InvokeEventModelViewChanged();
        }

        void RemoveTaskFromList(PCNotificationTask task, List<PCTaskElementModel> taskList)
        {
            PCTaskElementModel taskToRemove = taskList.FirstOrDefault(taskToRemove => taskToRemove.TaskElement == task);
            // A task that is not in the list is ignored.
            if (taskToRemove == null) return;
            taskList.Remove(taskToRemove);
        }
        
        /// <summary>
        /// All flags are cleared first, then only the last element of one list is flagged: normal
        /// if it has any, otherwise important, otherwise urgent. For example, urgent [a], important
        /// [b, c] and an empty normal list flag only c.
        /// </summary>
        void MarkLastElementOnList()
        {
            NormalTaskList.ForEach(t => {t.IsLastItem = false; });
            UrgentTaskList.ForEach(t => {t.IsLastItem = false; });
            ImportantTaskList.ForEach(t => {t.IsLastItem = false; });
            
            if (AnyNormalTask) NormalTaskList.Last().IsLastItem = true;
            else if (AnyImportantTask) ImportantTaskList.Last().IsLastItem = true;
            else if (AnyUrgentTask) UrgentTaskList.Last().IsLastItem = true;
        }
        
        void UnbindFromEvents()
        {
            if (Model == null) return;
            Model.GetState().EventTaskAdded -= AddLogAndRefresh;
            Model.GetState().EventTaskRemoved -= RemoveLog;
        }
    }
}
