/*
 * Shows the recent history of leader comments. OnEnable calls Set, which subscribes to the
 * comments recorder and fills the list; each new record rebuilds the list, and OnDisable
 * unsubscribes. EventOnEnable fires on every rebuild and once more in the first LateUpdate after
 * enabling. EventOnDisable fires on disable.
 */
using PC.Citizens;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCLeaderCommentHistoryViewModel : MVVMViewModel
    {
        [Inject]
        private PCCitizenLeadersCommentsManager LeadersCommentsManager;
        private PCAnyLeaderCommentRecorder LeadersCommentsRecorder;

        [MVVMBiding]
        public List<PCAnyLeaderCommentRecord> CommentsHistoryChat { get; set; }

        [MVVMBiding]
        public bool ShowNoCommentsLabel => !CommentsHistoryChat.Any();

        public UnityEvent EventOnEnable;
        public UnityEvent EventOnDisable;

        private bool EventOnEnableInvoked;

        /// <summary>
        /// Clearing the flag makes the next LateUpdate raise EventOnEnable one time after this
        /// enable.
        /// </summary>
        private void OnEnable()
        {
            Set();
            EventOnEnableInvoked = false;
        }

        private void LateUpdate()
        {
            if(!EventOnEnableInvoked)
            {
                if(EventOnEnable != null)
                {
                    EventOnEnable.Invoke();
                }
                EventOnEnableInvoked = true;
            }
        }

        private void OnDisable()
        {
            if(LeadersCommentsRecorder)
            {
                LeadersCommentsRecorder.EventNonSerializedNewRecordAdded -= Refresh;
            }
            if (EventOnDisable != null)
            {
                EventOnDisable.Invoke();
            }
        }

        /// <summary>
        /// Returns without subscribing or filling the list if the manager or its state is missing.
        /// </summary>
        public void Set()
        {
            if (!LeadersCommentsManager)
            {
                return;
            }

            PCCitizenLeadersCommentsManagerState model = LeadersCommentsManager.GetState();
            if (!model)
            {
                return;
            }

            LeadersCommentsRecorder = model.CommentsRecorder;
            LeadersCommentsRecorder.EventNonSerializedNewRecordAdded += Refresh;

            RefreshCommentsHistoryList();
        }

        private void Refresh(PCAnyLeaderCommentRecord a)
        {
            RefreshCommentsHistoryList();
        }

        /// <summary>
        /// Takes up to 10 records, drops the one at index 0 and reverses the rest, so 10 records
        /// give 9 shown lines.
        /// </summary>
        private void RefreshCommentsHistoryList()
        {
            //Fetching the maximum number of comments we want to display on screen
            CommentsHistoryChat = LeadersCommentsRecorder.LastComments(10);
            
            //We have to remove one last comment because the last comment is the same as the one displayed at the top
            if (CommentsHistoryChat.Count > 0)
            {
                CommentsHistoryChat.RemoveAt(0);
            }

            //So the oldest comments are at the top and the youngest at the bottom
            CommentsHistoryChat.Reverse();

            InvokeEventModelViewChanged();
            if (EventOnEnable != null)
            {
                EventOnEnable.Invoke();
            }
        }

        /// <summary>
        /// Counts as having a model whenever the comments manager was injected.
        /// </summary>
        protected override bool IsModelNotNull()
        {
            return LeadersCommentsManager;
        }
    }
}
