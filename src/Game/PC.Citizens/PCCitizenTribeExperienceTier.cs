using System;
using System.Linq;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>An experience level of a tribe: reached at its value, then committed with the skill the player levels up.</summary>
	[Serializable]
	public class PCCitizenTribeExperienceTier
	{
		[field: SerializeField] public int TierValue { get; private set; }
		[field: SerializeField] public bool IsCommitted { get; private set; }

		internal PCCitizenTribeExperience Experience;

		public bool IsAchieved => Experience.ExperienceValue >= TierValue;

		/// <summary>Levels up the tribe's skill of that id, once the tier is reached; a tier is committed once.</summary>
		public void Commit(string skillId)
		{
			if (!IsAchieved || IsCommitted) return;
			IsCommitted = true;
			Experience.Tribe.GetSkills().FirstOrDefault(skill => skill.GetSkill().GetId() == skillId)?.LevelUp();
		}
	}
}
