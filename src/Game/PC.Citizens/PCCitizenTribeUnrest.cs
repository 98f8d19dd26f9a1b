using System;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>A tribe's unrest, from 0 (calm) to 100; tells when it changes.</summary>
	[Serializable]
	public class PCCitizenTribeUnrest
	{
		[field: SerializeField] public int UnrestValue { get; private set; }

		public event Action<PCCitizenTribe, int> EventUnrestChanged;
	}
}
