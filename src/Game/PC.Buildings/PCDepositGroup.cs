using System;
using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC.Buildings
{
	/// <summary>Deposits worked together, and per resource whether it is being extracted.</summary>
	public class PCDepositGroup : VMSerializableScriptableObject
	{
		/// <summary>A resource of the group and whether it is extracted.</summary>
		[Serializable]
		public class DepositResource
		{
			public PCResource Resource;
			public bool Active = true;
		}

		[SerializeField] List<PCResourceDepositInstance> Deposits = new List<PCResourceDepositInstance>();
		[SerializeField] List<DepositResource> ResourceList = new List<DepositResource>();

		public List<PCResourceDepositInstance> DepositInstances => Deposits;
		public List<DepositResource> Resources => ResourceList;
	}
}
