using VM;

namespace PC.Citizens.Needs
{
	/// <summary>A way a need is fulfilled (a leisure, a meal...): its table record.</summary>
	public class PCCitizenFulfillmentInstance : VMSerializableScriptableObject
	{
		public PCDataCitizenFulfillmentsTuple Data = new PCDataCitizenFulfillmentsTuple();
	}
}
