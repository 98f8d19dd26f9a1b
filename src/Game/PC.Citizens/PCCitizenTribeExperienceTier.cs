using System;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>
	/// An experience level of a tribe: reached at its value, then committed with the skill the player
	/// levels up; the higher needs and traits it brings, by id.
	/// </summary>
	[Serializable]
	public class PCCitizenTribeExperienceTier
	{
		[field: SerializeField] public int Tier { get; private set; }
		[field: SerializeField] public bool IsCommitted { get; private set; }
		[field: SerializeField] public string[] HighNeedIds { get; private set; } = new string[0];
		[field: SerializeField] public string[] TraitIds { get; private set; } = new string[0];

		internal PCCitizenTribeExperience Experience;

		/// <summary>Tells which skill the tier was committed with.</summary>
		public event Action<PCCitizenTribeExperienceTier, string> EventCommitted;

		public bool IsAchieved => Experience.ExperienceValue >= Tier;

		/// <summary>The tier's place among its tribe's tiers, from 0.</summary>
		public int TierIndex => Experience.ExperienceTiers.IndexOf(this);

		/// <summary>
		/// Levels up the tribe's skill of that id, or teaches it at level 1 when the tribe has not learned it,
		/// once the tier is reached; a tier is committed once.
		/// </summary>
		public void Commit(string skillId)
		{
			if (!IsAchieved || IsCommitted) return;
			IsCommitted = true;
			var tribe = Experience.Tribe;
			var learned = tribe.GetSkill(skillId);
			if (learned) learned.LevelUp();
			else if (tribe.CitizenManager.TryGetSkillById(skillId, out var skill)) tribe.GetSkills().Add(PCCitizenSkillInstance.Create(skill));
			EventCommitted?.Invoke(this, skillId);
		}

		/// <summary>A tier reads as true while it exists, as the experience bar's checks do.</summary>
		public static implicit operator bool(PCCitizenTribeExperienceTier tier) => tier != null;
	}
}
