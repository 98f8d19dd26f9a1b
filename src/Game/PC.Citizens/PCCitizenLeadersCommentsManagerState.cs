using System;
using System.Collections.Generic;
using PC.ViewModels;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>
	/// The leaders' comments: those waiting to be spoken, in order, the snippet being spoken (none when no
	/// leader speaks) and the history of those spoken; tells when the queue changes and when a snippet
	/// starts or ends.
	/// </summary>
	[Serializable]
	public class PCCitizenLeadersCommentsManagerState
	{
		[SerializeField] PCCitizenLeaderCommentSnippet ActiveSnippet;
		[SerializeField] List<PCCitizenLeaderCommentSnippet> QueuedComments = new List<PCCitizenLeaderCommentSnippet>();
		public PCAnyLeaderCommentRecorder CommentsRecorder;

		/// <summary>True when a snippet starts, false when it ends.</summary>
		public event Action<bool> EventNonSerializedCommentSnippetActivationChanged;
		public event Action EventNonSerializedCommentQueueCountChanged;

		public PCCitizenLeaderCommentSnippet GetActiveSnippet() => ActiveSnippet;

		public int GetQueuedCommentsCount() => QueuedComments.Count;

		/// <summary>What the HUD shows of the snippet being spoken; none while no leader speaks.</summary>
		public PCCitizenLeaderCommentModel ActiveCommentModel => ActiveSnippet
			? new PCCitizenLeaderCommentModel
			{
				TribeEmblemIcon = ActiveSnippet.Tribe.EmblemIcon,
				LeaderComment = ActiveSnippet.CommentText,
				LeaderName = ActiveSnippet.Leader ? ActiveSnippet.Leader.Name : "",
				LeaderId = ActiveSnippet.Leader ? ActiveSnippet.Leader.GetId() : ""
			}
			: null;

		/// <summary>A leader starts speaking the snippet, or stops with null.</summary>
		public void SetActiveSnippet(PCCitizenLeaderCommentSnippet snippet)
		{
			ActiveSnippet = snippet;
			EventNonSerializedCommentSnippetActivationChanged?.Invoke(snippet != null);
		}

		/// <summary>The first comment waiting is spoken and goes into the history, unless a leader is speaking.</summary>
		public bool TriggerNextComment()
		{
			if (QueuedComments.Count == 0 || ActiveSnippet) return false;
			var snippet = QueuedComments[0];
			QueuedComments.RemoveAt(0);
			EventNonSerializedCommentQueueCountChanged?.Invoke();
			CommentsRecorder.Record(new PCAnyLeaderCommentRecord { LeaderId = snippet.Leader ? snippet.Leader.GetId() : "", CommentKey = snippet.CommentKey });
			SetActiveSnippet(snippet);
			return true;
		}

		/// <summary>A state reads as true while it exists, as the view models' checks do.</summary>
		public static implicit operator bool(PCCitizenLeadersCommentsManagerState state) => state != null;
	}
}
