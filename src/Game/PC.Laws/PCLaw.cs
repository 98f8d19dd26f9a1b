using System.Collections.Generic;
using PC.Citizens;
using PC.Hyperlinks;
using UnityEngine;
using VM;

namespace PC.Laws
{
	/// <summary>
	/// A law: whether it is in force (established and not suspended), what it costs a day, and for a
	/// per-tribe law the tribes it applies to; its asset and the link to its page.
	/// </summary>
	public class PCLaw : VMSerializableScriptableObject
	{
		public bool Established;
		public bool IsSuspended;
		public PCResourceSet ResourcesNeeded;
		public bool IsPerTribe;
		public List<PCCitizenTribe> SelectedTribes = new List<PCCitizenTribe>();
		[SerializeField] PCLawAsset LawAsset;
		[SerializeField] PCHyperlinkAsset HyperlinkAsset;

		public PCLawAsset Asset => LawAsset;

		public bool IsLawInForce => Established && !IsSuspended;

		/// <summary>The link to the law's page: the link kind and the law's id.</summary>
		public KeyValuePair<PCHyperlinkAsset, string> GetHyperlinkData() => new KeyValuePair<PCHyperlinkAsset, string>(HyperlinkAsset, LawAsset.Data.ID);
	}
}
