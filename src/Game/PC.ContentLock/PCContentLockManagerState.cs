using System;
using System.Collections.Generic;

namespace PC.ContentLock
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
			LawTree,
			DistrictsView,
			PCContentLock_LawTreeDemo,
			TechTreeIntroduction,
			/// <summary>The districts window names the districts view's lock so.</summary>
			Districts = DistrictsView
		}

		public HashSet<EContentLockType> ActiveContentLocks = new HashSet<EContentLockType>();
	}
}
