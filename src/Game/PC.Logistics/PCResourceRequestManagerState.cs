using System;
using System.Collections.Generic;

namespace PC.Logistics
{
	/// <summary>
	/// The request manager's state: the storages that take up jobs, the open requests, and the
	/// constructions and deconstructions under way (road pieces apart, as they are done in stretches).
	/// </summary>
	[Serializable]
	public class PCResourceRequestManagerState
	{
		public List<PCLogisticRequestReceiver> Receivers = new List<PCLogisticRequestReceiver>();
		public List<PCLogisticRequest> Requests = new List<PCLogisticRequest>();
		public List<PCStructureContent> Constructions = new List<PCStructureContent>();
		public List<PCStructureContent> RoadConstructions = new List<PCStructureContent>();
	}
}
