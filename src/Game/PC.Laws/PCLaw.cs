using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.ContentLock;
using PC.Extensions;
using PC.Hyperlinks;
using PC.Traits;
using UnityEngine;
using VM;
using Zenject;
using static LocalizationStaticKeys;

namespace PC.Laws
{
	/// <summary>
	/// A law: whether it is in force (established and not suspended), what it costs in influence and
	/// resources, what it needs first (parent laws, tribe skill levels, buildings standing, no excluding
	/// law in force), and for a per-tribe law the tribes it applies to. A suspended law can be retrieved
	/// once its retrieve cooldown is over. Tells when the player has seen it; links to its page.
	/// </summary>
	public class PCLaw : VMSerializableScriptableObject
	{
		public PCLawAsset Asset;
		[SerializeField] PCHyperlinkAsset HyperlinkAsset;
		public bool Established;
		public bool IsSuspended;
		public PCResourceSet ResourcesNeeded;
		public bool IsPerTribe;
		public List<PCCitizenTribe> SelectedTribes = new List<PCCitizenTribe>();
		/// <summary>The laws that must be established first: all of them, or one with AllParentsRequired off.</summary>
		public List<PCLaw> ParentLaws = new List<PCLaw>();
		public bool AllParentsRequired = true;
		/// <summary>The laws that can't be in force together with this one.</summary>
		public List<PCLaw> ExcludingLaws = new List<PCLaw>();
		/// <summary>The level of each skill that some active tribe must have.</summary>
		public Dictionary<PCCitizenSkill, int> SkillsNeeded = new Dictionary<PCCitizenSkill, int>();
		/// <summary>The trait the law gives while in force, and the content it unlocks.</summary>
		public PCTraitInstance UnlockedTrait;
		public PCLawCommentManager LawCommentManager = new PCLawCommentManager();
		/// <summary>Runs once the law is suspended, until it can be retrieved.</summary>
		public PCTimer RetrieveCooldownTimer = new PCTimer();
		[SerializeField] bool IsSeenByPlayer;

		[Inject] protected PCLawManager LawManager;
		[Inject] PCCitizenManager CitizenManager;
		[Inject] PCCitizenInfluenceManager InfluenceManager;
		[Inject] PCBuildingManager BuildingManager;
		[Inject] PCContentLockManager ContentLockManager;

		public event Action<bool> EventNonSerializedLawSeenStateChanged;

		public bool IsLawInForce => Established && !IsSuspended;

		public virtual bool IsInstant => false;

		public bool IsSuspendable => Asset.Data.IsSuspendable;

		public int InfluenceCost => Asset.Data.InfluenceCost;

		public string GetId() => Asset.Data.ID;

		/// <summary>The link to the law's page: the link kind and the law's id.</summary>
		public KeyValuePair<PCHyperlinkAsset, string> GetHyperlinkData() => new KeyValuePair<PCHyperlinkAsset, string>(HyperlinkAsset, GetId());

		public string GetDescription() => Asset.Data.DescriptionKey.GetTranslationFromId();

		public bool GetIsSeenByPlayer => IsSeenByPlayer;

		public void SetIsSeenByPlayer(bool seen)
		{
			if (IsSeenByPlayer == seen) return;
			IsSeenByPlayer = seen;
			EventNonSerializedLawSeenStateChanged?.Invoke(seen);
		}

		public int GetMaxTribesCountToSelect() => Asset.Data.MaxTribesCount;

		public int MinTribesCountToSelect() => Asset.Data.MinTribesCount;

		public bool RetrieveCooldownOn => !RetrieveCooldownTimer.IsFinished;

		/// <summary>The buildings the law's trait unlocks.</summary>
		public List<PCBuilding> UnlockedBuildings => UnlockedTrait ? PCTraitsManager.ContentUnlockers(UnlockedTrait).SelectMany(unlocker => unlocker.BuildingsToUnlock).Distinct().ToList() : new List<PCBuilding>();

		/// <summary>The building modes the law's trait unlocks.</summary>
		public List<PCBuildingModeInstance> GatherUnlockedBuildingModesFromTrait() =>
			UnlockedTrait ? PCTraitsManager.ContentUnlockers(UnlockedTrait).SelectMany(unlocker => unlocker.ModesToUnlock).Distinct().ToList() : new List<PCBuildingModeInstance>();

		public bool IsSufficientInfluence() => InfluenceManager.Influence >= InfluenceCost;

		/// <summary>An excluding law (not a per-tribe one) in force; null when none is.</summary>
		public PCLaw GetEstablishedLawThatExcludesThisLaw => ExcludingLaws.FirstOrDefault(law => law && !law.IsPerTribe && law.IsLawInForce);

		public bool LawExclusionConditionPassed => !GetEstablishedLawThatExcludesThisLaw;

		public bool ParentLawEstablishedConditionPassed => ParentLaws.Count == 0 || (AllParentsRequired ? ParentLaws.All(law => law.Established) : ParentLaws.Any(law => law.Established));

		/// <summary>Each skill level is held by some active tribe; the reason lists the levels needed ("Name level").</summary>
		public bool IsSkillsNeededConditionPassed(out string reason)
		{
			reason = string.Join(", ", SkillsNeeded.Select(skill => skill.Key.Asset.GetLocalizedName() + " " + skill.Value));
			return SkillsNeeded.All(skill => CitizenManager.HasTribeWithSufficientSkillLvl(skill.Key.GetId(), skill.Value));
		}

		/// <summary>Every building the law needs has one standing.</summary>
		public bool IsRequiredBuildingConditionPassed() =>
			Asset.Data.BuildingRequired.All(id => BuildingManager.TryGetBuilding(id, out var building) && building.BuildingInstances.Count > 0);

		bool HasResourcesNeeded() => !ResourcesNeeded || ResourcesNeeded.ValueByResource.All(entry => entry.Key.GetResourceValue() >= entry.Value);

		/// <summary>
		/// False, with the reason, while the law is established (a per-tribe one: unless suspended), the
		/// cooldown between laws runs, a parent law is missing, an excluding law is in force, a skill
		/// level, influence, a resource or a building is lacking, or (per tribe) the tribes given can't
		/// be selected.
		/// </summary>
		public bool CanBeEstablished(out string reason, List<PCCitizenTribe> tribes = null)
		{
			reason = Established && !(IsPerTribe && IsSuspended) ? "established"
				: !LawManager.CanEstablishNewLaw() ? "cooldown"
				: !ParentLawEstablishedConditionPassed ? "parent law not established"
				: !LawExclusionConditionPassed ? "excluded by " + GetEstablishedLawThatExcludesThisLaw.GetId()
				: !IsSkillsNeededConditionPassed(out _) ? "skills"
				: !IsSufficientInfluence() ? "influence"
				: !HasResourcesNeeded() ? "resources"
				: !IsRequiredBuildingConditionPassed() ? "buildings"
				: IsPerTribe && tribes != null && !CanSelectTribes(tribes) ? "tribes"
				: "";
			return reason == "";
		}

		/// <summary>As many tribes as the law takes, none of them under an excluding law.</summary>
		public bool CanSelectTribes(List<PCCitizenTribe> tribes)
		{
			string tribeId = null;
			List<PCCitizenTribe> exceptingTribes = null;
			PCLaw excludedLaw = null;
			return tribes.Count >= MinTribesCountToSelect() && tribes.Count <= GetMaxTribesCountToSelect()
				&& NoExcludedLawsAtOneTribe(ref tribeId, ref exceptingTribes, ref excludedLaw, tribes);
		}

		/// <summary>False when a per-tribe excluding law in force covers one of the tribes; gives that tribe, the tribes both cover and the law.</summary>
		public bool NoExcludedLawsAtOneTribe(ref string tribeId, ref List<PCCitizenTribe> exceptingTribes, ref PCLaw excludedLaw, List<PCCitizenTribe> tribes)
		{
			foreach (var law in ExcludingLaws.Where(law => law && law.IsPerTribe && law.IsLawInForce))
			{
				var both = law.SelectedTribes.Intersect(tribes).ToList();
				if (both.Count == 0) continue;
				tribeId = both[0].GetId();
				exceptingTribes = both;
				excludedLaw = law;
				return false;
			}
			return true;
		}

		/// <summary>The player establishes the law: refused while the law tree is locked or the law can't be established.</summary>
		public bool TryToEstablish()
		{
			if (ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.LawTree) || !CanBeEstablished(out _)) return false;
			Establish();
			return true;
		}

		/// <summary>
		/// A per-tribe law takes the tribes: one not established yet is established for them, an
		/// established one changes to them when they add a tribe and no retrieve cooldown runs; an
		/// empty selection suspends it. isChanged tells whether the law now covers other tribes.
		/// </summary>
		public void TrySetLawForSelectedTribes(List<PCCitizenTribe> tribes, out bool isChanged)
		{
			isChanged = false;
			if (ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.LawTree)) return;
			if (tribes.Count == 0)
			{
				TrySuspend(null, true);
				return;
			}
			if (!Established)
			{
				if (!CanBeEstablished(out _, tribes)) return;
				SelectedTribes = tribes.ToList();
				Establish();
				isChanged = true;
			}
			else if (tribes.Except(SelectedTribes).Any() && !RetrieveCooldownOn && CanSelectTribes(tribes))
			{
				SelectedTribes = tribes.ToList();
				IsSuspended = false;
				isChanged = true;
			}
		}

		protected virtual void Establish()
		{
			InfluenceManager.ChangeInfluence(-InfluenceCost);
			if (IsInstant && ResourcesNeeded)
			{
				foreach (var entry in ResourcesNeeded.ValueByResource) entry.Key.SetResourceValue(entry.Key.GetResourceValue() - entry.Value);
			}
			Established = true;
			IsSuspended = false;
			LawManager.OnLawEstablished(this);
		}

		/// <summary>An established, suspendable law not yet suspended can be suspended.</summary>
		public bool CanSuspend(out string reason)
		{
			reason = !Established ? "not established" : !IsSuspendable ? "not suspendable" : IsSuspended ? "suspended" : "";
			return reason == "";
		}

		/// <summary>Suspends the law (a per-tribe one for every tribe; tribe is not used) and starts the retrieve cooldown.</summary>
		public bool TrySuspend(PCCitizenTribe tribe, bool byPlayer)
		{
			if (!CanSuspend(out _)) return false;
			IsSuspended = true;
			SelectedTribes.Clear();
			RetrieveCooldownTimer = new PCTimer { Duration = Asset.Data.RetrieveCooldown, TimeLeft = Asset.Data.RetrieveCooldown };
			return true;
		}

		/// <summary>A suspended law can be retrieved once its cooldown is over and no excluding law is in force; the reasons say why not.</summary>
		public bool CanRetrieve(out List<string> reasons)
		{
			reasons = new List<string>();
			if (RetrieveCooldownOn) reasons.Add(LAW_Law_Warning_RetrieveCooldownIsOn.GetTranslationFromId());
			if (!LawExclusionConditionPassed)
			{
				reasons.Add(LAW_Law_Warning_BlockedByLaw.GetTranslationFromId(new Dictionary<string, string> { { "LawName", GetEstablishedLawThatExcludesThisLaw.Asset.Data.NameKey.GetTranslationFromId() } }));
			}
			return IsSuspended && reasons.Count == 0;
		}

		/// <summary>One game tick passes.</summary>
		public virtual void Tick() => RetrieveCooldownTimer.Tick();
	}
}
