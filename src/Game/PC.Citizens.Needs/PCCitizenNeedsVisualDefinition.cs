using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC.Citizens.Needs
{
	/// <summary>How the needs panels show a tribe's preference for a fulfilment: a colour and an icon per preference.</summary>
	public class PCCitizenNeedsVisualDefinition : VMSerializableScriptableObject
	{
		public Dictionary<PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType, Color> ColorByFulfillmentPreferenceType =
			new Dictionary<PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType, Color>();
		public Dictionary<PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType, Sprite> IconByFulfillmentPreferenceType =
			new Dictionary<PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType, Sprite>();
	}
}
