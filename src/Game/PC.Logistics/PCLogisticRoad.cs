using System;
using PC.Extensions;
using PC.TechTree;
using UnityEngine;
using VM;

namespace PC.Logistics
{
	/// <summary>A kind of road: its texts, icon, what a piece costs and gives back, and whether a perk still locks it.</summary>
	public class PCLogisticRoad : VMAsset, IBuildableArchetype, IPerkLock, IStructureDetailsProvider
	{
		[SerializeField] string NameKey;
		[SerializeField] string DescriptionKey;
		[SerializeField] Sprite Icon;
		[SerializeField] PCResourceSet ConstructionMaterials;
		[SerializeField] PCResourceSet DemountProducts;
		[SerializeField] bool Locked;

		public event Action<IPerkLock> EventPerkLockUnlocked;

		/// <summary>What taking a piece down gives back.</summary>
		public PCResourceSet DeconstructionProducts => DemountProducts;

		public string GetName() => NameKey.GetTranslationFromId();
		public string GetNameKey() => NameKey;
		public string GetDescription() => DescriptionKey.GetTranslationFromId();
		public string GetDescriptionKey() => DescriptionKey;
		public Sprite GetIcon() => Icon;
		public PCResourceSet GetConstructionMaterials() => ConstructionMaterials;

		/// <summary>A road is laid a tile at a time.</summary>
		public int GetWidth() => 1;
		public int GetLength() => 1;

		public bool IsPerkLocked() => Locked;

		/// <summary>The perk that locked the road is researched.</summary>
		public void Unlock()
		{
			if (!Locked) return;
			Locked = false;
			EventPerkLockUnlocked?.Invoke(this);
		}

		public PCStructureInstance ProvideStructureInstance => null;
		public PCBuildingInstance ProvideBuildingInstance => null;
		public PCBuilding ProvideBuilding => null;
		public PCLogisticRoad ProvideRoad => this;
		public PCLogisticRoadInstance ProvideRoadInstance => null;
		public PCMovingBuildingInstance ProvideMovingBuildingInstance => null;
		public IConstructionProductionCycleProvider ProvideConstructionCycleProvider => null;
	}
}
