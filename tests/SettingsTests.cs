/*
 * Exercises the PC menus built from menus.json: the pause menu's save and load availability, audio
 * rows and their persistence, key rebinding in the controls tab, key shortcut hints, the gamepad
 * flag and the tips panel. Each test starts a world and opens view models with text commands.
 * Results are read from the printed output, by evaluating paths with Value, or, for volumes,
 * straight from the audio manager. Some tests keep a view model from Player.Open and wire by hand,
 * through OpenWiredRow, the listeners its prefab would connect, so toggles and key events reach
 * the controls tab.
 */
using System;
using System.IO;
using System.Linq;
using PC.Audio;
using PC.PCInput;
using PC.ViewModels;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class SettingsTests : PlayerTest
	{
		object Value(string path) => Player.Evaluate(path, typeof(object));

		/// <summary>
		/// Looks up the world object "audio" and asks the audio manager for the category's volume
		/// in the normalised range, the same value the sliders set.
		/// </summary>
		float Volume(EAudioCategory category)
		{
			Player.World.TryGetObject("audio", out var audio);
			((PCAudioManager)audio).GetVolumeForCategoryInNormalisedValue(category, out float volume);
			return volume;
		}

		[Fact]
		public void PauseMenuOffersSavingOutsideEventsAndLoadingOnceASaveIsOnDisk()
		{
			Start("menus.json");
			// No saves folder exists yet, so AnySaves is false.
			Assert.Equal("[PCPauseMenuViewModel]\nShowPcSpecificElements = true\nIsSaveGameAvailable = true\nAnySaves = false\n", Run("open PCPauseMenuViewModel"));
			Directory.CreateDirectory(SavesFolder);
			// Even an unreadable file counts as a save, and Set must be called to re-read the
			// folder.
			File.WriteAllText(Path.Combine(SavesFolder, "unreadable.json"), "{");
			Assert.Contains("IsSaveGameAvailable = true\nAnySaves = true\n", Run("call Set"));
			// A current game event turns saving off.
			Assert.Contains("IsSaveGameAvailable = false\n", Run("set @events.State.GameEventsSelectionController.CurrentEvent @storm", "call Set"));
		}

		[Fact]
		public void AudioRowShowsItsVolumeAndMuteAndDrivesTheManager()
		{
			// Cleared so the rows start at their default volumes.
			PlayerPrefs.DeleteAll();
			Start("menus.json");
			Run("open PCAudioSettingsViewModel [@master_row, @music_row, @voice_row]");
			// Music defaults to 0.8, which the value view shows as "80%".
			Assert.Equal("[PCAudioSettingViewModel]\nCurrentValue = 0.8\nSettingNameKey = \"AUDIO_Music\"\nSettingIcon = note (Sprite)\n", Run("open PCAudioSettingViewModel @music_row"));
			Assert.Contains("CurrentVolumeNormalizedString = \"80%\"\nIsSoundMuted = false\n", Run("open PCAudioSettingValueViewModel $.ValueViewModel.Model", "close"));
			// Moving the slider writes through to the audio manager and to the percentage text.
			Assert.Contains("CurrentValue = 0.35\n", Run("set AudioSlider.value 0.35", "show"));
			Assert.Equal(0.35f, Volume(EAudioCategory.Music));
			Assert.Equal("35%", Value("$.ValueViewModel.CurrentVolumeNormalizedString"));
			// Muting turns the toggle on and marks the row model muted.
			Run("call ToggleMuteState");
			Assert.Equal(true, Value("$.MuteToggle.isOn"));
			Assert.Equal(true, Value("@music_row.IsMuted"));
			// Raising the slider above zero unmutes, and dropping it to 0 mutes again.
			Run("set AudioSlider.value 0.6");
			Assert.Equal(false, Value("$.MuteToggle.isOn"));
			Run("set AudioSlider.value 0");
			Assert.Equal(true, Value("$.MuteToggle.isOn"));
			Assert.Equal(true, Value("$.ValueViewModel.IsSoundMuted"));
			// Restore defaults sets music back to 0.8 and unmuted, while voice goes to 0.
			Run("close", "call OnRestoreDefaults");
			Assert.Equal(0.8f, Value("@music_row.CurrentVolumeNormalized"));
			Assert.Equal(false, Value("@music_row.IsMuted"));
			Assert.Equal(0f, Value("@voice_row.CurrentVolumeNormalized"));
		}

		[Fact]
		public void SavedVolumeIsKeptInTheUserPreferencesOfTheSavesFolderAcrossARestart()
		{
			string[] openRow = { "open PCAudioSettingsViewModel [@master_row, @music_row]", "open PCAudioSettingViewModel @music_row" };
			Start("menus.json");
			Run(openRow);
			// Saving writes the music volume to user preferences, and the restart reads 0.25 back.
			Run("set AudioSlider.value 0.25", "close", "call SaveAudioVolumeToUserSettings @music");
			Start("menus.json");
			Assert.Contains("CurrentValue = 0.25\n", Run(openRow));
			// Deleting the saves folder also drops the saved volume, so the row falls back to 0.8.
			Directory.Delete(SavesFolder, true);
			Start("menus.json");
			Assert.Contains("CurrentValue = 0.8\n", Run(openRow));
		}

		[Fact]
		public void RowSetAgainNoLongerDrivesItsPreviousModel()
		{
			PlayerPrefs.DeleteAll();
			Start("menus.json");
			// After Set rebinds the row to the master row, the slider moves only the master
			// volume, and music keeps its default.
			Run("open PCAudioSettingsViewModel [@master_row, @music_row]", "open PCAudioSettingViewModel @music_row", "call Set @master_row", "set AudioSlider.value 0.3");
			Assert.Equal(0.3f, Volume(EAudioCategory.Master));
			Assert.Equal(0.8f, Volume(EAudioCategory.Music));
		}

		/// <summary>Opens the row of an action with what its prefab wires: its toggles and its key event to the controls tab.</summary>
		PCInputActionViewModel OpenWiredRow(PCControlsSettingsViewModel tab, int action)
		{
			Run($"open PCInputActionViewModel IInputManager.CustomizableActionsAndMapCategories[{action}]");
			var row = (PCInputActionViewModel)Player.Open;
			((Toggle)Value("$.PrimaryToggle")).onValueChanged.AddListener(row.OnPrimaryToggle);
			((Toggle)Value("$.SecondaryToggle")).onValueChanged.AddListener(row.OnSecondaryToggle);
			// The tab's handler clears the key from other actions when this row captures one.
			row.EventKeyChanged.AddListener(tab.OnInputActionKeyChanged);
			return row;
		}

		[Fact]
		public void ControlsTabListsActionsByCategoryAndAPressedKeyRebindsEscCancelsRestoreResets()
		{
			Start("menus.json");
			// Categories group actions by index; category 1 has none.
			Assert.Contains("InputUICategories =\n  [0] [Pause, Speed1]\n  [1] []\n  [2] [CameraUp]\n  [3] [ShowKeyShortcuts]\n", Run("open PCControlsSettingsViewModel"));
			var tab = (PCControlsSettingsViewModel)Player.Open;
			OpenWiredRow(tab, 0);
			Assert.Contains("PrimaryKeyAsString = \"Space\"\nSecondaryKeyAsString = \"P\"\nActionName = \"Pause\"\n", Run("show"));
			// Turning the primary toggle on starts capture.
			Assert.Contains("PrimaryKeyAsString = \"Press any key\"\n", Run("set PrimaryToggle.isOn true", "show"));
			string pressed = Run("key Alpha1", "show");
			// The captured key goes out as (action, key, primary), and action 1, which holds
			// Alpha1 by default, loses it.
			Assert.StartsWith("event: EventKeyChanged (Pause, KeyCode.Alpha1, true)\n", pressed);
			Assert.Contains("PrimaryKeyAsString = \"1\"\n", pressed);
			Assert.Equal(KeyCode.None, Value("IInputManager.CustomizableActionsAndMapCategories[1].CurrentKeyCodePrimary"));
			// Escape during a secondary capture cancels it: P is kept and the toggle turns off.
			Assert.Contains("SecondaryKeyAsString = \"P\"\n", Run("set SecondaryToggle.isOn true", "key Escape", "show"));
			Assert.Equal(false, Value("$.SecondaryToggle.isOn"));
			// Restore puts back every default binding, including action 1's Alpha1.
			Run("close", "call OnRestoreDefaultBindingsButton");
			Assert.Equal(KeyCode.Space, Value("IInputManager.CustomizableActionsAndMapCategories[0].CurrentKeyCodePrimary"));
			Assert.Equal(KeyCode.Alpha1, Value("IInputManager.CustomizableActionsAndMapCategories[1].CurrentKeyCodePrimary"));
		}

		[Fact]
		public void RebindClearsOnlyTheFirstHolderOfTheKeyPrimaryHoldersFirst()
		{
			Start("menus.json");
			const string actions = "IInputManager.CustomizableActionsAndMapCategories";
			// P is action 0's secondary, so giving it to action 2's primary clears it there.
			Run("open PCControlsSettingsViewModel", $"call OnInputActionKeyChanged [{actions}[2], KeyCode.P, true]");
			Assert.Equal(KeyCode.None, Value($"{actions}[0].CurrentKeyCodeSecondary"));
			Assert.Equal(KeyCode.P, Value($"{actions}[2].CurrentKeyCodePrimary"));
			// Now P's first holder is action 2's primary, so only that binding is cleared before
			// action 3 takes P as secondary.
			Run($"call OnInputActionKeyChanged [{actions}[3], KeyCode.P, false]");
			Assert.Equal(KeyCode.None, Value($"{actions}[2].CurrentKeyCodePrimary"));
			Assert.Equal(KeyCode.P, Value($"{actions}[3].CurrentKeyCodeSecondary"));
			// Space is held by action 0's own primary. It is still cleared there and moves to the
			// secondary, and the row reports WasPrimaryCleared.
			Run($"call OnInputActionKeyChanged [{actions}[0], KeyCode.Space, false]");
			Assert.Contains("PrimaryKeyAsString = \"None\"\nSecondaryKeyAsString = \"Space\"\nActionName = \"Pause\"\nWasPrimaryCleared = true\n",
				Run($"open PCInputActionViewModel {actions}[0]"));
		}

		[Fact]
		public void ShortcutHintShowsWhileItsKeyIsHeldButNotWhileAKeyIsCaptured()
		{
			Start("menus.json");
			// The hint shows the bound key but stays hidden until LeftAlt is held.
			Assert.Contains("KeyShortcutLabel = \"Space\"\nShowKeyShortcutLabel = false\n", Run("open PCKeyShortcutViewModel"));
			var hint = (PCKeyShortcutViewModel)Player.Open;
			Assert.Contains("ShowKeyShortcutLabel = true\n", Run("key LeftAlt down", "tick", "show"));
			Assert.Contains("ShowKeyShortcutLabel = false\n", Run("key LeftAlt up", "tick", "show"));
			// While a row captures a key, holding LeftAlt does not show the hint.
			Run("open PCInputActionViewModel IInputManager.CustomizableActionsAndMapCategories[0]", "call OnPrimaryToggle true", "key LeftAlt down", "tick");
			Assert.False(hint.ShowKeyShortcutLabel);
			// After the row closes, a fresh press shows the hint again.
			Run("close", "key LeftAlt up", "tick", "key LeftAlt down", "tick");
			Assert.True(hint.ShowKeyShortcutLabel);
			// A binder for action 2 shows that action's key.
			Assert.Contains("KeyShortcutLabel = \"W\"\n", Run("open PCKeyShortcutBinderViewModel IInputManager.CustomizableActionsAndMapCategories[2]"));
		}

		[Fact]
		public void RowHiddenWhileCapturingASecondaryKeyEndsTheCaptureAndGivesTheKeysBack()
		{
			Start("menus.json");
			Run("open PCKeyShortcutViewModel");
			var hint = (PCKeyShortcutViewModel)Player.Open;
			// Disabling the row mid-capture ends the capture, so the hint shows on LeftAlt again.
			Run("open PCInputActionViewModel IInputManager.CustomizableActionsAndMapCategories[0]", "call OnSecondaryToggle true", "set enabled false", "key LeftAlt down", "tick");
			Assert.True(hint.ShowKeyShortcutLabel);
			// Once re-enabled, the row still shows its old secondary key.
			Assert.Contains("SecondaryKeyAsString = \"P\"\n", Run("set enabled true", "show"));
		}

		[Fact]
		public void GamepadFlagFollowsTheDeviceUsedLast()
		{
			Start("menus.json");
			Assert.Contains("IsGamepad = false\nIsNotGamepad = true\n", Run("open PCInputManagerViewModel"));
			// A joystick button switches the flag to gamepad, and a keyboard key switches it back.
			Assert.Contains("IsGamepad = true\nIsNotGamepad = false\n", Run("key JoystickButton0", "tick", "show"));
			Assert.Contains("IsGamepad = false\n", Run("key Space", "tick", "show"));
		}

		[Fact]
		public void TipsOwnerOfTheSampleWorldShowsOneOfItsTipsThenTheOtherAfterATipsTime()
		{
			Start("sample/world.json");
			Run("open PCTipsAndTricksController");
			// Which tip comes first is random, so the check sorts both headers.
			var first = Value("$.TipsPanel.TipHeader");
			// 78 ticks pass without printing anything, and by then the other tip is showing.
			Assert.Equal("", Run("tick 78"));
			Assert.Equal(new[] { "Roads", "Wells" }, new[] { first, Value("$.TipsPanel.TipHeader") }.OrderBy(header => header));
		}

		[Fact]
		public void TipFadesInHoldsFadesOutAndAsksForTheNextOneInALoopUntilDisabled()
		{
			Start("menus.json");
			Assert.Contains("TipHeader = \"Roads\"\nTipContent = \"Roads carry goods.\"\nTipValid = true\n", Run("open PCTipsAndTricksViewModel @tip_roads"));
			var tips = (PCTipsAndTricksViewModel)Player.Open;
			int asked = 0;
			// Counts each request for a new random tip.
			tips.RegisterNextRandomTipGeneration(() => asked++);
			float Alpha() => (float)Value("$.MainCanvasGroup.alpha");
			float Y() => (float)Value("$.MainRect.localPosition.y");
			Run("tick 20");
			Assert.Equal(1f, Alpha());
			// Restarting the tips while disabled begins the cycle from hidden; after five ticks,
			// alpha is near 0.
			Run("set enabled false", "call StartShowingTips", "set enabled true", "tick 5");
			Assert.Equal(0f, Alpha(), 2);
			// Seven ticks later the panel is fully shown and slid to y 0.
			Run("tick 7");
			Assert.Equal((1f, 0f), (Alpha(), (float)Math.Round(Y(), 2)));
			// It holds for sixty ticks without asking for another tip.
			Run("tick 60");
			Assert.Equal((1f, 0), (Alpha(), asked));
			// Five more ticks fade it out, and only then is the next tip asked for, once.
			Run("tick 5");
			Assert.Equal((0f, 1), (Alpha(), asked));
			Run("tick");
			// After fading out, the panel sits below its resting place, between -50 and -40.
			Assert.InRange(Y(), -50f, -40f);
			// The loop repeats and asks a second time.
			Run("tick 76");
			Assert.Equal(2, asked);
			// Once disabled, the loop stops, and re-enabling alone does not restart it.
			Run("set enabled false", "tick 100", "set enabled true", "tick 100");
			Assert.Equal(2, asked);
		}
	}
}
