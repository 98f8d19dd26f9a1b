using System;
using System.Collections.Generic;
using VM;

namespace PC.Traits
{
	/// <summary>
	/// A trait in play: what its effect does, the ids it targets with a value for each, what it belongs
	/// to, whether it is hidden and its conditions are met; tells when its strength changes.
	/// </summary>
	public class PCTraitInstance : VMSerializableScriptableObject
	{
		public PCDataTraitsTuple.EFunctionalType FunctionalType;
		public PCDataTraitsTuple.EEntityType EntityType;
		/// <summary>The ids of what the effect applies to (skills, buildings...).</summary>
		public List<string> TargetIDs = new List<string>();
		/// <summary>The effect's value for each target id, at the same index.</summary>
		public List<int> IntValues = new List<int>();
		/// <summary>More ids the effect names (the buildings whose deposits it refills...).</summary>
		public List<string> StringValues = new List<string>();
		public bool IsHidden;
		public bool ConditionsFulfilled = true;

		public event Action EventNonSerializedQuotientUpdated;
	}
}
