using System;
using UnityEngine;

namespace PC.Citizens
{
	/// <summary>A tribe's ideology: its combination, and the two ideologies it holds (world and rule axes).</summary>
	[Serializable]
	public class PCTribeIdeologyManager
	{
		/// <summary>How strongly a tribe holds an ideology at most.</summary>
		const int RadicalIdeologyValue = 2;

		public EIdeologyCombinationType IdeologyCombination;
		[SerializeField] PCCitizenIdeologyInstance MainIdeology;
		[SerializeField] PCCitizenIdeologyInstance SecondaryIdeology;

		/// <summary>Whether the tribe holds both its ideologies as strongly as can be.</summary>
		public bool HasRadicalIdeologyCombination => MainIdeology.Value >= RadicalIdeologyValue && SecondaryIdeology.Value >= RadicalIdeologyValue;

		public PCCitizenIdeologyInstance GetMainIdeology() => MainIdeology;

		public PCCitizenIdeologyInstance GetSecondaryIdeology() => SecondaryIdeology;
	}
}
