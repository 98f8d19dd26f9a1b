/*
 * Checks the tribe panels and small tribe widgets against the tribes.json world. Each fact calls
 * Start with that fixture, then passes command strings to Run and searches the printed view-model
 * state it returns. Commands open a view model, optionally with an argument such as @tribe_rivers
 * or a path such as $.StatusList[0], then set or call its members. Later commands act on the view
 * model opened last, and close goes back to the one opened before, so the order of commands
 * matters. Some facts cast Player.Open to its type to inspect lists, images or indicators
 * directly.
 */
using System.Linq;
using PC;
using PC.Citizens;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class TribeTests : PlayerTest
	{
		[Fact]
		public void PopulationShowsTribesWithCitizensAndATribeThatLosesItsLastLeaves()
		{
			Start("tribes.json");
			string shown = Run("open PCCitizenManagerViewModel");
			// Salt arrived first but is not active; Ash arrived before Rivers.
			Assert.Contains("TribeConsidered = @tribe_ash\n", shown);
			Assert.Contains("ActiveTribes =\n  [0] @tribe_rivers\n  [1] @tribe_ash\n", shown);
			// Five citizens in all, three of them idle; the bracketed string is the same idle
			// count in parentheses.
			Assert.Contains("TotalPopulation = \"5\"\nAnyIdleCitizensAvailable = true\nTotalIdleCitizen = \"3 idle\"\nTotalIdleCitizenWithBrackets = \"(3)\"\n", shown);
			Run("open PCCitizenTribesManagerViewModel");
			// Removing @c5 keeps Ash listed, because it still has @c4, and drops the idle count
			// from 3 to 2, so @c5 was idle.
			Assert.Contains("ActiveTribes =\n  [0] @tribe_rivers\n  [1] @tribe_ash\nTotalIdleCitizenWithBrackets = \"(2)\"\n", Run("call PCCitizenManager.RemoveCitizen @c5"));
			shown = Run("call PCCitizenManager.RemoveCitizen @c4");
			// Removing @c4 leaves Ash with no citizens, so it drops out of ActiveTribes; the idle
			// count stays at 2, so @c4 was not idle.
			Assert.Contains("ActiveTribes =\n  [0] @tribe_rivers\nTotalIdleCitizenWithBrackets = \"(2)\"\n", shown);
			Run("close", "close");
			shown = Run("open PCCitizenManagerViewModel");
			// Reopened after both panels close, the manager considers Rivers now that Ash is gone,
			// and counts 5 - 2 = 3 citizens.
			Assert.Contains("TribeConsidered = @tribe_rivers\n", shown);
			Assert.Contains("TotalPopulation = \"3\"\n", shown);
			// TribeConsidered can still be set to Salt, though Salt is not among the active
			// tribes.
			Assert.Contains("TribeConsidered = @tribe_salt\n", Run("set TribeConsidered @tribe_salt", "show"));
			// The player reports that a citizen has no public Leave method, so removal is driven
			// through the manager's RemoveCitizen, as above.
			Assert.Equal("error: PCCitizen has no public method 'Leave'\n", Run("call @c1.Leave"));
		}

		[Fact]
		public void TribePanelShowsItsTribeAndLevelsUpTheFirstReachedTier()
		{
			Start("tribes.json");
			string shown = Run("open PCCitizenTribeViewModel @tribe_rivers");
			// Rivers has three citizens; two are idle, and two are counted as mortality, which
			// prints as (-2).
			Assert.Contains("Population = \"3\"\nIdleCitizenCountString = \"(2)\"\nMortalityCountString = \"(-2)\"\nTribeName = \"Rivers\"\n" +
				"TribeColor = RGBA(0.200, 0.400, 0.800, 1.000)\nLogo = emblem_rivers (Sprite)\nHasLevelUp = true\nTribeHasIssues = true\n", shown);
			Assert.Contains("UnrestString = \"40/100\"\n", shown);
			// The unrest value is the 40 of UnrestString taken as a fraction of 100, printed at
			// float precision.
			Assert.Contains("TribeUnrestValue = 0.39999998\n", shown);
			Assert.Contains("UnrestColor = RGBA(0.830, 0.592, 0.116, 1.000)\n", shown);
			// Building is learned and paired with @rivers_building; scavenging has no instance
			// yet, so its pair holds null.
			Assert.Contains("Skills =\n  [0] (@skill_building_asset, @rivers_building)\n  [1] (@skill_scavenging_asset, null)\n", shown);
			Assert.Contains("EventStatuses =\n  [0] @feast\nHighNeeds =\n  [0] @need_leisure\n  [1] @need_faith\n", shown);
			// Levelling up with building commits the tier Rivers has reached, and afterwards no
			// level-up is pending.
			Assert.Contains("HasLevelUp = false\n", Run("call LevelUpTribe @skill_building_asset"));
			// After the commit the building skill reads level 3.
			Assert.Contains("SkillNameWithLevel = \"Building 3\"\n", Run("open PCCitizenSkillViewModel [@skill_building, @rivers_building]"));

			Run("open PCCitizenStatusViewModel @feast");
			// Bound to Rivers, the feast status affects 2 of its 3 citizens, and the cap string is
			// the tribe size after a slash.
			Assert.Contains("AffectedCitizen = \"2\"\nTotalCitizen = \"3\"\nEventEffectCapString = \"/3\"\nStatusName = \"Feasting\"\n", Run("call TribeViewModel.Set @tribe_rivers"));
			// Faith is fulfilled for 2 of 3 citizens: 2 / 3 is about 0.667, shown to two places as
			// 0.67.
			Assert.Contains("NeedActive = true\nNeedFulfillmentPercentage = 0.67\nNeedFulfillmentString = \"2 have Faith\"\n",
				Run("open PCCitizenHighNeedViewModel @need_faith", "set Tribe @tribe_rivers", "show"));
			Assert.Contains("VisibilityValue = 0.2\n", Run("open PCCitizenHighNeedViewModel @need_leisure", "set Tribe @tribe_rivers", "show"));
			// For the leisure need the fulfilment percentage string is a dash instead of a number.
			Assert.Contains("NeedFulfillmentPercentageString = \"-\"\n", Run("show"));
		}

		[Fact]
		public void ATierNotReachedYetIsNotCommitted()
		{
			Start("tribes.json");
			// The second LevelUpTribe finds no further tier reached, so building stays at level 3,
			// the same as after the single call in the fact above.
			Run("open PCCitizenTribeViewModel @tribe_rivers", "call LevelUpTribe @skill_building_asset", "call LevelUpTribe @skill_building_asset");
			Assert.Contains("SkillNameWithLevel = \"Building 3\"\n", Run("open PCCitizenSkillViewModel [@skill_building, @rivers_building]"));
			// Ash has no idle citizen apart from its cached expeditors.
			Assert.Contains("HasIdleCitizenInAdditionToCachedExpeditors = false\n", Run("open PCCitizenTribeViewModel @tribe_ash"));
		}

		[Fact]
		public void ATierCommittedWithAnUnlearnedSkillTeachesItAtLevelOne()
		{
			Start("tribes.json");
			// Committing with scavenging, which Rivers has not learned, fills the null slot of its
			// skill pair with a new skill instance.
			Assert.Contains("[1] (@skill_scavenging_asset, PCCitizenSkillInstance (PCCitizenSkillInstance))\n",
				Run("open PCCitizenTribeViewModel @tribe_rivers", "call LevelUpTribe @skill_scavenging_asset"));
			// The new instance starts at level 1; the name part of the label is empty here, which
			// leaves a leading space.
			Assert.Contains("SkillNameWithLevel = \" 1\"\n", Run("open PCCitizenSkillViewModel [@skill_scavenging, @tribe_rivers.TribeSkills.Skills[1]]"));
		}

		[Fact]
		public void SmallTribeWidgetsShowEmblemNumbersSkillBadgesAndUnrest()
		{
			Start("tribes.json");
			// Rivers' emblem is not custom and has both a main and a secondary attribute sprite.
			Assert.Contains("IsCustomEmblem = false\nMainEmblemSprite = attr_wave (Sprite)\nIsSecondaryEmblem = true\nSecondaryEmblemSprite = attr_fish (Sprite)\n",
				Run("open PCCitizenTribeIdeologyEmblemViewModel @emblem_rivers"));
			// Ash's emblem shows its own main sprite and has no secondary sprite, which prints as
			// null.
			Assert.Contains("MainEmblemSprite = ash_custom (Sprite)\nIsSecondaryEmblem = false\nSecondaryEmblemSprite = null\n", Run("open PCCitizenTribeIdeologyEmblemViewModel @emblem_ash"));
			Assert.Contains("TribeTooltipHeader = \"Rivers\"\nTribeTooltipDescription = \"Fishers from the delta.\"\n", Run("open PCSimplifiedCitizenTribeViewModel @tribe_rivers"));
			// The traveler widget counts the citizens it is given, here @c4 and @c5.
			Assert.Contains("CitizenCountString = \"2\"\n", Run("open PCCitizenTravelerTribeViewModel [@tribe_ash, [@c4, @c5]]"));
			// A negative value keeps its minus sign, and a positive one gets a plus sign, as the 4
			// below shows.
			Assert.Contains("IntValueStringWithAddSymbol = \"-3\"\n", Run("open PCTribeToIntViewModel [@tribe_ash, -3]"));
			Assert.Contains("TribeName = \"Rivers\"\nIntValue = 4\nIntValueString = \"4\"\nIntValueStringWithAddSymbol = \"+4\"\n", Run("open PCTribeToIntViewModel [@tribe_rivers, 4]"));
			// Building at level 2 is white, while building at level 3 and scavenging at level 1
			// are red.
			Assert.Contains("SkillColor = RGBA(1.000, 1.000, 1.000, 1.000)\n", Run("open PCSkillToSkillLevelViewModel [@skill_building, 2]"));
			Assert.Contains("SkillColor = RGBA(1.000, 0.000, 0.000, 1.000)\n", Run("open PCSkillToSkillLevelViewModel [@skill_building, 3]"));
			Assert.Contains("SkillColor = RGBA(1.000, 0.000, 0.000, 1.000)\n", Run("open PCSkillToSkillLevelViewModel [@skill_scavenging, 1]"));
			// The small unrest widget shows the bare value, without the /100 cap shown on the
			// tribe panel.
			Assert.Contains("UnrestString = \"40\"\n", Run("open PCCitizenTribeUnrestViewModel @tribe_rivers.TribeUnrest"));
			// A rise in unrest (+5) is coloured red-orange, and a fall (-2) is green.
			Assert.Contains("UnrestValueChangeString = \"+5\"\nUnrestColorBasedOnChange = RGBA(0.831, 0.239, 0.114, 1.000)\n", Run("open PCUnrestViewModel 5"));
			Assert.Contains("UnrestValueChangeString = \"-2\"\nUnrestColorBasedOnChange = RGBA(0.231, 0.831, 0.114, 1.000)\n", Run("open PCUnrestViewModel -2"));
		}

		[Fact]
		public void EmblemViewDrawsTheEmblemAndTakesTheBackgroundAlphaItIsGiven()
		{
			Start("tribes.json");
			Run("open PCUICitizenTribeIdeologyEmblemView", "call ViewModel.Set @emblem_ash");
			// With @emblem_ash the background is opaque white.
			Assert.Contains("=> RGBA(1.000, 1.000, 1.000, 1.000)\n", Run("call GetBackgroundColor"));
			Run("call ViewModel.Set @emblem_rivers", "call SetBackgroundAlpha 0.3");
			// Rivers' background takes the tribe colour (0.2, 0.4, 0.8), with the alpha passed to
			// SetBackgroundAlpha replacing 1.
			Assert.Contains("=> RGBA(0.200, 0.400, 0.800, 0.300)\n", Run("call GetBackgroundColor"));
			// The secondary attribute image is found by its object name; Single throws unless
			// exactly one such image exists.
			var secondary = Player.Open.GetComponentsInChildren<UnityEngine.UI.Image>().Single(image => image.name == "SecondaryAttribute");
			Assert.Equal("attr_fish", secondary.sprite.name);
			Assert.Equal(new Color(0.9f, 0.8f, 0.2f, 1f), secondary.color);
		}

		[Fact]
		public void SkillTooltipListsOnlyTheOwningTribesCapTraitsThenModifiers()
		{
			Start("tribes.json");
			string shown = Run("open PCCitizenSkillViewModel [@skill_building, @rivers_building]");
			// For @rivers_building both the cap trait clumsy and the modifying trait builders are
			// listed, and Traits puts cap traits before modifiers.
			Assert.Contains("ModifySkillValueTraits =\n  [0] @trait_builders\nSkillCapTraits =\n  [0] @trait_clumsy\nTraits =\n  [0] @trait_clumsy\n  [1] @trait_builders\n", shown);
			// Ash's building instance lists only Ash's own modifying trait and no cap traits, so
			// Rivers' traits do not appear.
			Assert.Contains("ModifySkillValueTraits =\n  [0] @trait_ash_builders\nSkillCapTraits = []\n", Run("open PCCitizenSkillViewModel [@skill_building, @ash_building]"));
			Run("open PCSkillToSkillLevelViewModel [@skill_building, 2]");
			// A skill view opened on SkillData of the level-2 widget reads level 0, not the
			// widget's 2.
			Assert.Contains("SkillNameWithLevel = \"Building 0\"\nSkillDescription", Run("open PCCitizenSkillViewModel $.SkillData"));
		}

		[Fact]
		public void TribeTraitsAreGroupedByWhatTheyAffectAndListedInTooltips()
		{
			Start("tribes.json");
			string shown = Run("open PCCitizenTribeTraitsViewModel @tribe_rivers");
			Assert.Contains("Tribe = @tribe_rivers\n", shown);
			// Rivers has one active trait for skill value and one for construction cost, and none
			// for deconstruction cost.
			Assert.Contains("ModifySkillValueActiveTraits =\n  [0] @trait_builders\nModifyConstructionCostActiveTraits =\n  [0] @trait_cheap_walls\nModifyDeconstructionCostActiveTraits = []\n", shown);
			Assert.Contains("ModifyScavengeSpeedActiveTraits = []\n", shown);
			// The scavenge-speed trait belongs to Ash, so it appears only in Ash's grouping.
			Assert.Contains("ModifyScavengeSpeedActiveTraits =\n  [0] @trait_quick_hands\n", Run("open PCCitizenTribeTraitsViewModel @tribe_ash"));
			Assert.Contains("ActiveTraits =\n  [0] @trait_builders\nDescription = \"Traits at work\"\n", Run("open PCTooltipContentDescriptiveTraitViewModel [@trait_builders]"));
			Assert.Contains("TraitInstances =\n  [0] @trait_clumsy\nAnyTraitInstances = true\n", Run("open PCTraitInstancesViewModel [@trait_clumsy]"));
			// AnyTraitInstances is false for an empty list.
			Assert.Contains("AnyTraitInstances = false\n", Run("open PCTraitInstancesViewModel []"));
		}

		[Fact]
		public void TraitsListTakesTheNewListAsItsModel()
		{
			Start("tribes.json");
			Assert.Equal("[PCTraitsViewModel]\n", Run("open PCTraitsViewModel [@trait_clumsy]"));
			var traits = (PCTraitsViewModel)Player.Open;
			// Model is the same list object as TraitsList, checked by reference rather than by
			// contents.
			Assert.Same(traits.TraitsList, traits.Model);
		}

		[Fact]
		public void IssuesToolbarMakesAndClearsIndicatorsPerCategoryAndTier()
		{
			Start("tribes.json");
			string shown = Run("open PCToolbarIssuesViewModel");
			// Feast is not a toolbar category and Outsider is a tolerated tier: only hunger shows.
			Assert.Contains("StatusList =\n  [0] IssueCategoryIndicatorModel\n", shown);
			Assert.Contains("LeisureNotFulfilledCitizensString = \"3\"\nAnyLeisureNotFulfilledCitizens = true\nActivateIssuesIndicators = true\n", shown);
			// The hunger tiers hold 1, 0 and 2 citizens; a zero count prints as a dash.
			Assert.Contains("CategoryAsset = @cat_hunger\nIssueLvl0Citizens = 1\nIssueLvl1Citizens = 0\nIssueLvl2Citizens = 2\n" +
				"IssueLvl0CitizensString = \"1\"\nIssueLvl1CitizensString = \"-\"\nIssueLvl2CitizensString = \"2\"\n",
				Run("open PCCitizenIssueIndicatorViewModel $.StatusList[0]"));
			Assert.Contains("CategoryName = \"Hunger\"\n", Run("show"));
			// The indicator links to the farm building.
			Assert.Contains("HyperlinkData = (@link_building, \"b_farm\")\n", Run("show"));
			Run("close");

			// Giving @c4 the unwelcome status adds an origin category, so the list grows to two
			// indicators.
			Assert.Contains("StatusList =\n  [0] IssueCategoryIndicatorModel\n  [1] IssueCategoryIndicatorModel\n", Run("call @c4.AddStatus @unwelcome"));
			// Only @c4 has it, in tier 2.
			Assert.Contains("CategoryAsset = @cat_origin\nIssueLvl0Citizens = 0\nIssueLvl1Citizens = 0\nIssueLvl2Citizens = 1\n", Run("open PCCitizenIssueIndicatorViewModel $.StatusList[1]"));
			Run("close");
			// Filtered to the harbour cluster, only the origin indicator is left.
			Assert.Contains("StatusListClusterFilter =\n  [0] IssueCategoryIndicatorModel\n", Run("set ClusterToFilterIssues @harbour", "show"));
			Assert.Contains("CategoryAsset = @cat_origin\n", Run("open PCCitizenIssueIndicatorViewModel $.StatusListClusterFilter[0]"));
			Run("close");

			// Removing the status again drops the origin indicator.
			Assert.Contains("StatusList =\n  [0] IssueCategoryIndicatorModel\n", Run("call @c4.RemoveStatus @unwelcome"));
			// @c1 and @c3 carry @hunger_1 in tier 2, so removing it from @c1 takes that tier from
			// 2 to 1, and removing it from @c3 takes it to 0; tier 0 keeps its one citizen.
			Assert.Contains("IssueLvl2Citizens = 1\n", Run("call @c1.RemoveStatus @hunger_1", "open PCCitizenIssueIndicatorViewModel $.StatusList[0]"));
			Run("close", "call @c3.RemoveStatus @hunger_1");
			Assert.Contains("IssueLvl0Citizens = 1\nIssueLvl1Citizens = 0\nIssueLvl2Citizens = 0\n", Run("open PCCitizenIssueIndicatorViewModel $.StatusList[0]"));
			Run("close");
			// Once @c2 loses @hunger_2 no hunger remains, so the list empties and the indicators
			// switch off.
			Assert.Contains("StatusList = []\n", Run("call @c2.RemoveStatus @hunger_2"));
			Assert.Contains("ActivateIssuesIndicators = false\n", Run("show"));
		}

		[Fact]
		public void IssuesToolbarSetOnEnableKeepsItsIndicatorsWhenShownAgain()
		{
			Start("tribes.json");
			Run("open PCToolbarIssuesViewModel", "set SetOnEnable true", "set enabled false");
			// With SetOnEnable true, the single hunger indicator is there again after the
			// component is disabled and enabled.
			Assert.Contains("StatusList =\n  [0] IssueCategoryIndicatorModel\n", Run("set enabled true", "show"));
		}

		[Fact]
		public void ASeverityUnderAnyOfItsNamesFillsTheSameTier()
		{
			Start("tribes.json");
			// @c5 gets @sick, which opens a second category at index 1.
			Run("open PCToolbarIssuesViewModel", "call @c5.AddStatus @sick");
			var sickness = ((PCToolbarIssuesViewModel)Player.Open).StatusList[1];
			// The Severe tier records the issue id Sick, and the category holds three tier
			// indicators in all.
			Assert.Equal("Sick", sickness.Indicators[PCDataCitizenStatusesTuple.EProblemTier.Severe].IssueId);
			Assert.Equal(3, sickness.Indicators.Count);
			Assert.Contains("IssueLvl0Citizens = 1\n", Run("open PCCitizenIssueIndicatorViewModel $.StatusList[1]"));
			Run("close");
			// Removing @c5 drops the sickness category again.
			Assert.Contains("StatusList =\n  [0] IssueCategoryIndicatorModel\n", Run("call PCCitizenManager.RemoveCitizen @c5"));
		}

		[Fact]
		public void NeedModelViewShowsOneIconPerActivatedStatusOfItsCategory()
		{
			Start("tribes.json");
			Run("open PCCitizenTribeNeedModelView", "call Set @tribe_rivers @cat_hunger");
			var view = (PCCitizenTribeNeedModelView)Player.Open;
			Assert.Equal("icon_hunger", view.NeedIcon.name);
			// For Rivers' hunger the view takes the category icon and shows three status icons.
			Assert.Equal(3, view.StatusIcons.Count);
			Run("call Set @tribe_ash @cat_hunger");
			// Calling Set again on the same view with Ash clears the status icons.
			Assert.Empty(view.StatusIcons);
		}
	}
}
