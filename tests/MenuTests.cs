/*
 * Checks the first-screen view models of first-screens.json through the console Player: credit
 * rows and their styles, the main menu's load offer against the saves folder, the version label,
 * settings flags and intro subtitles.
 */
using System;
using System.IO;
using PC.ViewModels;
using Xunit;

namespace Tests
{
	public class MenuTests : PlayerTest
	{
		[Fact]
		public void CreditsListEachEntryWithItsRoleNamesAndOneStyle()
		{
			Start("first-screens.json");
			Assert.Contains("CreditsList =\n  [0] @lead\n  [1] @music\n", Run("open PCCreditsViewModel [@lead, @music]"));
			// Lead has two names and uses the role-with-name style alone.
			Assert.Equal("[PCCreditViewModel]\nCreditNames =\n  [0] \"Ann\"\n  [1] \"Bo\"\nRole = \"Lead\"\nRoleWithNameStyle = true\n" +
				"HeaderWithDescriptionStyle = false\nOmegaHeaderWithDescriptionStyle = false\n", Run("open PCCreditViewModel @lead"));
			string music = Run("open PCCreditViewModel @music");
			Assert.Contains("CreditNames = []\n", music);
			// Music lists no names, and only the omega header style is on.
			Assert.Contains("RoleWithNameStyle = false\nHeaderWithDescriptionStyle = false\nOmegaHeaderWithDescriptionStyle = true\n", music);
		}

		[Fact]
		public void MainMenuOffersNoLoadWithoutSaves()
		{
			Start("first-screens.json");
			string shown = Run("open PCMainMenuViewModel");
			Assert.Contains("LatestSaveId = \"\"\nIsLoadPossible = false\nShowMainMenuSpecificIcons = true\n", shown);
			// Closing prints "(closed)", then the menu model below with its main-menu icons off.
			Assert.Contains("(closed)\nShowPcSpecificElements = true\nLatestSaveId = \"\"\nIsLoadPossible = false\nShowMainMenuSpecificIcons = false\n", Run("close"));
		}

		[Fact]
		public void MainMenuContinuesTheFirstListedReadableSave()
		{
			// Of the three saves, broken is the most recently written but is a cut-off file. Newer
			// is the one the menu continues, even though older's CreationDate is the larger
			// number.
			WriteSave("older", "\"CreationDate\": \"639000000000000000\"", 20);
			WriteSave("newer", "\"CreationDate\": \"638000000000000000\"", 10);
			WriteSave("broken", null, 1);
			Start("first-screens.json");
			Assert.Contains("LatestSaveId = \"newer\"\nIsLoadPossible = true\n", Run("open PCMainMenuViewModel"));
		}

		[Fact]
		public void VersionLabelIsBuiltOnceFromTheBuildData()
		{
			Start("first-screens.json");
			// The label is built and logged when the model opens.
			Assert.Equal("log: Version number: V. 1.4.12\n[PCGameInfoViewModel]\nVersionNumber = \"V. 1.4.12\"\n", Run("open PCGameInfoViewModel"));
			// Changing the prefix and revision and calling Set leaves the label unchanged, because
			// it is built once.
			Assert.Contains("VersionNumber = \"V. 1.4.12\"\n", Run("set VersionNumberPrefix \"v\"", "set BuildData.RevisionNumber 13", "call Set"));
		}

		[Fact]
		public void SettingsShowPcElementsAndHideMainMenuOnesInGame()
		{
			Start("first-screens.json");
			Assert.Equal("[PCSettingsViewModel]\nShowPcSpecificElements = true\nShowMainMenuSpecificElementsInGame = false\n", Run("open PCSettingsViewModel"));
		}

		[Fact]
		public void IntroShowsTheSignalsSubtitleAndHidingKeepsTheKey()
		{
			Start("first-screens.json");
			Run("open PCGameIntroViewModel");
			// The subtitle key gets the GameIntroSubtitles/ prefix.
			Assert.Contains("ShowSubtitles = true\nSubtitleKey = \"GameIntroSubtitles/Intro_1\"\n", Run("call ShowNextSubtitles @Intro_1"));
			// Hiding turns ShowSubtitles off but keeps the last key.
			Assert.Contains("ShowSubtitles = false\nSubtitleKey = \"GameIntroSubtitles/Intro_1\"\n", Run("call HideSubtitles"));
			// Closing the intro raises OnDisabled first.
			Assert.StartsWith("event: OnDisabled\n", Run("close"));
		}
	}
}
