using System;
using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// One transfer of citizens from a pier to another district's pier: the citizens still making for
	/// the pier, those waiting there, and the ferry once it sails; tells when citizens get ready, the
	/// ferry leaves and the transfer ends.
	/// </summary>
	public class PCBuildingFunctionModulePierHandlerTransfer : VMSerializableScriptableObject
	{
		public PCBuildingFunctionModulePierHandler RelatedPierHandler;
		[SerializeField] PCBuildingFunctionModulePierHandler TargetPierHandler;
		[SerializeField] List<PCCitizen> IncomingCitizens = new List<PCCitizen>();
		/// <summary>The citizens waiting at the pier, ready to board.</summary>
		public PCBuildingFunctionModuleCitizensHolder TransferCitizenHolder;
		[SerializeField] PCPierTransportInstance Transport;

		public event Action<PCBuildingFunctionModulePierHandlerTransfer> EventNonSerializedTransferRemoved;
		public event Action EventNonSerializedCitizensReadyToTransferChanged;
		public event Action EventNonSerializedPierInstanceCreated;

		public PCCluster ProvideTargetCluster => TargetPierHandler.RootFunction.BuildingInstance.ClusterInfo.Cluster;
		public List<PCCitizen> ProvideIncomingCitizens => IncomingCitizens;
		public List<PCCitizen> ProvideCitizensReadyToTransport => TransferCitizenHolder.AccommodatedCitizens;
		public PCPierTransportInstance TransportInstance => Transport;

		internal void SetUp(PCBuildingFunctionModulePierHandler from, PCBuildingFunctionModulePierHandler to, List<PCCitizen> citizens)
		{
			RelatedPierHandler = from;
			TargetPierHandler = to;
			IncomingCitizens.AddRange(citizens);
			TransferCitizenHolder = CreateInstance<PCBuildingFunctionModuleCitizensHolder>();
			TransferCitizenHolder.TotalSlots = citizens.Count;
		}

		/// <summary>The citizen reaches the pier; once all have, the ferry is made ready.</summary>
		public void CitizenReady(PCCitizen citizen)
		{
			if (!IncomingCitizens.Remove(citizen)) return;
			TransferCitizenHolder.AddCitizen(citizen);
			EventNonSerializedCitizensReadyToTransferChanged?.Invoke();
			if (IncomingCitizens.Count > 0 || Transport) return;
			Transport = CreateInstance<PCPierTransportInstance>();
			EventNonSerializedPierInstanceCreated?.Invoke();
		}

		/// <summary>One game tick: the ferry, once there is one, sails on; at the far pier the citizens go ashore in its district.</summary>
		internal void Sail()
		{
			if (!Transport) return;
			var command = Transport.ProvidePositionManager.PositionChangeCommand;
			command.Advance();
			if (!command.IsFinished) return;
			var source = RelatedPierHandler.RootFunction.BuildingInstance.ClusterInfo.Cluster.ClusterCitizenManager;
			var target = ProvideTargetCluster.ClusterCitizenManager;
			foreach (var citizen in new List<PCCitizen>(TransferCitizenHolder.AccommodatedCitizens))
			{
				source.RemoveCitizen(citizen);
				target.AddCitizen(citizen);
				TransferCitizenHolder.RemoveCitizen(citizen);
			}
			RelatedPierHandler.EndTransfer(this);
			TargetPierHandler.EndTransfer(this);
			EventNonSerializedTransferRemoved?.Invoke(this);
		}
	}
}
