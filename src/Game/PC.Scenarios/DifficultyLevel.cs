using System;
using System.Collections.Generic;

namespace PC.Scenarios
{
	/// <summary>How hard the scenario is, per category (1 the easiest).</summary>
	[Serializable]
	public class DifficultyLevel
	{
		public enum CategoryType
		{
			Supplies
		}

		public Dictionary<CategoryType, int> Levels = new Dictionary<CategoryType, int>();

		public int DifficultyLevelForCategory(CategoryType category) => Levels.TryGetValue(category, out var level) ? level : 1;
	}
}
