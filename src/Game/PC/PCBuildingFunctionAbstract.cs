using VM;

namespace PC
{
	/// <summary>A function running in a building instance.</summary>
	public abstract class PCBuildingFunctionAbstract : VMSerializableScriptableObject
	{
		public PCBuildingFunction Function;
		public PCBuildingInstance BuildingInstance;

		/// <summary>The service the function needs (electricity) reaches it; set by the grid that serves it.</summary>
		[field: UnityEngine.SerializeField] public bool IsNeededServiceProvided { get; set; }
	}
}
