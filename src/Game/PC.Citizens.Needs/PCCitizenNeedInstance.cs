using System;
using UnityEngine;

namespace PC.Citizens.Needs
{
	/// <summary>One need of one citizen: how well it is met now, from 0 to 1.</summary>
	[Serializable]
	public class PCCitizenNeedInstance
	{
		[SerializeField] PCCitizenNeedAsset Asset;
		[field: SerializeField] public float Value { get; private set; }

		public PCDataCitizenNeedsTuple Data => Asset.Data;
	}
}
