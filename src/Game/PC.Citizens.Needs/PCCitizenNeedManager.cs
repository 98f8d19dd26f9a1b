using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.Citizens.Needs
{
	/// <summary>A citizen's needs, and the activity it is doing for one.</summary>
	[Serializable]
	public class PCCitizenNeedManager
	{
		const string HealthNeedId = "Health";

		public List<PCCitizenNeedInstance> Needs = new List<PCCitizenNeedInstance>();
		/// <summary>The activity under way for a need (a cure, a leisure); none when there is none.</summary>
		public PCCitizenNeedActivityExecutionData CurrentExecutionCommand;

		public PCCitizenNeedInstance GetHealthNeed() => Needs.FirstOrDefault(need => need.Data.ID == HealthNeedId);
	}
}
