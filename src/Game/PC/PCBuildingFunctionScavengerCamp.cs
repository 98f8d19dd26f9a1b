using UnityEngine;

namespace PC
{
	/// <summary>
	/// A scavenger camp, an expedition's building away from home: its expeditors (its workforce), the
	/// travellers it takes in, the people it houses, its stock, and the expedition slot it came from.
	/// </summary>
	public class PCBuildingFunctionScavengerCamp : PCBuildingFunctionWithWorkforces
	{
		[SerializeField] PCBuildingFunctionModuleStock Stock;
		[SerializeField] PCBuildingFunctionModuleTravelersHolder TravelersHolder = new PCBuildingFunctionModuleTravelersHolder();
		[SerializeField] PCBuildingFunctionModuleCitizensHolder CitizensHolder = new PCBuildingFunctionModuleCitizensHolder();
		[SerializeField] PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot ExpeditionSlot;
		public int MaxScavengeTravellersLimit = 5;
		public int MaxScavengeCampResourcesValue = 100;

		public PCBuildingFunctionModuleStock StockModule => Stock;
		public PCBuildingFunctionModuleTravelersHolder TravelersHolderModule => TravelersHolder;
		public PCBuildingFunctionModuleCitizensHolder CitizensHolderModule => CitizensHolder;
		public PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot RelatedExpeditionSlot => ExpeditionSlot;

		/// <summary>The camp heads back to the building that sent it, when it can.</summary>
		public void RequestReturnToExpeditionSource()
		{
			if (ExpeditionSlot && ExpeditionSlot.CanReturn) ExpeditionSlot.RequestReturn();
		}
	}
}
