using System;
using PC.Extensions;

namespace PC.Citizens
{
	/// <summary>A comment a leader spoke, as the history keeps it: who spoke it and what was said.</summary>
	[Serializable]
	public class PCAnyLeaderCommentRecord
	{
		public string LeaderId;
		public string CommentKey;

		public string CommentText => CommentKey.GetTranslationFromId();
	}
}
