/*
 * Holds lock data for a derelict module. The icon, skill level and tooltip texts are fixed at
 * construction, and the tech-tree fields are set afterwards through SetTechRelatedData.
 */
using PC.TechTree;
using UnityEngine;

namespace PC.ViewModels
{
	public class PCDerelictModuleLock
	{
		public PCTechTreePerk TechTreePerk;

		public bool IsTechLock;

		public bool IsTechTreeAvailable;

		public Sprite LockIcon { get; }

		public int SkillLockLevel { get; }

		public string TooltipContent { get; }

		public string TooltipContentDescription { get; }

		/// <summary>
		/// When only a sprite is given, the skill level stays -1 and both tooltip strings stay
		/// empty.
		/// </summary>
		public PCDerelictModuleLock(Sprite sprite, int skillLockLevel = -1, string tooltipContent = "", string tooltipContentDescription = "")
		{
			LockIcon = sprite;
			SkillLockLevel = skillLockLevel;
			TooltipContent = tooltipContent;
			TooltipContentDescription = tooltipContentDescription;
		}

		/// <summary>
		/// Sets IsTechLock and the perk together; IsTechTreeAvailable is not touched here.
		/// </summary>
		public void SetTechRelatedData(bool isTechLock, PCTechTreePerk techTreePerk)
		{
			IsTechLock = isTechLock;
			TechTreePerk = techTreePerk;
		}
	}
}
