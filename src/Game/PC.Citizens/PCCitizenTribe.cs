using System.Collections.Generic;
using PC.Extensions;
using PC.Traits;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>A tribe: its citizens, name and emblem, ideology and own traits; active once it lives in the city.</summary>
	public class PCCitizenTribe : VMSerializableScriptableObject
	{
		[SerializeField] string NameKey;
		[SerializeField] bool Active = true;
		[SerializeField] List<PCTraitInstance> OwnTraits = new List<PCTraitInstance>();
		public List<PCCitizen> Citizens = new List<PCCitizen>();
		public Sprite EmblemIcon;
		public PCTribeTraitsManager TribeTraitsManager = new PCTribeTraitsManager();
		public PCTribeIdeologyManager TribeIdeologyManager = new PCTribeIdeologyManager();

		public bool IsActive => Active;

		public string GetName() => NameKey.GetTranslationFromId();

		public string GetNameKey() => NameKey;

		public List<PCTraitInstance> GetOwnTraits() => OwnTraits;
	}
}
