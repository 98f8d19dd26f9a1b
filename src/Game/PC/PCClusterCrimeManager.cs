using System;

namespace PC
{
	/// <summary>A district's crime: how much of it there is.</summary>
	[Serializable]
	public class PCClusterCrimeManager
	{
		public float CurrentCrimeValue;
	}
}
