/*
 * Drives the toolbar holding the tribes panel and the building categories. The plain model raises
 * ModelChanged from each property setter, and Set hooks that action to InvokeEventModelViewChanged
 * after base.Set, so changing any model property makes every binding here read again. The view
 * model derives category selection, background padding, the road deconstruction button, the
 * building list and the locked-toolbar tooltip from the model and the building manager's storage
 * count.
 */
using I2.Loc;
using PC.Extensions;
using PC.Logistics;
using PC.PCInput;
using System.Collections.Generic;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	public class PCToolbarTribesAndBuildingsViewModel : MVVMGenericDefaultViewModel<PCToolbarTribesAndBuildingsModel>
	{
        [Inject]
        private PCBuildingManager BuildingManager;
        [Inject]
        private PCLogisticManager LogisticManager;

        [SerializeField]
        public RectOffset PaddingForBackfroundWithImages;
        [SerializeField]
        public RectOffset PaddingForBackfroundWithNoImages;

        [SerializeField]
        private PCKeyShortcutViewModel BuildingPanelShortcutViewModel;

        public string CategoryNameKeyForRoads;

        /// <summary>
        /// A category counts as selected only while the buildings toolbar is enabled, so disabling
        /// the toolbar turns category images back on even while a category is still set.
        /// </summary>
        [MVVMBiding]
        public bool IsCategorySelected
        {
            get => BuildingsToolbarEnabled && Model.SelectedCategory != null;
        }

        [MVVMBiding]
        public bool CategoryImagesEnabled => !IsCategorySelected;

        [MVVMBiding]
        public bool TribesToolbarEnabled => Model.TribesToolbarEnabled;

        [MVVMBiding]
        public bool AnyStorageAvailable => Model.AnyStorageAvailable;

        private PCLogisticRoadAsset LogisticRoadToBuildAsset =>
            LogisticManager.DefaultLogisticRoadAsset;

        /// <summary>
        /// Looks up the live road matching the ID of the logistic manager's default road asset.
        /// </summary>
        [MVVMBiding]
        public PCLogisticRoad LogisticRoadToBuild
        {
            get
            {
                LogisticManager.TryGetLogisticRoad(LogisticRoadToBuildAsset.Data.ID, out PCLogisticRoad logisticRoadToBuild);
                return logisticRoadToBuild;
            }
        }

        /// <summary>
        /// Uses the no-images padding while a category is selected and the images padding
        /// otherwise.
        /// </summary>
        [MVVMBiding]
        public RectOffset PaddingForBackgroundPosition { 
        get {
                if (!CategoryImagesEnabled)
				{
                    return PaddingForBackfroundWithNoImages;
				}

                return PaddingForBackfroundWithImages;
            }
        }

        [MVVMBiding]
        public bool BuildingsToolbarEnabled => Model.BuildingsToolbarEnabled;

        [MVVMBiding]
        public PCBuldingsCategoryModel SelectedCategory => Model.SelectedCategory;

        [MVVMBiding]
        public List<PCBuldingToolbarItemModel> BuildingsList {
        get {
                if (SelectedCategory == null) return new List<PCBuldingToolbarItemModel>();
                return SelectedCategory.BuildingsInCategory;
            }
        }

        /// <summary>
        /// Shown only when the selected category's name key equals CategoryNameKeyForRoads, which
        /// LocalizationKey also reads and writes.
        /// </summary>
        [MVVMBiding]
        public bool ShowRoadDeconstructionButton {
            get {
                return Model.SelectedCategory != null && (SelectedCategory.CategoryNameKey == CategoryNameKeyForRoads);
            } 
        }

        /// <summary>
        /// Null when no shortcut view model is assigned.
        /// </summary>
        [MVVMBiding]
        public PCInputActionBindingHelper BuildingPanelShortcutBinder =>
            BuildingPanelShortcutViewModel ? BuildingPanelShortcutViewModel.KeyShortcutBinder : null;

        public string LocalizationKey { get => CategoryNameKeyForRoads; set { CategoryNameKeyForRoads = value; } }

        private IList<string> Terms()
        {
            return LocalizationManager.GetTermsList();
        }

        [MVVMBiding]
        public bool BuildingsToolbarInteractable => Model.BuildingsToolbarInteractable;

		/// <summary>
		/// Shows the tooltip only when the toolbar is not interactable and no storage building
		/// exists yet.
		/// </summary>
		[MVVMBiding]
		public bool ShowBuildingsToolbarTooltip =>
			!BuildingsToolbarInteractable && BuildingManager.GetState().CreatedStructures.StorageBuildingInstances.Count == 0;
		
		/// <summary>
		/// The menu description needs both an interactable toolbar and at least one storage
		/// building; an interactable toolbar with zero storage buildings still gets the
		/// locked-feature warning.
		/// </summary>
		[MVVMBiding]
		public string BuildingsToolbarTooltip =>
			 BuildingsToolbarInteractable && BuildingManager.GetState().CreatedStructures.StorageBuildingInstances.Count != 0
                 ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_MenuBarBuildingsDescription.GetTranslationFromId()
                 : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_LockedFeatureWarning.GetTranslationFromId();

		/// <summary>
		/// Each call adds another handler to the model's ModelChanged.
		/// </summary>
		public override void Set(PCToolbarTribesAndBuildingsModel model)
        {
            base.Set(model);
            model.ModelChanged += InvokeEventModelViewChanged;
        }
    }

    /// <summary>
    /// Plain toolbar state whose every setter raises ModelChanged, even when the new value equals
    /// the old one; storage, interactable and tribes toolbar start true, while the buildings
    /// toolbar starts disabled.
    /// </summary>
    public class PCToolbarTribesAndBuildingsModel
    {
        public System.Action ModelChanged;

		/// <summary>
		/// Returns an empty list when no category is selected, the same rule as the view model's
		/// BuildingsList.
		/// </summary>
		public List<PCBuldingToolbarItemModel> BuildingsList
		{
			get
			{
				if (SelectedCategory == null) return new List<PCBuldingToolbarItemModel>();
				return SelectedCategory.BuildingsInCategory;
			}
		}
		private bool _AnyStorageAvailable = true;
		public bool AnyStorageAvailable {
			get => _AnyStorageAvailable;
            set
			{
				_AnyStorageAvailable = value;
                ModelChanged?.Invoke();
			}
        }

		private bool _BuildingsToolbarInteractable = true;

		public bool BuildingsToolbarInteractable {
			get => _BuildingsToolbarInteractable;
            set
			{
				_BuildingsToolbarInteractable = value;
                ModelChanged?.Invoke();
			}
        }

		private bool _BuildingsToolbarEnabled;
        public bool BuildingsToolbarEnabled {
			get => _BuildingsToolbarEnabled;
            set
			{
				_BuildingsToolbarEnabled = value;
                ModelChanged?.Invoke();
			}
        }

		private bool _TribesToolbarEnabled = true;
        public bool TribesToolbarEnabled
        {
			get => _TribesToolbarEnabled;
            set
			{
				_TribesToolbarEnabled = value;
                ModelChanged?.Invoke();
			}
        }

		private PCBuldingsCategoryModel _SelectedCategory;
		public PCBuldingsCategoryModel SelectedCategory
		{ 
			get => _SelectedCategory;
			set 
			{
				_SelectedCategory = value;
                ModelChanged?.Invoke();
            }
		}
	}
}
