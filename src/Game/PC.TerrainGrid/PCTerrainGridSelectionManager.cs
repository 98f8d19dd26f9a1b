using System;
using UnityEngine;
using VM;

namespace PC.TerrainGrid
{
	/// <summary>What the player last selected on the map; tells when the selection changes.</summary>
	public class PCTerrainGridSelectionManager : VMSerializableScriptableObject
	{
		[SerializeField] PCTerrainGridTile SelectedTile;
		[SerializeField] PCWorldObjectGridCoords SelectedCoords;

		public event Action OnNewSelection;

		public PCTerrainGridTile LastSelectedTile() => SelectedTile;

		public PCWorldObjectGridCoords LastSelectedGridCoords() => SelectedCoords;
	}
}
