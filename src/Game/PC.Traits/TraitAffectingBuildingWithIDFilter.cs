using System.Collections.Generic;
using System.Linq;

namespace PC.Traits
{
	/// <summary>Keeps the traits that target the building's id.</summary>
	public class TraitAffectingBuildingWithIDFilter : ITraitInstanceFilter
	{
		public IEnumerable<PCTraitInstance> Filter(IEnumerable<PCTraitInstance> traits, string id) => traits.Where(trait => trait.TargetIDs.Contains(id));
	}
}
