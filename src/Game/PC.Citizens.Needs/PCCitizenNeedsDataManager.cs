using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using UnityEngine;

namespace PC.Citizens.Needs
{
	/// <summary>The game's needs, statuses and activity fulfilments, their look, and counts of the statuses citizens have.</summary>
	public class PCCitizenNeedsDataManager : PCManagerWithState<PCCitizenNeedsDataManagerState>
	{
		/// <summary>How a tribe takes to a fulfilment; the tribe summary names the dislike Disliked.</summary>
		public enum ETribeFulfillmentPreferenceType
		{
			Like,
			Neutral,
			Dislike,
			Disliked = Dislike
		}

		public PCCitizenStatusAssetSet StatusAssetSet = new PCCitizenStatusAssetSet();
		public PCCitizenNeedAssetSet NeedAssetSet = new PCCitizenNeedAssetSet();
		public List<PCCitizenFulfillmentInstance> ActivityFulfillments = new List<PCCitizenFulfillmentInstance>();
		public PCCitizenNeedsVisualDefinition CitizenNeedsVisualDefinition;
		/// <summary>How each category of fulfilments shows.</summary>
		public Dictionary<PCDataActivitiesFulfillmentsTuple.ECategory, PCActivitiesFulfillmentCategoryData> FulfillmentCategories =
			new Dictionary<PCDataActivitiesFulfillmentsTuple.ECategory, PCActivitiesFulfillmentCategoryData>();

		/// <summary>Lists the fulfilments by id in the state.</summary>
		void OnEnable() => ActivityFulfillments.ForEach(fulfillment => State.ActivitiesFulfillmentsByID[fulfillment.GetId()] = fulfillment);

		/// <summary>The status with that id, or null.</summary>
		public PCCitizenStatusInstance GetStatusInstanceByID(string id) => StatusAssetSet.Statuses.FirstOrDefault(status => status.GetId() == id);

		public Sprite GetActivitiesFulfillmentCategoryIcon(PCDataActivitiesFulfillmentsTuple.ECategory category) =>
			FulfillmentCategories.TryGetValue(category, out var data) ? data.Icon : null;

		public string GetActivitiesFulfillmentCategoryName(PCDataActivitiesFulfillmentsTuple.ECategory category) =>
			FulfillmentCategories.TryGetValue(category, out var data) ? data.NameKey.GetTranslationFromId() : "";

		public string GetActivitiesFulfillmentCategoryDescription(PCDataActivitiesFulfillmentsTuple.ECategory category) =>
			FulfillmentCategories.TryGetValue(category, out var data) ? data.DescriptionKey.GetTranslationFromId() : "";

		public List<PCCitizenFulfillmentInstance> GetActivityFulfillmentsByCategory(PCDataActivitiesFulfillmentsTuple.ECategory category) =>
			ActivityFulfillments.Where(fulfillment => fulfillment.Data.Category == category).ToList();
	}
}
