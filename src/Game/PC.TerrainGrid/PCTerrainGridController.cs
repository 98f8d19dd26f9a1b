using System.Collections;
using System.Linq;
using UnityEngine;
using Zenject;

namespace PC.TerrainGrid
{
	/// <summary>The map in the scene: finds tiles by position, moves the camera to structures and districts and starts moving buildings.</summary>
	public class PCTerrainGridController : MonoBehaviour
	{
		public static PCTerrainGridController Instance { get; private set; }

		[Inject] PCTerrainGridManager GridManager;

		/// <summary>The structure the camera was last asked to look at, which is selected; none once deselected.</summary>
		public PCStructureInstance FocusedStructure { get; private set; }

		/// <summary>The district the camera was last asked to look at.</summary>
		public PCCluster FocusedCluster { get; private set; }

		/// <summary>The building the player is moving, waiting for a tile to go to; none while nothing moves.</summary>
		public PCMovingBuildingInstance MovingBuilding { get; private set; }

		void Awake()
		{
			Instance = this;
		}

		/// <summary>The tile at the position, without a bounds check: null off the map.</summary>
		public PCTerrainGridTile UnsafeGetTile(Vector2Int position) =>
			GridManager.GetState().Tiles.FirstOrDefault(tile => tile.GlobalIndex_X == position.x && tile.GlobalIndex_Y == position.y);

		/// <summary>The effect last played on a structure.</summary>
		public (PCStructureInstance structure, GameObject effect) StructureEffect { get; private set; }

		/// <summary>Turns the camera to the structure; it gets there at once, or on the next frame.</summary>
		public void RequestFocusOnStructureInstance(PCStructureInstance structure, bool instant = false, bool focusAfterDirtyGridUpdate = false, bool playFocusSound = false,
			bool pulse = false, bool delayed = false)
		{
			FocusedStructure = structure;
			if (instant)
			{
				GridManager.GetState().InvokeCameraFocusReached();
				return;
			}
			StartCoroutine(ReachFocus());
		}

		public void RequestFocusOnSelectedCluster(PCCluster cluster) => FocusedCluster = cluster;

		IEnumerator ReachFocus()
		{
			yield return null;
			GridManager.GetState().InvokeCameraFocusReached();
		}

		/// <summary>The player leaves the selected structure.</summary>
		public void RequestDeselectCurrentStructureInstance() => FocusedStructure = null;

		public void RequestStructureEffect(PCStructureInstance structure, GameObject effect, bool playOnce) => StructureEffect = (structure, effect);

		/// <summary>The building starts moving: it waits for the player to pick the tile it goes to.</summary>
		public void RequestBuildingMove(PCBuildingInstance building)
		{
			var structure = building.GetStructureInstance();
			if (!structure.MovingBuildingInstance)
			{
				structure.MovingBuildingInstance = ScriptableObject.CreateInstance<PCMovingBuildingInstance>();
				structure.MovingBuildingInstance.BuildingInstance = building;
			}
			structure.MovingBuildingInstance.Target = null;
			MovingBuilding = structure.MovingBuildingInstance;
		}
	}
}
