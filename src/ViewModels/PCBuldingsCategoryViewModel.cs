using VM.MVVM;
using PC.TechTree;
using UnityEngine;
using UnityEngine.UI;
using PC.Extensions;
using UnityEngine.Events;

namespace PC.ViewModels
{
	/// <summary>
	/// Helper viewmodel class to manage BUILDING CATEGORIES toolbar list
	/// NOTE : this list only does a proper initialization in runtime, so doesn't update view if dynamically added items removed or added 
	/// => all list items are in the binder  
	/// </summary>
	public class PCBuldingsCategoryViewModel : MVVMGenericDefaultViewModel<PCBuldingsCategoryModel>
	{
		[SerializeField] UnityEvent<PCBuldingsCategoryModel> EventProvideCategoryModel;
		[SerializeField] public GameObject ThisObject;
		[SerializeField] public Toggle ThisToggle;

		#region properties for model interaction ( needed for binder )
		[MVVMBiding] public string CategoryName
		{
			get
			{
				return Model.CategoryName;
			}
		}

		[MVVMBiding] public string CategoryDescription
		{
			get
			{
				return Model.CategoryDescription;
			}
		}

		[MVVMBiding] public Sprite CategoryIcon
		{
			get
			{
				return Model.CategoryIcon;
			}
		}

		[MVVMBiding] public bool IsUnlocked
		{
			get
			{
				return Model.ShouldBeShownInPanel;
			}
		}

		[MVVMBiding] public PCBuldingsCategoryModel CategoryModel
		{
			get { return Model; }
		}

		[MVVMBiding] public bool IsNewItemInThisCategory => Model.IsNewItemInThisCategory;

		#endregion properties for model interaction ( needed for binder )
		/// <summary>
		/// CategoryUnlockedEvent is added before the old model is checked and is never removed, so
		/// calling Set again with the same model adds Refresh once more.
		/// </summary>
		public override void Set(PCBuldingsCategoryModel model)
		{
			model.CategoryUnlockedEvent += Refresh;
			if (Model != null)
			{
				Model.ForceToggleCategoryEvent -= OnForceToggleCategory;
				Model.CategoryNewItemChangedEvent -= this.InvokeEventModelViewChanged;
			}

			Model = model;
			Model.ForceToggleCategoryEvent += OnForceToggleCategory;
			Model.CategoryNewItemChangedEvent += this.InvokeEventModelViewChanged;

			InvokeEventModelViewChanged();
			if (ThisObject)
				ThisObject.TrySetActive(model.IsUnlocked);
		}

		/// <summary>
		/// Raises the category event even when the toggle was already on, so an already open
		/// building list is refreshed as well.
		/// </summary>
		void OnForceToggleCategory()
		{
			if (!ThisToggle.isOn)
			{
				ThisToggle.isOn = true;
			}

			//need this to invoke event anyway - somehow if i change isOn, toggle is refreshed on enable front and panel is updated. On the other hand if building list is already active, it's not refreshed?
			InvokeEventProvideCategoryModel();
		}

		/// <summary>
		/// Visibility here follows IsUnlocked alone, while the bound IsUnlocked property uses
		/// ShouldBeShownInPanel, which also depends on the display mode.
		/// </summary>
		public void Refresh()
		{
			if (ThisObject)
				ThisObject.TrySetActive(Model.IsUnlocked);
			InvokeEventModelViewChanged();
		}

		private void OnEnable()
		{
			if (Model != null)
			{
				Model.ForceToggleCategoryEvent -= OnForceToggleCategory;
				Model.ForceToggleCategoryEvent += OnForceToggleCategory;
			}
		}

		private void OnDisable()
		{
			if (Model != null)
			{
				Model.ForceToggleCategoryEvent -= OnForceToggleCategory;
			}
		}

		public void InvokeEventProvideCategoryModel()
		{
			EventProvideCategoryModel?.Invoke(Model);
		}
	}
}
