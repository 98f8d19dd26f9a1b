using System;

namespace PC.Citizens
{
	/// <summary>A tribe's ideology.</summary>
	[Serializable]
	public class PCTribeIdeologyManager
	{
		public EIdeologyCombinationType IdeologyCombination;
	}
}
