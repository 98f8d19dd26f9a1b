using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>
	/// A tribe's experience and the tiers it levels up at, in order: its level is the count of committed
	/// tiers. Tells when the experience changes and when it reaches a tier.
	/// </summary>
	[Serializable]
	public class PCCitizenTribeExperience
	{
		[field: SerializeField] public int ExperienceValue { get; private set; }

		/// <summary>The tiers, each linked to this experience (a loaded save may have made them anew).</summary>
		[field: SerializeField]
		public List<PCCitizenTribeExperienceTier> ExperienceTiers
		{
			get
			{
				field.ForEach(tier => tier.Experience = this);
				return field;
			}
			private set;
		} = new List<PCCitizenTribeExperienceTier>();

		internal PCCitizenTribe Tribe { get; private set; }

		public event Action<PCCitizenTribe, int> EventNonSerializedExperienceValueChanged;
		public event Action<PCCitizenTribeExperienceTier> EventNonSerializedExperienceTierAchieved;

		/// <summary>Whether a tier is reached and waits for the player to pick its skill.</summary>
		public bool CanLevelUp => ExperienceTiers.Any(tier => tier.IsAchieved && !tier.IsCommitted);

		public PCCitizenTribeExperienceTier FirstUncommittedExperienceTier => ExperienceTiers.FirstOrDefault(tier => !tier.IsCommitted);

		/// <summary>The experience of the last tier, 0 without tiers.</summary>
		public int MaxExperienceValue => ExperienceTiers.Count == 0 ? 0 : ExperienceTiers[ExperienceTiers.Count - 1].Tier;

		public int ExperienceLevel => ExperienceTiers.Count(tier => tier.IsCommitted);

		public int MaxExperienceLevel => ExperienceTiers.Count;

		internal void Initialize(PCCitizenTribe tribe) => Tribe = tribe;

		/// <summary>The tribe gains experience (from its work); each tier it reaches now is told of.</summary>
		public void AddExperience(int amount)
		{
			var reachedBefore = ExperienceTiers.Where(tier => tier.IsAchieved).ToList();
			ExperienceValue += amount;
			EventNonSerializedExperienceValueChanged?.Invoke(Tribe, ExperienceValue);
			foreach (var tier in ExperienceTiers.Where(tier => tier.IsAchieved).Except(reachedBefore).ToList())
			{
				EventNonSerializedExperienceTierAchieved?.Invoke(tier);
			}
		}
	}
}
