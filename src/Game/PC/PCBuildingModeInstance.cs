using System.Collections.Generic;
using PC.Citizens;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A mode a building function belongs to: its content asset, its skilled worker slots, the traits on it, whether it is locked.</summary>
	public class PCBuildingModeInstance : VMAsset
	{
		[SerializeField] PCBuildingModeAsset ModeAsset;
		[SerializeField] bool Locked;
		/// <summary>Per skill, how many of the mode's worker slots need it.</summary>
		public List<KeyValuePair<PCCitizenSkill, int>> ProductionSlotsBySkills = new List<KeyValuePair<PCCitizenSkill, int>>();
		public ModeTraitsManager ModeTraitsManager;

		public PCBuildingModeAsset Asset => ModeAsset;
		public PCDataBuildingsModesTuple Data => ModeAsset.Data;

		/// <summary>True while a perk or law still locks the mode (for the given running function, or for new buildings).</summary>
		public bool IsLocked(PCBuildingFunctionAbstract function) => Locked;

		public bool IsPerkLocked() => Locked;

		/// <summary>The perk or law that locked the mode has been gained.</summary>
		public void Unlock() => Locked = false;
	}
}
