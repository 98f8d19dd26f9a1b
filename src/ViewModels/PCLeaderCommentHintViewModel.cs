/*
 * Shows how many leader comments are queued and whether to light the hint indicator. Set, called
 * on Awake when SetOnAwake is on, subscribes once to the queue-count change and refreshes. Each
 * change then refreshes the bound values.
 */
using Sirenix.Utilities;
using VM.MVVM;
using UnityEngine;
using PC.Citizens;
using PC.TechTree;
using Zenject;

namespace PC.ViewModels
{
	public class PCLeaderCommentHintViewModel : MVVMViewModel
	{
		[Inject] PCCitizenLeadersCommentsManager _LeadersCommentsManager;

		[SerializeField] bool SetOnAwake;
		private bool Initialized;

		[SerializeField] public PCToolbarTribesAndBuildingsViewModel ToolbarViewModel;

		[MVVMBiding] public int CommentsQueueCount => _LeadersCommentsManager.GetState().GetQueuedCommentsCount();
		[MVVMBiding] public string CommentsQueueCountString => _LeadersCommentsManager.GetState().GetQueuedCommentsCount().ToString();

		/// <summary>
		/// Needs at least one queued comment, an assigned toolbar and the tribes toolbar turned
		/// off.
		/// </summary>
		[MVVMBiding] public bool EnableHintIndicator => CommentsQueueCount > 0 && ToolbarViewModel && !ToolbarViewModel.TribesToolbarEnabled;

		void Awake()
		{
			if (SetOnAwake) Set();
		}

		void Initialize()
		{
			// Prevents a second subscription when Set runs more than once.
			if (Initialized) return;
			Initialized = true;
			
			_LeadersCommentsManager.GetState().EventNonSerializedCommentQueueCountChanged += InvokeEventModelViewChanged;
		}

		public void Set()
		{
			Initialize();
			InvokeEventModelViewChanged();
		}

		void Refresh(bool a)
		{
			InvokeEventModelViewChanged();
		}

		/// <summary>
		/// The binder treats the model as present once the comments manager has been injected.
		/// </summary>
		protected override bool IsModelNotNull()
		{
			return _LeadersCommentsManager != null;
		}
	}
}
