/*
 * Builds, for a building instance's active function, a deduplicated list of need-category entries
 * (icon, name and description) showing which needs the building serves. It reads the fulfillment
 * ids from the function and resolves each one through the citizen needs state. It skips the
 * Spiritual category and keeps one entry per icon.
 */
using VM.MVVM;
using PC.Citizens.Needs;
using SerializedDBClientSide.Attributes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;

namespace PC.ViewModels
{
	public class PCBuildingNeedsFullfillmentViewModel : MVVMGenericDefaultViewModel<PCBuildingInstance>
	{
		[Inject] private PCCitizenNeedsDataManager NeedsDataManager;

		[MVVMBiding] public PCBuilding Building => Model?.Building;

		[MVVMBiding] public List<PCBuildingNeedFullfillmentData> NamesByIcons
		{
			get
			{
				List<PCBuildingNeedFullfillmentData> namesByIcons = new List<PCBuildingNeedFullfillmentData>();
				Dictionary<Sprite, string> iconsAdded = new Dictionary<Sprite, string>();

				if (Model == null)
					return namesByIcons;

				// Stays empty for buildings that have a Stockpile function, so those buildings
				// show no need categories.
				List<string> needFulfillments = new List<string>();
				if (!Building.ContainsFunctionOfType(PCDataBuildingsModesTuple.EFunctionType.Stockpile))
					needFulfillments = Model.ActiveFunction.Function.NeedFulfillment.Select(needTuple => needTuple.Item1).ToList();
				foreach (string needFulfillment in needFulfillments)
				{
					PCCitizenFulfillmentInstance fulfilment = NeedsDataManager.GetState().ActivitiesFulfillmentsByID[needFulfillment];
					PCBuildingNeedFullfillmentData data = null;
					if (fulfilment.GetCategory() !=
					    PCDataActivitiesFulfillmentsTuple.ECategory.Spiritual)
					{
						data = new PCBuildingNeedFullfillmentData(
							NeedsDataManager.GetActivitiesFulfillmentCategoryIcon(fulfilment.GetCategory()),
							NeedsDataManager.GetActivitiesFulfillmentCategoryName(fulfilment.GetCategory()),
							NeedsDataManager.GetActivitiesFulfillmentCategoryDescription(
								fulfilment.GetCategory()));
						// Entries without an icon are dropped, and the dictionary serves only as a
						// set of icons already seen: two fulfillments of the same category share
						// an icon, so only the first one adds an entry.
						if (data.Icon && !iconsAdded.ContainsKey(data.Icon))
						{
							namesByIcons.Add(data);
							iconsAdded.Add(data.Icon, "");
						}
					}
				}

				return namesByIcons;
			}
		}
	}
}
