using System.Collections.Generic;
using System.Linq;
using PC.Logistics;
using UnityEngine;
using VM;

namespace PC.TechTree
{
	/// <summary>A perk that unlocks buildings, roads or building modes.</summary>
	public class PCTechTreePerkUnlock : PCTechTreePerk
	{
		/// <summary>The kinds of content a perk's record says it unlocks.</summary>
		public enum UnlockType
		{
			Building,
			Road,
			Mode,
			Trait
		}

		[SerializeField] List<VMAsset> StructuresToUnlock = new List<VMAsset>();

		public IEnumerable<IPerkLock> ProvideStructureToLocks => StructuresToUnlock.OfType<IPerkLock>();

		public PCBuilding GetFirstFromPosiblyManyBuildingToUnlock() => StructuresToUnlock.OfType<PCBuilding>().FirstOrDefault();

		public PCLogisticRoad GetRoadToUnlock() => StructuresToUnlock.OfType<PCLogisticRoad>().FirstOrDefault();

		public List<PCBuildingModeInstance> GetBuildingModesToUnlock() => StructuresToUnlock.OfType<PCBuildingModeInstance>().ToList();

		IBuildableArchetype FirstUnlocked => StructuresToUnlock.OfType<IBuildableArchetype>().FirstOrDefault();

		public override string GetNameOfUnlockedContent => FirstUnlocked is PCBuilding building ? building.GetName()
			: FirstUnlocked is PCLogisticRoad road ? road.GetName() : base.GetNameOfUnlockedContent;

		public override string GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription => FirstUnlocked != null ? FirstUnlocked.GetDescription()
			: base.GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription;

		protected override void UnlockContent()
		{
			foreach (var structure in ProvideStructureToLocks) structure.Unlock();
			GetBuildingModesToUnlock().ForEach(mode => mode.Unlock());
		}
	}
}
