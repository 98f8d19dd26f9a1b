using System.Collections.Generic;
using System.Linq;
using PC.Logistics;
using UnityEngine;
using VM;

namespace PC.TechTree
{
	/// <summary>A perk that unlocks buildings or roads.</summary>
	public class PCTechTreePerkUnlock : PCTechTreePerk
	{
		[SerializeField] List<VMAsset> StructuresToUnlock = new List<VMAsset>();

		public IEnumerable<IPerkLock> ProvideStructureToLocks => StructuresToUnlock.OfType<IPerkLock>();

		public PCBuilding GetFirstFromPosiblyManyBuildingToUnlock() => StructuresToUnlock.OfType<PCBuilding>().FirstOrDefault();

		IBuildableArchetype FirstUnlocked => StructuresToUnlock.OfType<IBuildableArchetype>().FirstOrDefault();

		public override string GetNameOfUnlockedContent => FirstUnlocked is PCBuilding building ? building.GetName()
			: FirstUnlocked is PCLogisticRoad road ? road.GetName() : base.GetNameOfUnlockedContent;

		public override string GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription => FirstUnlocked != null ? FirstUnlocked.GetDescription()
			: base.GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription;
	}
}
