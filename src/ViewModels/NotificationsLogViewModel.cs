/*
 * Presents one notification log entry to bound views: its text, its icon, a color picked from its
 * priority, and whether it links to a location. The model pairs the log with a keep-on-screen
 * flag. MarkForKeepingOnScreen and MarkAsReadyToRemove toggle that flag while cancelling or
 * resetting the log's display coroutine, and Set clears a leftover flag when a model is assigned.
 * While bound, the view model listens to the log's stack-value event and refreshes the bindings on
 * each change; the subscription moves to each new model and is dropped on disable. The three
 * Invoke methods at the end let other code start animations wired in the inspector.
 */
using MVVM.Extensions;
using PC.Extensions;
using PC.Notifications;
using UnityEngine;
using UnityEngine.Events;
using VM;
using VM.MVVM;

namespace PC.ViewModels
{
    /// <summary>
    /// Binding data for one notification card. The flag is set by MarkForKeepingOnScreen and
    /// cleared by MarkAsReadyToRemove, or by Set once the model is assigned. The flag travels with
    /// the model, not with the view model.
    /// </summary>
    public class NotificationsLogModel
    {
        public PCNotificationLog NotificationLog;
        public bool IsMarkedForKeepingOnScreen;
    }

    public class NotificationsLogViewModel : MVVMGenericDefaultViewModel<NotificationsLogModel>
    {
        [SerializeField, Header("Events")]
        private UnityEvent<float> EventSmoothPositionTransition;
        [SerializeField]
        private UnityEvent EventKillCurrentAnimation;
        [SerializeField]
        private UnityEvent EventBeginAppearAnimation;

        /// <summary>
        /// Every binding below reads through this, so each assumes a model with a log has been set.
        /// </summary>
        private PCNotificationLog NotificationsLog => Model.NotificationLog;

        [MVVMBidingAttribute]
        public string NotificationText
        {
            get
            {
                return NotificationsLog.Text;
            }
        }

        [MVVMBidingAttribute]
        public Sprite NotificationIcon
        {
            get
            {
                return NotificationsLog.Icon;
            }
        }

        [MVVMBidingAttribute]
        public bool HasIcon
        {
            get
            {
                // Uses Unity's overloaded comparison, so a destroyed sprite also reads as no icon.
                return NotificationsLog.Icon != null;
            }
        }

        [MVVMBidingAttribute]
        public bool IsNotSeen
        {
            get
            {
                // Always false: nothing in this class tracks a seen state, and MarkAsSeen only
                // refreshes the bindings.
                return false;
            }
        }

        [MVVMBidingAttribute]
        public Color NotificationColor
        {
            get
            {
                // Critical is tested first, then Alarming; every other priority level gets
                // DefaultColor.
                if (NotificationsLog.NotificationPriorityLevel == ENotificationPriorityLevel.Critical)
                {
                    return CriticalColor;
                }

                if (NotificationsLog.NotificationPriorityLevel == ENotificationPriorityLevel.Alarming)
                {
                    return AlarmingColor;
                }
                return DefaultColor;
            }
        }

        /// <summary>
        /// These are serialized, so values saved on the component in the inspector replace these
        /// initializers.
        /// </summary>
        [SerializeField] private Color CriticalColor = new Color(226/255f, 118/255f, 93/255f, 255f / 255f);
        [SerializeField] private Color AlarmingColor = new Color(248f / 255f, 243f / 255f, 136f / 255f, 255f / 255f);
        [SerializeField] private Color DefaultColor = new Color(242f / 255f, 239f / 255f, 233f / 255f, 255f / 255f);

        public void MarkAsSeen()
        {
            // Only refreshes the bindings; no seen state is stored.
            InvokeEventModelViewChanged();
        }

        public void MarkForKeepingOnScreen()
        {
            // Stops the log's timed display so the card stays up, then records that on the model
            // so a later Set can undo it.
            NotificationsLog.CancelNotificationDisplayCoroutine();
            Model.IsMarkedForKeepingOnScreen = true;
        }

        public void MarkAsReadyToRemove()
        {
            // Restarts the display coroutine that MarkForKeepingOnScreen cancelled, and clears the
            // flag.
            NotificationsLog.ResetNotificationDisplayCoroutine();
            Model.IsMarkedForKeepingOnScreen = false;
        }

        public void CallGoToLocationAction()
        {
            NotificationsLog.CallGoToLocationAction();
        }

        [MVVMBidingAttribute]
        public bool IsNotificationLinkingToLocation
        {
            get
            {
                // Only the listed types return true; any other type, including an enum value with
                // no case here, falls through to false.
                switch (NotificationsLog.NotificationType)
                {
                    // List here all notifications that can link to a location

                    // AWARENESS
                    case ENotificationType.EnemyAwarenessValueChanged:
                    case ENotificationType.EnemyAwarenessStateChanged:
                    case ENotificationType.EnemyLostAwarenessOfPlayer:
                    // WORLD INTERACTION
                    case ENotificationType.AutomaticDoorsOpened:
                    case ENotificationType.AutomaticDoorsFailedToOpen:
                    case ENotificationType.PitFellInto:
                    case ENotificationType.ElevatorOpening:
                    case ENotificationType.ElevatorOpened:
                    case ENotificationType.ElevatorClosing:
                    case ENotificationType.ElevatorClosed:
                    // THREAT
                    case ENotificationType.EnemyDetectingNoise:
                    case ENotificationType.EnemyDetectingUncoveredBodies:
                    case ENotificationType.ThreatFocusTimeEnded:
                    case ENotificationType.NpcStateThreatPartnerKoDUpdate:
                    case ENotificationType.NpcStateThreatPartnerDeadUpdate:
                    // UTILITY
                    case ENotificationType.TeleportationUtilityUsed:
                    case ENotificationType.StealthUtilityUsed:
                    case ENotificationType.BreachUtilityUsed:
                    // MACHINES
                    case ENotificationType.MachineDestroyed:
                    case ENotificationType.MachineHasStartedHacking:
                    case ENotificationType.MachineHasFinishedHacking:
                    // PLAN EXECUTION
                    case ENotificationType.OrderExecutionRemainingHoursInfo:
                    case ENotificationType.ActionTargetChanged:
                    case ENotificationType.OrderExecutionStarted:
                    // OTHER
                    case ENotificationType.EnemySpottedPlayer:
                    case ENotificationType.EnemyAlarmRaised:
                    case ENotificationType.AlarmTriggered:
                    case ENotificationType.CameraDetectedPlayer:
                    case ENotificationType.DoorsLocked:
                    case ENotificationType.DoorsUnlocked:
                    case ENotificationType.ItemPickedUp:
                    case ENotificationType.BodyHidden:
                    case ENotificationType.NpcKnockedOut:
                    case ENotificationType.NpcKilled:
                    case ENotificationType.NpcStateThreatUpdate:
                    case ENotificationType.TerminalHacked:
                    case ENotificationType.DistractionUsed:
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// BindToEvents must run before base.Set because it unsubscribes through the current Model;
        /// running it after the swap would unhook the new log and leave the old one hooked. Passing
        /// the same model again keeps the existing subscription and adds none.
        /// </summary>
        public override void Set(NotificationsLogModel model)
        {
            BindToEvents(model);

            base.Set(model);

            // A model still flagged to stay on screen has its flag cleared and its display
            // coroutine reset, so it goes back to timed display instead of staying pinned after
            // reassignment.
            if (Model != null && Model.IsMarkedForKeepingOnScreen)
            {
                Model.IsMarkedForKeepingOnScreen = false;
                Model.NotificationLog.ResetNotificationDisplayCoroutine();
            }
        }

        private void BindToEvents(NotificationsLogModel model)
        {
            // A null model drops the old subscription and clears Model here, ahead of base.Set.
            if (model == null)
            {
                UnbindFromEvents();
                Model = null;
                return;
            }
            // The same model is already subscribed; returning here avoids adding Refresh twice,
            // which would refresh twice per change.
            if (Model == model)
            {
                return;
            }
            UnbindFromEvents();
            // At this point Model is still the old model, so the old log is unhooked before the
            // new one is hooked.
            model.NotificationLog.EventNotificationStackValueChanged += Refresh;
        }

        /// <summary>
        /// The stack value passed by the event is not needed, because any change refreshes every
        /// binding.
        /// </summary>
        private void Refresh(int a)
        {
            InvokeEventModelViewChanged();
        }

        private void UnbindFromEvents()
        {
            // Without a model nothing was subscribed.
            if (Model == null)
            {
                return;
            }
            NotificationsLog.EventNotificationStackValueChanged -= Refresh;
        }

        private void OnDisable()
        {
            // Drops the subscription while hidden so a disabled card does not refresh; Model
            // itself is kept.
            UnbindFromEvents();
        }

        public void RefreshViewModel()
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// These three only raise events wired on the component, passing yPosition through
        /// unchanged. Nothing happens when no listener is assigned.
        /// </summary>
        public void InvokeEventSmoothPositionTransition(float yPosition)
        {
            EventSmoothPositionTransition?.Invoke(yPosition);
        }

        public void InvokeEventKillCurrentAnimation()
        {
            EventKillCurrentAnimation?.Invoke();
        }

        public void InvokeEventBeginAppearAnimation()
        {
            EventBeginAppearAnimation?.Invoke();
        }
    }
}
