using System;
using System.Collections.Generic;

namespace PC.TerrainGrid
{
	/// <summary>The map grid's state: its tiles, and the equipment that lets the city's people reach water and heights.</summary>
	[Serializable]
	public class PCTerrainGridManagerState
	{
		public List<PCTerrainGridTile> Tiles = new List<PCTerrainGridTile>();
		public bool HasScavengerBoat;
		public bool HasClimbingEquipment;
		public bool HasDivingEquipment;

		public event Action EventCameraFocusReached;

		public void InvokeCameraFocusReached() => EventCameraFocusReached?.Invoke();
	}
}
