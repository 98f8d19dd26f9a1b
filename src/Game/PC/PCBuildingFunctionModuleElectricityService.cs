using PC.Buildings;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A building's electricity: what it gives to its grid now, the grid it feeds and how far it reaches.</summary>
	public class PCBuildingFunctionModuleElectricityService : VMSerializableScriptableObject
	{
		public int ProvidedEnergy;
		public PCElectricityGrid ElectricityGrid;

		/// <summary>The generator the service belongs to; set by the generator.</summary>
		public PCBuildingFunctionElectricityGenerator Generator { get; internal set; }

		/// <summary>The tiles its building reaches: its range around the building's centre.</summary>
		public PCBuildingRange GetRange()
		{
			var building = Generator ? Generator.BuildingInstance : null;
			var structure = building ? building.GetStructureInstance() : null;
			return new PCBuildingRange(structure ? structure.CenterTile : null, building ? building.Building.GetRange(building.ClusterInfo.Cluster).ActiveRange : 0);
		}
	}
}
