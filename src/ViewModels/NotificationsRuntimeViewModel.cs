/*
 * Keeps an on-screen list of notification logs taken from the notification manager's state, newest
 * first and held near MaxNotificationsOnScreen. Set builds a fresh list, subscribes to the state's
 * log-added event and rebinds the go-to-last-event input. Each added log subscribes its own
 * display-ended event to RemoveLog, so a log leaves the list when its display time ends. When the
 * list is full, the oldest entry not marked to stay is told to end its display early. BindToEvents
 * runs before base.Set, so Model still holds the previous manager while the old subscription is
 * removed.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Notifications;
using PC.PCInput;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class NotificationsRuntimeViewModel : MVVMGenericDefaultViewModel<PCNotificationManager>
    {
        [MVVMBiding] public List<NotificationsLogModel> NotificationLogs { get; set; }
        [Inject] IInputManager InputManager;
        [SerializeField] private int MaxNotificationsOnScreen = 8;

        public override void Set(PCNotificationManager model)
        {
            NotificationLogs = new List<NotificationsLogModel>();
            BindToEvents(model);
            // Removing the handler before adding it keeps repeated Set calls from subscribing the
            // same handler twice.
            InputManager.EventGoToLastEventButtonDown -= OnGoToLastEventButtonDown;
            InputManager.EventGoToLastEventButtonDown += OnGoToLastEventButtonDown;
            base.Set(model);
        }

        
        
        #region Events
        
        void BindToEvents(PCNotificationManager model)
        {
            if (model == null)
            {
                UnbindFromEvents();
                Model = null;
                return;
            }

            // Model is still the previously set manager here, because base.Set only runs after
            // binding.
            if (Model == model) return;
            UnbindFromEvents();
            model.GetState().EventNotificationLogAdded += AddLogAndRefresh;
        }

        void AddLogAndRefresh(PCNotificationLog log)
        {
            // With the default cap of 8 and eight entries shown, the oldest unmarked entry is
            // ended early. If every entry is marked to stay, nothing is ended and the new log
            // still goes in.
            if (NotificationLogs.Count >= MaxNotificationsOnScreen)
            {
                // FindLast finds the oldest candidate, because new logs are inserted at index 0.
                NotificationsLogModel lastUnmarkedLog = NotificationLogs.FindLast(l => l.IsMarkedForKeepingOnScreen == false);
                if (lastUnmarkedLog != null)
                {
                    lastUnmarkedLog.NotificationLog.EndDisplayEarly();
                }
            }
            NotificationLogs.Insert(0,new NotificationsLogModel(){ NotificationLog = log, IsMarkedForKeepingOnScreen = false});
            log.EventNotificationDisplayTimeEnded += RemoveLog;
            InvokeEventModelViewChanged();
        }

        void RemoveLog(PCNotificationLog log)
        {
            log.EventNotificationDisplayTimeEnded -= RemoveLog;
            // If no wrapper matches, FirstOrDefault yields null and List.Remove returns false
            // without changing the list.
            NotificationLogs.Remove(NotificationLogs.FirstOrDefault(logToRemove => logToRemove.NotificationLog == log));
            InvokeEventModelViewChanged();
        }
        
        void UnbindFromEvents()
        {
            if (Model == null) return;
            Model.GetState().EventNotificationLogAdded -= AddLogAndRefresh;
        }

        private void OnDestroy()
        {
            UnbindFromEvents();
            InputManager.EventGoToLastEventButtonDown -= OnGoToLastEventButtonDown;
            Model = null;
        }

        void OnGoToLastEventButtonDown()
        {
            // First() throws on an empty list, so an empty list returns early.
            if (NotificationLogs.Any() == false) return;
            // Since inserts go to the front, First() is the newest entry still on screen.
            NotificationsLogModel lastLogModel = NotificationLogs.First();
            if(lastLogModel == null) return;
            lastLogModel.NotificationLog.CallGoToLocationAction();
        }

        #endregion
        
    }
}
