using System;

namespace PC.Citizens.Needs
{
	/// <summary>An activity a citizen does for a need (a cure, a leisure): the timer that ends it.</summary>
	[Serializable]
	public class PCCitizenNeedActivityExecutionData
	{
		public PCTimer FinalizationTimer;

		public PCTimer GetActivityFinalizationEvent => FinalizationTimer;
	}
}
