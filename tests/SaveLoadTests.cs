/*
 * Drives the save and load screens through the PlayerTest harness. The harness writes save files
 * with chosen metadata into SavesFolder, starts a world from a JSON file and runs text commands
 * whose printed output the assertions match. Each test seeds the folder before Start, so the
 * screens list those files when opened. It then clicks buttons with "call", advances time with
 * "tick", and checks the printed view models, the files left on disk and the world state. Helpers
 * read results back: SaveMeta parses a save file's metadata, Names reads the open list and Count
 * tallies printed events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using VM;
using Xunit;

namespace Tests
{
	public class SaveLoadTests : PlayerTest
	{
		/// <summary>
		/// Kept as a ticks string because save metadata stores CreationDate as text; the first card
		/// shows it as "01/03/2025 14:05".
		/// </summary>
		static readonly string March1 = new DateTime(2025, 3, 1, 14, 5, 0).Ticks.ToString();

		/// <summary>
		/// Builds a manual save's metadata fragment; any extra entries must begin with their own
		/// comma, as in Meta(", \"Seed\": \"7\"").
		/// </summary>
		string Meta(string extra = "") => $"\"CreationDate\": \"{March1}\", \"Autosave\": \"False\"" + extra;

		/// <summary>
		/// Keeps the stored order of the Meta entries, so the pattern in the second test also
		/// checks that order, e.g. "CreationDate=...,Autosave=False,Seed=1234,...".
		/// </summary>
		string SaveMeta(string id) => string.Join(",", VMSerializer.Load(Path.Combine(SavesFolder, id + ".json")).Meta.Select(entry => entry.Key + "=" + entry.Value));

		/// <summary>
		/// Reads the Saves list of the open screen, so it only sees the cards paged in so far.
		/// </summary>
		List<string> Names() => ((List<PC.ViewModels.PCSavedGameModel>)Player.Evaluate("$.Saves", typeof(object))).Select(save => save.SaveName).ToList();

		/// <summary>
		/// Escapes the part so characters such as "." or "(" count literally.
		/// </summary>
		static int Count(string text, string part) => Regex.Matches(text, Regex.Escape(part)).Count;

		[Fact]
		public void SaveScreenSplitsAutoAndQuickSavesFromManualOnesAndCardsShowThem()
		{
			WriteSave("Autosave 3", $"\"CreationDate\": \"{March1}\", \"Autosave\": \"True\", \"Seed\": \"77\"", 1);
			WriteSave("Quick", Meta(", \"Quicksave\": \"True\""), 2);
			WriteSave("Harbor", Meta(", \"Seed\": \"1234\""), 3);
			WriteSave("no flags", $"\"CreationDate\": \"{March1}\"", 4);
			Start("menus.json");
			// Saves holds three cards for the four files written, and the quicksave is grouped
			// with the autosave under AutoSaves, as the next two checks show.
			Assert.Contains("Saves =\n  [0] PCSavedGameModel\n  [1] PCSavedGameModel\n  [2] PCSavedGameModel\nAutoSaves =\n  [0] PCSavedGameModel\n  [1] PCSavedGameModel\n" +
				"ManualSaves =\n  [0] PCSavedGameModel\n", Run("open PCSaveLoadGameViewModel"));
			// The date comes from March1, and the seed is shown with a "Seed: " prefix.
			Assert.Contains("SaveName = \"Autosave 3\"\nSaveDateText = \"01/03/2025 14:05\"\nSaveMapSeed = \"Seed: 77\"\nSaveTypeKey = \"PAUSEMENUVIEW_Save_AutoSave\"\n",
				Run("open PCSaveViewModel $.AutoSaves[0]"));
			// The quicksave card does not count as an autosave itself and falls back to the
			// no_screenshot sprite.
			Assert.Contains("IsAutoSave = false\nIsQuickSave = true\nMapScreenshot = no_screenshot (Sprite)\n", Run("close", "open PCSaveViewModel $.AutoSaves[1]"));
			string manual = Run("close", "open PCSaveViewModel $.ManualSaves[0]");
			Assert.Contains("SaveName = \"Harbor\"\n", manual);
			Assert.Contains("SaveMapSeed = \"Seed: 1234\"\nSaveTypeKey = \"PAUSEMENUVIEW_Save_ManualSave\"\n", manual);
		}

		[Fact]
		public void NewSaveIsWrittenOnceAndRefusedWhileSavingForATakenNameOrDuringAnEvent()
		{
			Start("menus.json");
			Run("open PCSaveLoadGameViewModel");
			// Three clicks run in one go. Only the first starts saving; the second is refused
			// while that save is still in progress, and the third also because "Harbor" is taken.
			// The tick then finishes the one save.
			string asked = Run("call OnNewSaveButtonClick \"Harbor\"", "call OnNewSaveButtonClick \"Bay\"", "call OnNewSaveButtonClick \"Harbor\"");
			Assert.Equal(1, Count(asked, "event: EventBeforeGameSaved"));
			Assert.StartsWith("event: EventGameSaved\n", Run("tick"));
			// Only the one file reaches disk.
			Assert.Equal(new[] { "Harbor.json" }, Directory.GetFiles(SavesFolder).Select(Path.GetFileName));
			// The seed is the started world's, and both checksums are eight word characters.
			Assert.Matches(@"^CreationDate=\d+,Autosave=False,Seed=1234,QuantityChecksum=\w{8},TotalChecksum=\w{8}$", SaveMeta("Harbor"));
			// Spaces around the name are trimmed before the taken-name check, so " Harbor " is
			// refused.
			Assert.DoesNotContain("event:", Run("call OnNewSaveButtonClick \" Harbor \"", "tick"));
			// While a game event is current no save starts, even under a free name.
			Assert.DoesNotContain("event:", Run("set @events.State.GameEventsSelectionController.CurrentEvent @storm", "call OnNewSaveButtonClick \"Bay\"", "tick"));
			// A fresh screen lists the new file and lets it be loaded.
			Assert.Contains("LoadButtonInteractable = true\n", Run("close", "open PCSaveLoadGameViewModel", "open PCSaveViewModel $.Saves[0]"));
		}

		[Fact]
		public void OverwriteRewritesDeleteRemovesAndLoadReplacesTheGameState()
		{
			Start("menus.json");
			Run("open PCSaveLoadGameViewModel", "call OnNewSaveButtonClick \"Harbor\"", "tick", "close");
			// Overwrite writes the current seed into the existing Harbor file rather than a new
			// one.
			Run("set @level.State.CurrentBaseSeed 99", "open PCSaveLoadGameViewModel", "call OnOverwriteSaveButtonClick $.Saves[0]", "tick");
			Assert.Contains("Seed=99", SaveMeta("Harbor"));
			// The seed is changed first, so the check after the load proves the state came from
			// the file.
			Run("set @level.State.CurrentBaseSeed 5", "call OnLoadGameButtonClick $.Saves[0]");
			Assert.Equal(99, Player.Evaluate("@level.CurrentBaseSeed", typeof(int)));
			// An empty name falls back to the default "Save 1".
			Assert.Contains("event: EventGameSaved", Run("call OnNewSaveButtonClick \"\"", "tick"));
			Assert.True(File.Exists(Path.Combine(SavesFolder, "Save 1.json")));
			// Deleting the first card removes Harbor.json, and the open list prints empty.
			Assert.Contains("Saves = []\n", Run("call OnDeleteSaveButtonClick $.Saves[0]"));
			Assert.False(File.Exists(Path.Combine(SavesFolder, "Harbor.json")));
		}

		[Fact]
		public void CardOfAMissingFileLoadsNothing()
		{
			// The file exists when the list is built and is deleted before the load click.
			WriteSave("gone", Meta(", \"Seed\": \"7\""));
			Start("menus.json");
			Run("open PCSaveLoadGameViewModel");
			File.Delete(Path.Combine(SavesFolder, "gone.json"));
			// Loading a card whose file is gone logs no error, and the seed and creation date stay
			// those of the started world.
			Assert.DoesNotContain("error", Run("call OnLoadGameButtonClick $.Saves[0]"));
			Assert.Equal(1234, Player.Evaluate("@level.CurrentBaseSeed", typeof(int)));
			Assert.Equal("639000000000000000", Player.World.Meta["CreationDate"]);
		}

		[Fact]
		public void CardsFlagForeignContentAndMissingModsAndLoadIsRefusedForMissingMods()
		{
			Start("menus.json");
			var database = (VMSerializationAssetDatabase)Player.Container.Resolve(typeof(VMSerializationAssetDatabase));
			// Checksums are taken from the running asset database, so only the ones set to
			// "00000000" differ.
			string quantity = $", \"QuantityChecksum\": \"{database.QuantityChecksum}\"";
			// A QuantityChecksum mismatch blocks: the card shows both blocked and warning
			// indicators, and its load button is off.
			WriteSave("other content", Meta(", \"QuantityChecksum\": \"00000000\"" + $", \"TotalChecksum\": \"{database.TotalChecksum}\""), 1);
			// A TotalChecksum mismatch alone only warns, and loading stays possible.
			WriteSave("other assets", Meta(quantity + ", \"TotalChecksum\": \"00000000\""), 2);
			// Mods are "name,version,id" entries split by "; ". For example, "Better
			// Roads,1.2,301" becomes the tooltip line "Better Roads - 1.2" and the event entry
			// ("1.2", "301").
			WriteSave("modded", Meta(quantity + $", \"TotalChecksum\": \"{database.TotalChecksum}\", \"Mods\": \"Better Roads,1.2,301; Big Storage,0.9,302\""), 3);
			Run("open PCSaveLoadGameViewModel");
			Assert.Contains("ShowSaveBlockedIndicators = true\nShowSaveWarningIndicators = true\nShowModsWarningIndicators = false\nLoadButtonInteractable = false\n",
				Run("open PCSaveViewModel $.Saves[0]"));
			Assert.Contains("ShowSaveBlockedIndicators = false\nShowSaveWarningIndicators = true\nShowModsWarningIndicators = false\nLoadButtonInteractable = true\n",
				Run("close", "open PCSaveViewModel $.Saves[1]"));
			string modded = Run("close", "open PCSaveViewModel $.Saves[2]");
			Assert.Contains("ShowSaveBlockedIndicators = false\nShowSaveWarningIndicators = false\nShowModsWarningIndicators = true\n", modded);
			Assert.Contains("ModsIncompatibleTooltipDescription = \"Needs mods:\nBetter Roads - 1.2\nBig Storage - 0.9\n\"", modded);
			Assert.StartsWith("event: EventLoadNotPossibleWithModsNeeded {\"Better Roads\": (\"1.2\", \"301\"), \"Big Storage\": (\"0.9\", \"302\")}\n",
				Run("close") == "" ? "" : Run("call OnLoadGameButtonClick $.Saves[2]"));
			// The refused load leaves the world's creation date untouched.
			Assert.Equal("639000000000000000", Player.World.Meta["CreationDate"]);
		}

		[Fact]
		public void PagingListsEverySaveOnceAroundAnUnreadableOne()
		{
			// Writes twenty-five readable saves; a truncated file is added below.
			for (int i = 0; i < 25; i++) WriteSave($"save {i:00}", Meta(), i);
			Directory.CreateDirectory(SavesFolder);
			File.WriteAllText(Path.Combine(SavesFolder, "broken.json"), "{ \"Meta\": ");
			File.SetLastWriteTimeUtc(Path.Combine(SavesFolder, "broken.json"), DateTime.UtcNow.AddMinutes(-2.5));
			Start("menus.json");
			string shown = Run("open PCSaveLoadGameViewModel");
			// The unreadable file is logged by name before anything else and gets no card.
			Assert.StartsWith("log: Corrupted save: broken\n", shown);
			// The first page holds nineteen cards, [0] to [18].
			Assert.Contains("  [18] PCSavedGameModel\nAutoSaves", shown);
			// Scrolling halfway does not fetch more cards.
			Assert.DoesNotContain("[19]", Run("set ScrollRect.verticalScrollbar.value 0.5", "show"));
			// Scrolling near the end pages in the rest, and the back-and-forth around 0.1 must not
			// add any card twice.
			Run("set ScrollRect.verticalScrollbar.value 0.1", "set ScrollRect.verticalScrollbar.value 0.15", "set ScrollRect.verticalScrollbar.value 0.05");
			// Every readable save ends up listed exactly once and in order, with the broken file
			// skipped.
			Assert.Equal(Enumerable.Range(0, 25).Select(i => $"save {i:00}"), Names());
		}

		[Fact]
		public void PagingAfterADeleteGoesOnAfterTheShownCardsThoughTheLastCardsSaveIsGone()
		{
			for (int i = 0; i < 22; i++) WriteSave($"save {i:00}", Meta(), i);
			Start("menus.json");
			// A second screen opened over the first deletes a save and is then closed, so the next
			// commands act on the first screen.
			Run("open PCSaveLoadGameViewModel", "open PCSaveLoadGameViewModel", "call OnDeleteSaveButtonClick $.Saves[19]", "close");
			// Paging must go on from the cards already shown on that screen; the result lists
			// saves 01 to 21, each once.
			Run("call OnDeleteSaveButtonClick $.Saves[0]", "set ScrollRect.verticalScrollbar.value 0.1");
			Assert.Equal(Enumerable.Range(1, 21).Select(i => $"save {i:00}"), Names());
		}

		[Fact]
		public void NewSlotOffersAFreeDefaultNameStripsBadCharactersAndFocusesLater()
		{
			// "Save 1" is taken, so the default name moves on to "Save 2".
			WriteSave("Save 1", Meta());
			Start("menus.json");
			string opened = Run("open PCNewSaveSlotViewModel");
			Assert.Contains("IsNameValid = true\n", opened);
			Assert.Contains("SaveName = \"Save 2\"\nCurrentMapSeed = \"Seed: 1234\"\n", opened);
			// The field is not focused on open, only after two ticks.
			Assert.Equal(false, Player.Evaluate("$.InputField.isFocused", typeof(bool)));
			Run("tick 2");
			Assert.Equal(true, Player.Evaluate("$.InputField.isFocused", typeof(bool)));
			// The slash is stripped from the field text, and the rest is still a valid name.
			Assert.Contains("IsNameValid = true\n", Run("call OnInputFieldValueChanged \"Bay/1\""));
			Assert.Equal("Bay1", Player.Evaluate("$.InputField.text", typeof(string)));
			// The leading space is trimmed, leaving the taken name "Save 1".
			Assert.Contains("IsNameValid = false\n", Run("call OnInputFieldValueChanged \" Save 1\""));
			// Blank names are invalid.
			Assert.Contains("IsNameValid = false\n", Run("call OnInputFieldValueChanged \"  \""));
		}

		[Fact]
		public void NewSlotKeepsTheTypedNameWhenTheFieldIsLeft()
		{
			Start("menus.json");
			Run("open PCNewSaveSlotViewModel", "call OnInputFieldValueChanged \"Bay\"");
			// Leaving the field commits the typed name rather than restoring the default.
			Assert.Contains("SaveName = \"Bay\"\n", Run("call OnInputFieldDeselected"));
		}
	}
}
