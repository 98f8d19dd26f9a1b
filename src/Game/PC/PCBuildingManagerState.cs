using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.ViewModels;
using UnityEngine;

namespace PC
{
	/// <summary>
	/// The building manager's state: the kinds of building, the buildings standing, the building and
	/// taking-down work under way, the player's structures, and who met whom at social buildings.
	/// </summary>
	[Serializable]
	public class PCBuildingManagerState
	{
		public List<PCBuilding> Buildings = new List<PCBuilding>();
		public List<PCBuildingInstance> BuildingInstances = new List<PCBuildingInstance>();
		public List<PCStructureContent> Constructions = new List<PCStructureContent>();
		/// <summary>The build menu's categories, each with its buildings' entries.</summary>
		public List<PCBuldingsCategoryModel> BuildingCategories = new List<PCBuldingsCategoryModel>();
		public PCCreatedStructures CreatedStructures = new PCCreatedStructures();

		/// <summary>The kinds of building by id.</summary>
		public Dictionary<string, PCBuilding> BuildingById => Buildings.ToDictionary(building => building.GetId());

		/// <summary>Per social building and its place, the citizens of each tribe who met there.</summary>
		[NonSerialized] public Dictionary<(PCBuilding, Vector2Int), Dictionary<PCCitizenTribe, HashSet<PCCitizen>>> SocialEncouters =
			new Dictionary<(PCBuilding, Vector2Int), Dictionary<PCCitizenTribe, HashSet<PCCitizen>>>();

		public event Action<PCBuildingInstance> EventBuildingInstanceCreated;
		public event Action<PCBuildingInstance> BuildingInstanceDisposedEvent;
		public event Action EventConstructionModeOff;

		internal void InvokeBuildingInstanceCreated(PCBuildingInstance instance) => EventBuildingInstanceCreated?.Invoke(instance);

		internal void InvokeBuildingInstanceDisposed(PCBuildingInstance instance) => BuildingInstanceDisposedEvent?.Invoke(instance);

		/// <summary>The player leaves construction mode.</summary>
		public void NotifyConstructionModeOff() => EventConstructionModeOff?.Invoke();
	}
}
