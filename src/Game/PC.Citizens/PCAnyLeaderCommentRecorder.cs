using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>The history of the comments the leaders spoke, oldest first; tells when one is added.</summary>
	public class PCAnyLeaderCommentRecorder : VMSerializableScriptableObject
	{
		[SerializeField] List<PCAnyLeaderCommentRecord> Records = new List<PCAnyLeaderCommentRecord>();

		public event Action<PCAnyLeaderCommentRecord> EventNonSerializedNewRecordAdded;

		/// <summary>The count last comments, the newest first.</summary>
		public List<PCAnyLeaderCommentRecord> LastComments(int count) => Enumerable.Reverse(Records).Take(count).ToList();

		public void Record(PCAnyLeaderCommentRecord record)
		{
			Records.Add(record);
			EventNonSerializedNewRecordAdded?.Invoke(record);
		}
	}
}
