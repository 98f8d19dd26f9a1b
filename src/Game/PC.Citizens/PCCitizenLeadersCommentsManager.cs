using UnityEngine;

namespace PC.Citizens
{
	/// <summary>What the tribes' leaders say about the city: the comments waiting, the one spoken now and those spoken before.</summary>
	public class PCCitizenLeadersCommentsManager : PCManagerWithState<PCCitizenLeadersCommentsManagerState>
	{
		/// <summary>A game without a history yet starts an empty one.</summary>
		void OnEnable()
		{
			if (!State.CommentsRecorder) State.CommentsRecorder = ScriptableObject.CreateInstance<PCAnyLeaderCommentRecorder>();
		}
	}
}
