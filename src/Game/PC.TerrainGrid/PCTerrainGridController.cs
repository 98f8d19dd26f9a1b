using System.Linq;
using UnityEngine;
using Zenject;

namespace PC.TerrainGrid
{
	/// <summary>The map in the scene: finds tiles by position and moves the camera to structures.</summary>
	public class PCTerrainGridController : MonoBehaviour
	{
		public static PCTerrainGridController Instance { get; private set; }

		[Inject] PCTerrainGridManager GridManager;

		/// <summary>The structure the camera was last asked to look at.</summary>
		public PCStructureInstance FocusedStructure { get; private set; }

		void Awake()
		{
			Instance = this;
		}

		/// <summary>The tile at the position, without a bounds check: null off the map.</summary>
		public PCTerrainGridTile UnsafeGetTile(Vector2Int position) =>
			GridManager.GetState().Tiles.FirstOrDefault(tile => tile.GlobalIndex_X == position.x && tile.GlobalIndex_Y == position.y);

		public void RequestFocusOnStructureInstance(PCStructureInstance structure, bool instant, bool focusAfterDirtyGridUpdate = false, bool playFocusSound = false)
		{
			FocusedStructure = structure;
		}
	}
}
