using System.Collections.Generic;
using PC.Extensions;
using PC.Hyperlinks;
using UnityEngine;
using VM;

namespace PC.TechTree
{
	/// <summary>A perk of the tech tree: its content asset and whether it is still locked; a quest perk is given by a quest instead.</summary>
	public class PCTechTreePerk : VMSerializableScriptableObject
	{
		[SerializeField] bool Locked = true;
		public PCTechTreePerkAsset Asset;
		public bool IsQuestPerk;
		[SerializeField] PCHyperlinkAsset HyperlinkAsset;

		public bool IsLocked() => Locked;

		public string GetId() => Asset.Data.ID;

		public string GetName() => Asset.Data.NameKey.GetTranslationFromId();

		/// <summary>The name of what the perk gives.</summary>
		public virtual string GetNameOfUnlockedContent => GetName();

		/// <summary>The description of what the perk gives, else the perk's own technical description.</summary>
		public virtual string GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription => Asset.Data.TechnicalDescriptionKey.GetTranslationFromId();

		/// <summary>The link to the perk's page in the tech tree: the link kind and the perk's id.</summary>
		public KeyValuePair<PCHyperlinkAsset, string> GetHyperlinkData() => new KeyValuePair<PCHyperlinkAsset, string>(HyperlinkAsset, GetId());
	}
}
