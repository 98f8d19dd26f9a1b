using System;
using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using PC.Logistics;
using PC.TerrainGrid;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A structure on the map: where it stands, what stands there, its deposit, heaps and supplies, its
	/// states, how seen it is, and the move it is in; tells when what stands there changes.
	/// </summary>
	public class PCStructureInstance : VMSerializableScriptableObject, IStructureDetailsProvider
	{
		[SerializeField] string NameKey;
		[SerializeField] string DescriptionKey;
		[SerializeField] Sprite Icon;
		[SerializeField] PCStructureContent Content;
		[SerializeField] PCResourceDepositInstance DepositInstance;
		[SerializeField] PCResourceHeapManager HeapManager;
		[SerializeField] PCResourceSupplyManager SupplyManager;
		public PCResourceStructureInstanceManager StructureResourceManager;
		public PCLogisticPoint LogisticPoint;
		public PCStructureStatesManager StatesManager;
		public PCTerrainGridTile CenterTile;
		public PCWorldObjectGridCoords GridCoords;
		public PCTerrainGridTileVisibilityController.Visibility Visibility = PCTerrainGridTileVisibilityController.Visibility.Seen;
		/// <summary>The move the building standing here is in; none while it stays.</summary>
		public PCMovingBuildingInstance MovingBuildingInstance;

		public event Action<PCStructureContent, PCStructureContent> EventNonSerializedContentChanged;
		/// <summary>Raised when the player first sees the structure.</summary>
		public event Action EventVisibilityFirstRevealed;

		public PCBuildingInstance BuildingInstance => Content as PCBuildingInstance;

		public PCStructureInstance ProvideStructureInstance => this;
		public PCBuildingInstance ProvideBuildingInstance => BuildingInstance;
		public PCBuilding ProvideBuilding => BuildingInstance ? BuildingInstance.Building : null;
		public PCLogisticRoadInstance ProvideRoadInstance => Content as PCLogisticRoadInstance;
		public PCLogisticRoad ProvideRoad => ProvideRoadInstance ? ProvideRoadInstance.LogisticRoad : null;
		public PCMovingBuildingInstance ProvideMovingBuildingInstance => MovingBuildingInstance;
		public IConstructionProductionCycleProvider ProvideConstructionCycleProvider => Content as IConstructionProductionCycleProvider;

		/// <summary>The deposit standing here knows its structure.</summary>
		void OnEnable()
		{
			if (DepositInstance) DepositInstance.SetStructureInstance(this);
		}

		/// <summary>A new structure holding the resources as its deposit, as goods thrown away lie on the map.</summary>
		public static PCStructureInstance CreateDerelictOfResources(PCResourceSet resources)
		{
			var structure = CreateInstance<PCStructureInstance>();
			structure.DepositInstance = PCResourceDepositInstance.Create(resources);
			structure.OnEnable();
			return structure;
		}

		public string GetName() => NameKey.GetTranslationFromId();

		public string GetNameKey() => NameKey;

		/// <summary>The description of what stands there, else the structure's own.</summary>
		public string GetDescription() => GetBuildableArchetype() != null ? GetBuildableArchetype().GetDescription() : GetDescriptionFromKey();

		public string GetDescriptionFromKey() => DescriptionKey.GetTranslationFromId();

		/// <summary>The icon of what stands there, else the structure's own.</summary>
		public Sprite GetIcon() => GetBuildableArchetype()?.GetIcon() ?? Icon;

		/// <summary>The kind of building or road that stands, is built or is taken down there.</summary>
		public IBuildableArchetype GetBuildableArchetype() => Content switch
		{
			PCBuildingInstance building => building.Building,
			PCLogisticRoadInstance road => road.LogisticRoad,
			IConstructionProductionCycleProvider command => command.GetConstructionArchetype,
			_ => null
		};

		public int GetWidth() => GetBuildableArchetype() is PCBuilding building ? building.GetWidth() : 1;

		public int GetLength() => GetBuildableArchetype() is PCBuilding building ? building.GetLength() : 1;

		public PCStructureContent GetStructureContent() => Content;

		/// <summary>Something else stands there now.</summary>
		public void SetStructureContent(PCStructureContent content)
		{
			var old = Content;
			Content = content;
			if (content) content.SetStructureInstance(this);
			EventNonSerializedContentChanged?.Invoke(old, content);
		}

		public PCConstructionCommand GetConstructingCommand() => Content as PCConstructionCommand;

		public PCResourceDepositInstance GetResourceDepositInstance() => DepositInstance;

		public PCResourceHeapManager GetHeapManager() => HeapManager;

		public PCResourceSupplyManager GetSupplyManager() => SupplyManager;

		/// <summary>The player sees the structure: the first time, it tells.</summary>
		public void Reveal()
		{
			if (Visibility == PCTerrainGridTileVisibilityController.Visibility.Seen) return;
			Visibility = PCTerrainGridTileVisibilityController.Visibility.Seen;
			EventVisibilityFirstRevealed?.Invoke();
		}

		/// <summary>True when the structure stands side by side with one of the structures.</summary>
		public bool IsNeighbour(IEnumerable<PCStructureInstance> structures) => structures.Any(other => other && other.CenterTile && CenterTile
			&& Math.Abs(other.CenterTile.GlobalIndex_X - CenterTile.GlobalIndex_X) + Math.Abs(other.CenterTile.GlobalIndex_Y - CenterTile.GlobalIndex_Y) == 1);
	}
}
