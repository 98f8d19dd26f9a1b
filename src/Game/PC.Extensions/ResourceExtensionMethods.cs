using System.Collections.Generic;
using System.Linq;

namespace PC.Extensions
{
	/// <summary>Helpers on amounts per resource.</summary>
	public static class ResourceExtensionMethods
	{
		/// <summary>True when any resource has an amount above 0.</summary>
		public static bool HaveSomeResources(this IDictionary<PCResource, int> values) => values != null && values.Values.Any(amount => amount > 0);
	}
}
