/*
 * Drives the "new save" entry of the save slot list. Its model is the typed save name, which the
 * input handler cleans of characters invalid in file names before storing. On enable it clears the
 * field, fills in a default name, subscribes so that a completed save clears the text, and focuses
 * the field for non-joystick input. Pointer, toggle and focus handlers keep IsNewSaveSlotSelected
 * in step, and with a joystick, selecting the entry fires the save button's bound event directly.
 */
using System;
using System.IO;
using PC.Conditions;
using PC.Extensions;
using PC.LevelGenerator;
using PC.PCInput;
using PC.SaveLoad;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	/// <summary>
	/// This ViewModel manages the entry for creating a new save slot.
	/// </summary>
	public class PCNewSaveSlotViewModel : MVVMGenericDefaultViewModel<string>
	{
		[Inject] private IGameManager          GameManager;
		[Inject] private PCLevelGeneratorManager    LevelManager;
		[Inject] private PCCoroutineManager    CoroutineManager;
		[Inject] private PCScreenshotManager   ScreenshotManager;
		[Inject] private IInputManager         InputManager;
		[Inject] private PCSaveSlotsManager    SaveSlotsManager;
		[SerializeField] private TMP_InputField  InputField;
		[SerializeField] private Toggle          Toggle;
		[SerializeField] private Button          SaveButton;
		[SerializeField] private RectTransform   ThisRectTransform;
		[SerializeField] private UnityEvent<RectTransform> EventThisRectTransformSelected;

		private char[] _InvalidFileNameCharacters;

		private        char[] InvalidFileNameCharacters{
			get
			{
				// The array is filled on first access and cached. It is filled again only if it is
				// empty.
				if ( _InvalidFileNameCharacters.IsNullOrEmpty())
				{
					_InvalidFileNameCharacters = Path.GetInvalidFileNameChars();
				}	
				return _InvalidFileNameCharacters;
			}
		}
	// BINDINGS ==================

		[MVVMBidingAttribute] public bool IsNameValid
		{
			get
			{
				return SaveSlotsManager.GetState().IsNameValid( Model);
			}
		}
		[MVVMBidingAttribute] public string SaveDateText
		{
			get
			{
				// This is the current time, formatted day/month/year with a 24-hour clock, and it
				// is recomputed on every read.
				DateTime dt = new DateTime(DateTime.Now.Ticks);
				return dt.ToString("dd/MM/yyyy HH:mm");
			}
		}
		[MVVMBidingAttribute] public bool ShowSeedOnSaveSlot { get; set; }
		
		[MVVMBidingAttribute] public bool IsNewSaveSlotSelected { get; private set; }
		
		[MVVMBidingAttribute] public string SaveName
		{
			get
			{
				return Model;
			}
		}
		[MVVMBidingAttribute] public string CurrentMapSeed
		{
			get
			{
				return LocalizationStaticKeys.PAUSEMENUVIEW_Menu_SeedNumber.GetTranslationFromId() + ": " + LevelManager.CurrentBaseSeed;
			}
		}
	// =============

		private void OnEnable()
		{
			InputField.text = "";
			// The model is first "New Save". A non-empty name from the save slots manager then
			// replaces it.
			Set("New Save");
			ScreenshotManager.UpdateRenderTexture(false);
			var defaultSaveName = SaveSlotsManager.GetState().GenerateDefaultSaveName();
			if ( !defaultSaveName.IsNullOrEmpty())
			{
				Model = defaultSaveName;
			}
			
			// Removing before adding keeps one handler even if the object is enabled again without
			// an OnDisable in between.
			GameManager.EventAfterGameSaveCompleted -= OnSaveFinished;
			GameManager.EventAfterGameSaveCompleted += OnSaveFinished;
			if ( ! InputManager.IsJoystick)
			{
				// Only keyboard or mouse users get the field focused, and only after a 0.2 s
				// delay.
				CoroutineManager.DelayedCall( 0.2f, SelectInputField);
			}
			InvokeEventModelViewChanged();
		}

		private void OnDisable()
		{
			GameManager.EventAfterGameSaveCompleted -= OnSaveFinished;
			ScreenshotManager.ToggleMapCamera(false);
		}

		public void SelectInputField()
		{
			if ( InputField)
			{
				InputField.Select();
			}
		}

		public override void Set(string model)
		{
			// Every Set hides the seed on this slot before storing the new name.
			ShowSeedOnSaveSlot = false;
			base.Set(model);
			InvokeEventModelViewChanged();
		}

		public void OnInputFieldValueChanged(string text)
		{
			// Each invalid character is removed wherever it appears. For example, "a/b" becomes
			// "ab", because '/' is in Path.GetInvalidFileNameChars.
			foreach( var invalidCharacter in InvalidFileNameCharacters)
			{
				text = text.Replace(invalidCharacter.ToString(), "");
			}
			// The cleaned text goes back without raising the field's change event, so this handler
			// does not run again for its own edit.
			InputField.SetTextWithoutNotify(text);
			Set(text);
		}

		public void OnNewSaveSlotToggle(bool toggle)
		{
			IsNewSaveSlotSelected = toggle;
			InvokeEventModelViewChanged();
			// With a joystick, selecting the entry triggers the save action straight away through
			// the button's MVVMBindEvent, if it has one.
			if ( toggle && InputManager.IsJoystick && SaveButton != null)
			{
				var ev = SaveButton.GetComponent<MVVMBindEvent>();
				if ( ev )
				{
					ev.InvokeEvent();
				}
			}
		}

		public void OnInputFieldSelected()
		{
			Toggle.isOn = true;
			OnNewSaveSlotToggle(  true);
		}
		
		public void OnInputFieldDeselected()
		{
			Set(Model);       // This heavily relies on the fact, that OnInpuFieldDeselected is always launched before OnPointerExit, now for the sake of brevity, in the long run perhaps invalidating may be a better choice
		}

		public void OnToggle(bool toggle)
		{
			if ( toggle)
			{
				InputField.ActivateInputField();
				OnNewSaveSlotToggle(true );
				EventThisRectTransformSelected?.Invoke(ThisRectTransform);
			}
			else
			{
				InputField.DeactivateInputField(false);
				OnNewSaveSlotToggle(false);
			}
		}

		public void OnPointerEnter()
		{
			IsNewSaveSlotSelected = true;
			InvokeEventModelViewChanged();
		}
		
		public void OnPointerExit()
		{
			// While the toggle is on, the entry stays marked selected after the pointer leaves.
			if ( ! Toggle.isOn)
			{
				IsNewSaveSlotSelected = false;
				InvokeEventModelViewChanged();
			}
		}

		private void OnSaveFinished()
		{
			InputField.text = "";
		}
	}
}
