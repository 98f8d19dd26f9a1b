using PC.Logistics;
using PC.TerrainGrid;
using Zenject;

namespace PC
{
	/// <summary>
	/// The game's interface: the structure being placed is the building or road chosen to build; the
	/// panel open is that of the structure selected on the map.
	/// </summary>
	public class PCUIController : IUIController
	{
		[Inject] PCBuildingManager BuildingManager;
		[Inject] PCLogisticManager LogisticManager;

		public bool IsBuildingPanelActive(out PCStructureInstance structureInstance)
		{
			structureInstance = PCTerrainGridController.Instance ? PCTerrainGridController.Instance.FocusedStructure : null;
			return structureInstance;
		}

		public PCResourceSet GetMaterialsForNewBuilds()
		{
			if (BuildingManager.ChosenBuildingToBuild) return BuildingManager.ChosenBuildingToBuild.GetConstructionMaterials();
			return LogisticManager.ChosenLogisticRoadToBuild ? LogisticManager.ChosenLogisticRoadToBuild.GetConstructionMaterials() : null;
		}
	}
}
