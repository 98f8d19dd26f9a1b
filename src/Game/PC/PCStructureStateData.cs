using System;
using UnityEngine;

namespace PC
{
	/// <summary>What the game tells of a structure state: its name and icon.</summary>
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
		/// <summary>The icon the state shows with on lists of structures; none for a state shown only by name.</summary>
		public Sprite Icon;
	}
}
