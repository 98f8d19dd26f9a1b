using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using UnityEngine;

namespace PC
{
	/// <summary>The city's resources: their stock and storage limits, looked up by id.</summary>
	public class PCResourceManager : PCManagerWithState<PCResourceManagerState>
	{
		[SerializeField] PCResourceUiCategoriesAsset ResourceCategories;
		/// <summary>The resource the radio tower runs on.</summary>
		[SerializeField] PCResourceAsset RadioBatteryResource;

		public List<PCResource> RuntimeStateList => State.Resources;

		public PCResourceUiCategoriesAsset ResourceCategoriesAssets => ResourceCategories;
		public PCResourceAsset RadioBatteryResourceAsset => RadioBatteryResource;

		public IEnumerable<PCResourceAsset> GetAllResourceAssets() => State.Resources.Select(resource => resource.Asset);

		/// <summary>True when the city holds every amount of the set.</summary>
		public bool HaveResources(PCResourceSet resources) => resources.ValueByResource.All(entry => entry.Key.GetResourceValue() >= entry.Value);

		public PCResource GetResource(string id) => State.Resources.FirstOrDefault(resource => resource.GetId() == id);

		public bool TryGetResource(string id, out PCResource resource)
		{
			resource = GetResource(id);
			return resource;
		}

		/// <summary>The stock of the resource; 0 for an unknown id.</summary>
		public int GetResourceAmount(string id)
		{
			var resource = GetResource(id);
			return resource ? resource.GetResourceValue() : 0;
		}

		/// <summary>True while the stock is under the storage limit; freeSpace is what still fits.</summary>
		public bool CanGatherMoreResource(PCResource resource, out int freeSpace)
		{
			freeSpace = resource.ResourceLimit - resource.GetResourceValue();
			return freeSpace > 0;
		}

		/// <summary>True for a resource that counts a tribe's people; gives the tribe, else null.</summary>
		public bool IsHumanResource(PCResource resource, out PCCitizenTribe tribe)
		{
			return State.TribesByHumanResource.TryGetValue(resource, out tribe) && tribe;
		}
	}
}
