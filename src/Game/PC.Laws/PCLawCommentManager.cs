using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Extensions;

namespace PC.Laws
{
	/// <summary>What the tribes say about a law in force: a comment key per tribe, one tribe drawn at a time.</summary>
	[Serializable]
	public class PCLawCommentManager
	{
		public Dictionary<PCCitizenTribe, string> CommentKeysByTribe = new Dictionary<PCCitizenTribe, string>();

		/// <summary>A tribe with a comment, drawn at random among the active ones; null when none has one.</summary>
		public PCCitizenTribe DrawCommentingTribe() => CommentKeysByTribe.Keys.Where(tribe => tribe && tribe.IsActive).ToList().GetRandomElement();

		/// <summary>The tribe's comment; empty for a tribe without one.</summary>
		public string GetCommentForTribe(PCCitizenTribe tribe) => tribe && CommentKeysByTribe.TryGetValue(tribe, out var key) ? key.GetTranslationFromId() : "";
	}
}
