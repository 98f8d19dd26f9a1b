using PC.TerrainGrid;
using VM;

namespace PC
{
	/// <summary>A building being moved: where it goes, once the player has picked a tile.</summary>
	public class PCMovingBuildingInstance : VMSerializableScriptableObject
	{
		public PCBuildingInstance BuildingInstance;
		public PCTerrainGridTile Target;

		/// <summary>True once it has a tile to go to.</summary>
		public bool IsMoving() => Target;

		/// <summary>The player picks another tile: the building waits until then.</summary>
		public void SetNewTarget() => PCTerrainGridController.Instance.RequestBuildingMove(BuildingInstance);
	}
}
