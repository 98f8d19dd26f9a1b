using System;
using System.Collections.Generic;
using VM;

namespace PC.Traits
{
	/// <summary>A trait in play: what its effect does and the ids it targets; tells when its strength changes.</summary>
	public class PCTraitInstance : VMSerializableScriptableObject
	{
		public PCDataTraitsTuple.EFunctionalType FunctionalType;
		/// <summary>The ids of what the effect applies to (skills, buildings...).</summary>
		public List<string> TargetIDs = new List<string>();

		public event Action EventNonSerializedQuotientUpdated;
	}
}
