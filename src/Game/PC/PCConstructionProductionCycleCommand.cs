using System;
using System.Collections.Generic;
using PC.Citizens;
using UnityEngine;

namespace PC
{
	/// <summary>
	/// A structure being built: what it becomes, its materials, its builders and whether the building
	/// work runs (the materials are in).
	/// </summary>
	public class PCConstructionProductionCycleCommand : PCConstructionCommand, IConstructionProductionCycleProvider, IPCConstructionRequestsProvider
	{
		[SerializeField] PCBuilding Archetype;
		[SerializeField] PCResourceSet Materials;
		[SerializeField] bool Running;
		[SerializeField] List<PCCitizenWorkforce> Workforces = new List<PCCitizenWorkforce>();

		/// <summary>Raised when the building work's production cycle is made.</summary>
		public event Action<IPCConstructionRequestsProvider> AfterProductionCycleCreatedEventListeners;

		public PCBuilding GetConstructionArchetype => Archetype;

		public bool IsConstructionRunning => Running;

		public bool IsRunning() => Running;

		public PCResourceSet GetMaterials() => Materials;

		public List<PCCitizenWorkforce> GetWorkforces() => Workforces;
	}
}
