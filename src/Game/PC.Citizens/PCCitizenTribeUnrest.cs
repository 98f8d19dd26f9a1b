using System;
using System.Collections.Generic;
using PC.Citizens.Needs;
using PC.Extensions;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>
	/// A tribe's unrest, from 0 (calm) to 100, and what each status added to it at the last count;
	/// tells when it changes.
	/// </summary>
	[Serializable]
	public class PCCitizenTribeUnrest
	{
		/// <summary>The label keys of the unrest quarters, calm first.</summary>
		static readonly string[] DescriptiveLabelKeys = { "UNREST_Label_Calm", "UNREST_Label_Uneasy", "UNREST_Label_Restless", "UNREST_Label_Rebellious" };

		[field: SerializeField] public int UnrestValue { get; private set; }
		[field: SerializeField] public Dictionary<PCCitizenStatusInstance, float> LastUnrestCalculationResults { get; private set; } = new Dictionary<PCCitizenStatusInstance, float>();

		public event Action<PCCitizenTribe, int> EventUnrestChanged;

		/// <summary>Adds to the tribe's unrest (below 0 calms it), kept within 0 and 100.</summary>
		public void ChangeUnrest(PCCitizenTribe tribe, int change)
		{
			UnrestValue = Math.Clamp(UnrestValue + change, 0, 100);
			EventUnrestChanged?.Invoke(tribe, UnrestValue);
		}

		/// <summary>The word for the unrest's quarter of the range.</summary>
		public string GetCurrentUnrestValueDescriptiveLabel() => DescriptiveLabelKeys[Mathf.Min(UnrestValue / 25, DescriptiveLabelKeys.Length - 1)].GetTranslationFromId();
	}
}
