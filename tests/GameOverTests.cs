/*
 * Checks the game-over screen and the end-of-run statistics through the test player. Save files
 * are written before Start, and the game-over view model picks the one with the newest
 * CreationDate to offer for loading. The statistics tests change the recorded tribes, unrest
 * values and ideology choices, and then read the printed dump.
 */
using System;
using System.IO;
using Xunit;

namespace Tests
{
	public class GameOverTests : PlayerTest
	{
		/// <summary>
		/// Builds the JSON CreationDate entry as the tick count of the first day of the given year,
		/// written as a string.
		/// </summary>
		static string Date(int year) => $"\"CreationDate\": \"{new DateTime(year, 1, 1).Ticks}\"";

		[Fact]
		public void GameOverLoadsTheSaveWithTheNewestCreationDate()
		{
			// The save written first is not the newest. The undated and the unreadable saves must
			// not be picked.
			WriteSave("listed first", Date(2024), 1);
			WriteSave("newest", Date(2025), 5);
			WriteSave("no date", "\"Seed\": \"7\"", 2);
			WriteSave("broken", null, 3);
			Start("game-over.json");
			// The null-content save is logged as corrupted before the dump, and the newest dated
			// save becomes the one to load.
			Assert.Equal("log: Corrupted save: broken\n[PCGameOverViewModel]\nShowPcSpecificElements = true\nLoadedGraphic = game_over_flood (Sprite)\n" +
				"LatestSaveId = \"newest\"\nIsLoadPossible = true\nEndGameString = \"The water rose over the last roofs.\"\n", Run("open PCGameOverViewModel"));
			Assert.StartsWith("event: EventLoadLastSaveClicked \"newest\"\n", Run("call InvokeEventLoadLastSaveClicked"));
		}

		[Fact]
		public void GameOverOffersNoLoadUntilASaveWithADateAppearsAndScansAgainOnEachEnable()
		{
			WriteSave("no date", "\"Seed\": \"7\"", 2);
			Start("game-over.json");
			Assert.Contains("LatestSaveId = \"\"\nIsLoadPossible = false\n", Run("open PCGameOverViewModel"));
			// With no dated save the id is empty, and the click still sends the event with that
			// empty id.
			Assert.StartsWith("event: EventLoadLastSaveClicked \"\"\n", Run("call InvokeEventLoadLastSaveClicked"));
			WriteSave("later", Date(2025), 1);
			// Disabling and enabling the screen scans the folder again and finds the save written
			// later.
			Assert.Contains("LatestSaveId = \"later\"\nIsLoadPossible = true\n", Run("set enabled false", "set enabled true", "show"));
		}

		[Fact]
		public void GameOverAndTheMainMenuLoadTheirSaveThroughTheSampleWorldsListenersAndAMissingSaveLoadsNothing()
		{
			Start("sample/world.json");
			object Wood() => Player.Evaluate("@wood.Value", typeof(int));
			// The save is made while wood holds its starting amount, and the wood is changed to 7
			// afterwards. Loading from either screen must bring back 120.
			Run("open PCSaveLoadGameViewModel", "call OnNewSaveButtonClick \"Harbor\"", "tick", "close", "call @wood.SetResourceValue 7");
			Run("open PCGameOverViewModel", "call InvokeEventLoadLastSaveClicked");
			Assert.Equal(120, Wood());
			Run("call @wood.SetResourceValue 7", "open PCSaveLoadGameViewModel", "call OnLoadGameButtonClickForMainMenu $.Saves[0]");
			Assert.Equal(120, Wood());
			File.Delete(Path.Combine(SavesFolder, "Harbor.json"));
			// With the save file deleted, the load click changes nothing and reports no error. The
			// wood stays at 7.
			Assert.DoesNotContain("error", Run("call @wood.SetResourceValue 7", "close", "call InvokeEventLoadLastSaveClicked"));
			Assert.Equal(7, Wood());
		}

		[Fact]
		public void StatisticsShowTheRunsFigures()
		{
			Start("game-over.json");
			string shown = Run("open PCGameStatsViewModel");
			Assert.StartsWith("[PCGameStatsViewModel]\nAverageUnrestString = \"42%\"\nDaysPassedCount = \"3\"\nCitizensCountString = \"17\"\nDeathsCountString = \"4\"\n" +
				"HasOneTribe = true\nHasTwoTribes = true\nHasThreeTribes = true\nHasFourTribes = false\nHasFiveTribes = false\n" +
				"FirstTribe = @t1\nSecondTribe = @t2\nThirdTribe = @t3\nFourthTribe = <ArgumentOutOfRangeException:", shown);
			Assert.Contains(">\nFifthTribe = <ArgumentOutOfRangeException:", shown);
			Assert.EndsWith(">\nTribesCountString = \"3\"\nHasOneMostSupportedIdeology = true\nFirstMostSupportedIdeologyString = \"Liberty\"\nFirstMostSupportedIdeologyIcon = icon_liberty (Sprite)\n" +
				"HasSecondMostSupportedIdeology = true\nSecondMostSupportedIdeologyString = \"New World\"\nSecondMostSupportedIdeologyIcon = icon_newworld (Sprite)\n", shown);
		}

		[Fact]
		public void StatisticsCountEveryTribeAndReadNoUnrestAsZero()
		{
			Start("game-over.json");
			// Three more tribes make six, and clearing the recorded unrest values makes the
			// average read as 0%.
			Run("open PCGameStatsViewModel", "call @citizens.State.CumulativeTribes.AddRange [@t4, @t5, @t6]", "call @statistics.State.RecordedValues.Clear");
			string shown = Run("show");
			Assert.Contains("AverageUnrestString = \"0%\"\n", shown);
			Assert.Contains("HasFiveTribes = true\n", shown);
			Assert.Contains("FifthTribe = @t5\nTribesCountString = \"6\"\n", shown);
		}

		[Fact]
		public void IdeologyMissingFromTheCitizensHasNoNameNorIconAndNoChoicesLeaveNoSecond()
		{
			Start("game-over.json");
			Run("open PCGameStatsViewModel", "call @events.State.ChoicesStatisticsManager.SupportingChoicesByIdeology.Add EIdeologyType.OldWorld 5");
			// OldWorld, with 5 choices, now leads, but no citizen holds it, so it has no name and
			// no icon. Liberty moves to second.
			Assert.Contains("FirstMostSupportedIdeologyString = \"\"\nFirstMostSupportedIdeologyIcon = null\nHasSecondMostSupportedIdeology = true\n" +
				"SecondMostSupportedIdeologyString = \"Liberty\"\n", Run("show"));
			Run("call @events.State.ChoicesStatisticsManager.SupportingChoicesByIdeology.Clear");
			string shown = Run("show");
			Assert.Contains("HasOneMostSupportedIdeology = false\n", shown);
			// With no choices at all there is no first ideology, and reading the second prints an
			// out-of-range exception.
			Assert.Contains("HasSecondMostSupportedIdeology = false\nSecondMostSupportedIdeologyString = <ArgumentOutOfRangeException:", shown);
		}
	}
}
