using PC.Extensions;
using UnityEngine;
using VM;

namespace PC.TechTree
{
	/// <summary>A perk of the tech tree: its content asset and whether it is still locked.</summary>
	public class PCTechTreePerk : VMSerializableScriptableObject
	{
		[SerializeField] bool Locked = true;
		public PCTechTreePerkAsset Asset;

		public bool IsLocked() => Locked;

		public void Unlock() => Locked = false;

		public string GetName() => Asset.Data.NameKey.GetTranslationFromId();

		/// <summary>The name of what the perk gives.</summary>
		public virtual string GetNameOfUnlockedContent => GetName();

		/// <summary>The description of what the perk gives, else the perk's own technical description.</summary>
		public virtual string GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription => Asset.Data.TechnicalDescriptionKey.GetTranslationFromId();
	}
}
