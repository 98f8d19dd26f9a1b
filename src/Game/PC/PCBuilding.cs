using System;
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Extensions;
using PC.Hyperlinks;
using PC.Logistics;
using PC.TechTree;
using PC.Traits;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// A kind of building: its texts, icon and size, functions, what it costs, the levels it upgrades
	/// to, whether a perk still locks it, the traits on it, and the buildings of its kind standing.
	/// </summary>
	public class PCBuilding : VMAsset, IPerkLock, IBuildableArchetype, IStructureDetailsProvider
	{
		[SerializeField] List<PCBuildingFunction> FunctionList = new List<PCBuildingFunction>();
		[SerializeField] int ActiveRange;
		[SerializeField] PCHyperlinkAsset HyperlinkAsset;
		[SerializeField] string NameKey;
		[SerializeField] string DescriptionKey;
		[SerializeField] Sprite Icon;
		[SerializeField] int Width = 1;
		[SerializeField] int Length = 1;
		[SerializeField] PCBuildingAsset BuildingAsset;
		[SerializeField] PCResourceSet ConstructionMaterials;
		[SerializeField] List<PCBuilding> NextLevelBuildings = new List<PCBuilding>();
		[SerializeField] PCTraitsBuildingEffectHandler TraitsHandler;
		[SerializeField] PCResourceDeposit Deposit;
		[SerializeField] bool Locked;
		public bool IsDerelict;
		public bool IsMovable;
		/// <summary>The function new buildings of this kind start with, when not the first.</summary>
		public PCBuildingFunction DefaultFunctionOverride;

		/// <summary>The level this one upgrades from; set by that level.</summary>
		[NonSerialized] PCBuilding PreviousLevel;

		public event Action<IPerkLock> EventPerkLockUnlocked;

		public List<PCBuildingFunction> Functions => FunctionList;
		public PCBuildingAsset Asset => BuildingAsset;
		public PCDataBuildingsTuple Data => BuildingAsset.Data;
		public PCTraitsBuildingEffectHandler BuildingTraitsManager => TraitsHandler;
		/// <summary>The deposit a resource pile of this kind holds.</summary>
		public PCResourceDeposit ResourceDeposit => Deposit;

		/// <summary>The buildings of this kind standing; the building manager lists them.</summary>
		public List<PCBuildingInstance> BuildingInstances { get; } = new List<PCBuildingInstance>();

		/// <summary>The buildings standing of this kind and of its lower and higher levels.</summary>
		public List<PCBuildingInstance> AllLevelsBuildingInstances
		{
			get
			{
				var lowest = this;
				while (lowest.PreviousLevel) lowest = lowest.PreviousLevel;
				var levels = new List<PCBuilding>();
				var open = new Queue<PCBuilding>(new[] { lowest });
				while (open.Count > 0)
				{
					var level = open.Dequeue();
					if (levels.Contains(level)) continue;
					levels.Add(level);
					level.NextLevelBuildings.ForEach(open.Enqueue);
				}
				return levels.SelectMany(level => level.BuildingInstances).ToList();
			}
		}

		public List<PCBuildingFunction> GetUnlockedFunctions => FunctionList.Where(function => !function.RelatedBuildingMode || !function.RelatedBuildingMode.IsLocked(null)).ToList();

		void OnEnable()
		{
			foreach (var next in NextLevelBuildings) next.PreviousLevel = this;
		}

		public string GetAssetID() => GetId();
		public string GetName() => NameKey.GetTranslationFromId();
		public string GetLocalizedName() => GetName();
		public string GetNameKey() => NameKey;
		public string GetDescription() => DescriptionKey.GetTranslationFromId();
		public string GetDescriptionKey() => DescriptionKey;
		public Sprite GetIcon() => Icon;
		public int GetWidth() => Width;
		public int GetLength() => Length;
		public PCResourceSet GetConstructionMaterials() => ConstructionMaterials;

		/// <summary>The building's first function, the one it starts with.</summary>
		public PCBuildingFunction GetFunction() => FunctionList.FirstOrDefault();

		public void SetDefaultFunctionOverride(PCBuildingFunction function) => DefaultFunctionOverride = function;

		public PCBuildingFunction GetFunctionByType(PCDataBuildingsModesTuple.EFunctionType type) => FunctionList.FirstOrDefault(function => function.Type == type);

		public bool ContainsFunctionOfType(PCDataBuildingsModesTuple.EFunctionType type) => FunctionList.Any(function => function.Type == type);

		public bool ContainsFunctionOfAtLeastOneType(PCDataBuildingsModesTuple.EFunctionType[] types) => FunctionList.Any(function => types.Contains(function.Type));

		public bool IsWarehouse() => FunctionList.Any(function => function.Type == PCDataBuildingsModesTuple.EFunctionType.Warehouse);

		public bool IsScavengeCamp() => FunctionList.Any(function => function.Type == PCDataBuildingsModesTuple.EFunctionType.ScavengerCamp);

		public bool IsConstructable() => Data.Constructable;

		public bool IsPerkLocked() => Locked;

		/// <summary>The city holds the materials to build one now.</summary>
		public bool CanBuildNow() => !ConstructionMaterials || ConstructionMaterials.ValueByResource.All(cost => cost.Key.GetResourceValue() >= cost.Value);

		/// <summary>The perk that locked the building is researched.</summary>
		public void Unlock()
		{
			if (!Locked) return;
			Locked = false;
			EventPerkLockUnlocked?.Invoke(this);
		}

		/// <summary>The first level it upgrades to.</summary>
		public PCBuilding GetUpgradeBuilding() => NextLevelBuildings.FirstOrDefault();

		public List<PCBuilding> GetUnlockedNextLevelBuildings() => NextLevelBuildings.Where(next => !next.IsPerkLocked()).ToList();

		public List<PCBuilding> GetLockedNextLevelBuildings() => NextLevelBuildings.Where(next => next.IsPerkLocked()).ToList();

		/// <summary>What an upgrade to the level costs: its materials less what this one was built of, none below 0.</summary>
		public PCResourceSet GetResourcesNeedForUpgrade(PCBuilding upgrade)
		{
			if (!upgrade || !upgrade.ConstructionMaterials) return null;
			var need = ScriptableObject.CreateInstance<PCResourceSet>();
			foreach (var material in upgrade.ConstructionMaterials.ValueByResource)
			{
				int amount = material.Value - (ConstructionMaterials ? ConstructionMaterials.TryGetResourceValue(material.Key) : 0);
				if (amount > 0) need.AddResource(material.Key, amount);
			}
			return need;
		}

		/// <summary>What an upgrade to the first next level costs, per resource.</summary>
		public ValueByResourceData GetValuesByResourcesNeedForUpgrade() =>
			new ValueByResourceData(GetResourcesNeedForUpgrade(GetUpgradeBuilding())?.ValueByResource ?? new Dictionary<PCResource, int>());

		/// <summary>The link to the building's page: the link kind and the building's id.</summary>
		public KeyValuePair<PCHyperlinkAsset, string> GetHyperlinkData() => new KeyValuePair<PCHyperlinkAsset, string>(HyperlinkAsset, GetId());

		/// <summary>The range the building works in, in the given district.</summary>
		public PCBuildingRange.RangeData GetRange(PCCluster cluster) => new PCBuildingRange.RangeData { ActiveRange = ActiveRange };

		public PCStructureInstance ProvideStructureInstance => null;
		public PCBuildingInstance ProvideBuildingInstance => null;
		public PCBuilding ProvideBuilding => this;
		public PCLogisticRoad ProvideRoad => null;
		public PCLogisticRoadInstance ProvideRoadInstance => null;
		public PCMovingBuildingInstance ProvideMovingBuildingInstance => null;
		public IConstructionProductionCycleProvider ProvideConstructionCycleProvider => null;
	}
}
