using System;
using System.Collections.Generic;
using PC.UI;
using VM;

namespace PC
{
	/// <summary>The game's tuning values.</summary>
	public class PCDefaults : VMSerializableScriptableObject
	{
		[Serializable]
		public class DefaultsData
		{
			/// <summary>Upper bounds of the count brackets, each with the label key at the same index.</summary>
			public int[] ResourceCountBrackets = new int[0];
			public string[] ResourceCountBracketsLabelsKeys = new string[0];
			/// <summary>Game ticks in one day.</summary>
			public int BaseTicksPerCycle = 240;
			/// <summary>How much one click of a local stock's +/- buttons moves.</summary>
			public int LocalStockTransferValue = 5;
			/// <summary>How many priority levels a job can have (0 very low and up).</summary>
			public int WorkforcePrioritiesCount = 5;
			/// <summary>The day's phases (id, game ticks), work first.</summary>
			public List<(string, int)> Phases = new List<(string, int)>();
			/// <summary>The share of the rest phase that an emergency shift works on.</summary>
			public float EmergencyShiftTicks;
		}

		public DefaultsData Data = new DefaultsData();
		/// <summary>The id of the resource the tech tree is paid in; the resource bar shows it apart.</summary>
		public string TechTreeCurrencyID;
		public PCUIPriorityVisualDefinition PriorityVisualDefinition;
		public PCUICommonVisualDefinition CommonVisualDefinition;
		/// <summary>The work points an unskilled worker puts in a production tick.</summary>
		public int ProductivityPerCitizen = 10;
		/// <summary>Game ticks in one production tick.</summary>
		public int BaseTicksPerProductionTick = 10;
		/// <summary>How many road tiles one price of road materials covers (and gives back).</summary>
		public int RoadTilesPerPrice = 1;
	}
}
