using System.Collections.Generic;

namespace PC.Traits
{
	/// <summary>A step of a trait selection: keeps the traits that fit the id.</summary>
	public interface ITraitInstanceFilter
	{
		IEnumerable<PCTraitInstance> Filter(IEnumerable<PCTraitInstance> traits, string id);
	}
}
