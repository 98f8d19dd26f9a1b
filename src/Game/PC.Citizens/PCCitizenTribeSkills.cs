using System;
using System.Collections.Generic;
using System.Linq;

namespace PC.Citizens
{
	/// <summary>The skills a tribe has learned.</summary>
	[Serializable]
	public class PCCitizenTribeSkills
	{
		public List<PCCitizenSkillInstance> Skills = new List<PCCitizenSkillInstance>();

		public bool HasSkillInstance(PCCitizenSkillInstance instance) => Skills.Contains(instance);

		public bool HasSkill(PCCitizenSkill skill) => Skills.Any(instance => instance.GetSkill() == skill);

		/// <summary>Whether the tribe has the skill at that level or higher.</summary>
		public bool HasSufficientSkillLvl(string skillId, int level) => Skills.Any(skill => skill.GetSkill().GetId() == skillId && skill.GetLevel() >= level);
	}
}
