using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>
	/// The slots of a workforce for one skill (none for the unskilled): how many there can be, how many
	/// the player opened and who fills them. Tells when the opened count changes, and passes on a
	/// sibling's change so that its row redraws.
	/// </summary>
	[Serializable]
	public class PCCitizenWorkforceSkillSlots
	{
		public PCCitizenSkill Skill;
		public List<PCCitizen> AssignedCitizens = new List<PCCitizen>();
		public int OpenedSlots;
		public int MaxSlotsCount;

		/// <summary>Set by the workforce the slots belong to.</summary>
		[NonSerialized] public PCCitizenWorkforce Workforce;

		public event Action<PCCitizenWorkforceSkillSlots> EventOpenedSlotsCountChanged;
		public event Action<PCCitizenWorkforceSkillSlots> EventSlotsCountChangedRefreshOnly;

		public int FreeSlotsCount => Mathf.Max(0, OpenedSlots - AssignedCitizens.Count);

		/// <summary>What the citizen's tribe adds at this slot's skill; nothing in an unskilled slot.</summary>
		public int GetCitizenSkillBonus(PCCitizen citizen)
		{
			var skill = Skill && citizen && citizen.Tribe ? citizen.Tribe.GetSkill(Skill.GetId()) : null;
			return skill ? skill.GetBonus() : 0;
		}

		/// <summary>The citizen can take a slot of this skill: its tribe has the skill above level 0.</summary>
		public bool Accepts(PCCitizen citizen)
		{
			if (!Skill) return true;
			var skill = citizen.Tribe ? citizen.Tribe.GetSkill(Skill.GetId()) : null;
			return skill && skill.GetLevel() > 0;
		}

		/// <summary>One more slot opens, up to the most there can be, and the workforce fills it from its district.</summary>
		public void OpenSlot()
		{
			if (AssignedCitizens.Count >= MaxSlotsCount) return;
			OpenedSlots = Mathf.Min(MaxSlotsCount, Mathf.Max(OpenedSlots, AssignedCitizens.Count) + 1);
			if (Workforce) Workforce.FillFreeSlots(this);
			EventOpenedSlotsCountChanged?.Invoke(this);
		}

		/// <summary>That many opened slots close; the workers past the slots left are let go, the last taken first.</summary>
		public void CloseSlots(int count)
		{
			OpenedSlots = Mathf.Max(0, Mathf.Min(OpenedSlots, AssignedCitizens.Count) - count);
			foreach (var citizen in AssignedCitizens.Skip(OpenedSlots).Reverse().ToList())
			{
				Release(citizen);
			}
			EventOpenedSlotsCountChanged?.Invoke(this);
		}

		/// <summary>These workers are let go and their slots close.</summary>
		public void CloseSlots(List<PCCitizen> citizens)
		{
			foreach (var citizen in citizens.Where(AssignedCitizens.Contains).ToList())
			{
				Release(citizen);
				OpenedSlots = Mathf.Max(0, OpenedSlots - 1);
			}
			EventOpenedSlotsCountChanged?.Invoke(this);
		}

		/// <summary>A sibling slot's opened count changed: this one tells its row to redraw.</summary>
		public void NotifyOpenedSlotsCountChangedRefreshOnly(PCCitizenWorkforceSkillSlots changed) => EventSlotsCountChangedRefreshOnly?.Invoke(this);

		void Release(PCCitizen citizen)
		{
			AssignedCitizens.Remove(citizen);
			if (Workforce) Workforce.RemoveCitizen(citizen);
		}
	}
}
