using System;

namespace PC
{
	/// <summary>What the game tells of a structure state: its name.</summary>
	[Serializable]
	public class PCStructureStateData
	{
		/// <summary>The troubles or conditions a structure can be in.</summary>
		public enum StructureState
		{
			NoWorkers,
			NoMaterials,
			NoStorageInRange,
			Paused
		}

		public StructureState State;
		public string NameKey;
	}
}
