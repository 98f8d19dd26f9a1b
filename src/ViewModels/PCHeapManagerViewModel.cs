/*
 * Binds a resource heap manager to the UI, refreshing bound views when any heap resource changes
 * and offering filtered lists of its heaps.
 */
using System.Collections.Generic;
using PC;
using PC.Extensions;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
	public class PCHeapManagerViewModel : MVVMGenericDefaultViewModel<PCResourceHeapManager>
	{
		public override void Set(PCResourceHeapManager model)
		{
			// Must run before base.Set, because BindToSupply compares against and unbinds from the
			// manager that Model still holds.
			BindToSupply(model);
			base.Set(model);
		}

		private void BindToSupply(PCResourceHeapManager model)
		{
			if (model == null)
			{
				UnbindFromSupply();
				Model = null;
				return;
			}
			// Setting the same manager again keeps its existing subscription instead of adding a
			// second one.
			if (Model == model)
			{
				return;
			}

			UnbindFromSupply();
			
			model.EventAnyHeapResourceChanged += Refresh;
		}

		/// <summary>
		/// The event is wired to whichever overload matches its delegate type; both only refresh.
		/// </summary>
		void Refresh()
		{
			InvokeEventModelViewChanged();
		}
		
		void Refresh(PCResourceHeapManager heapManager)
		{
			InvokeEventModelViewChanged();
		}

		private void UnbindFromSupply()
		{
			if (Model == null) return;
			Model.EventAnyHeapResourceChanged -= Refresh;
		}

		private void OnDisable()
		{
			UnbindFromSupply();
			Model = null;
		}

		[MVVMBiding]
		public string Name => LocalizationStaticKeys.BUILDINGPANEL_Storage_Name.GetTranslationFromId();
		
		[MVVMBiding] public List<PCResourceHeap> Heaps => !Model ? null : Model.Heaps.FindAll(heap => heap.IsProductionResource);
		[MVVMBiding] public List<PCResourceHeap> HeapsWithoutEmptyHeaps => !Model ? null : Model.Heaps.FindAll(heap => heap.HeapAmount > 0);
		[MVVMBiding] public List<PCResourceHeap> HeapsNoFilter => !Model ? null : Model.Heaps;
		/// <summary>
		/// Checks only the production-resource list, so a manager holding just other heaps reports
		/// false.
		/// </summary>
		[MVVMBiding] public bool HasAnyHeap => !Heaps.IsNullOrEmpty();
	}
}
