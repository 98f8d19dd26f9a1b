using System;
using System.Collections.Generic;

namespace PC.ContentLock
{
	/// <summary>The content lock manager's state: the parts of the game still locked to the player.</summary>
	[Serializable]
	public class PCContentLockManagerState
	{
		/// <summary>A part of the game that opens during play.</summary>
		public enum EContentLockType
		{
			TechTree,
			TechTreeIntroduction
		}

		public List<EContentLockType> ActiveLocks = new List<EContentLockType>();
	}
}
