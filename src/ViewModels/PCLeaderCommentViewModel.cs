/*
 * Provides view models for leader comments. One takes a comment record and looks up its leader and
 * tribe by id in the citizen manager's leader table. Another passes a plain comment model's fields
 * straight through. A third watches the leader comments manager, reports whether a queued comment
 * can be triggered now, and refreshes whenever a snippet is activated or deactivated.
 */
using UnityEngine;
using VM.MVVM;
using PC.Citizens;
using Zenject;

namespace PC.ViewModels
{
	// ************ Passive Comments 
	public class PCAnyLeaderCommentRecordViewModel : MVVMGenericDefaultViewModel<PCAnyLeaderCommentRecord>
	{
		[Inject]private PCCitizenManager CitizenManager;
		
		[MVVMBiding] 
		public string LeaderComment
		{
			get
			{
				if (Model == null)
					return "";
				
				return Model.CommentText;
			}
		}

		/// <summary>
		/// Set fills these from the leader lookup; both stay null until a lookup succeeds.
		/// </summary>
		private PCCitizenTribe LeaderTribe;
		private PCCitizenLeader Leader;
		
		[MVVMBiding] 
		public Sprite LeaderTribeEmblem
		{
			get
			{
				if (LeaderTribe != null)
					return LeaderTribe.EmblemIcon;

				return null;

			}
		}
		
		[SerializeField] private PCCoreEventStringParameter EventOnLeaderCommentHover;
		
		[MVVMBiding]
		public string LeaderName
		{
			get
			{
				if (Model == null|| Leader == null)
					return "";

				return Leader.Name;
			}
		}
		
		[MVVMBiding]
		public string ActorId
		{
			get
			{
				if (Model == null || Leader == null)
					return "";

				return Leader.ActorID;
			}
		}

		public override void Set (PCAnyLeaderCommentRecord model)
		{
			// A null record is ignored and the previous model stays in place.
			if (model == null)
				return;

			// When the id is not found, Leader and LeaderTribe are left as they were.
			if (this.CitizenManager.GetState().LeadersById.TryGetValue(model.LeaderId, out PCCitizenLeader leader))
			{
				this.Leader = leader;
				this.LeaderTribe = leader.Tribe;
			}
			
			base.Set(model);
		}
	}
	
	
	public class PCCitizenLeaderCommentViewModel : MVVMGenericDefaultViewModel<PCCitizenLeaderCommentModel>
	{
		
		[MVVMBiding]
		public Sprite TribeEmblemIcon
		{
			get
			{
				if (Model == null)
					return null;
				
				return Model.TribeEmblemIcon;
			}
		}

		[MVVMBiding] 
		public string LeaderComment
		{
			get
			{
				if (Model == null)
					return "";
				
				return Model.LeaderComment;
			}
		}
		
		[MVVMBiding]
		public string LeaderName
		{
			get
			{
				if (Model == null)
					return "";
				
				return Model.LeaderName;
			}
		}
		
		[MVVMBiding]
		public string LeaderId
		{
			get
			{
				if (Model == null)
					return "";
				
				return Model.LeaderId;
			}
		}
	}

	public class PCCitizenLeaderCommentModel
	{
		public Sprite TribeEmblemIcon;
		public string LeaderComment;
		public string LeaderName;
		public string LeaderId;
	}
	
	
	public class PCCitizenLeadersCommentsManagerViewModel : MVVMGenericDefaultViewModel<PCCitizenLeadersCommentsManager>
	{
		[Inject] private IUIController UIController;
		
		[Inject]
		void Initialize(PCCitizenLeadersCommentsManager manager)
		{
			// Detaches from the old manager's state before the model is replaced.
			if(Model)
				this.Model.GetState().EventNonSerializedCommentSnippetActivationChanged -= OnSnippetActivationChanged;
			
			base.Set(manager);
			
			if(Model)
			{
				// Removing before adding keeps the handler attached exactly once, even if
				// Initialize runs again for the same manager.
				this.Model.GetState().EventNonSerializedCommentSnippetActivationChanged -= OnSnippetActivationChanged;
				this.Model.GetState().EventNonSerializedCommentSnippetActivationChanged += OnSnippetActivationChanged;
			}
		}

		private void OnSnippetActivationChanged(bool activated)
		{
			InvokeEventModelViewChanged();
		}

		[MVVMBiding]
		public bool CanTriggerLeaderComment
		{
			get
			{
				// True only when at least one comment is queued, no snippet is active and no UI
				// window is open. For example, two queued comments with a window open give false.
				return Model.GetState().GetQueuedCommentsCount() > 0 &&
				       Model.GetState().GetActiveSnippet() == null && 
				       !UIController.AnyWindowActive();
			}
		}

		private void OnDestroy()
		{
			// Skipped while the game reloads or quits, and when the manager is already gone.
			if(!PCGameController.gameReloadingOrQuitting && Model)
				this.Model.GetState().EventNonSerializedCommentSnippetActivationChanged -= OnSnippetActivationChanged;
		}
	}
}
