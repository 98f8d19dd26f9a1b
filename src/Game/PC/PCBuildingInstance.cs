using System.Linq;
using PC.Buildings;
using PC.Citizens;
using PC.Logistics;

namespace PC
{
	/// <summary>A building standing in the city, with the function it runs now and the priority of its jobs.</summary>
	public class PCBuildingInstance : PCStructureContent
	{
		public PCBuilding Building;
		public PCBuildingFunctionAbstract ActiveFunction;
		public PCBuildingDerelictModulesController DerelictModulesController;
		public PCClusterInfo ClusterInfo = new PCClusterInfo();
		public PCLogisticPriority LogisticPriority;

		public PCStructureInstance ProvideStructureInstance => GetStructureInstance();

		public string GetNameKey() => Building.GetNameKey();

		/// <summary>The function it runs when it is of that kind, else null.</summary>
		public T GetFunctionInstanceByType<T>() where T : PCBuildingFunctionAbstract => ActiveFunction as T;

		/// <summary>The first workforce of the function it runs; null for a function without workers.</summary>
		public PCCitizenWorkforce GetPrimaryWorkforce() => ActiveFunction is PCBuildingFunctionWithWorkforces function ? function.Workforces.FirstOrDefault() : null;
	}
}
