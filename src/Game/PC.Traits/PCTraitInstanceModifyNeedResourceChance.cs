using System.Collections.Generic;
using UnityEngine;

namespace PC.Traits
{
	/// <summary>A trait that changes how likely citizens need some resources, named by id.</summary>
	public class PCTraitInstanceModifyNeedResourceChance : PCTraitInstance
	{
		[SerializeField] List<string> AffectedResourcesIds = new List<string>();

		public List<string> GetAffectedResourcesIds() => AffectedResourcesIds;
	}
}
