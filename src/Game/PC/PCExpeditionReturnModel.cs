using System.Collections.Generic;
using PC.Citizens;
using PC.Tokens;
using UnityEngine;
using VM;

namespace PC
{
	/// <summary>
	/// What an expedition brought back: the travellers it found by tribe, its workers, the resources and
	/// tokens, the district it reached, and what became of its people.
	/// </summary>
	public class PCExpeditionReturnModel : VMSerializableScriptableObject
	{
		/// <summary>What became of the expedition's workers.</summary>
		public enum EExpeditionReturnType
		{
			WorkersSentHome,
			WorkersToStorage,
			WorkersToStorageAndNewDistrict
		}

		public EExpeditionReturnType ExpeditionReturnType;
		public List<(PCCitizenTribe tribe, List<PCCitizen> travellers)> TravellersModel = new List<(PCCitizenTribe tribe, List<PCCitizen> travellers)>();
		public List<PCCitizen> WorkersModel = new List<PCCitizen>();
		public PCResourceSet StandardResourceSet;
		public PCCluster DestinationDistrict;
		[SerializeField] PCTokensController Tokens = new PCTokensController();

		public PCTokensController TokensController => Tokens;
	}
}
