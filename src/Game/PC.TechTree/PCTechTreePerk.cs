using System.Collections.Generic;
using PC.Extensions;
using PC.Hyperlinks;
using UnityEngine;
using VM;

namespace PC.TechTree
{
	/// <summary>A perk of the tech tree: locked until researched; a quest perk is given by a quest instead.</summary>
	public class PCTechTreePerk : VMSerializableScriptableObject
	{
		[SerializeField] PCTechTreePerkAsset PerkAsset;
		[SerializeField] bool Locked = true;
		[SerializeField] PCHyperlinkAsset HyperlinkAsset;
		public bool IsQuestPerk;

		public PCTechTreePerkAsset Asset => PerkAsset;

		public string GetId() => PerkAsset.Data.ID;

		public string GetName() => PerkAsset.Data.NameKey.GetTranslationFromId();

		public bool IsLocked() => Locked;

		/// <summary>The name of what the perk gives: the perk's own here, a building's for an unlock perk.</summary>
		public virtual string GetNameOfUnlockedContent => GetName();

		/// <summary>The description of what the perk gives, or else the perk's own description.</summary>
		public virtual string GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription => PerkAsset.Data.DescriptionKey.GetTranslationFromId();

		/// <summary>The link to the perk's page in the tech tree: the link kind and the perk's id.</summary>
		public KeyValuePair<PCHyperlinkAsset, string> GetHyperlinkData() => new KeyValuePair<PCHyperlinkAsset, string>(HyperlinkAsset, GetId());
	}
}
