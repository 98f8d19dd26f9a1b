/*
 * Binds one toolbar building model to its UI toggle, level buttons, tooltip and counter. Set
 * subscribes to the model's events so unlocks, new-item changes, forced toggles and forced level
 * changes refresh the view. A level choice rewrites the model's selection flags and shown
 * archetype, turns the toggle on and passes the chosen details provider on. Hover and selection
 * changes raise highlight or stop-highlight events for the building's placed instances.
 */
using VM.MVVM;
using PC.TechTree;
using UnityEngine;
using UnityEngine.UI;
using PC.Extensions;
using UnityEngine.Events;
using PC.Enums;
using DG.Tweening;
using PC.Conditions;

namespace PC.ViewModels
{
	/// <summary>
	/// Helper viewmodel class to manage BUILDINGS toolbar list 
	/// </summary>
	public class PCBuldingToolbarItemViewModel : MVVMGenericDefaultViewModel<PCBuldingToolbarItemModel>
	{
		/// <summary>
		/// Receives the details provider of the shown archetype; raised by
		/// InvokeEventProvideBuildingItemModel.
		/// </summary>
		[SerializeField] UnityEvent<IStructureDetailsProvider> EventProvideBuildingItemModel;
		public UnityEvent<PCBuilding> EventHighlightBuildingInstances;
		public UnityEvent<PCBuilding> EventStopHighlightingBuildingInstances;

		/// <summary>
		/// Shown only while the model is active in its category and unlocked; see Set and Refresh.
		/// </summary>
		[SerializeField] public GameObject ThisObject;
		[SerializeField] Toggle ToggleToInvoke;
		[SerializeField] PCWorldViewStructureViewModel TooltipViewModel;

		#region properties for model interaction ( needed for binder )

		[MVVMBiding] public string BuildingName
		{
			get
			{
				return Model.StructureInstanceDefault.GetNameKey().GetTranslationFromId();
			}
		}

		[MVVMBiding] public Sprite BuildingIcon
		{
			get
			{
				return Model.StructureInstanceDefault.GetIcon();
			}
		}

		[MVVMBiding] public bool IsUnlocked
		{
			get { return Model.IsUnlocked; }
		}

		/// <summary>
		/// Returns if level 2 is unlocked 
		/// 
		/// NOTE : I know that this is redundant and could be only lvl 3 as it contains lvl 2 but it has specific numbers 
		/// and it's easier to check specific numbers than one boolean which are dependent on each other :) 
		/// </summary>
		[MVVMBiding] public bool IsUnlockedLvl2
		{
			// Both the level 2 slot and its unlock flag are needed, so a building with no level 2
			// archetype always reports false.
			get { return Model.StructureInstanceLvl2 != null && Model.IsUnlockedLvl2; }
		}

		/// <summary>
		/// Returns if level 3 is unlocked 
		/// 
		/// NOTE : I know that this is redundant and could be only lvl 3 as it contains lvl 2 but it has specific numbers 
		/// and it's easier to check specific numbers than one boolean which are dependent on each other :) 
		/// </summary>
		[MVVMBiding] public bool IsUnlockedLvl3
		{
			get { return Model.StructureInstanceLvl3 != null && Model.IsUnlockedLvl3; }
		}

		[MVVMBiding] public PCBuldingToolbarItemModel BuildingModel
		{
			get { return Model; }
		}
		/// <summary>
		/// Returns current building details provider for UI 
		/// </summary>
		[MVVMBiding] public IStructureDetailsProvider BuildingDetailsProviderDefault
		{
			get
			{
				// The as cast yields null when the archetype does not implement
				// IStructureDetailsProvider; the same holds for the level providers below.
				return Model.StructureInstanceDefault as IStructureDetailsProvider;
			}
		}
		/// <summary>
		/// Returns current building details provider for UI 
		/// </summary>
		[MVVMBiding] public IStructureDetailsProvider BuildingDetailsProviderLvl1
		{
			get
			{
				return Model.StructureInstanceLvl1 as IStructureDetailsProvider;
			}
		}

		/// <summary>
		/// Returns current building details provider for UI 
		/// </summary>
		[MVVMBiding] public IStructureDetailsProvider BuildingDetailsProviderLvl2
		{
			get
			{
				return Model.StructureInstanceLvl2 as IStructureDetailsProvider;
			}
		}

		/// <summary>
		/// Returns current building details provider for UI 
		/// </summary>
		[MVVMBiding] public IStructureDetailsProvider BuildingDetailsProviderLvl3
		{
			get
			{
				return Model.StructureInstanceLvl3 as IStructureDetailsProvider;
			}
		}

		[MVVMBiding] public bool IsSelected { get; set; }
		[MVVMBiding] public bool IsHovered { get; set; }

		[MVVMBiding] public bool ShowItemNameEnabled => !IsSelected;

		/// <summary>
		/// Example: hovered with level 2 unlocked gives true; selected but with neither level 2 nor
		/// 3 unlocked gives false.
		/// </summary>
		[MVVMBiding] public bool ShowLevelsLabel => ((IsHovered || IsSelected) && (IsUnlockedLvl2 || IsUnlockedLvl3));

		[MVVMBiding] public bool ShowIsNewNotificationIcon => Model.IsNewItem;

		[MVVMBiding] public bool IsSmallIcon => Model.IsSmallIcon;

		[MVVMBiding] public bool IsRegularIcon => !Model.IsSmallIcon;

		[MVVMBiding] public bool ShowHighlightFromHyperlink => Model.ShowHighlightFromHyperlink;

		[MVVMBiding] public bool IsSelectedLvl1 => Model.IsSelectedLvl1;
		[MVVMBiding] public bool IsSelectedLvl2 => Model.IsSelectedLvl2;
		[MVVMBiding] public bool IsSelectedLvl3 => Model.IsSelectedLvl3;

		/// <summary>
		/// A level button is interactable only while its level is not the selected one, so the
		/// current level cannot be chosen again.
		/// </summary>
		[MVVMBiding] public bool IsLvl1Interactable => !Model.IsSelectedLvl1;
		[MVVMBiding] public bool IsLvl2Interactable => !Model.IsSelectedLvl2;
		[MVVMBiding] public bool IsLvl3Interactable => !Model.IsSelectedLvl3;

		/// <summary>
		/// Null when the shown archetype is not a PCBuilding, which disables the counter and
		/// highlight events.
		/// </summary>
		private PCBuilding Building
		{
			get { return Model.StructureInstanceDefault as PCBuilding; }
		}

		[MVVMBiding]
		public string CounterText
		{
			get
			{
				if (!Building) return "x0";
				// Example: three placed instances give "x3".
				return $"x{Building.BuildingInstances.Count}";
			}
		}

		[MVVMBiding] public bool ShowCounter =>
				this.Building != null &&
				this.Building.BuildingInstances.Count > 0;

		#endregion properties for model interaction ( needed for binder )
		/// <summary>
		/// Detaches the previous model's five handlers before attaching the new one, so setting the
		/// same model twice does not subscribe twice.
		/// </summary>
		public override void Set(PCBuldingToolbarItemModel model)
		{
			if (Model != null)
			{
				Model.BuildingUnlockedEvent -= Refresh;
				Model.BuildingIsNewItemChangedEvent -= Refresh;
				Model.ForceToggleBuildingEvent -= OnForceToggleBuilding;
				Model.ForceToggleBuildingLevelEvent -= SetupBuildingsLevelButtons;
				Model.EventRefreshModel -= this.InvokeEventModelViewChanged;
			}

			Model = model;
			model.BuildingUnlockedEvent += Refresh;
			model.BuildingIsNewItemChangedEvent += Refresh;
			model.ForceToggleBuildingEvent += OnForceToggleBuilding;
			model.ForceToggleBuildingLevelEvent += SetupBuildingsLevelButtons;
			model.EventRefreshModel += this.InvokeEventModelViewChanged;

			// Filled before the refresh so bound name and icon read an archetype.
			if (model.StructureInstanceDefault == null)
			{
				model.StructureInstanceDefault = model.StructureInstanceLvl1;
			}

			InvokeEventModelViewChanged();
			// Items not active in their category keep their current visibility.
			if (ThisObject && Model.IsActiveInCategory)
				ThisObject.TrySetActive(model.IsUnlocked);
		}

		/// <summary>
		/// Only an off toggle is switched on and its new-item flag cleared; an already-on toggle is
		/// left alone.
		/// </summary>
		void OnForceToggleBuilding()
		{
			if (!ToggleToInvoke.isOn)
			{
				ToggleToInvoke.isOn = true;
				SetIsNewItemInModel(value: false);
			}
		}

		/// <summary>
		/// Handles BuildingUnlockedEvent; the bool overload below handles
		/// BuildingIsNewItemChangedEvent and ignores the value.
		/// </summary>
		public void Refresh()
		{
			if (ThisObject && Model.IsActiveInCategory)
				ThisObject.TrySetActive(Model.IsUnlocked);
			InvokeEventModelViewChanged();
		}

		public void Refresh(bool a)
		{
			InvokeEventModelViewChanged();
		}

		public void SetIsNewItemInModel(bool value)
		{
			// Writes only on a change, because the model setter raises its event on every write.
			if (Model.IsNewItem != value)
			{
				Model.IsNewItem = value;
			}
		}

		public void ToggleSelectedFlagAndRefresh(bool active)
		{
			IsSelected = active;
			InvokeEventModelViewChanged();
			InvokeHighlightEvents();
		}

		public void ToggleHoverFlagAndRefresh(bool active)
		{
			IsHovered = active;
			InvokeEventModelViewChanged();
			InvokeHighlightEvents();
		}

		/// <summary>
		/// True by default; SetupBuildingsLevelButtonsNoNotify clears it for one call and the end
		/// of SetupBuildingsLevelButtons sets it back.
		/// </summary>
		bool NotifyToggleChanged = true;
		/// <summary>
		/// Also subscribed to ForceToggleBuildingLevelEvent; levels 2 and 3 are explicit and any
		/// other number, such as 0, 1 or 4, selects level 1.
		/// </summary>
		public void SetupBuildingsLevelButtons(int level)
		{
			if (Model == null) return;

			switch (level)
			{
				case 2:
					Model.IsSelectedLvl1 = false;
					Model.IsSelectedLvl2 = true;
					Model.IsSelectedLvl3 = false;
					Model.StructureInstanceDefault = Model.StructureInstanceLvl2;
					break;
				case 3:
					Model.IsSelectedLvl1 = false;
					Model.IsSelectedLvl2 = false;
					Model.IsSelectedLvl3 = true;
					Model.StructureInstanceDefault = Model.StructureInstanceLvl3;
					break;
				default:
					Model.IsSelectedLvl1 = true;
					Model.IsSelectedLvl2 = false;
					Model.IsSelectedLvl3 = false;
					Model.StructureInstanceDefault = Model.StructureInstanceLvl1;
					break;
			}

			//show / hide toggle description on level change 
			if (!ToggleToInvoke.isOn)
			{
				if (NotifyToggleChanged)
				{
					ToggleToInvoke.isOn = true;
				}
				else
				{
					// Turns the toggle on without running its listeners; the details provider is
					// then sent directly below.
					ToggleToInvoke.SetIsOnWithoutNotify(true);
				}
			}

			if (NotifyToggleChanged)
			{
				// Invoked explicitly so listeners also run when the toggle was already on.
				ToggleToInvoke.onValueChanged.Invoke(true);
			}
			else
			{
				InvokeEventProvideBuildingItemModel();
			}

			NotifyToggleChanged = true;

			// Choosing a level counts as selecting the item and clears its new mark before the
			// refresh.
			IsSelected = true;
			SetIsNewItemInModel(false);
			InvokeEventModelViewChanged();
		}

		/// <summary>
		/// Acts only when the button turns on; the off change is ignored. The level 2 and 3
		/// handlers do the same.
		/// </summary>
		public void Level1ButtonClicked(bool active)
		{
			if (active)
			{
				SetupBuildingsLevelButtons(1);
			}
		}

		public void Level2ButtonClicked(bool active)
		{
			if (active)
			{
				SetupBuildingsLevelButtons(2);
			}
		}

		public void Level3ButtonClicked(bool active)
		{
			if (active)
			{
				SetupBuildingsLevelButtons(3);
			}
		}

		/// <summary>
		/// Level numbers other than 1 to 3 show the shown archetype's details.
		/// </summary>
		public void TooltipItemHoverEnter(int level)
		{
			switch (level)
			{
				case 1:
					TooltipViewModel.Set(BuildingDetailsProviderLvl1);
					break;
				case 2:
					TooltipViewModel.Set(BuildingDetailsProviderLvl2);
					break;
				case 3:
					TooltipViewModel.Set(BuildingDetailsProviderLvl3);
					break;
				default:
					TooltipViewModel.Set(BuildingDetailsProviderDefault);
					break;
			}
		}

		void SetupBuildingsLevelButtonsNoNotify(int level)
		{
			NotifyToggleChanged = false;
			SetupBuildingsLevelButtons(level);
		}

		/// <summary>
		/// Unlock and new-item handlers stay attached, so Refresh can still activate this object
		/// while it is disabled; the hyperlink highlight is cleared.
		/// </summary>
		private void OnDisable()
		{
			if (Model != null)
			{
				Model.ForceToggleBuildingEvent -= OnForceToggleBuilding;
				Model.ForceToggleBuildingLevelEvent -= SetupBuildingsLevelButtons;
				Model.EventRefreshModel -= this.InvokeEventModelViewChanged;
				Model.ShowHighlightFromHyperlink = false;
			}
		}

		public void InvokeEventProvideBuildingItemModel()
		{
			EventProvideBuildingItemModel?.Invoke(BuildingDetailsProviderDefault);
		}

		void InvokeHighlightEvents()
		{
			// Without a PCBuilding no highlight event is raised either way.
			if (this.Building == null)
				return;

			if (this.IsHovered || this.IsSelected)
			{
				EventHighlightBuildingInstances?.Invoke(Building);
			}
			else
			{
				EventStopHighlightingBuildingInstances?.Invoke(Building);
			}
		}
	}
}
