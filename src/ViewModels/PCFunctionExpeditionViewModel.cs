/*
 * Lets UI bindings read an expedition handler's slots, keep one slot selected and ask the handler
 * to create an expedition in a chosen slot. Set makes the first slot the selection, and the getter
 * falls back to the first slot whenever nothing is selected. A creation that returns a slot stores
 * it for the NewExpeditionSlot binding and raises EventCreateExpedition. OnDisable clears that
 * stored slot.
 */
using Sirenix.OdinInspector;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;

namespace PC.ViewModels
{
	public class PCFunctionExpeditionViewModel : MVVMGenericDefaultViewModel<PCBuildingFunctionModuleExpeditionHandler>
	{
		public UnityEvent EventCreateExpedition;

		private PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot _CurrentlySelectedExpeditionSlot;

		private PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot _NewExpeditionSlot;

		public override void Set(PCBuildingFunctionModuleExpeditionHandler model)
		{
			base.Set(model);

			if (model != null)
				CurrentlySelectedExpeditionSlot = ExpeditionSlots.FirstOrDefault();
		}

		[MVVMBiding]
		public PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot CurrentlySelectedExpeditionSlot
		{
			get
			{
				// First() throws when the model has no slots, so reading this needs a model with
				// at least one slot; a null stored by Set's FirstOrDefault is replaced here.
				if (_CurrentlySelectedExpeditionSlot == null)
					_CurrentlySelectedExpeditionSlot = Model.ExpeditionSlots.First();

				return _CurrentlySelectedExpeditionSlot;
			}
			set => _CurrentlySelectedExpeditionSlot = value;
		}

		[MVVMBiding] 
		public System.Collections.Generic.IReadOnlyCollection<PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot> ExpeditionSlots 
		{ 
			get => Model.ExpeditionSlots;
		}

		[MVVMBiding] 
		public PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot NewExpeditionSlot => _NewExpeditionSlot; 

		
		[MVVMBiding] 
		public bool MoreExpeditionSlotsThanOne 
		{ 
			get
			{
				if (Model == null)
					return false;

				return ExpeditionSlots.Count > 1;
			}
		}
		
		
		public void SetExpeditionSlot(PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot slot)
		{
			CurrentlySelectedExpeditionSlot = slot;
		}

		public void CreateExpeditionInSlot(PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot slot)
		{
			if (!Model)
				return;

			// The handler's return decides success: a null return overwrites the stored slot with
			// null and raises no event.
			_NewExpeditionSlot = Model.CreateExpeditionInTargetSlot(slot);

			if(_NewExpeditionSlot != null)
				EventCreateExpedition?.Invoke();
		}
		
		/// <summary>
		/// Call reset state manually when calling createexpedition multiple times
		/// </summary>
		public void OnDisable()
		{
			_NewExpeditionSlot = null;
		}
	}
}
