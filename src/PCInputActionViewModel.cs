/*
 * Drives one row of the key remapping list, which holds one action's primary and secondary
 * bindings. Turning a toggle on starts capture mode and enables the remapping input context. OnGUI
 * then waits for a key, raises EventKeyChanged with the model, the key and the slot, ends capture
 * and turns that toggle off. Escape cancels capture by switching both toggles off. Key labels come
 * from the player's keyboard controller maps when the map exists; otherwise the stored key code is
 * shown.
 */
using System.Linq;
using PC.PCInput;
using VM.MVVM;
using Zenject;
using PC.Extensions;
using PC.ViewModels;
using UnityEngine;
using UnityEngine.Events;
using VM.UI;

public class PCInputActionViewModel : MVVMGenericDefaultViewModel<PCInputActionBindingHelper>
{
	[Inject] IInputManager InputManager;

	[SerializeField] private VMMultiGraphicToggle PrimaryToggle;
	[SerializeField] private VMMultiGraphicToggle SecondaryToggle;

	public UnityEvent<(PCInputActionBindingHelper helper, KeyCode keyCode, bool isPrimary)> EventKeyChanged;

	private bool IsCheckingPrimaryInput;
	private bool IsCheckingSecondaryInput;

	[MVVMBiding] public string PrimaryKeyAsString
	{
		get
		{
			if(IsCheckingPrimaryInput)
			{
				return LocalizationStaticKeys.PAUSEMENUVIEW_Input_PressAnyKey.GetTranslationFromId();
			}
			else
			{
				// The dictionary's first entry gives a keyboard map index and a button map index
				// within that map. If there are fewer keyboard maps than the index requires, the
				// name of the stored key code is shown instead.
				var primaryCategoryId = Model.CategoryAndActionIdsPrimary.First().Key;
				var primaryActionId = Model.CategoryAndActionIdsPrimary[primaryCategoryId];
				var maps = InputManager.GetPlayer.controllers.maps.GetAllMaps().ToList();
				var allMapsWithKeys = maps.FindAll(m=>m.controllerType == Rewired.ControllerType.Keyboard);

				if(allMapsWithKeys.Count > primaryCategoryId)
				{
					return allMapsWithKeys[primaryCategoryId].ButtonMaps[primaryActionId].elementIdentifierName;
				}
				else
				{
					return Model.CurrentKeyCodePrimary.ToString();
				}
			}
		}
	}

	[MVVMBiding] public string SecondaryKeyAsString
	{
		get
		{
			if(IsCheckingSecondaryInput)
			{
				return LocalizationStaticKeys.PAUSEMENUVIEW_Input_PressAnyKey.GetTranslationFromId();
			}
			
			var secondaryCategoryId = Model.CategoryAndActionIdsSecondary.First().Key;
			var secondaryActionId = Model.CategoryAndActionIdsSecondary[secondaryCategoryId];

			var maps = InputManager.GetPlayer.controllers.maps.GetAllMaps().ToList();
			var allMapsWithKeys = maps.FindAll(m=>m.controllerType == Rewired.ControllerType.Keyboard);

			if(allMapsWithKeys.Count > secondaryCategoryId)
			{
				var map = allMapsWithKeys[secondaryCategoryId];
				// A null button map entry also falls back to the stored key code.
				if (map.ButtonMaps[secondaryActionId] != null)
				{
					return map.ButtonMaps[secondaryActionId].elementIdentifierName;
				}
			}
			
			return Model.CurrentKeyCodeSecondary.ToString();			
		}
	}

	[MVVMBiding] public string ActionName
	{
		get
		{
			if(Model == null)
			{
				return "";
			}

			return Model.ActionNameKey.GetTranslationFromId();
		}
	}

	/// <summary>
	/// True when the slot holds no key and no capture is under way.
	/// </summary>
	[MVVMBiding] public bool WasPrimaryCleared => Model.CurrentKeyCodePrimary == KeyCode.None && !IsCheckingPrimaryInput;
	[MVVMBiding] public bool WasSecondaryCleared => Model.CurrentKeyCodeSecondary == KeyCode.None && !IsCheckingSecondaryInput;

	public override void Set(PCInputActionBindingHelper model)
	{
		// Handlers are removed before they are added, so setting the same model again does not
		// subscribe twice. They refresh the row when the helper clears a key.
		model.EventActionCurrentPrimaryKeyCleared -= OnActionPrimaryKeyCleared;
		model.EventActionCurrentPrimaryKeyCleared += OnActionPrimaryKeyCleared;
		model.EventActionCurrentSecondaryKeyCleared -= OnActionSecondaryKeyCleared;
		model.EventActionCurrentSecondaryKeyCleared += OnActionSecondaryKeyCleared;
		base.Set(model);
	}

	void OnGUI()
	{
		if(IsCheckingPrimaryInput || IsCheckingSecondaryInput)
		{
			var evt = UnityEngine.Event.current;

			// Ignore ESC
			if(evt.keyCode == KeyCode.Escape)
			{
				// Escape is never assigned as a key; both toggles are switched off instead.
				PrimaryToggle.isOn = false;
				SecondaryToggle.isOn = false;
				InvokeEventModelViewChanged();
				return;
			}

			if(evt.isKey == true && evt.keyCode != KeyCode.None)
			{
				var keyCode = evt.keyCode;
				// The slot is read before the flags are cleared, so the event reports which slot
				// was capturing. If both flags are set, the primary slot is used.
				var isPrimary = IsCheckingPrimaryInput;
				
				EventKeyChanged?.Invoke( (Model, keyCode, isPrimary) );

				IsCheckingPrimaryInput = false;
				IsCheckingSecondaryInput = false;
				if(isPrimary)
				{
					PrimaryToggle.isOn = false;
				}
				else
				{
					SecondaryToggle.isOn = false;
				}
				InvokeEventModelViewChanged();
			}
		}
	}
	
	public void OnPrimaryToggle(bool toggle)
	{
		IsCheckingPrimaryInput = toggle;
		InvokeEventModelViewChanged();

		if(toggle == true)
		{
			// The row's game object is passed so that this row's remapping context can be released
			// later.
			InputManager.EnableInputContext(EInputContext.InputRemapping, gameObject);
		}
		else
		{
			InputManager.DisableInputContext(gameObject);
		}
	}
	
	public void OnSecondaryToggle(bool toggle)
	{
		IsCheckingSecondaryInput = toggle;
		InvokeEventModelViewChanged();

		if(toggle == true)
		{
			InputManager.EnableInputContext(EInputContext.InputRemapping, gameObject);
		}
		else
		{
			InputManager.DisableInputContext(gameObject);
		}
	}

	public void OnDisable()
	{
		// Both capture flags are reset here and the remapping context is released.
		if(IsCheckingPrimaryInput || IsCheckingSecondaryInput)
		{
			InputManager.DisableInputContext(gameObject);
		}
		IsCheckingPrimaryInput = false;
		IsCheckingSecondaryInput = false;
		// Detaches the clear handlers added in Set, so a disabled row no longer refreshes when a
		// key is cleared.
		if(Model != null)
		{
			Model.EventActionCurrentPrimaryKeyCleared -= OnActionPrimaryKeyCleared;
			Model.EventActionCurrentSecondaryKeyCleared -= OnActionSecondaryKeyCleared;
		}
	}

	public void OnActionPrimaryKeyCleared()
	{
		InvokeEventModelViewChanged();
	}
	
	public void OnActionSecondaryKeyCleared()
	{
		InvokeEventModelViewChanged();
	}
}
