using System;
using System.Collections.Generic;

namespace PC.Citizens
{
	/// <summary>A tribe's traits, summed up per resource id as how much more (or less) each citizen uses a day.</summary>
	[Serializable]
	public class PCTribeTraitsManager
	{
		public Dictionary<string, float> CachedValuesByResource = new Dictionary<string, float>();

		public float GetCacheValueByResource(string resourceId) => CachedValuesByResource.TryGetValue(resourceId, out var value) ? value : 0f;
	}
}
