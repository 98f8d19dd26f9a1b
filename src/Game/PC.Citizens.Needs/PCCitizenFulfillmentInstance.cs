using UnityEngine;
using VM;

namespace PC.Citizens.Needs
{
	/// <summary>An activity that fulfils a need (a leisure, a rite...): its table record and icon.</summary>
	public class PCCitizenFulfillmentInstance : VMAsset<PCDataActivitiesFulfillmentsTuple>
	{
		[SerializeField] Sprite Icon;

		/// <summary>The fulfilment's content asset: the fulfilment holds its own record.</summary>
		public PCCitizenFulfillmentInstance DataAsset => this;

		public Sprite GetIcon => Icon;
	}
}
