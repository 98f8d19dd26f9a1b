using System;

namespace PC.Scenarios
{
	/// <summary>The scenario manager's state: the chosen difficulty.</summary>
	[Serializable]
	public class PCScenarioManagerState
	{
		public DifficultyLevel DifficultyLevel = new DifficultyLevel();
	}
}
