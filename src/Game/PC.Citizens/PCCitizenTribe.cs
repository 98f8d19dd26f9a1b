using System;
using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using PC.Traits;
using UnityEngine;
using VM;

namespace PC.Citizens
{
	/// <summary>
	/// A tribe: its citizens, name, colour and emblem, leader, skills, needs, unrest, experience, ideology
	/// and own traits; active from its arrival until it leaves the city.
	/// </summary>
	public class PCCitizenTribe : VMSerializableScriptableObject
	{
		[SerializeField] string NameKey;
		[SerializeField] string DescriptionKey;
		[SerializeField] bool Active = true;
		[SerializeField] List<PCTraitInstance> OwnTraits = new List<PCTraitInstance>();
		public List<PCCitizen> Citizens = new List<PCCitizen>();
		public Sprite EmblemIcon;
		public PCDataCitizenTribesTuple Data = new PCDataCitizenTribesTuple();
		[field: SerializeField] public Color MainColor { get; private set; } = Color.white;
		/// <summary>The game tick the tribe arrived at.</summary>
		[field: SerializeField] public long ArriveTick { get; private set; }
		[field: SerializeField] public PCCitizenLeader TribeLeader { get; private set; }
		/// <summary>The tribe's higher needs, in the order the panel shows them, and those its level has unlocked.</summary>
		public List<string> HighNeedsIds = new List<string>();
		public List<string> UnlockedHighNeedsIds = new List<string>();
		public PCTribeTraitsManager TribeTraitsManager = new PCTribeTraitsManager();
		public PCTribeIdeologyManager TribeIdeologyManager = new PCTribeIdeologyManager();
		public PCCitizenTribeCitizensManager TribeCitizensManager = new PCCitizenTribeCitizensManager();
		public PCCitizenTribeSkills TribeSkills = new PCCitizenTribeSkills();
		public PCCitizenTribeUnrest TribeUnrest = new PCCitizenTribeUnrest();
		public PCCitizenTribeExperience TribeExperience = new PCCitizenTribeExperience();
		public PCCitizenTribeLeaderManager TribeLeaderManager = new PCCitizenTribeLeaderManager();

		public event Action<PCCitizenTribe> EventCitizenCountChanged;
		public event Action<PCCitizenTribe> EventActiveStateChanged;

		public bool IsActive => Active;

		void Awake()
		{
			TribeCitizensManager.Tribe = this;
			TribeExperience.Initialize(this);
			Citizens.ForEach(citizen => citizen.Tribe = this);
		}

		public string GetName() => NameKey.GetTranslationFromId();

		public string GetNameKey() => NameKey;

		public string GetDescriptionKey() => DescriptionKey;

		public List<PCTraitInstance> GetOwnTraits() => OwnTraits;

		public List<PCCitizenSkillInstance> GetSkills() => TribeSkills.Skills;

		/// <summary>The tribe's traits by what they affect.</summary>
		public Dictionary<PCDataTraitsTuple.EFunctionalType, List<PCTraitInstance>> AffectedByTraits() =>
			OwnTraits.GroupBy(trait => trait.FunctionalType).ToDictionary(group => group.Key, group => group.ToList());

		void SetActive(bool active)
		{
			if (Active == active) return;
			Active = active;
			EventActiveStateChanged?.Invoke(this);
		}

		/// <summary>The citizen leaves the tribe, with its statuses; a tribe left with nobody is no longer active.</summary>
		internal void RemoveCitizen(PCCitizen citizen)
		{
			if (!Citizens.Remove(citizen)) return;
			citizen.StatusManager.ActiveStatuses.ForEach(TribeCitizensManager.InvokeCitizenStatusRemoved);
			TribeCitizensManager.InvokeCitizenCountUpdated();
			EventCitizenCountChanged?.Invoke(this);
			if (Citizens.Count == 0) SetActive(false);
		}
	}
}
