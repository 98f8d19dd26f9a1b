using UnityEngine;

namespace PC
{
	/// <summary>
	/// A scavenger camp, an expedition's building away from home: its expeditors (its workforce), the
	/// travellers it takes in, the people it houses, its local stock, and the expedition slot it came from.
	/// </summary>
	public class PCBuildingFunctionScavengerCamp : PCBuildingFunctionWithWorkforces
	{
		public PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot RelatedExpeditionSlot;
		public PCBuildingFunctionModuleStock StockModule;
		[SerializeField] PCBuildingFunctionModuleTravelersHolder TravelersHolder = new PCBuildingFunctionModuleTravelersHolder();
		[SerializeField] PCBuildingFunctionModuleCitizensHolder CitizensHolder;
		public int MaxScavengeTravellersLimit = 5;
		public int MaxScavengeCampResourcesValue = 100;

		public PCBuildingFunctionModuleTravelersHolder TravelersHolderModule => TravelersHolder;
		public PCBuildingFunctionModuleCitizensHolder CitizensHolderModule => CitizensHolder;

		/// <summary>The camp heads back to the building that sent it, when it can.</summary>
		public void RequestReturnToExpeditionSource()
		{
			if (RelatedExpeditionSlot && RelatedExpeditionSlot.CanReturn) RelatedExpeditionSlot.RequestReturn();
		}
	}
}
