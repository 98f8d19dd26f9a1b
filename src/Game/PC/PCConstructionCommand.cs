using System.Collections.Generic;
using PC.Buildings;
using PC.Logistics;
using UnityEngine;

namespace PC
{
	/// <summary>An order to build on a site, with the deposits that must be cleared first and the priority of its jobs.</summary>
	public class PCConstructionCommand : PCStructureContent, IPCLogisticPriorityProvider
	{
		public List<PCDepositGroup> DepositsToClear = new List<PCDepositGroup>();
		[SerializeField] PCLogisticPriority Priority;

		public PCLogisticPriority LogisticPriority => Priority;
	}
}
