using System.Collections.Generic;

namespace PC
{
	/// <summary>An amount per resource (a cost, a stock).</summary>
	public class ValueByResourceData : Dictionary<PCResource, int>
	{
		public ValueByResourceData()
		{
		}

		public ValueByResourceData(IDictionary<PCResource, int> values) : base(values)
		{
		}
	}
}
