using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens.Needs;
using PC.Extensions;
using PC.Traits;
using UnityEngine;
using VM;
using Zenject;

namespace PC.Citizens
{
	/// <summary>
	/// A tribe: its citizens, name, colour and emblem, leader, skills, needs, unrest, experience, ideology,
	/// own traits, relations with the other tribes and tribe-wide statuses, leisure preferences; unlocked
	/// once it can join, active from its arrival until it leaves the city.
	/// </summary>
	public class PCCitizenTribe : VMSerializableScriptableObject
	{
		[SerializeField] string NameKey;
		[SerializeField] string DescriptionKey;
		[SerializeField] bool Active = true;
		[SerializeField] bool Unlocked = true;
		/// <summary>Set while the tribe that came from the factory is bound to the factory quest.</summary>
		[SerializeField] bool FromFactoryWhileFactoryQuest;
		[SerializeField] List<PCCitizenTribeRelation> Relations = new List<PCCitizenTribeRelation>();
		/// <summary>The fulfilments the tribe likes or dislikes; it is neutral to the others.</summary>
		[SerializeField] Dictionary<PCCitizenFulfillmentInstance, PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType> FulfillmentPreferences =
			new Dictionary<PCCitizenFulfillmentInstance, PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType>();
		[SerializeField] List<PCTraitInstance> OwnTraits = new List<PCTraitInstance>();
		public List<PCCitizen> Citizens = new List<PCCitizen>();
		public Sprite EmblemIcon;
		public PCDataCitizenTribesTuple Data = new PCDataCitizenTribesTuple();
		[field: SerializeField] public Color MainColor { get; private set; } = Color.white;
		/// <summary>The game tick the tribe arrived at.</summary>
		[field: SerializeField] public long ArriveTick { get; private set; }
		[field: SerializeField] public PCCitizenLeader TribeLeader { get; internal set; }
		[field: SerializeField] public bool WasExiled { get; private set; }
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
		public PCCitizenTribeStatusManager TribeStatusManager = new PCCitizenTribeStatusManager();

		public event Action<PCCitizenTribe> EventCitizenCountChanged;
		public event Action<PCCitizenTribe> EventActiveStateChanged;
		public event Action<PCCitizenTribe, PCCitizenNeedInstance> EventNonSerializedNeedValueChanged;

		public bool IsActive => Active;

		public bool IsUnlocked => Unlocked;

		/// <summary>The citizen manager, whose skills the tribe learns.</summary>
		[Inject] internal PCCitizenManager CitizenManager { get; private set; }

		/// <summary>The city's influence, which the tribe's leisure adds to; set by the citizen manager.</summary>
		public PCCitizenInfluenceManager InfluenceManager { get; internal set; }

		public int CitizenCountWithFulfilledLeisureNeed => Citizens.Count(citizen => citizen.IsLeisureNeedFulfilled());

		/// <summary>The share of the citizens whose leisure need is fulfilled, from 0 to 1.</summary>
		public float CurrentLeisureFulfillmentPercentage => Citizens.Count == 0 ? 0f : (float)CitizenCountWithFulfilledLeisureNeed / Citizens.Count;

		void Awake()
		{
			TribeCitizensManager.Tribe = this;
			TribeTraitsManager.Tribe = this;
			TribeLeaderManager.Tribe = this;
			TribeExperience.Initialize(this);
			Citizens.ForEach(citizen => citizen.Tribe = this);
		}

		public string GetId() => name;

		public string GetName() => NameKey.GetTranslationFromId();

		public string GetDescription() => DescriptionKey.GetTranslationFromId();

		public string GetNameKey() => NameKey;

		public string GetDescriptionKey() => DescriptionKey;

		public List<PCTraitInstance> GetOwnTraits() => OwnTraits;

		public List<PCCitizenSkillInstance> GetSkills() => TribeSkills.Skills;

		/// <summary>The tribe's instance of the skill with that id; none when it has not learned it.</summary>
		public PCCitizenSkillInstance GetSkill(string id) => TribeSkills.Skills.FirstOrDefault(skill => skill.GetSkill().GetId() == id);

		/// <summary>The tribe's traits by what they affect.</summary>
		public Dictionary<PCDataTraitsTuple.EFunctionalType, List<PCTraitInstance>> AffectedByTraits() =>
			OwnTraits.GroupBy(trait => trait.FunctionalType).ToDictionary(group => group.Key, group => group.ToList());

		/// <summary>How this tribe sees each other tribe.</summary>
		public Dictionary<PCCitizenTribe, PCCitizenTribeRelation> GetRelations() => Relations.ToDictionary(relation => relation.Tribe2);

		/// <summary>The other tribes that this tribe sees at that relation level.</summary>
		public List<PCCitizenTribe> GetTribesWithRelationLvl(int level) => Relations.Where(relation => relation.CurrentRelationLevel == level).Select(relation => relation.Tribe2).ToList();

		public PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType GetTribeFulfillmentPreferenceType(PCCitizenFulfillmentInstance fulfillment) =>
			FulfillmentPreferences.TryGetValue(fulfillment, out var preference) ? preference : PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType.Neutral;

		public bool IsTribeFromFactoryWhileFactoryQuest() => FromFactoryWhileFactoryQuest;

		/// <summary>The tribe is to be exiled: it no longer counts among the tribes that stay.</summary>
		public void PrepareTribeToExile() => WasExiled = true;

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
