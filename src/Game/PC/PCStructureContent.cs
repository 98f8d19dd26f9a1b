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

		public bool IsBuilding() => this is PCBuildingInstance;

		/// <summary>A building will stand here: it is being built.</summary>
		public bool WillBeBuilding() => this is PCConstructionCommand;

		public bool WillBeDeconstructed() => this is PCDeconstructionCommand;

		internal void SetStructureInstance(PCStructureInstance structure) => StructureInstance = structure;
	}
}
