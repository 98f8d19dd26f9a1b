using System;
using System.Collections.Generic;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>The slots of a workforce for one skill (none for the unskilled): how many are open and who fills them.</summary>
	[Serializable]
	public class PCCitizenWorkforceSkillSlots
	{
		public PCCitizenSkill Skill;
		public List<PCCitizen> AssignedCitizens = new List<PCCitizen>();
		public int OpenedSlots;

		public int FreeSlotsCount => Mathf.Max(0, OpenedSlots - AssignedCitizens.Count);
	}
}
