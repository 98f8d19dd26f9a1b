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

		public void LevelUp() => Level++;
	}
}
