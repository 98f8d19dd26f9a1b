/*
 * Drives a building panel's upgrade button: which next-level building is shown, what the button
 * says, what the upgrade costs and whether the button can be pressed. Set stores the instance and
 * subscribes to the tech tree currency, and also to lock changes while the tech tree is locked,
 * then runs SetupButtonHandling. That method recomputes IsUpgradable and ButtonIsInteractable,
 * re-subscribes to the upgrade cost resources and raises EventSetupButton. Any currency, lock or
 * cost change runs it again. Pressing the button only redirects to the tech tree, and only when
 * the next level is still locked.
 */
using System.Text;
using System.Linq;
using PC.ContentLock;
using PC.Extensions;
using PC.TechTree;
using SerializedDBClientSide.Attributes;
using UnityEngine.Serialization;
using VM.MVVM;
using I2.Loc;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace PC.ViewModels
{
	public class PCBuildingUpgradeButtonViewModel : MVVMGenericDefaultViewModel<PCBuildingInstance>
	{
		[Inject] private PCTechTreeManager TechTreeManager;
		[Inject] private PCContentLockManager ContentLockManager;
		public UnityEvent<PCBuildingInstance, PCBuilding> EventSetupButton;
		public UnityEvent EventRedirectToTechTree;
		
		/// <summary>
		/// Assigned alongside Model in Set; OnDisable and the derived properties read it.
		/// </summary>
		public PCBuildingInstance BuildingInstance { get; private set; }

		/// <summary>
		/// Cost resources subscribed in SetupButtonHandling, kept so they can be detached before
		/// the next setup.
		/// </summary>
		private readonly List<PCResource> subscribedCostResources = new List<PCResource>();

		[MVVMBiding] public PCBuilding ThisBuilding => Model.Building;
		[MVVMBiding] public PCBuilding UpgradeBuilding { get; set; }

		[MVVMBiding] public bool ButtonIsInteractable { get; set; }
		[MVVMBiding] public bool IsUpgradable { get; set; }

		[MVVMBiding] public bool IsJapaneseHandlingEnabled => LocalizationManager.CurrentLanguageCode == "ja";
		[MVVMBiding] public bool IsJapaneseHandlingDisabled => !IsJapaneseHandlingEnabled;

		[MVVMBiding]
		public string ButtonText
		{
			get
			{
				// An unlocked next level takes precedence over a locked one; with neither, the
				// text is empty.
				if (CanUpgradeEncampment)
				{
					return BuildingInstance.Building
						.GetUnlockedNextLevelBuildings()
						.First()
						.GetNameKey()
						.GetTranslationFromId();
				}
				if (CanUnlockEncampmentUpgrade)
				{
					return BuildingInstance.Building
						.GetLockedNextLevelBuildings()
						.First()
						.GetNameKey()
						.GetTranslationFromId();
				}

				return "";
			}
		}

		[MVVMBiding]
		public string CanBeUpgradedButtonLabel
		{
			get
			{
				if (Model && Model.Building && Model.Building.IsDerelict)
				{
					return LocalizationStaticKeys.BUILDINGPANEL_Building_CanBeTurnedInto_Header.GetTranslationFromId();
				}
				// The placeholder is filled with an empty string, so the label carries no building
				// name.
				return LocalizationStaticKeys.BUILDINGPANEL_Encampment_UpgradeButton.GetTranslationFromId(new Dictionary<string, string>
				{
					{"NextLevelBuilding", ""}
				});
			}
		}

		[MVVMBiding]
		public bool CanUpgradeEncampment => BuildingInstance && BuildingInstance.Building.GetUnlockedNextLevelBuildings().Any();
		

		[MVVMBiding]
		public bool CanUnlockEncampmentUpgrade => BuildingInstance && BuildingInstance.Building.GetLockedNextLevelBuildings().Any();

		[MVVMBiding]
		public string UpgradeResourceCost
		{
			get
			{
				// The result starts with the translated cost label and a colon. Each resource then
				// adds its text icon, a space, the amount and two spaces, so costs of 10 and 5
				// give the label, icon, 10, icon, 5, then the closing size tag. The unlocked
				// branch uses this building's upgrade cost and the locked branch uses the locked
				// building's cost. When both apply, both sections are appended. An empty cost set
				// returns only the label.
				StringBuilder upgradeCostBuilder = new StringBuilder();
				upgradeCostBuilder.Append(LocalizationStaticKeys.BUILDINGPANEL_ScavCamp_Cost.GetTranslationFromId());
				upgradeCostBuilder.Append(": ");

				if (!Model || !Model.Building)
				{
					return upgradeCostBuilder.ToString();
				}

				if (CanUpgradeEncampment)
				{
					ValueByResourceData costByResources = Model.Building.GetValuesByResourcesNeedForUpgrade();

					if (costByResources.IsNullOrEmpty())
						return upgradeCostBuilder.ToString();
					
					foreach (KeyValuePair<PCResource, int> cost in costByResources)
					{
						upgradeCostBuilder.Append(cost.Key.Asset.TextIcon);
						upgradeCostBuilder.Append(" ");
						upgradeCostBuilder.Append(cost.Value);
						upgradeCostBuilder.Append("  ");
					}
					upgradeCostBuilder.Append("</size>");
				}
				if (CanUnlockEncampmentUpgrade)
				{
					ValueByResourceData costByResources = Model.Building.GetLockedNextLevelBuildings()
						.First()
						.GetValuesByResourcesNeedForUpgrade();

					if (costByResources.IsNullOrEmpty())
						return upgradeCostBuilder.ToString();
					
					foreach (KeyValuePair<PCResource, int> cost in costByResources)
					{
						upgradeCostBuilder.Append(cost.Key.Asset.TextIcon);
						upgradeCostBuilder.Append(" ");
						upgradeCostBuilder.Append(cost.Value);
						upgradeCostBuilder.Append("  ");
					}
					upgradeCostBuilder.Append("</size>");
				}

				return upgradeCostBuilder.ToString();
			}
		}

		/// <summary>
		/// Looked up from the tech tree manager on every access.
		/// </summary>
		private PCResource TechTreeCurrency => TechTreeManager.TryGetTechTreeCurrencyResource();

		public override void Set(PCBuildingInstance model)
		{
			BuildingInstance = model;
			base.Set(model);

			// Removing before adding keeps one subscription when Set runs repeatedly.
			TechTreeCurrency.ValueChanged -= Refresh;
			TechTreeCurrency.ValueChanged += Refresh;

			// The lock callback is registered only while the tech tree is locked, and
			// Refresh(bool) removes it on its first call.
			if (ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree))
			{
				ContentLockManager.AddLockChangeCallback(PCContentLockManagerState.EContentLockType.TechTree, Refresh);
			}

			SetupButtonHandling(model);
		}

		public void UpgradeButtonClicked()
		{
			if (CanUnlockEncampmentUpgrade)
			{
				EventRedirectToTechTree?.Invoke();
			}
		}

		private void Refresh(bool a)
		{
			ContentLockManager.RemoveLockChangeCallback(PCContentLockManagerState.EContentLockType.TechTree, Refresh);
			SetupButtonHandling(Model);
		}
		private void Refresh(PCResource a)
		{
			SetupButtonHandling(Model);
		}

		private void ResourceValueChanged((PCResource, int) resourceValueTuple)
		{
			SetupButtonHandling(Model);
		}

		private void SetupButtonHandling(PCBuildingInstance buildingInstance)
		{
			if (buildingInstance == null)
				return;

			// structureHasBeenConstructed is true only when the building produces from a deposit
			// group and its deposit collection exists and still holds resources. A missing deposit
			// gives null, and so false.
			bool isUpgradedBuildingUsingDepositGroup = buildingInstance.Building.Asset.Data.UseGroupForDepositProduction;
			bool? isConstructed = buildingInstance.GetStructureInstance().GetResourceDepositInstance()
				?.ResourceDepositsCollection.IsEmptyOrHasEmptyResources();
			bool structureHasBeenConstructed = isUpgradedBuildingUsingDepositGroup && isConstructed.HasValue && !isConstructed.Value;

			// Holds the first unlocked next-level building, or null; without one, no cost
			// subscriptions are made and IsUpgradable stays false.
			PCBuilding lockedBuilding = buildingInstance.Building.GetUnlockedNextLevelBuildings().FirstOrDefault();
			UnsubscribeFromCostResources();
			IsUpgradable = false;
			if (lockedBuilding != null)
			{
				// Each cost resource is unsubscribed first so repeated setups do not stack
				// handlers, then recorded for later removal.
				foreach (KeyValuePair<PCResource, int> resourceCostPair in buildingInstance.Building.GetValuesByResourcesNeedForUpgrade())
				{
					resourceCostPair.Key.EventNonSerializedValueChanged -= ResourceValueChanged;
					resourceCostPair.Key.EventNonSerializedValueChanged += ResourceValueChanged;
					subscribedCostResources.Add(resourceCostPair.Key);
				}

				UpgradeBuilding = lockedBuilding;

				// UpgradeBuilding keeps its last value when there is no unlocked next level;
				// IsUpgradable is reset to false.
				IsUpgradable = buildingInstance.IsStructureInteractable
				               && !structureHasBeenConstructed
				               && buildingInstance.CanStartUpgrade()
				               && buildingInstance.CheckUpgradeAreaCohesion(lockedBuilding)
				               && buildingInstance.IsInRangeOfAnyStorageBuilding();

				EventSetupButton?.Invoke(BuildingInstance, UpgradeBuilding);
			}

			// Pressable when the tech tree is not locked and either the upgrade can start now or a
			// locked next level can be unlocked through the tech tree.
			ButtonIsInteractable = !ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree)
			                       && (IsUpgradable || CanUnlockEncampmentUpgrade);
			InvokeEventModelViewChanged();
			
		}

		private void UnsubscribeFromCostResources()
		{
			foreach (PCResource subscribedResource in subscribedCostResources)
			{
				subscribedResource.EventNonSerializedValueChanged -= ResourceValueChanged;
			}
			subscribedCostResources.Clear();
		}

		private void OnDisable()
		{
			// The currency may be absent here, so it is only detached when present.
			if (TechTreeCurrency)
			{
				TechTreeCurrency.ValueChanged -= Refresh;
			}

			// Unsubscribes from the cost resources of the current building and from every
			// resource bound in SetupButtonHandling.
			if (BuildingInstance
			    && BuildingInstance.Building
			    && BuildingInstance.Building.GetUnlockedNextLevelBuildings().FirstOrDefault())
			{
				foreach (KeyValuePair<PCResource, int> cost in BuildingInstance.Building.GetValuesByResourcesNeedForUpgrade())
				{
					cost.Key.EventNonSerializedValueChanged -= ResourceValueChanged;
				}
			}
			UnsubscribeFromCostResources();
			// The callback is removed only if the tech tree is locked at the time of disabling.
			if (ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree))
			{
				ContentLockManager.RemoveLockChangeCallback(PCContentLockManagerState.EContentLockType.TechTree, Refresh);
			}
		}
	}
}
