/*
 * Checks the tribe window, the relations, leader, level-up, ideology, influence and leisure panels
 * against the tribe-window.json world, plus one fact on sample/world.json. As in the other tribe
 * facts, Start loads a fixture, and Run drives the player with open, set, call, show and close
 * commands whose printed state is then searched. Commands act on the view model opened last, so a
 * fact opens a parent panel and then a child through a path such as $.TribeToTribeModel. Value
 * evaluates a path on the open view model and formats it, for checks on transforms, colours and
 * animators. Some facts subscribe to events on the open view model or the world and count how
 * often they fire.
 */
using PC.ViewModels;
using UnityEngine.Events;
using VM;
using Xunit;

namespace Tests
{
	public class TribeWindowTests : PlayerTest
	{
		/// <summary>What a path from the open view model holds, as the player prints it.</summary>
		string Value(string path) => Player.Format(Player.Evaluate(path, typeof(object)));

		[Fact]
		public void SummaryShowsRingsUnrestLeisureTraitsAndCurrentMatters()
		{
			Start("tribe-window.json");
			string shown = Run("open PCTribeSummaryViewModel @tribe_rivers");
			// Rivers' unrest of 40 out of 100 reads Uneasy.
			Assert.Contains("UnrestValueStringWithCap = \"40/100\"\nUnrestValueDescriptiveLabel = \"Uneasy\"\nUnrestColor = RGBA(0.830, 0.592, 0.116, 1.000)\n", shown);
			// Rounded to even (2.5 gives 2); a relationship status names the tribes at its level; a status that lowers unrest is green.
			Assert.Contains("StatusesAffectingUnrest = \"<color=#FF0000FF>Thirsty: 2</color>\n<color=#FF0000FF>Fear of storms: 5</color>\n" +
				"<color=#00FF00FF>Feud with Moss: -2</color>\n<color=#FF0000FF>Exiled kin: 6</color>\n\"\n", shown);
			// Two of Rivers' four citizens have leisure and two do not.
			Assert.Contains("LeisureFulfilledCitizensString = \"2\"\nLeisureNotFulfilledCitizensString = \"2\"\nAllCitizensLeisureFulfilled = false\nCanBeExiled = true\n", shown);
			// Three leader traits (not the inactive or hidden ones), then the tribe's own without the parts of another; the rest after.
			Assert.Contains("TribeAndLaderTraits =\n  [0] @trait_calm\n  [1] @trait_wise\n  [2] @trait_bold\n  [3] @trait_fishers\n  [4] @trait_rations\nTribeAndLaderTraitsMore =\n  [0] @trait_keen\n", shown);
			// Dice is the one leisure Rivers dislikes.
			Assert.Contains("DislikedFulfillmentList =\n  [@ful_dice] ETribeFulfillmentPreferenceType.Dislike\nAnyDislikedFulfillment = true\n", shown);

			shown = Run("open PCTribeSummaryIssueIndicatorViewModel $.ThirstIndicatorModel");
			// One of four citizens has no thirst issue, two are at level 1 and one at level 2,
			// giving shares of 1/4, 2/4 and 1/4. The level 1 ring starts after the first quarter,
			// -0.25 × 360 = -90, and the level 2 ring after three quarters, -0.75 × 360 = -270.
			Assert.Contains("FulfilledCitizens = 1\nIssueLvl1Citizens = 2\nIssueLvl2Citizens = 1\nIssueNoLvlCitizens = 0\nNoIssueCitizensPercent = 0.25\nIssueLvl1CitizensPercent = 0.5\n" +
				"IssueLvl2CitizensPercent = 0.25\nIssueLvl1RingRotation = -90\nIssueLvl2RingRotation = -270\nIssueLvl1CitizensString = \"2\"\nIssueLvl2CitizensString = \"1\"\nIssueNoLvlCitizensString = \"-\"\n", shown);
			// The ring links to the well building and lists fishers, the trait that changes the
			// disease progress rate.
			Assert.Contains("HyperlinkData = (@link_building, \"b_well\")\nModifyDiseaseProgressRateActiveTraits =\n  [0] @trait_fishers\n", shown);
			Run("close");

			// Current matters: event, survival and trait statuses, then the tribe-wide groups; the hidden tier is left out.
			Assert.Contains("StatusName = \"Fear of storms\"\n", Run("open PCTribeCurrentMatterViewModel $.EventStatuses[0]"));
			Run("close");
			shown = Run("open PCTribeCurrentMatterViewModel $.EventStatuses[1]");
			// Thirst affects 2 of 4 citizens, its timeout reads 0.25, and it adds +2 unrest.
			Assert.Contains("AffectedCitizen = \"2\"\nStatusTimeoutInPercentage = 0.25\nIsStatusTimeBased = true\nTotalCitizen = \"4\"\nEventEffectCapString = \"/4\"\nStatusName = \"Thirsty\"\n" +
				"ShowUnrestChangeLabel = true\nUnrestChangeLabel = \"+2\"\nStatusDescription = \"Citizens without water.\"\n", shown);
			// The first tooltip line counts the two affected citizens and carries no unrest change
			// of its own.
			Assert.Contains("StatusLabel = \"2 affected\"\nAnyUnrestChange = false\n", Run("open PCCitizenStatusLabelViewModel $.TooltipInformation[0]"));
			Run("close", "close");
			// The feud status lowers unrest, so its label shows -2.
			Assert.Contains("StatusName = \"Feud with Moss\"\nShowUnrestChangeLabel = true\nUnrestChangeLabel = \"-2\"\n", Run("open PCTribeCurrentMatterViewModel $.EventStatuses[3]"));
			Run("close");
			Assert.Contains("[5] PCCitizenStatusInstanceModel\nAnyCurrentMatters = true\n", Run("show"));
			// There are six current matters, [0] to [5], and none beyond them.
			Assert.DoesNotContain("[6]", Run("show"));
		}

		[Fact]
		public void TribeWideMattersGroupByDaysLeftAndNameTheirSource()
		{
			Start("tribe-window.json");
			Run("open PCTribeSummaryViewModel @tribe_rivers");
			string shown = Run("open PCTribeCurrentMatterViewModel $.EventStatuses[4]");
			// Three tribe-wide statuses are grouped into one matter, counted as x3.
			Assert.Contains("IsTribeWide = true\nIsNotTribeWide = false\nCountOfTribeWideStatusesString = \"x3\"\n", shown);
			Assert.Contains("StatusTimeoutInPercentage = 1\nIsStatusTimeBased = true\n", shown);
			Assert.Contains("StatusDescription = \"Kin sent away.\"\n", shown);
			Run("open PCCitizenStatusListViewModel $.TooltipInformation");
			// 360 and 480 ticks left are 2 days at 240 a day (1.5 rounds to 2); 100 ticks, 0 days. Each line has its share of the unrest: 6 / 3 per status.
			Assert.Contains("StatusLabel = \"2 exiled for 2 days\"\nAnyUnrestChange = true\nUnrestChange = \"<sprite name=\\\"IconUnrest\\\" color=\\\"#D9871A\\\"> +4\"\n",
				Run("open PCCitizenStatusLabelViewModel $.StatusInstances[0]"));
			Run("close");
			// The 100-tick status rounds to 0 days and forms a line of its own.
			Assert.Contains("StatusLabel = \"1 exiled for 0 days\"\n", Run("open PCCitizenStatusLabelViewModel $.StatusInstances[1]"));
			Run("close");
			// The last entry names the source of the exile instead of a duration, and carries no
			// unrest.
			Assert.Contains("StatusLabel = \"Because of:\nThe storm\"\nAnyUnrestChange = false\n", Run("open PCCitizenStatusLabelViewModel $.StatusInstances[2]"));
			Run("close", "close", "close");

			// A default-group status: "less than one" day, and the multiplier only for more than one.
			shown = Run("open PCTribeCurrentMatterViewModel $.EventStatuses[5]");
			// Mourning changes no unrest, so its unrest label is hidden and empty.
			Assert.Contains("StatusName = \"Mourning\"\nShowUnrestChangeLabel = false\nUnrestChangeLabel = \"\"\n", shown);
			// The status covers the whole tribe for under one day, twice, hence x2.
			Assert.Contains("StatusLabel = \"<sprite name=\\\"IconCitizens\\\"> whole tribe under one day x2\"\n", Run("open PCCitizenStatusLabelViewModel $.TooltipInformation[0]"));
			// An empty status list reports no instances.
			Assert.Contains("AnyStatusInstances = false\n", Run("open PCCitizenStatusListViewModel []"));
		}

		[Fact]
		public void ATribeCanBeExiledOnlyWhileAnotherStays()
		{
			Start("tribe-window.json");
			// After OnBanishClanButtonClick the tribe can no longer be exiled, as Moss here and
			// Ash below show.
			Assert.Contains("CanBeExiled = false\n", Run("open PCTribeSummaryViewModel @tribe_moss", "call OnBanishClanButtonClick"));
			Assert.Contains("CanBeExiled = true\n", Run("open PCTribeSummaryViewModel @tribe_ash"));
			Assert.Contains("CanBeExiled = false\n", Run("call OnBanishClanButtonClick"));
			// Rivers is the only tribe left that stays.
			Assert.Contains("CanBeExiled = false\nModifyStatusUnrestEffectTraits =\n  [0] @trait_calm\n", Run("open PCTribeSummaryViewModel @tribe_rivers"));
			// The whole population's ring, when no tribe is given.
			string shown = Run("open PCTribeSummaryIssueIndicatorViewModel @thirst_everyone");
			// Across the whole population 5 citizens are fulfilled, 3 are at level 1 and 1 is at
			// level 2; with no tribe given, the ring lists no tribe traits.
			Assert.Contains("FulfilledCitizens = 5\nIssueLvl1Citizens = 3\nIssueLvl2Citizens = 1\n", shown);
			Assert.Contains("ModifyDiseaseProgressRateActiveTraits = []\n", shown);
		}

		[Fact]
		public void RelationsWindowShowsHowOneTribeSeesAnother()
		{
			Start("tribe-window.json");
			// The window belongs to Ash and shows Rivers as the selected tribe; in the default
			// state the relations window is open.
			string shown = Run("open PCTribeRelationsViewModel @tribe_ash", "set TribeSelectedInWindow @tribe_rivers", "show");
			Assert.Contains("TribeName = \"Ash\"\n", shown);
			Assert.Contains("TribeRelationsWindowEnabled = true\nChangeLeaderWindowEnabled = false\n", shown);
			Assert.Contains("TribeIdeologyString = \"Free Frontier\"\nMainIdeologyLogo = icon_new (Sprite)\nSecondaryIdeologyLogo = icon_liberty (Sprite)\nPopulation = \"2\"\n", shown);
			Assert.Contains("ShowChangeViewButtons = true\n", shown);
			// In the change-leader state the relations and info windows close and the view buttons
			// hide; the button texts are localisation keys, printed as they stand.
			shown = Run("set WindowState WindowState.ChangeLeaderView", "show");
			Assert.Contains("ShowTribePopulationAndIdeology = true\nTribeInfoWindowEnabled = false\nTribeRelationsWindowEnabled = false\nChangeLeaderWindowEnabled = true\n", shown);
			Assert.Contains("WindowStateButtonTextContent = \"TRIBEPANEL_Button_ShowTribeRelations\"\nChangeLeaderButtonContent = \"TOOLTIPDESCRIPTIONS_TribeViewKeepLeaderHeader\"\n", shown);
			Assert.Contains("ShowChangeViewButtons = false\n", shown);

			shown = Run("open PCTribeRelationsDetailsViewModel $.TribeToTribeModel");
			// Rivers sees Ash at 65.5: rounded to 66, friendly; one shared district; 5 of 20 encounters is "often".
			Assert.Contains("CurrentRelationsValue = \"Friendly 65\"\nCurrentRelationsLabel = \"Relation: Friendly\"\nCurrentRelationsSprite = rel_3 (Sprite)\n" +
				"SocialEncounters = \"Often <sprite name=\\\"IconRelations\\\"> +5.0\"\nIdeologyDifference = \"Apart\"\n" +
				"ContactInDistrictsLabel = \"Neighbours <sprite name=\\\"IconRelations\\\"> -0.5\"\n", shown);
			// LastChange shows the change of -1.236 to one decimal as -1.2.
			Assert.Contains("AnticipatedChange = \"Friendly (64.76)\"\nLastChange = \"<sprite name=\\\"IconRelations\\\"> -1.2 (in 3 days)\"\n", shown);
			// A negative projected change sets only the decreasing flag.
			Assert.Contains("ProjectedRelationChangeIncresing = false\nProjectedRelationChangeDecreasing = true\n", shown);
			Assert.Contains("TraitsCollection =\n  [0] @trait_bond\n  [1] @trait_trade\n  [2] @trait_borders\n  [3] @trait_slow\nAnyTraitsInCollection = true\nIsSeparation = false\n", shown);

			shown = Run("open PCTribesEmblemMapViewModel PCCitizenManager", "set SelectedTribe @tribe_rivers", "show");
			Assert.Contains("Tribe1 = @tribe_ash\nTribe2 = @tribe_moss\nTribe3 = null\n", shown);
			// Seen from Rivers, the map lists Ash and Moss with their relation values; the empty
			// third slot holds null and -1.
			Assert.Contains("TribeRelation1 = 0.345\nTribeRelation2 = 0.85\nTribeRelation3 = -1\n", shown);

			Run("open PCRelationChangeViewModel", "call TribeViewModel.Set @tribe_rivers");
			// Ash set against the bound Rivers shows no change: 0.0, with neither sign flag set.
			Assert.Contains("UnrestValueChangeString = \"0.0\"\nIsPositiveNumber = false\nIsNegativeNumber = false\nNoChangeDetected = true\n", Run("call Set @tribe_ash"));
			// A predicted change of 1.25 after a cluster transfer prints to one decimal as +1.3.
			Assert.Contains("UnrestValueChangeString = \"+1.3\"\nIsPositiveNumber = true\n", Run("call @rel_rivers_ash.PredictChangeAfterClusterTransfer 1.25"));
			// A tribe set against itself shows a dash.
			Assert.Contains("UnrestValueChangeString = \"-\"\n", Run("call Set @tribe_rivers"));
			// For Salt the lookup throws KeyNotFoundException.
			Assert.StartsWith("error: KeyNotFoundException", Run("call Set @tribe_salt"));
		}

		[Fact]
		public void OnTheSampleWorldTheHungerAndHealthRingsFindTheirStatusesAndTheLeadersTheirActors()
		{
			Start("sample/world.json");
			Run("open PCTribeSummaryViewModel @tribe_rivers");
			// On the sample world, Rivers' hunger ring finds 2 fulfilled citizens, 2 at level 1
			// and 1 at level 2.
			Assert.Contains("CategoryAsset = @cat_hunger\nFulfilledCitizens = 2\nIssueLvl1Citizens = 2\nIssueLvl2Citizens = 1\n", Run("open PCTribeSummaryIssueIndicatorViewModel $.HungerIndicatorModel"));
			Assert.Contains("CategoryAsset = @cat_sickness\n", Run("close", "open PCTribeSummaryIssueIndicatorViewModel $.HealthIndicatorModel"));
			// Leader text and images come from the sample world's leader actors.
			Assert.Contains("TribeLeaderDescription = \"Dug the first shaft.\"\n", Run("open PCTribeRelationsViewModel @tribe_ash"));
			Assert.Contains("LeaderImage = oren_full (Sprite)\n", Run("open PCCitizenTribeLeaderViewModel @leader_oren"));
		}

		[Fact]
		public void SeparatedTribesHideTheirTraitsAndATinyChangeMovesNoArrow()
		{
			Start("tribe-window.json");
			string shown = Run("open PCTribeRelationsViewModel @tribe_moss", "set TribeSelectedInWindow @tribe_rivers", "open PCTribeRelationsDetailsViewModel $.TribeToTribeModel");
			Assert.Contains("CurrentRelationsValue = \"Hostile 15\"\n", shown);
			Assert.Contains("ContactInDistrictsLabel = \"Apart <sprite name=\\\"IconRelations\\\"> +0.0\"\n", shown);
			Assert.Contains("ProjectedRelationChangeIncresing = false\nProjectedRelationChangeDecreasing = false\n", shown);
			// Moss and Rivers are hostile at 15 and share no district (+0.0); the tiny projected
			// change moves neither arrow, and the separation hides the traits although four are
			// still listed.
			Assert.Contains("  [3] @trait_slow_moss\nAnyTraitsInCollection = false\nIsSeparation = true\n", shown);
		}

		[Fact]
		public void RelationArcAndChangeIndicatorFollowTheRelation()
		{
			Start("tribe-window.json");
			// The panel rect is 300 by 400, so its diagonal is 500.
			Run("open PCTribeRelationsViewModel @tribe_ash", "set transform.rect [0, 0, 300, 400]", "set TribeSelectedInWindow @tribe_rivers");
			// A change of -1.236 rounds to -1: 1% of the 500 diagonal, turned the negative way.
			Assert.Equal("(0.00, 5.00)", Value("$.RelationChangeIndicator.sizeDelta"));
			Assert.Equal("(0.00, 0.00, 330.00)", Value("$.RelationChangeIndicator.rotation.eulerAngles"));
			Run("call HighlightRelationshipArc true");
			// When highlighted, the friendship arc is fully opaque.
			Assert.Equal("RGBA(1.000, 1.000, 1.000, 1.000)", Value("$.FriendshipArcImage.color"));
			Run("call HighlightRelationshipArc false");
			Assert.Equal("RGBA(1.000, 1.000, 1.000, 0.000)", Value("$.FriendshipArcImage.color"));
			// Without the highlight the friendship arc turns transparent, while the hostile arc
			// stays opaque.
			Assert.Equal("RGBA(1.000, 1.000, 1.000, 1.000)", Value("$.HostileArcImage.color"));
		}

		[Fact]
		public void ATraitRowShowsItsSourceAndWhatItDoesToTheRelation()
		{
			Start("tribe-window.json");
			string shown = Run("open PCTraitViewModel @trait_calm", "call TribeSummaryViewModel.Set @tribe_rivers");
			// Calm comes from the leader, so the full name adds the source key in brackets.
			Assert.Contains("TraitName = \"Calm (TRAITSNAMES_TraitSource_Leader)\"\nTraitNameNoOwner = \"Calm\"\n", shown);
			Assert.Contains("TraitOwner = \"TRAITSNAMES_TraitSource_Leader\"\nIsLeaderTrait = true\nActivationColor = RGBA(1.000, 1.000, 1.000, 1.000)\nIsNotLastTrait = true\n", shown);
			// Stern is inactive and drawn at half alpha.
			Assert.Contains("ActivationColor = RGBA(1.000, 1.000, 1.000, 0.500)\nIsNotLastTrait = true\n", Run("open PCTraitViewModel @trait_stern", "call TribeSummaryViewModel.Set @tribe_rivers"));
			// Rations is the last trait in the list, so IsNotLastTrait is false.
			Assert.Contains("IsNotLastTrait = false\n", Run("open PCTraitViewModel @trait_rations", "call TribeSummaryViewModel.Set @tribe_rivers"));

			// Half of the change (-1.236) for Rivers alone, halved again across the land.
			Run("open PCTribeRelationsViewModel @tribe_ash", "set TribeSelectedInWindow @tribe_rivers");
			// The relation model is stored in the world under a name so that trait rows can bind
			// to it.
			Player.World.Add("rivers_sees_ash", Player.Evaluate("$.TribeToTribeModel", typeof(object)));
			shown = Run("open PCTraitViewModel @trait_trade", "call TribeRelationsViewModel.Set @rivers_sees_ash");
			Assert.Contains("TraitOwner = \"TRAITSNAMES_TraitSource_Law\"\n", shown);
			// -1.236 / 2 = -0.618 for Rivers, then / 2 again = -0.309.
			Assert.Contains("TraitRelationChangeInfluence = \"<size=\\\"30%\\\"><sprite name=\\\"IconRelations\\\"></size>-0.309\"\n", shown);
			// A bracket trait for both tribes: 2 below 50, -1 up to 100; the relation is at 65.5.
			Assert.Contains("TraitRelationChangeInfluence = \"<size=\\\"30%\\\"><sprite name=\\\"IconRelations\\\"></size>-2\"\n", Run("open PCTraitViewModel @trait_borders", "call TribeRelationsViewModel.Set @rivers_sees_ash"));
			// Bond adds +2 to the relation.
			Assert.Contains("TraitRelationChangeInfluence = \"<size=\\\"30%\\\"><sprite name=\\\"IconRelations\\\"></size>+2\"\n", Run("open PCTraitViewModel @trait_bond", "call TribeRelationsViewModel.Set @rivers_sees_ash"));
			// Slow has no influence on the relation and shows an empty string.
			Assert.Contains("TraitRelationChangeInfluence = \"\"\n", Run("open PCTraitViewModel @trait_slow", "call TribeRelationsViewModel.Set @rivers_sees_ash"));
		}

		[Fact]
		public void ChangeLeaderCarouselPicksACandidateAndTheCardChangesTheLeader()
		{
			Start("tribe-window.json");
			string shown = Run("open PCTribeRelationsViewModel @tribe_rivers", "open PCTribeChangeLeaderViewModel $.LeaderCandidates");
			Assert.Contains("LeaderCandidates =\n  [0] @leader_oren\n  [1] @leader_mira\n  [2] @leader_tova\nIsSelectedCandidateNotCurrentCandidate = false\n" +
				"MainButtonLocKey = \"TRIBEPANEL_KeepCurrentLeader_Button\"\nPreviousCandidateExists = true\nNextCandidateExists = true\n", shown);
			shown = Run("call SelectNextCandidate");
			Assert.StartsWith("event: EventLeaderCandidateSelected 2\n", shown);
			// Moving to index 2 raises the selection event with that index; it is the last
			// candidate, so no next one exists, and the button now offers a change.
			Assert.Contains("MainButtonLocKey = \"TRIBEPANEL_ChangeLeader_Button\"\nPreviousCandidateExists = true\nNextCandidateExists = false\n", shown);
			// At the last candidate SelectNextCandidate raises no event.
			Assert.DoesNotContain("event:", Run("call SelectNextCandidate"));
			Assert.Contains("PreviousCandidateExists = false\nNextCandidateExists = true\n", Run("call OnLeaderClickedOnCarousel 0"));
			// At index 0 SelectPreviousCandidate raises no event either.
			Assert.DoesNotContain("event:", Run("call SelectPreviousCandidate"));
			Assert.Contains("PreviousCandidateExists = false\n", Run("call OnLeaderClickedOnCarousel 3"));
			// A negative index throws ArgumentOutOfRangeException.
			Assert.StartsWith("error: ArgumentOutOfRangeException", Run("call OnLeaderClickedOnCarousel -1"));

			Run("close", "close");
			// With both windows closed, Mira's full character image is null.
			Assert.Equal("null", Value("@leader_mira.CharacterImage"));

			shown = Run("open PCCitizenTribeLeaderViewModel @leader_mira");
			Assert.Contains("MainIdeologyInstance = @rivers_world\nSecondaryIdeologyInstance = @rivers_rule\nTribe = @tribe_rivers\nUnrestValueDescription = \"TOOLTIPDESCRIPTIONS_UnrestHeaderWithLink: Uneasy\"\n", shown);
			Assert.Contains("ContextHyperlink = (@link_tribe, \"tribe_rivers\")\nLeaderTitle = \"Elder\"\nLeaderPortrait = mira_icon (Sprite)\nLeaderImage = mira_full (Sprite)\n", shown);
			// The card takes its ideologies, tribe and unrest from Rivers; AdviceText is empty
			// until an event is set.
			Assert.Contains("LeaderTraits =\n  [0] @trait_calm\n  [1] @trait_wise\n  [2] @trait_stern\n  [3] @trait_bold\n  [4] @trait_keen\nAdviceText = \"\"\n", shown);
			// Clicking the card raises the carousel event with index 1, Mira's slot.
			Assert.StartsWith("event: EventLeaderClickedOnCarousel 1\n", Run("call OnLeaderClickedOnCarousel"));
			// The strongest advice only, and the law the event's quest asks for; Rivers is friendly with Ash (level 3: the fourth mood colour).
			shown = Run("set Event @ev_storm", "set CurrentlySelectedTribe @tribe_ash", "show");
			Assert.Contains("AdviceText = \"Build walls.\nWait it out.\"\n", shown);
			Assert.Contains("HasRelation = true\nGetRelationColor = RGBA(0.100, 0.700, 0.300, 1.000)\nGetRequestedLaw = @law_walls\n", shown);
			// Against its own tribe there is no relation, and the colour reads (1, 0, 1).
			Assert.Contains("HasRelation = false\nGetRelationColor = RGBA(1.000, 0.000, 1.000, 1.000)\n", Run("set CurrentlySelectedTribe @tribe_rivers", "show"));
			// Activating Ash's snippet marks another leader as speaking.
			Assert.Contains("IsOtherLeaderCurrentlySpeaking = true\n", Run("call @comments.State.SetActiveSnippet @snippet_ash"));

			// The card moves on to a candidate: Mira's picture is let go.
			shown = Run("call Set @leader_oren", "call OnLeaderCandidatePointerEnter true");
			Assert.Equal("null", Value("@leader_mira.CharacterImage"));
			Assert.Contains("LeaderName = \"Oren\"\n", shown);
			Assert.Contains("ShowAdditionalChangeLeaderButton = true\nShowLeaderDescription = true\n", shown);
			int changes = 0;
			// The world's leader_changed event is counted to show that the change happens exactly
			// once.
			Player.World.TryGetObject("leader_changed", out object changed);
			((VMEventVoid)changed).Event += () => changes++;
			// The first click only hides the extra button.
			Assert.Contains("ShowAdditionalChangeLeaderButton = false\n", Run("call OnChangeLeaderButtonClick"));
			Run("call OnChangeLeaderButtonClick");
			Assert.Equal(1, changes);
			// The second click makes Oren the leader of Rivers and raises the event once.
			Assert.Equal("@leader_oren", Value("@tribe_rivers.TribeLeader"));
			// The pool keeps its order after the change, and the new leader is the selected
			// current candidate.
			Assert.Contains("LeaderCandidates =\n  [0] @leader_oren\n  [1] @leader_mira\n  [2] @leader_tova\nIsSelectedCandidateNotCurrentCandidate = false\n",
				Run("open PCTribeChangeLeaderViewModel @tribe_rivers.TribeLeaderManager.LeadersPool"));
		}

		[Fact]
		public void LevelUpCommitsTheTierWithTheSelectedSkill()
		{
			Start("tribe-window.json");
			// The window needs a tribe before it can be emptied.
			Assert.Contains("error: NullReferenceException", Run("open PCTribeUpgradeViewModel null"));
			Run("close");
			string shown = Run("open PCTribeUpgradeViewModel @tribe_ash");
			// Opening the window on a tribe raises EventDifferentTribeSelected first.
			Assert.StartsWith("event: EventDifferentTribeSelected\n", shown);
			Assert.Contains("SkillsBySkillAssets =\n  [0] (@skill_building_asset, @ash_building)\n  [1] (@skill_scavenging_asset, null)\nHasSelectedSkill = false\nActivateLevelUpButton = false\n", shown);
			Assert.Contains("LevelUpButtonTextKey = \"TOOLTIPDESCRIPTIONS_TribeViewLevelUpHeader\"\nIsDuringLevelUp = true\n", shown);
			// Ash's 60 experience has passed its tier of 50, so the window is in level-up.
			Assert.Contains("ExperienceValueLabel = \"60/50\"\n", shown);
			// Without a selected skill, OnLevelUpButton changes nothing.
			Assert.Contains("HasSelectedSkill = false\n", Run("call OnLevelUpButton"));
			shown = Run("call OnSkillToggle [@skill_building_asset, @ash_building]");
			Assert.Contains("HasSelectedSkill = true\nActivateLevelUpButton = true\nTribeColor = RGBA(1.000, 1.000, 1.000, 1.000)\nDescription = \"SKILL_Building_Description\"\n", shown);
			shown = Run("call OnLevelUpButton");
			Assert.Contains("ActivateLevelUpButton = false\n", shown);
			// Committing with building raises @ash_building to level 2 and moves the label on to
			// the next tier of 150, which 60 does not reach.
			Assert.Contains("ExperienceValueLabel = \"60/150\"\n", shown);
			Assert.Contains("ExperienceLevelLabel = \"1\"\nCanLevelUp = false\n", shown);
			Assert.Equal("2", Value("@ash_building.Level"));
			// The commit starts the splash stain animation.
			Assert.Equal("\"LawStainAnimation\"", Value("$.SplashAnimator.PlayingState"));

			// A skill node of the window: selecting previews the next level; an upgrade of its skill restarts its stain.
			shown = Run("open PCSkillUpgradeViewModel [@skill_building_asset, @rivers_building]", "call UpgradeViewModel.Set @tribe_rivers");
			Assert.Contains("SkillLevelString = \"2\"\nSkillLevelIcon = lvl2 (Sprite)\nHasSkill = true\n", shown);
			Assert.Contains("CanLevelUp = false\nIsDuringLevelUp = false\n", shown);
			// @rivers_building is at level 2; during a level-up, selecting it previews level 3.
			Assert.Contains("SkillLevelIcon = lvl3 (Sprite)\n", Run("set IsDuringLevelUp true", "call OnSkillSelected true"));
			Assert.Contains("SkillIconColor = RGBA(1.000, 1.000, 1.000, 1.000)\n", Run("show"));
			Assert.Contains("event: EventThisSkillUpgraded\n", Run("call UpgradeViewModel.LevelUpTribe @skill_building_asset"));
			// Upgrading the node's own skill restarts its stain animation.
			Assert.Equal("\"LawNodeStainAnimation\"", Value("$.StainAnimator.PlayingState"));
			// No tier is reached yet: nothing is committed, but the upgrade is still announced.
			Assert.Equal("2", Value("@rivers_building.Level"));
			// The node's skill is building, so upgrading scavenging raises no event here.
			Assert.DoesNotContain("event:", Run("call UpgradeViewModel.LevelUpTribe @skill_scavenging_asset"));
		}

		[Fact]
		public void ExperienceBarFillsToTheNextTierAndAReachedTierRaisesTheArrow()
		{
			Start("tribe-window.json");
			string shown = Run("open PCTribeExperienceViewModel @tribe_rivers");
			Assert.Contains("ExperienceValue = 120\nExperienceValueString = \"120\"\nExperienceValueStringForTooltip = \"120\"\nMaxExperienceValue = 400\nExperienceLevel = 1\nMaxExperienceLevel = 3\nCanLevelUp = false\n", shown);
			// From the committed tier (100) to the next (250).
			Assert.Contains("RequiredExperienceValue = 250\nIsMaxLevelReached = false\nExperienceBarCurrentProgress = 0.13333334\n", shown);
			Assert.Equal("false", Value("$.LevelUpArrowObject.activeSelf"));
			// 120 + 140 = 260 passes the 250 tier, so a level-up is available.
			Assert.Contains("CanLevelUp = true\n", Run("call @tribe_rivers.TribeExperience.AddExperience 140", "show"));
			Assert.Equal("true", Value("$.LevelUpArrowObject.activeSelf"));
			// The arrow shows and its level-up animation plays.
			Assert.Equal("\"LevelUpAnimation\"", Value("$.LevelUpAnimation.PlayingState"));

			shown = Run("open PCTribeExperienceTierViewModel @tribe_rivers.TribeExperience.ExperienceTiers[1]");
			// The 250 tier is achieved but not yet committed; it brings the Faith need and the
			// Hardy trait.
			Assert.Contains("TierValue = 250\nIsAchieved = true\nIsCommitted = false\nHighNeedIds =\n  [0] \"Faith\"\nTraitIds =\n  [0] \"Hardy\"\n", shown);
			Run("open PCTribeUpgradeViewModel @tribe_rivers");
			Assert.Contains("NewTraits =\n  [0] @trait_hardy_asset\n", Run("show"));
			Run("call LevelUpTribe @skill_building_asset", "close");
			// Once the window commits the tier, the tier view reads committed.
			Assert.Contains("IsCommitted = true\n", Run("show"));
			shown = Run("close", "call @tribe_rivers.TribeExperience.AddExperience 200", "show");
			// 260 + 200 = 460, at level 2 after the first commit.
			Assert.Contains("ExperienceLevel = 2\n", shown);
			Run("open PCTribeUpgradeViewModel @tribe_rivers", "call LevelUpTribe @skill_building_asset", "close");
			shown = Run("show");
			Assert.Contains("ExperienceValueStringForTooltip = \"460 (TRIBEPANEL_MaxLevelShort)\"\n", shown);
			// After the second commit the last tier of 400 is reached, so the bar is full and the
			// tooltip marks the max level.
			Assert.Contains("RequiredExperienceValue = 400\nIsMaxLevelReached = true\nExperienceBarCurrentProgress = 1\n", shown);
		}

		[Fact]
		public void LevelUpWindowPastTheLastTierShowsNoNewTraits()
		{
			Start("tribe-window.json");
			Run("call @tribe_rivers.TribeExperience.AddExperience 300", "open PCTribeUpgradeViewModel @tribe_rivers", "call LevelUpTribe @skill_building_asset");
			string shown = Run("call LevelUpTribe @skill_building_asset");
			// 120 + 300 = 420 passes both tiers; after two commits the tribe is at level 3, the
			// last, and no new traits remain.
			Assert.Contains("NewTraits = []\n", shown);
			Assert.Contains("HasTraits = false\nExperienceLevelLabel = \"3\"\n", shown);
		}

		[Fact]
		public void IdeologyBoardPlacesTheTribeOnTheGrid()
		{
			Start("tribe-window.json");
			string shown = Run("open PCCitizenIdeologyBoardViewModel @tribe_rivers");
			Assert.Contains("TribeIdeologyString = \"Old Order\"\nTribeEmblem = emblem_rivers (Sprite)\nMainIdeologyInstance = @rivers_world\nSecondaryIdeologyInstance = @rivers_rule\n", shown);
			// The four axis ideologies are exposed by name for the board's corners.
			Assert.Contains("NewWorldIdeology = @NewWorld\nOldWorldIdeology = @OldWorld\nAutocracyIdeology = @Autocracy\nLibertyIdeology = @Liberty\n", shown);
			// Old world 1 and autocracy 2 count to the left and down from the middle cell of 5.
			Assert.Contains("AnchorMin = (0.20, 0.00)\nAnchorMax = (0.40, 0.20)\n", shown);
			// Ash holds liberty as its first ideology: the world axis is still shown first.
			shown = Run("open PCCitizenIdeologyBoardViewModel @tribe_ash");
			Assert.Contains("TribeIdeologyString = \"Free Frontier\"\n", shown);
			Assert.Contains("MainIdeologyInstance = @ash_world\nSecondaryIdeologyInstance = @ash_rule\n", shown);
			// Ash sits two cells right and two up, in the top-right corner from 0.8 to 1.
			Assert.Contains("AnchorMin = (0.80, 0.80)\nAnchorMax = (1.00, 1.00)\n", shown);
			// Moss sits in the middle column, one row down.
			Assert.Contains("AnchorMin = (0.40, 0.20)\nAnchorMax = (0.60, 0.40)\n", Run("open PCCitizenIdeologyBoardViewModel @tribe_moss"));
			Assert.Contains("Icon = icon_old (Sprite)\nName = \"Old World\"\nDescription = \"Keep what was.\"\n", Run("open PCCitizenIdeologyPartialViewModel @OldWorld"));
			// The rule ideology has no description of its own and shows the general description
			// key.
			Assert.Contains("Icon = icon_autocracy (Sprite)\nName = \"Autocracy\"\nDescription = null\nGeneralDescription = \"IDEOLOGIES_GeneralDescription\"\n",
				Run("open PCCitizenIdeologyViewModel @rivers_rule"));
		}

		[Fact]
		public void InfluenceShowsItsGrowthAndEachChangeFloats()
		{
			Start("tribe-window.json");
			string shown = Run("open PCInfluenceViewModel", "call Set");
			// A fill of 0.25 matches 50 out of 200; InfluenceValue still reads 0 before any
			// change.
			Assert.Contains("InfluenceValue = 0\nInfluenceFillAmount = 0.25\nInfluenceValueString = \"50\"\nInfluenceGrowth = \"<sprite name=\\\"IconInfluence\\\"> 3.75\"\n", shown);
			Assert.Contains("LeisureSatisfactionInPopulationPercentageString = \"Rivers: 2.5\nAsh: 1.3\nMoss: 0.0\"\nModifyInfluenceIncreaseActiveTraits =\n  [0] @trait_renown\n", shown);

			var floated = new System.Collections.Generic.List<int>();
			((PCInfluenceViewModel)Player.Open).EventInfluenceChanged.AddListener(model => floated.Add(model.Value));
			int refreshes = 0;
			((PCInfluenceViewModel)Player.Open).EventViewModelChanged += () => refreshes++;
			// 55 / 200 = 0.275.
			Assert.Contains("InfluenceValue = 55\nInfluenceFillAmount = 0.275\n", Run("call PCCitizenInfluenceManager.ChangeInfluence 5"));
			Run("call PCCitizenInfluenceManager.ChangeInfluence -15");
			// Each change floats only its own amount.
			Assert.Equal(new[] { 5, -15 }, floated);
			// Only leisure statuses refresh the panel.
			refreshes = 0;
			Run("call @r4.AddStatus @drink_1");
			Assert.Equal(0, refreshes);
			Run("call @r4.AddStatus @bored");
			// Adding @drink_1 does not refresh the panel, while adding @bored does, once.
			Assert.Equal(1, refreshes);

			// A loss is coloured red and printed with its minus sign.
			Assert.Contains("ValueChangeColor = RGBA(1.000, 0.000, 0.000, 1.000)\nIcon = icon_influence (Sprite)\nValueString = \"-15\"\n", Run("open PCFloatingValueViewModel @float_loss"));
			// A floating value of no change is white.
			Assert.Contains("ValueChangeColor = RGBA(1.000, 1.000, 1.000, 1.000)\n", Run("open PCFloatingValueViewModel @float_none"));
			shown = Run("open PCInfluenceAnimatedOrbViewModel", "call Set");
			Assert.Contains("event: InfluenceChangeEvent\n", shown);
			// 50 + 5 - 15 = 40, and 40 / 200 = 0.2.
			Assert.Contains("InfluenceValueAnimated = 40\nInfluenceFillAmountAnimated = 0.2\nInfluenceValueStringAnimated = \"40\"\n", shown);
			// A second Set does not subscribe again: one event a change.
			Assert.DoesNotContain("event:", Run("call Set"));
			// After one change the orb raises exactly one event.
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(Run("call PCCitizenInfluenceManager.ChangeInfluence 1"), "event: InfluenceChangeEvent"));
		}

		[Fact]
		public void LeisureShowsEachTribesSatisfactionAndPreferences()
		{
			Start("tribe-window.json");
			string shown = Run("open PCTribeLeisureViewModel @tribe_moss");
			// 2 of 3: floored.
			Assert.Contains("LeisureFulfillmentPercentage = 0.6666667\nLeisureFulfilledCitizensString = \"2\"\nLeisureWithPopulationLabel = \"66%\"\n", shown);
			Assert.Contains("InfluencePerDayString = \"0\"\n", shown);
			// Moss earns no influence per day and has no fulfilment chosen, so the colour is fully
			// transparent and there is no icon.
			Assert.Contains("LeisureFulfillment = null\nFulfillmentPreferenceColor = RGBA(0.000, 0.000, 0.000, 0.000)\nFulfillmentPreferenceIcon = null\n", shown);
			shown = Run("open PCTribeLeisureViewModel @tribe_rivers");
			// Rivers has 2 of 4 citizens fulfilled, which is 50%.
			Assert.Contains("LeisureWithPopulationLabel = \"50%\"\n", shown);
			Assert.Contains("InfluencePerDayString = \"3\"\n", shown);
			// The call raises EventProvideTribeModel with Rivers.
			Assert.StartsWith("event: EventProvideTribeModel @tribe_rivers\n", Run("call InvokeEventProvideTribeModel"));
			// Setting the disliked dice gives the red colour and the dislike icon.
			Assert.Contains("FulfillmentPreferenceColor = RGBA(1.000, 0.000, 0.000, 1.000)\nFulfillmentPreferenceIcon = icon_dislike (Sprite)\n", Run("set LeisureFulfillment @ful_dice", "show"));

			// Every leisure once, though the list names one twice; prayer is no leisure.
			shown = Run("open PCTribeLeisureFulfillmentsViewModel @tribe_rivers");
			Assert.Contains("PreferenceTypeByFulfillment =\n  [@ful_music] ETribeFulfillmentPreferenceType.Like\n  [@ful_dice] ETribeFulfillmentPreferenceType.Dislike\n" +
				"DislikedFulfillmentList =\n  [@ful_dice] ETribeFulfillmentPreferenceType.Dislike\n", shown);
			// For Ash, music is neutral.
			Assert.Contains("[@ful_music] ETribeFulfillmentPreferenceType.Neutral\n", Run("open PCTribeLeisureFulfillmentsViewModel @tribe_ash"));
			shown = Run("open PCTribeLeisureFulfillmentViewModel [@ful_dice, PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType.Dislike]");
			Assert.Contains("FulfillmentIcon = icon_dice (Sprite)\nFulfillmentName = \"Dice\"\nLocalizedFulfillmentName = \"Dice\"\nDislikeFluffDescription = \"Dice bring quarrels.\"\n", shown);
			// Neutral has no colour entry, so reading it throws KeyNotFoundException, which is
			// printed in place of the value.
			Assert.Contains("FulfillmentPreferenceColor = <KeyNotFoundException",
				Run("open PCTribeLeisureFulfillmentViewModel [@ful_music, PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType.Neutral]"));
			// Rivers likes music: green with the like icon.
			Assert.Contains("TribeColor = RGBA(0.200, 0.400, 0.800, 1.000)\nFulfillmentPreferenceColor = RGBA(0.000, 1.000, 0.000, 1.000)\nFulfillmentPreferenceIcon = icon_like (Sprite)\n",
				Run("open PCTribeFulfillmentViewModel [@tribe_rivers, @ful_music]"));
			// For Ash's neutral music the icon lookup throws in the same way.
			Assert.Contains("FulfillmentPreferenceIcon = <KeyNotFoundException", Run("open PCTribeFulfillmentViewModel [@tribe_ash, @ful_music]"));
		}
	}
}
