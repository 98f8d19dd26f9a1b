using System.Collections.Generic;
using UnityEngine;
using VM;

namespace PC.Logistics
{
	/// <summary>What a request comes from: a stockpile, a derelict, a deposit, a place to explore; with its open requests.</summary>
	public class PCLogisticRequestProvider : VMSerializableScriptableObject
	{
		public PCLogisticPoint LogisticPoint;
		[SerializeField] List<PCLogisticRequest> RequestList = new List<PCLogisticRequest>();

		public List<PCLogisticRequest> Requests => RequestList;
	}
}
