using System;
using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>A pier's transfers of citizens between districts: those leaving from it and those coming to it.</summary>
	public class PCBuildingFunctionModulePierHandler : VMSerializableScriptableObject
	{
		public PCBuildingFunctionPier RootFunction;
		[SerializeField] List<PCBuildingFunctionModulePierHandlerTransfer> Departures = new List<PCBuildingFunctionModulePierHandlerTransfer>();
		[SerializeField] List<PCBuildingFunctionModulePierHandlerTransfer> Arrivals = new List<PCBuildingFunctionModulePierHandlerTransfer>();

		public event Action<PCBuildingFunctionModulePierHandlerTransfer> EventNonSerializedTransferInstanceAdded;

		public IReadOnlyList<PCBuildingFunctionModulePierHandlerTransfer> ActiveTransfersDeparturesList => Departures;
		public IReadOnlyList<PCBuildingFunctionModulePierHandlerTransfer> ActiveTransfersArrivalsList => Arrivals;

		/// <summary>A transfer of the citizens to the other pier's district starts: they make for this pier.</summary>
		public PCBuildingFunctionModulePierHandlerTransfer CreateTransfer(PCBuildingFunctionModulePierHandler targetPier, List<PCCitizen> citizens)
		{
			var transfer = CreateInstance<PCBuildingFunctionModulePierHandlerTransfer>();
			transfer.SetUp(this, targetPier, citizens);
			Departures.Add(transfer);
			targetPier.Arrivals.Add(transfer);
			EventNonSerializedTransferInstanceAdded?.Invoke(transfer);
			targetPier.EventNonSerializedTransferInstanceAdded?.Invoke(transfer);
			return transfer;
		}

		/// <summary>One game tick: the ferries leaving from here sail on.</summary>
		internal void Tick()
		{
			foreach (var transfer in new List<PCBuildingFunctionModulePierHandlerTransfer>(Departures)) transfer.Sail();
		}

		internal void EndTransfer(PCBuildingFunctionModulePierHandlerTransfer transfer)
		{
			Departures.Remove(transfer);
			Arrivals.Remove(transfer);
		}
	}
}
