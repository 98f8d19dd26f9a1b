using System;
using UnityEngine;

namespace PC.Citizens.Needs
{
	/// <summary>The timer of a status that ends: the game ticks it lasts and those left.</summary>
	[Serializable]
	public class PCCitizenStatusTimeout
	{
		[field: SerializeField] public int Duration { get; private set; }
		[field: SerializeField] public int TimeLeft { get; private set; }

		/// <summary>The share of the time left, from 0 to 1.</summary>
		public float Percent => Duration > 0 ? (float)TimeLeft / Duration : 0f;

		/// <summary>A timer reads as true while it exists, as the status lists' checks do.</summary>
		public static implicit operator bool(PCCitizenStatusTimeout timeout) => timeout != null;
	}
}
