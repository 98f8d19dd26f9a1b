/*
 * Finds the next-level building this building could become once it is unlocked, and the tech tree
 * perk that unlocks it, for display in the building panel. Set stores the model and recomputes
 * both, then raises the change event so bindings re-read the derived properties.
 */
using VM.MVVM;
using PC.TechTree;
using SerializedDBClientSide.Attributes;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Zenject;
using PC.ContentLock;
using PC.Extensions;
using PC.Hyperlinks;

namespace PC.ViewModels
{
	public class PCBuildingPerkUpgradeViewModel : MVVMGenericDefaultViewModel<PCBuildingInstance>
	{
		[Inject] private PCTechTreeManager TechTreeManager;
		[Inject] private PCContentLockManager ContentLockManager;
		private PCBuilding _upgradedBuilding;
		[MVVMBiding] public PCTechTreePerk UnlockTargetPerk { get; set; }

		public override void Set(PCBuildingInstance buildingInstance)
		{
			Model = buildingInstance;
			RefreshModel();
		}

		private void RefreshModel()
		{
			if (!Model)
				return;

			// Only the first locked next-level building is considered; the field is null when
			// there is none.
			_upgradedBuilding = Model.Building.GetLockedNextLevelBuildings().FirstOrDefault();

			// Picks the first unlock perk whose first target building is that building. It stays
			// null when no perk unlocks it, which makes UnlockBuildingIcon null.
			UnlockTargetPerk = TechTreeManager.GetState().PerksById.Values.FirstOrDefault(
				perk =>
					perk is PCTechTreePerkUnlock unlockPerk
					&& unlockPerk.GetFirstFromPosiblyManyBuildingToUnlock() == _upgradedBuilding);

			InvokeEventModelViewChanged();
		}

		private void OnDisable()
		{
			if (Model == null)
				return;

			Model = null;
		}

		[MVVMBiding] public bool IsTechTreeUnlocked => !ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree);

		[MVVMBiding] public Sprite UnlockBuildingIcon => UnlockTargetPerk == null ? null : UnlockTargetPerk.Asset.GetIcon;

		/// <summary>
		/// These bindings fall back to an empty string or a default pair when there is no locked
		/// next level.
		/// </summary>
		[MVVMBiding] public string UpgradedBuildingNameKey => !_upgradedBuilding ? "" : _upgradedBuilding.GetNameKey();

		[MVVMBiding] public string NextUnlockBuildingNameString => !_upgradedBuilding ? "" : _upgradedBuilding.GetNameKey().GetTranslationFromId();

		[MVVMBiding] public string TechTreeBlockedWarningText => ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree) ? LocalizationStaticKeys.BUILDINGPANEL_Building_Upgrade_TechTreeLinkBlocked : "";
		[MVVMBiding] public KeyValuePair<PCHyperlinkAsset, string> HyperlinkData => !_upgradedBuilding ? default : _upgradedBuilding.GetHyperlinkData();
	}
}
