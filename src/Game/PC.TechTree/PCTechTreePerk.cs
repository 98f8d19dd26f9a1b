using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.ContentLock;
using PC.Extensions;
using PC.Hyperlinks;
using UnityEngine;
using VM;
using Zenject;

namespace PC.TechTree
{
	/// <summary>
	/// A perk of the tech tree: its content asset, whether it is still locked and whether the player has
	/// seen it. It is bought with research points once its parent perks are unlocked and some tribe has
	/// the skill levels it needs; tells when it is unlocked and when its seen state changes.
	/// </summary>
	public class PCTechTreePerk : VMSerializableScriptableObject
	{
		[SerializeField] bool Locked = true;
		[SerializeField] bool IsSeenByPlayer;
		public PCTechTreePerkAsset Asset;
		/// <summary>A perk that a quest gives instead; it keeps its own icon.</summary>
		public bool IsQuestPerk;
		/// <summary>A perk whose icon is not shown yet.</summary>
		public bool IsHidden;
		[SerializeField] PCHyperlinkAsset HyperlinkAsset;

		[Inject] PCTechTreeManager TechTreeManager;
		[Inject] PCCitizenManager CitizenManager;
		[Inject] PCContentLockManager ContentLockManager;

		public event Action<bool> EventNonSerializedPerkSeenStateChanged;
		public event Action<PCTechTreePerk> OnPerkUnlocked;

		public bool IsLocked() => Locked;

		public string GetId() => Asset.Data.ID;

		public string GetName() => Asset.Data.NameKey.GetTranslationFromId();

		/// <summary>The name of what the perk gives.</summary>
		public virtual string GetNameOfUnlockedContent => GetName();

		/// <summary>The description of what the perk gives, else the perk's own technical description.</summary>
		public virtual string GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription => GetTechnicalDescription();

		public string GetTechnicalDescriptionKey() => Asset.Data.TechnicalDescriptionKey;

		public string GetTechnicalDescription() => GetTechnicalDescriptionKey().GetTranslationFromId();

		public string GetDescriptionFluff() => Asset.Data.DescriptionFluffKey.GetTranslationFromId();

		public bool GetIsSeenByPlayer => IsSeenByPlayer;

		public void SetIsSeenByPlayer(bool seen)
		{
			if (IsSeenByPlayer == seen) return;
			IsSeenByPlayer = seen;
			EventNonSerializedPerkSeenStateChanged?.Invoke(seen);
		}

		/// <summary>Bought with research points; the others come from scavenging.</summary>
		public bool IsPurchasable => Asset.Data.Purchasable;

		/// <summary>Shown in one of the tree's categories.</summary>
		public bool IsPartOfTechTree => !Asset.Data.TreeCategory.IsNullOrEmpty();

		public int GetCost() => Asset.Data.Cost;

		public string[] GetParentPerksIDs() => Asset.Data.ParentPerksIDs;

		/// <summary>The perks that must be unlocked first.</summary>
		public List<PCTechTreePerk> ParentPerks => GetParentPerksIDs().Select(TechTreeManager.GetPerkById).Where(perk => perk).ToList();

		/// <summary>The tribe skill levels (skill id, level) it needs.</summary>
		public (string, int)[] GetSkillsNeed() => Asset.Data.SkillsNeeded.ToArray();

		public bool ParentPerksConditionFulfilled() => ParentPerks.All(perk => !perk.IsLocked());

		/// <summary>Each skill level is held by some active tribe.</summary>
		public bool SkillsConditionFulfilled() => Asset.Data.SkillsNeeded.All(skill => CitizenManager.HasTribeWithSufficientSkillLvl(skill.Item1, skill.Item2));

		/// <summary>The city holds the research points it costs.</summary>
		public bool CostConditionFulfilled()
		{
			var points = TechTreeManager.TryGetTechTreeCurrencyResource();
			return points ? points.GetResourceValue() >= GetCost() : GetCost() <= 0;
		}

		public bool CanUnlock() => Locked && ParentPerksConditionFulfilled() && SkillsConditionFulfilled() && CostConditionFulfilled();

		/// <summary>The skill levels as "Name level", joined with ", ".</summary>
		public string GetPerkSkillsConditionString(List<(string, int)> skills) =>
			string.Join(", ", skills.Select(skill => (CitizenManager.TryGetSkillById(skill.Item1, out var found) ? found.Asset.GetLocalizedName() : skill.Item1) + " " + skill.Item2));

		/// <summary>
		/// Unlocks the perk, paying its research points with payCost; refused when it is unlocked already,
		/// while the tech tree is locked (unless ignoreContentLock) and, unless ignoreRequirements, when
		/// it can't be unlocked.
		/// </summary>
		public bool TryUnlock(bool payCost, bool ignoreRequirements, bool ignoreContentLock)
		{
			if (!Locked) return false;
			if (!ignoreContentLock && ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree)) return false;
			if (!ignoreRequirements && !CanUnlock()) return false;
			if (payCost)
			{
				var points = TechTreeManager.TryGetTechTreeCurrencyResource();
				if (points) points.SetResourceValue(points.GetResourceValue() - GetCost());
			}
			Locked = false;
			UnlockContent();
			OnPerkUnlocked?.Invoke(this);
			return true;
		}

		/// <summary>Unlocks what the perk gives.</summary>
		protected virtual void UnlockContent()
		{
		}

		/// <summary>The link to the perk's page in the tech tree: the link kind and the perk's id.</summary>
		public KeyValuePair<PCHyperlinkAsset, string> GetHyperlinkData() => new KeyValuePair<PCHyperlinkAsset, string>(HyperlinkAsset, GetId());
	}
}
