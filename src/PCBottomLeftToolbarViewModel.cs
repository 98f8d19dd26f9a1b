/*
 * Toolbar view model that exposes task counts, labels and a tooltip from a PCTaskListViewModel,
 * and forwards task events to inspector-assigned UnityEvents that start or stop a new-task
 * animation. Initialize must run before any bound property is read, because every one of them
 * dereferences TaskListViewModel. After Initialize, a task added through the notification manager
 * state raises the play event. A seen-state change or an empty task list raises the stop event and
 * refreshes the bindings.
 */
using PC.ViewModels;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;
using PC.Extensions;
using PC.Conditions;
using PC.Notifications;

namespace PC {
    [MVVMBiding]
    public class PCBottomLeftToolbarViewModel : MVVMViewModel {
        [SerializeField]
        UnityEvent EventPlayNewTaskAnimation;

        [SerializeField]
        UnityEvent EventStopNewTaskAnimation;

        PCTaskListViewModel TaskListViewModel { get; set; }

        [SerializeField]
        Animator NotificationBellAnimator;

        [Inject]
        PCNotificationManager NotificationManager;

        bool Initialized;

        [MVVMBiding]
        public string UnreadTaskCountString => TaskListViewModel.UnreadTaskCountString;
        [MVVMBiding]
        public string TaskCountString => TaskListViewModel.TaskCountString;
        [MVVMBiding]
        public bool ShouldDisplayUnreadTasksLabel => TaskListViewModel.UnreadTaskCount > 0;
        [MVVMBiding]
        public bool ShouldDisplayTasksLabel => TaskListViewModel.TaskCount > 0;

        [MVVMBiding]
        public bool ShouldTaskListToggleBeInteractable => TaskListViewModel.TaskCount > 0;

        /// <summary>
        /// With TaskCount 0 the toggle is not interactable and shows the empty-list description;
        /// any positive count shows the normal description.
        /// </summary>
        [MVVMBiding]
        public string TaskListToggleTooltip {
            get {
                if (!ShouldTaskListToggleBeInteractable) {
                    return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_TaskListToggleEmptyDescription.GetTranslationFromId();
                }
                return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_TaskListToggleDescription.GetTranslationFromId();
            }
        }

        public void Initialize(PCTaskListViewModel taskListViewModel) {
            // Only the first call takes effect; later calls keep the original task list view model
            // and do not rebind.
            if (Initialized) {
                return;
            }
            TaskListViewModel = taskListViewModel;
            Initialized = true;
            BindToEvents();
            InvokeEventModelViewChanged();
        }

        void BindToEvents() {
            // Without a task list view model nothing is subscribed.
            if (TaskListViewModel == null) {
                UnbindFromEvents();
                return;
            }
            // Removing the handlers first keeps a repeated bind from attaching each handler twice.
            UnbindFromEvents();
            NotificationManager.GetState().EventTaskAdded += InvokeEventPlayNewTaskAnimation;
            TaskListViewModel.EventIsSeenChangedInModel += InvokeEventStopNewTaskAnimation;
            TaskListViewModel.EventViewModelChanged += CheckTaskStateAndRefresh;
        }

        void UnbindFromEvents() {
            // The notification subscription is removed only when a task list view model is set.
            if (TaskListViewModel == null) {
                return;
            }
            NotificationManager.GetState().EventTaskAdded -= InvokeEventPlayNewTaskAnimation;
            TaskListViewModel.EventIsSeenChangedInModel -= InvokeEventStopNewTaskAnimation;
            TaskListViewModel.EventViewModelChanged -= CheckTaskStateAndRefresh;
        }

        public void PlayAnimation() {
            // Plays the named state directly on the bell animator, separately from the
            // UnityEvent-driven animation.
            NotificationBellAnimator.Play("NotificationIconAnimation");
        }

        void InvokeEventPlayNewTaskAnimation(PCNotificationTask task) {
            EventPlayNewTaskAnimation?.Invoke();
        }

        void InvokeEventStopNewTaskAnimation() {
            EventStopNewTaskAnimation?.Invoke();
            InvokeEventModelViewChanged();
        }

        void CheckTaskStateAndRefresh() {
            // When the task count reaches 0, any running new-task animation is stopped before the
            // bindings refresh.
            if (!ShouldDisplayTasksLabel) {
                InvokeEventStopNewTaskAnimation();
            }

            InvokeEventModelViewChanged();
        }

        protected override bool IsModelNotNull() {
            // Always reports a model as present; the bound values here read TaskListViewModel
            // rather than a model.
            return true;
        }
    }
}
