/*
 * Narrows traits for an id by passing them through each registered filter in turn, in registration
 * order.
 */
using System.Collections.Generic;
using System.Linq;

namespace PC.Traits
{
	/// <summary>Selects traits through the filters registered, in order.</summary>
	public class TraitInstanceSelectionPipeline
	{
		readonly List<ITraitInstanceFilter> Filters = new List<ITraitInstanceFilter>();

		public void Register(ITraitInstanceFilter filter) => Filters.Add(filter);

		/// <summary>
		/// With no filters registered, Aggregate returns the input traits unchanged.
		/// </summary>
		public IEnumerable<PCTraitInstance> Process(IEnumerable<PCTraitInstance> traits, string id) =>
			Filters.Aggregate(traits, (selected, filter) => filter.Filter(selected, id));
	}
}
