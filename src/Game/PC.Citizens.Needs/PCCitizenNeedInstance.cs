using System;
using UnityEngine;

namespace PC.Citizens.Needs
{
	/// <summary>One need of one citizen: how well it is met now; tells when that changes.</summary>
	[Serializable]
	public class PCCitizenNeedInstance
	{
		[SerializeField] PCCitizenNeedAsset Asset;
		[field: SerializeField] public float Value { get; private set; }

		/// <summary>The citizen with the need; set by the citizen.</summary>
		[NonSerialized] public PCCitizen Owner;

		public event Action<PCCitizenNeedInstance> ValueChanged;

		public PCDataCitizenNeedsTuple Data => Asset.Data;

		/// <summary>A need reads as true while it exists.</summary>
		public static implicit operator bool(PCCitizenNeedInstance need) => need != null;
	}
}
