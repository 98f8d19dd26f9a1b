using System.Collections.Generic;
using System.Linq;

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

		/// <summary>The status with that id, or null.</summary>
		public PCCitizenStatusInstance GetStatusInstanceByID(string id) => StatusAssetSet.Statuses.FirstOrDefault(status => status.GetId() == id);

		public List<PCCitizenFulfillmentInstance> GetActivityFulfillmentsByCategory(PCDataActivitiesFulfillmentsTuple.ECategory category) =>
			ActivityFulfillments.Where(fulfillment => fulfillment.Data.Category == category).ToList();
	}
}
