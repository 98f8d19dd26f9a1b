using System;
using System.Collections.Generic;
using System.Linq;
using PC.TechTree;
using UnityEngine;
using PC.Extensions;
using PC.ViewModels;

namespace PC.ViewModels
{

	/// <summary>
	/// Model for a building category
	/// </summary>
	public class PCBuldingsCategoryModel
	{
		public Action ForceToggleCategoryEvent;
		public Action CategoryUnlockedEvent;
		public Action CategoryNewItemChangedEvent;

		public string CategoryId;

		public string CategoryNameKey;
		public string CategoryDescriptionKey;

		/// <summary>
		/// Return proper localized name
		/// </summary>
		public string CategoryName
		{
			get
			{
				return CategoryNameKey.GetTranslationFromId();
			}
		}

		/// <summary>
		/// Return proper localized description
		/// </summary>
		public string CategoryDescription
		{
			get
			{
				return CategoryDescriptionKey.GetTranslationFromId();
			}
		}

		public Sprite CategoryIcon;
		public bool IsUnlocked;

		public bool ParentPanelSelected;
		public bool IsRoadCategory;

		/// <summary>
		/// Returns if this category should be shown inside UI, considering parent category list - dynamically adjusted based on which building tool is used
		/// </summary>
		public bool ShouldBeShownInPanel => this.IsUnlocked && this.ParentPanelSelected;

		/// <summary>
		/// List of all buildings that belong to this category
		/// </summary>
		public List<PCBuldingToolbarItemModel> BuildingsInCategory = new List<PCBuldingToolbarItemModel>();

		public void BindToUnlockBuildings()
		{
			BuildingsInCategory.ForEach(BindToUnlockBuilding);
		}

		/// <summary>
		/// Every call adds another handler, so binding the same item twice makes each change
		/// recompute twice.
		/// </summary>
		public void BindToUnlockBuilding(PCBuldingToolbarItemModel buildingItem)
		{
			buildingItem.BuildingIsNewItemChangedEvent += SetNewItemInCategory;
		}

		/// <summary>
		/// The flag is recomputed from every building instead of trusting the passed value, so
		/// clearing one item leaves the marker on while another unlocked item is still new.
		/// </summary>
		private void SetNewItemInCategory(bool value)
		{
			this.IsNewItemInThisCategory = BuildingsInCategory.Any(b => b.IsUnlocked && b.IsNewItem);
		}

		bool _IsNewItemInThisCategory;
		/// <summary>
		/// The setter always raises the event, even when the value is unchanged.
		/// </summary>
		public bool IsNewItemInThisCategory
		{
			get => _IsNewItemInThisCategory;
			set
			{
				_IsNewItemInThisCategory = value;
				CategoryNewItemChangedEvent?.Invoke();
			}
		}

		public void Unlock(IPerkLock a = null)
		{
			if (IsUnlocked)
				return;

			IsUnlocked = true;
			CategoryUnlockedEvent?.Invoke();
		}

		/// <summary>
		/// Invokes event on model change to simulate user clicking on this category toggle
		/// </summary>
		public void InvokeForceToggleCategory()
		{
			ForceToggleCategoryEvent?.Invoke();
		}
	}
}
