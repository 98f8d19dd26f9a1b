using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PC.Traits
{
	/// <summary>A trait that makes resources each day while its conditions hold: amount × ratio per resource.</summary>
	public class PCTraitInstanceGenerateResource : PCTraitInstance
	{
		public Dictionary<PCResource, int> ResourcesToGenerate = new Dictionary<PCResource, int>();
		[SerializeField] float ResourceRatio = 1f;

		public float GetResourceRatio() => ResourceRatio;

		public List<PCResource> GetAffectedResources() => ResourcesToGenerate.Keys.ToList();
	}
}
