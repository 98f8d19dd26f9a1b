/*
 * Backs one save slot in the save/load list. Set stores the saved game model, then caches whether
 * the save's asset checksums match the running asset database and whether the mods it needs are
 * available. These cached flags drive the blocked, warning and mod indicators and decide whether
 * loading is allowed. Selection follows the toggle and pointer hover, and selecting through the
 * toggle reports this slot's RectTransform.
 */
using System.Collections.Generic;
using System.Text;
using PC;
using PC.Mods;
using PC.ViewModels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VM;
using VM.MVVM;
using VM.UI;
using Zenject;
using PC.Extensions;

public class PCSaveViewModel : MVVMGenericDefaultViewModel<PCSavedGameModel>
{
	[Inject] private IGameManager GameManager;
	[Inject] private PCDefaults Defaults;
	[Inject] private PCModsManager ModsManager;
	[Inject] VMSerializationAssetDatabase AssetDatabase;
	
	[SerializeField] private Toggle SaveToggle;
	[SerializeField] private RectTransform ThisRectTransform;
	[SerializeField] UnityEvent<RectTransform> EventThisRectTransformSelected;


	[MVVMBiding] public string SaveName => Model?.SaveName;
	[MVVMBiding] public string SaveDateText => Model?.SaveDateText;
	[MVVMBiding] public string SaveMapSeed => LocalizationStaticKeys.PAUSEMENUVIEW_Menu_SeedNumber.GetTranslationFromId() + ": " + Model?.SaveMapSeed;
	[MVVMBiding] public string SaveTypeKey
	{
		get
		{
			if(Model != null)
			{
				return Model.IsAutoSave == true ? LocalizationStaticKeys.PAUSEMENUVIEW_Save_AutoSave : LocalizationStaticKeys.PAUSEMENUVIEW_Save_ManualSave;
			}

			return "";
		}
	}

	[MVVMBiding] public PCSavedGameModel SaveModel => Model;

	[MVVMBiding] public bool IsSaveSelected { get; private set; }
	[MVVMBiding] public bool IsValidName => !GameManager.IsSaveExist(ProvidedSaveName);
	[MVVMBiding] public bool IsAutoSave => Model.IsAutoSave;
	[MVVMBiding] public bool IsQuickSave => !IsAutoSave && Model.IsQuickSave;

	[MVVMBiding] public Sprite MapScreenshot
	{
		get
		{
			// Uses a Unity object test, so a missing or destroyed screenshot falls back to the
			// default save image.
			if(Model == null || !Model.MapScreenshot)
			{
				return Defaults.CommonVisualDefinition.DefaultSaveScreenshot;					
			}
			else
			{
				return Model.MapScreenshot;
			}
		}
	}

	string QuantityChecksum => Model?.QuantityChecksum;
	string TotalChecksum => Model?.TotalChecksum;
	
	private bool _IsSaveQuantityChecksumMatching;
	private bool _IsSaveTotalChecksumMatching;

	private bool _AreNeededModsAvailable;

	/// <summary>
	/// Checksum indicators show only when the needed mods are present; when mods are missing, only
	/// the mod warning shows. Example: a quantity mismatch with mods present shows both the blocked
	/// and the warning indicators, while a mismatch in the total checksum alone shows only the
	/// warning.
	/// </summary>
	[MVVMBiding] public bool ShowSaveBlockedIndicators => !_IsSaveQuantityChecksumMatching && _AreNeededModsAvailable;
	[MVVMBiding] public bool ShowSaveWarningIndicators => (!_IsSaveQuantityChecksumMatching || !_IsSaveTotalChecksumMatching) && _AreNeededModsAvailable;

	[MVVMBiding] public bool ShowModsWarningIndicators => !_AreNeededModsAvailable;
	/// <summary>
	/// Loading depends only on the quantity checksum, so a mismatch in the total checksum alone
	/// still allows loading.
	/// </summary>
	[MVVMBiding] public bool LoadButtonInteractable => _IsSaveQuantityChecksumMatching;

	[MVVMBiding] public bool ShowSeedOnSaveSlot {get; set;}

	[MVVMBiding] public string ModsIncompatibleTooltipDescription
	{
		get
		{
			var stringBuilder = new StringBuilder();
		
			// Each line lists a mod key and the first tuple item from the dictionary that Set
			// passes by ref into AreSaveModsAvailable.
			foreach(var kvp in _RequiredMods)
			{
				stringBuilder.Append(kvp.Key);
				stringBuilder.Append(" - ");
				stringBuilder.Append(kvp.Value.Item1);
				stringBuilder.Append("\n");
			}

			return LocalizationStaticKeys.PAUSEMENUVIEW_Mods_IncompatibleSaveDescription.GetTranslationFromId(new Dictionary<string, string>
			{
				{ "ModsList", stringBuilder.ToString() },
			});
		}
	}
	
	string ProvidedSaveName = "";

	private Dictionary<string, System.Tuple<string, string>> _RequiredMods = new Dictionary<string, System.Tuple<string, string>>();

	bool IsSaveQuantityChecksumMatching()
	{
		// Returns false when no asset database is present, using Unity's object truth test.
		return AssetDatabase && QuantityChecksum.Equals(AssetDatabase.QuantityChecksum);
	}
	
	bool IsSaveTotalChecksumMatching()
	{
		return AssetDatabase && TotalChecksum.Equals(AssetDatabase.TotalChecksum);
	}

	public override void Set(PCSavedGameModel model)
	{
		// Selection is cleared even for a null model, but then the previous model and its cached
		// flags stay as they were.
		IsSaveSelected = false;
		// Empty
		if(model == null)
		{
			return;
		}
		
		Model = model;
		// The flags are computed after Model is assigned because the checksum properties read from
		// it.
		_IsSaveQuantityChecksumMatching = IsSaveQuantityChecksumMatching();
		_IsSaveTotalChecksumMatching = IsSaveTotalChecksumMatching();
		_AreNeededModsAvailable = ModsManager.AreSaveModsAvailable(Model?.SaveName, ref _RequiredMods, false);
		
		ShowSeedOnSaveSlot = false;
		
		InvokeEventModelViewChanged();
	}

	void OnDisable()
	{
		// The null-guarded bindings return null or their defaults until Set runs again.
		Model = null;
	}

	public void OnSaveToggle(bool toggle)
	{
		IsSaveSelected = toggle;
		InvokeEventModelViewChanged();

		if(toggle == true && ThisRectTransform)
		{
			EventThisRectTransformSelected?.Invoke(ThisRectTransform);
		}
	}

	public void OnPointerEnter()
	{
		IsSaveSelected = true;
		InvokeEventModelViewChanged();
	}

	public void OnPointerExit()
	{
		// Hover ends without deselecting while the toggle holds the selection.
		if(SaveToggle.isOn == false)
		{
			IsSaveSelected = false;
			InvokeEventModelViewChanged();
		}
	}
}
