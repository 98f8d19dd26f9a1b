using VM;

namespace PC.Buildings
{
	/// <summary>Why a building is closed and until when: closed for good, or until its timer runs out.</summary>
	public class PCBuildingClosureData : VMSerializableScriptableObject
	{
		public string LocalizationKey;
		public PCTimer Timer;
		public bool IsInfinitelyClosed;
	}
}
