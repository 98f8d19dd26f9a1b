/*
 * Two display modes decide which categories count as selected in the panel. Setting
 * CategoryDisplayMode rewrites the ParentPanelSelected flag on every category in the bound list.
 * It then tells the binder to refresh.
 */
using System.Collections.Generic;
using VM.MVVM;
using PC.TechTree;
using UnityEngine;
using UnityEngine.UI;
using PC.Extensions;
using UnityEngine.Events;

namespace PC.ViewModels
{
	/// <summary>
	/// Helper viewmodel class to manage categories list 
	/// </summary>
	public class PCBuildingCategoriesListViewModel : MVVMGenericDefaultViewModel<List<PCBuldingsCategoryModel>>
	{
		public enum ECategoryDisplayMode
		{
			BuildingsMode,
			RoadsMode,
		}

		/// <summary>
		/// Writing this field directly only stores the mode; it leaves category flags and views
		/// unchanged.
		/// </summary>
		public ECategoryDisplayMode _CategoryDisplayMode;

		#region properties for model interaction ( needed for binder )

		[MVVMBiding]
		public List<PCBuldingsCategoryModel> CategoriesList
		{
			get { return Model; }
		}

		public ECategoryDisplayMode CategoryDisplayMode
		{
			get { return _CategoryDisplayMode; }
			set
			{
				// BuildingsMode selects every non-road category and RoadsMode every road category,
				// so each category ends up selected in exactly one mode; ShouldBeShownInPanel also
				// needs IsUnlocked.
				switch (value)
				{
					case ECategoryDisplayMode.BuildingsMode:
						foreach (var cat in CategoriesList)
						{
							cat.ParentPanelSelected = !cat.IsRoadCategory;
						}
						break;
					case ECategoryDisplayMode.RoadsMode:
						foreach (var cat in CategoriesList)
						{
							cat.ParentPanelSelected = cat.IsRoadCategory;
						}
						break;
				}

				_CategoryDisplayMode = value;
				// Raised after the flags and the mode are stored, so bound views read the new
				// state.
				InvokeEventModelViewChanged();
			}
		}
		#endregion properties for model interaction ( needed for binder )
	}
}
