using System;
using System.Collections.Generic;
using UnityEngine;

namespace PC.Quests
{
	/// <summary>The map places the quests point at: per quest, by its id and the condition's id put together, each place (a structure, a district, a tile) with its marker.</summary>
	[Serializable]
	public class PCQuestsLocationController
	{
		public enum MarkerType
		{
			Structure,
			Cluster,
			Tile
		}

		[SerializeField] Dictionary<PCQuest, Dictionary<string, List<(object, MarkerType)>>> RegisteredLocations = new Dictionary<PCQuest, Dictionary<string, List<(object, MarkerType)>>>();

		public Dictionary<PCQuest, Dictionary<string, List<(object, MarkerType)>>> ProvideRegisteredLocations => RegisteredLocations;
	}
}
