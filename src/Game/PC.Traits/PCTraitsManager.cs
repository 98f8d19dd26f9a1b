using System.Collections.Generic;
using System.Linq;

namespace PC.Traits
{
	/// <summary>The traits in play.</summary>
	public class PCTraitsManager : PCManagerWithState<PCTraitsManagerState>
	{
		/// <summary>The active traits of that kind; with distinct, a trait active twice is listed once.</summary>
		public List<PCTraitInstance> GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType type, bool distinct = false)
		{
			var traits = State.ActiveTraits.Where(trait => trait.FunctionalType == type);
			return (distinct ? traits.Distinct() : traits).ToList();
		}

		public List<PCTraitInstance> GetActivatedTraitsByTypes(List<PCDataTraitsTuple.EFunctionalType> types) =>
			State.ActiveTraits.Where(trait => types.Contains(trait.FunctionalType)).ToList();
	}
}
