using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace PC.TechTree
{
	/// <summary>A perk that unlocks buildings; it is named after the first of them.</summary>
	public class PCTechTreePerkUnlock : PCTechTreePerk
	{
		[SerializeField] List<PCBuilding> BuildingsToUnlock = new List<PCBuilding>();

		public PCBuilding GetFirstFromPosiblyManyBuildingToUnlock() => BuildingsToUnlock.FirstOrDefault();

		public override string GetNameOfUnlockedContent => GetFirstFromPosiblyManyBuildingToUnlock() ? GetFirstFromPosiblyManyBuildingToUnlock().GetName() : base.GetNameOfUnlockedContent;

		public override string GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription => GetFirstFromPosiblyManyBuildingToUnlock()
			? GetFirstFromPosiblyManyBuildingToUnlock().GetDescription()
			: base.GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription;
	}
}
