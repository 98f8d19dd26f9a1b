using System;
using System.Linq;

namespace PC.Citizens
{
	/// <summary>The city's influence and how much each tribe adds to it a day; tells when the influence changes.</summary>
	public class PCCitizenInfluenceManager : PCManagerWithState<PCCitizenInfluenceManagerState>
	{
		public event Action EventNonSerializedInfluenceChanged;

		public int Influence => State.Influence;

		public float GetPartialInfluenceGrowthFromTribe(PCCitizenTribe tribe) => State.GrowthByTribe.TryGetValue(tribe, out float growth) ? growth : 0f;

		/// <summary>The influence gained a day: every tribe's share.</summary>
		public float GetInfluenceGrowth() => State.GrowthByTribe.Values.Sum();

		/// <summary>The city gains (or spends) influence; tells the views.</summary>
		public void ChangeInfluence(int change)
		{
			State.Influence += change;
			EventNonSerializedInfluenceChanged?.Invoke();
		}
	}
}
