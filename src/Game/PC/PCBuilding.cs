using System;
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Extensions;
using PC.Hyperlinks;
using PC.TechTree;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A kind of building: its name, functions, working range, page link, upgrade cost and the perk that
	/// unlocks it; as a structure's details, a building not yet placed.
	/// </summary>
	public class PCBuilding : VMAsset, IPerkLock, IStructureDetailsProvider
	{
		[SerializeField] List<PCBuildingFunction> FunctionList = new List<PCBuildingFunction>();
		[SerializeField] int ActiveRange;
		[SerializeField] PCHyperlinkAsset HyperlinkAsset;
		[SerializeField] string NameKey;
		[SerializeField] string DescriptionKey;
		/// <summary>The perk that unlocks the building; none for a building open from the start.</summary>
		[SerializeField] PCTechTreePerk UnlockPerk;
		/// <summary>What upgrading the building costs.</summary>
		[SerializeField] PCResourceSet UpgradeResources;
		public bool IsDerelict;

		public event Action<IPerkLock> EventPerkLockUnlocked;

		public List<PCBuildingFunction> Functions => FunctionList;
		public PCStructureInstance ProvideStructureInstance => null;
		public PCBuildingInstance ProvideBuildingInstance => null;
		public PCBuilding ProvideBuilding => this;

		public string GetNameKey() => NameKey;

		public string GetName() => NameKey.GetTranslationFromId();

		public string GetDescription() => DescriptionKey.GetTranslationFromId();

		public bool IsPerkLocked() => UnlockPerk && UnlockPerk.IsLocked();

		public ValueByResourceData GetValuesByResourcesNeedForUpgrade() =>
			new ValueByResourceData(UpgradeResources ? UpgradeResources.ValueByResource : new Dictionary<PCResource, int>());

		/// <summary>The building's first function, the one it starts with.</summary>
		public PCBuildingFunction GetFunction() => FunctionList.FirstOrDefault();

		public bool IsWarehouse() => FunctionList.Any(function => function.Type == PCDataBuildingsModesTuple.EFunctionType.Warehouse);

		public bool IsScavengeCamp() => FunctionList.Any(function => function.Type == PCDataBuildingsModesTuple.EFunctionType.ScavengerCamp);

		/// <summary>The link to the building's page: the link kind and the building's id.</summary>
		public KeyValuePair<PCHyperlinkAsset, string> GetHyperlinkData() => new KeyValuePair<PCHyperlinkAsset, string>(HyperlinkAsset, GetId());

		/// <summary>The range the building works in, in the given district.</summary>
		public PCBuildingRange.RangeData GetRange(PCCluster cluster) => new PCBuildingRange.RangeData { ActiveRange = ActiveRange };
	}
}
