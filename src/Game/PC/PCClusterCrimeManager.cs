using System;

namespace PC
{
	/// <summary>A district's crime.</summary>
	[Serializable]
	public class PCClusterCrimeManager
	{
	}
}
