using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
	/// <summary>
	/// Viewmodel for binded panel with new buildings / roads icon - can be used for buildings panel & roads panel so there is setting if its set to show roads or buildings 
	/// </summary>
	public class PCBuldingsNewItemIndicatorViewModel : MVVMGenericDefaultViewModel<List<PCBuldingsCategoryModel>>
	{
		[SerializeField] public bool ConsiderOnlyRoadCategories;

		[MVVMBiding]
		public bool AnyNewBuildingAvailable =>
			!Model.IsNullOrEmpty() &&
			Model.Any(cat => cat.IsNewItemInThisCategory && cat.IsRoadCategory == ConsiderOnlyRoadCategories);

		public override void Set(List<PCBuldingsCategoryModel> model)
		{
			// Each handler is removed before it is added again, so calling Set repeatedly with the
			// same list keeps one subscription per category.
			if (!model.IsNullOrEmpty())
			{
				model.Where(cat => cat.IsRoadCategory == ConsiderOnlyRoadCategories).ToList().ForEach(b => b.CategoryNewItemChangedEvent -= InvokeEventModelViewChanged);
				model.Where(cat => cat.IsRoadCategory == ConsiderOnlyRoadCategories).ToList().ForEach(b => b.CategoryNewItemChangedEvent += InvokeEventModelViewChanged);
			}

			base.Set(model);
			InvokeEventModelViewChanged();
		}
	}
}
