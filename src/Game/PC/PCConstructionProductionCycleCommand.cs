using UnityEngine;

namespace PC
{
	/// <summary>A structure being built: its materials and whether the building work runs (the materials are in).</summary>
	public class PCConstructionProductionCycleCommand : PCStructureContent
	{
		[SerializeField] PCResourceSet Materials;
		[SerializeField] bool Running;

		public bool IsConstructionRunning => Running;

		public bool IsRunning() => Running;

		public PCResourceSet GetMaterials() => Materials;
	}
}
