using System;

namespace PC.TechTree
{
	/// <summary>Something that a tech-tree perk unlocks; tells when it is unlocked.</summary>
	public interface IPerkLock
	{
		event Action<IPerkLock> EventPerkLockUnlocked;

		/// <summary>The perk that locked it is gained.</summary>
		void Unlock();
	}
}
