using System;
using System.Collections.Generic;
using System.Linq;
using PC.Traits;

namespace PC.Citizens
{
	/// <summary>
	/// A tribe's traits: those that affect it (its own and its leader's), and summed up per resource id
	/// as how much more (or less) each citizen uses a day.
	/// </summary>
	[Serializable]
	public class PCTribeTraitsManager
	{
		public Dictionary<string, float> CachedValuesByResource = new Dictionary<string, float>();

		internal PCCitizenTribe Tribe;

		/// <summary>Tells when what the traits add to the tribe's influence gain changes.</summary>
		public event Action EventNonSerializedInfluenceGainChanged;

		public float GetCacheValueByResource(string resourceId) => CachedValuesByResource.TryGetValue(resourceId, out var value) ? value : 0f;

		/// <summary>The tribe's and its leader's traits of those types; with skipHidden, not the hidden ones.</summary>
		public List<PCTraitInstance> GetAffectingTraitsByFunctionalTypes(List<PCDataTraitsTuple.EFunctionalType> types, bool skipHidden) =>
			Tribe.GetOwnTraits().Concat(Tribe.TribeLeader ? Tribe.TribeLeader.GetTraits() : Enumerable.Empty<PCTraitInstance>())
				.Where(trait => types.Contains(trait.FunctionalType) && !(skipHidden && trait.IsHidden)).ToList();

		/// <summary>The traits of that type that act on the tribe or its citizens (through its leader).</summary>
		public List<PCTraitInstance> GetAllInfluencingTraitsInTribeAndItsCitizensByType(PCDataTraitsTuple.EFunctionalType type, bool skipHidden) =>
			GetAffectingTraitsByFunctionalTypes(new List<PCDataTraitsTuple.EFunctionalType> { type }, skipHidden);
	}
}
