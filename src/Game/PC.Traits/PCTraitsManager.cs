using System.Collections.Generic;
using System.Linq;

namespace PC.Traits
{
	/// <summary>The traits in play.</summary>
	public class PCTraitsManager : PCManagerWithState<PCTraitsManagerState>
	{
		public List<PCTraitInstance> GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType type) =>
			State.ActiveTraits.Where(trait => trait.FunctionalType == type).ToList();

		public List<PCTraitInstance> GetActivatedTraitsByTypes(List<PCDataTraitsTuple.EFunctionalType> types) =>
			State.ActiveTraits.Where(trait => types.Contains(trait.FunctionalType)).ToList();
	}
}
