using System;
using PC.Citizens.Needs;
using PC.GameEvents;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>One tribe-wide status: which status, its timer (none for a lasting one) and the event that brought it, if any.</summary>
	[Serializable]
	public class PCCitizenTribeStatusInstance
	{
		[field: SerializeField] public PCCitizenStatusInstance StatusInstance { get; private set; }
		[field: SerializeField] public PCCitizenStatusTimeout StatusTimeout { get; private set; }
		[field: SerializeField] public PCGameEventInstance SourceEvent { get; private set; }
	}
}
