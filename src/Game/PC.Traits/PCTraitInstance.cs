using System;
using VM;

namespace PC.Traits
{
	/// <summary>A trait in play: what its effect does; tells when its strength changes.</summary>
	public class PCTraitInstance : VMSerializableScriptableObject
	{
		public PCDataTraitsTuple.EFunctionalType FunctionalType;

		public event Action EventNonSerializedQuotientUpdated;
	}
}
