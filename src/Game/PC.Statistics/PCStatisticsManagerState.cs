using System;
using System.Collections.Generic;

namespace PC.Statistics
{
	/// <summary>The statistics manager's state: the values recorded of each type, oldest first.</summary>
	[Serializable]
	public class PCStatisticsManagerState
	{
		public Dictionary<PCStatisticsManager.StatusticValueType, List<float>> RecordedValues = new Dictionary<PCStatisticsManager.StatusticValueType, List<float>>();
	}
}
