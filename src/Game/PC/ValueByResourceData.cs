using System.Collections.Generic;

namespace PC
{
	/// <summary>An amount per resource, as a plain table (a cost, a set of materials).</summary>
	public class ValueByResourceData : Dictionary<PCResource, int>
	{
		public ValueByResourceData(IDictionary<PCResource, int> values) : base(values)
		{
		}
	}
}
