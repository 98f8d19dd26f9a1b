using System;
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Hyperlinks;
using PC.TechTree;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A kind of building: its name, functions, working range and page link.</summary>
	public class PCBuilding : VMAsset, IPerkLock
	{
		[SerializeField] List<PCBuildingFunction> FunctionList = new List<PCBuildingFunction>();
		[SerializeField] int ActiveRange;
		[SerializeField] PCHyperlinkAsset HyperlinkAsset;
		[SerializeField] string NameKey;
		public bool IsDerelict;

		public event Action<IPerkLock> EventPerkLockUnlocked;

		public List<PCBuildingFunction> Functions => FunctionList;

		public string GetNameKey() => NameKey;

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
