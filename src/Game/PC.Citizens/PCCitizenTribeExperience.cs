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
		[SerializeField] List<PCCitizenTribeExperienceTier> ExperienceTiers = new List<PCCitizenTribeExperienceTier>();

		internal PCCitizenTribe Tribe { get; private set; }

		/// <summary>Whether a tier is reached and waits for the player to pick its skill.</summary>
		public bool CanLevelUp => Tiers.Any(tier => tier.IsAchieved && !tier.IsCommitted);

		/// <summary>The experience of the last tier, the most a tribe gathers.</summary>
		public int MaxExperienceValue => Tiers.Select(tier => tier.TierValue).DefaultIfEmpty(0).Max();

		public PCCitizenTribeExperienceTier FirstUncommittedExperienceTier => Tiers.FirstOrDefault(tier => !tier.IsCommitted);

		/// <summary>The tiers, each linked to this experience (a loaded save may have made them anew).</summary>
		public List<PCCitizenTribeExperienceTier> Tiers
		{
			get
			{
				ExperienceTiers.ForEach(tier => tier.Experience = this);
				return ExperienceTiers;
			}
		}

		internal void Initialize(PCCitizenTribe tribe) => Tribe = tribe;
	}
}
