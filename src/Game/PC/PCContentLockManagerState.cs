using System;
using System.Collections.Generic;

namespace PC
{
	/// <summary>The content lock manager's state: the locks in force.</summary>
	[Serializable]
	public class PCContentLockManagerState
	{
		/// <summary>A part of the game that can be locked.</summary>
		public enum EContentLockType
		{
			TechTree,
			UnlockTechTreeLink,
			Laws
		}

		public List<EContentLockType> ActiveLocks = new List<EContentLockType>();
	}
}
