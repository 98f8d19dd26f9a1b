using System;
using System.Collections.Generic;
using PC.Traits;
using PC.UI;
using UnityEngine;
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
			/// <summary>The day's phases (id, game ticks), work first.</summary>
			public List<(string, int)> Phases = new List<(string, int)>();
			/// <summary>How far past midnight, as a share of a day, the clock stands when a day begins.</summary>
			public float CycleDelayedStartFactor;
			/// <summary>The share of the rest phase that an emergency shift works on.</summary>
			public float EmergencyShiftTicks;
			/// <summary>The label keys of the relation levels, hostile (0) to brotherhood (4).</summary>
			public string[] RelationLabelsKeys = new string[0];
			/// <summary>The label keys of how far apart two tribes' ideologies are, by difference.</summary>
			public string[] RelationIdeologyDifferenceLabelsKeys = new string[0];
			/// <summary>The social encounters that count as the most contact.</summary>
			public float SocialEncountersMax = 1f;
			/// <summary>(share of the most encounters, label key) from the lowest up.</summary>
			public List<(float, string)> SocialEncountersBrackets = new List<(float, string)>();
			/// <summary>(shared districts, label key) from the lowest up.</summary>
			public List<(float, string)> ContactInDistrictsBrackets = new List<(float, string)>();
			/// <summary>The most influence the city can hold.</summary>
			public int MaxInfluenceValue = 100;
			/// <summary>The name keys of the crime brackets, lowest first.</summary>
			public string[] CrimeBrachetsNamesKeys = new string[0];
			/// <summary>The population below which a district's crime has no consequences.</summary>
			public int CrimeExcludedPopulationThreshold;
			/// <summary>What goes before the name of a structure hidden in the fog of war.</summary>
			public string UnexploredLocalizationPrefix;
		}

		public DefaultsData Data = new DefaultsData();
		/// <summary>The id of the resource the tech tree is paid in; the resource bar shows it apart.</summary>
		public string TechTreeCurrencyID;
		public PCUIPriorityVisualDefinition PriorityVisualDefinition;
		public PCUICommonVisualDefinition CommonVisualDefinition;
		public PCNoNameCitizensVisualDefinition NoNameCitizensVisualDefinition = new PCNoNameCitizensVisualDefinition();
		/// <summary>The work points an unskilled worker puts in a production tick.</summary>
		public int ProductivityPerCitizen = 10;
		/// <summary>Game ticks in one production tick.</summary>
		public int BaseTicksPerProductionTick = 10;
		/// <summary>How many road tiles one price of road materials covers (and gives back).</summary>
		public int RoadTilesPerPrice = 1;
		/// <summary>The icon of each relation level, hostile (0) to brotherhood (4).</summary>
		public List<Sprite> CurrentRelationsSprites = new List<Sprite>();
		/// <summary>Where each crime bracket ends on the crime bar, lowest first.</summary>
		public float[] CrimeBrackets = new float[0];
		/// <summary>The icon of each crime bracket, lowest first.</summary>
		public List<Sprite> CurrentCrimeSprites = new List<Sprite>();

		/// <summary>
		/// What a relation trait adds to a relation: a percentage (values[0]) of its change, or the change
		/// of the bracket its value falls in (values: bracket top, change, bracket top, change...; 0 above them all).
		/// </summary>
		public float GetRelationChangeTraitModifier(float value, ECitizenTribeModifiers modifier, List<float> values)
		{
			if (modifier == ECitizenTribeModifiers.RELATIONS_CHANGE_PERCENTAGE)
			{
				return value * values[0] / 100f;
			}
			for (int i = 0; i + 1 < values.Count; i += 2)
			{
				if (value <= values[i]) return values[i + 1];
			}
			return 0f;
		}
	}
}
