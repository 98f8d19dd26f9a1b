using System;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>The leaders' comments: the snippet being spoken (none when no leader speaks); tells when one starts or ends.</summary>
	[Serializable]
	public class PCCitizenLeadersCommentsManagerState
	{
		[SerializeField] PCCitizenLeaderCommentSnippet ActiveSnippet;

		/// <summary>True when a snippet starts, false when it ends.</summary>
		public event Action<bool> EventNonSerializedCommentSnippetActivationChanged;

		public PCCitizenLeaderCommentSnippet GetActiveSnippet() => ActiveSnippet;

		/// <summary>A leader starts speaking the snippet, or stops with null.</summary>
		public void SetActiveSnippet(PCCitizenLeaderCommentSnippet snippet)
		{
			ActiveSnippet = snippet;
			EventNonSerializedCommentSnippetActivationChanged?.Invoke(snippet != null);
		}
	}
}
