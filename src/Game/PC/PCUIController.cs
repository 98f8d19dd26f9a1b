using System.Collections.Generic;
using System.Linq;
using PC.Logistics;
using PC.TerrainGrid;
using Zenject;

namespace PC
{
	/// <summary>
	/// The game's interface: the structure being placed is the building or road chosen to build; the
	/// windows open now, by name, as they open and close; the panel open is that of the structure selected
	/// on the map.
	/// </summary>
	public class PCUIController : IUIController
	{
		public const string SaveLoadMenuWindow = "SaveLoadMenu";
		public const string QuestWindow = "QuestWindow";

		[Inject] PCBuildingManager BuildingManager;
		[Inject] PCLogisticManager LogisticManager;

		readonly HashSet<string> OpenWindows = new HashSet<string>();

		public PCResourceSet GetMaterialsForNewBuilds()
		{
			if (BuildingManager.ChosenBuildingToBuild) return BuildingManager.ChosenBuildingToBuild.GetConstructionMaterials();
			return LogisticManager.ChosenLogisticRoadToBuild ? LogisticManager.ChosenLogisticRoadToBuild.GetConstructionMaterials() : null;
		}

		public void OpenWindow(string window) => OpenWindows.Add(window);

		public void CloseWindow(string window) => OpenWindows.Remove(window);

		public bool AnyWindowActive() => OpenWindows.Any(window => window != SaveLoadMenuWindow && window != QuestWindow);

		public bool SaveOrLoadMenuActive() => OpenWindows.Contains(SaveLoadMenuWindow);

		public bool QuestWindowActive() => OpenWindows.Contains(QuestWindow);

		public bool IsBuildingPanelActive(out PCStructureInstance structureInstance)
		{
			structureInstance = PCTerrainGridController.Instance ? PCTerrainGridController.Instance.FocusedStructure : null;
			return structureInstance;
		}
	}
}
