using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>A skill as one tribe has it, at its level.</summary>
	public class PCCitizenSkillInstance : VMSerializableScriptableObject
	{
		[SerializeField] PCCitizenSkill Skill;
		[SerializeField] int Level = 1;

		public PCCitizenSkill GetSkill() => Skill;

		public int GetLevel() => Level;

		public int GetMaxLevel() => Skill.MaxLevel;

		/// <summary>What a worker of the skill adds to its work points at this level.</summary>
		public int GetBonus()
		{
			var bonuses = Skill.Asset.Data.ProductivitySkilBonus;
			return Level >= 0 && Level < bonuses.Length ? bonuses[Level] : 0;
		}

		public void LevelUp() => Level++;

		/// <summary>A new instance of the skill, at level 1: a tribe learns it.</summary>
		public static PCCitizenSkillInstance Create(PCCitizenSkill skill)
		{
			var instance = CreateInstance<PCCitizenSkillInstance>();
			instance.Skill = skill;
			return instance;
		}
	}
}
