using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>A tribe's experience and the tiers it levels up at, in order.</summary>
	[Serializable]
	public class PCCitizenTribeExperience
	{
		[field: SerializeField] public int ExperienceValue { get; private set; }
		public List<PCCitizenTribeExperienceTier> Tiers = new List<PCCitizenTribeExperienceTier>();

		internal PCCitizenTribe Tribe { get; private set; }

		/// <summary>Whether a tier is reached and waits for the player to pick its skill.</summary>
		public bool CanLevelUp => Tiers.Any(tier => tier.IsAchieved && !tier.IsCommitted);

		public PCCitizenTribeExperienceTier FirstUncommittedExperienceTier => Tiers.FirstOrDefault(tier => !tier.IsCommitted);

		internal void Initialize(PCCitizenTribe tribe)
		{
			Tribe = tribe;
			Tiers.ForEach(tier => tier.Experience = this);
		}
	}
}
