using System.Collections.Generic;
using System.Linq;

namespace PC.Statistics
{
	/// <summary>The run's statistics: values recorded as the game goes (the unrest of each day...).</summary>
	public class PCStatisticsManager : PCManagerWithState<PCStatisticsManagerState>
	{
		public enum StatusticValueType
		{
			Unrest
		}

		/// <summary>The average of the values recorded of that type; 0 before any is recorded.</summary>
		public float GetAvarageValue(StatusticValueType type) =>
			State.RecordedValues.TryGetValue(type, out List<float> values) && values.Count > 0 ? values.Average() : 0;
	}
}
