using PC.Logistics;
using Zenject;

namespace PC
{
	/// <summary>The game's interface: the structure being placed is the building or road chosen to build.</summary>
	public class PCUIController : IUIController
	{
		[Inject] PCBuildingManager BuildingManager;
		[Inject] PCLogisticManager LogisticManager;

		public PCResourceSet GetMaterialsForNewBuilds()
		{
			if (BuildingManager.ChosenBuildingToBuild) return BuildingManager.ChosenBuildingToBuild.GetConstructionMaterials();
			return LogisticManager.ChosenLogisticRoadToBuild ? LogisticManager.ChosenLogisticRoadToBuild.GetConstructionMaterials() : null;
		}
	}
}
