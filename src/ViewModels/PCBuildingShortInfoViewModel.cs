using System.Collections.Generic;
using VM.MVVM;
using SerializedDBClientSide.Attributes;
using UnityEngine;

namespace PC.ViewModels
{
	//In general model view for registering events but PCBuilding is djinni scriptable object so can be more lightweight alternative
	public class PCBuildingShortInfoViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCBuilding, bool>>
	{
		/// <summary>
		/// A model with a null building is ignored, so the previous model stays bound.
		/// </summary>
		public override void Set(KeyValuePair<PCBuilding, bool> model)
		{
			if (model.Key == null)
				return;

			base.Set(model);
		}

		[MVVMBiding] public PCBuilding Building => Model.Key;
		[MVVMBiding] public bool ForInstance   => Model.Value;
	}
}
