using System.Collections;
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

		/// <summary>The effect last played on a structure.</summary>
		public (PCStructureInstance structure, GameObject effect) StructureEffect { get; private set; }

		/// <summary>Turns the camera to the structure; it gets there at once, or on the next frame.</summary>
		public void RequestFocusOnStructureInstance(PCStructureInstance structure, bool instant, bool focusAfterDirtyGridUpdate = false, bool playFocusSound = false)
		{
			FocusedStructure = structure;
			if (instant)
			{
				GridManager.GetState().InvokeCameraFocusReached();
				return;
			}
			StartCoroutine(ReachFocus());
		}

		IEnumerator ReachFocus()
		{
			yield return null;
			GridManager.GetState().InvokeCameraFocusReached();
		}

		public void RequestStructureEffect(PCStructureInstance structure, GameObject effect, bool playOnce) => StructureEffect = (structure, effect);
	}
}
