using UnityEngine;
using VM;

namespace PC
{
	/// <summary>What stands on a structure: a building, a construction or deconstruction, a deposit...</summary>
	public abstract class PCStructureContent : VMSerializableScriptableObject
	{
		[SerializeField] PCStructureInstance StructureInstance;

		/// <summary>The structure this stands on.</summary>
		public PCStructureInstance GetStructureInstance() => StructureInstance;
	}
}
