using UnityEngine;
using VM;

namespace PC.GameEvents
{
	/// <summary>A crisis (an epidemic, a crime wave...): its record and icon.</summary>
	public class PCGameEventCrisesAsset : VMAsset<PCDataGameEventCrisesTuple>
	{
		[SerializeField] Sprite Icon;

		public Sprite GetIcon => Icon;
	}
}
