using System;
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
			/// <summary>The fewest days of rations an expedition sets out with.</summary>
			public int SCMinimumDays = 3;
			/// <summary>The fewest expeditors an expedition sets out with.</summary>
			public int SCMinimumExpeditors = 1;
			/// <summary>Under this many days of rations, the expedition setup warns.</summary>
			public int RationWarningAmount = 5;
			/// <summary>How many travellers a scavenger camp takes in.</summary>
			public int SCTravellersLimit = 5;
		}

		public DefaultsData Data = new DefaultsData();
		/// <summary>The id of the resource the tech tree is paid in; the resource bar shows it apart.</summary>
		public string TechTreeCurrencyID;
		public PCUIPriorityVisualDefinition PriorityVisualDefinition;
		public PCUICommonVisualDefinition CommonVisualDefinition;
		public PCNoNameCitizensVisualDefinition NoNameCitizensVisualDefinition = new PCNoNameCitizensVisualDefinition();
	}
}
