/*
 * Runs the quests-events.json world through the console Player to check the quest window, quest
 * rows and conditions, quest failure and closing, game events with their choices and costs,
 * objectives, major and ending events, collectables and the crisis bar. Value evaluates a path and
 * formats it as the player prints it, so assertions compare printed strings such as "[@qi_well]".
 * WorldObject fetches world objects by id to hook their events. Resources, ticks and open models
 * carry over from one command to the next, so reordering the commands changes what gets asserted.
 */
using VM;
using VM.MVVM;
using Xunit;

namespace Tests
{
	public class QuestsAndEventsTests : PlayerTest
	{
		/// <summary>What a path holds, as the player prints it.</summary>
		string Value(string path) => Player.Format(Player.Evaluate(path, typeof(object)));

		/// <summary>
		/// The bool from TryGetObject is ignored. The cast means a T that does not match the object
		/// throws InvalidCastException.
		/// </summary>
		T WorldObject<T>(string id)
		{
			Player.World.TryGetObject(id, out var value);
			return (T)value;
		}

		[Fact]
		public void QuestWindowListsPinnedQuestsByActorTheCompletedOnesAndTheChapter()
		{
			Start("quests-events.json");
			string window = Run("open PCQuestManagerViewModel PCQuestManager");
			// Two of the five collectable events are collected.
			Assert.Contains("CollectedEventsCountString = \"2/5\"\n", window);
			// Juno's trade quest is not pinned: only Hale's two are grouped, the main one first.
			Assert.Contains("ShownMainQuests =\n  [0] @qi_well\nShownSideQuests =\n  [0] @qi_scout\n", window);
			Assert.Contains("ShownActorsWithQuests =\n  [@hale] [@qi_well, @qi_scout]\n", window);
			// Succeeded newest first, then the failed ones.
			Assert.Contains("CompletedQuests =\n  [0] @qi_old\n  [1] @qi_ancient\n  [2] @qi_lost\n", window);
			Assert.Contains("AnyStoryChapterActive = true\nChapterObjectiveText = \"Last the winter\"\n", window);
			// The derelict list beside the quests, as the window's part sets it.
			Assert.Contains("AnyVisitedDerelicts = false\n", Run("call DerelictEncounterManagerViewModel.Set PCBuildingDerelictEncounterManager"));

			// The notes list takes no quest selection; back on the quests, the first active one is picked.
			Assert.Contains("ListHeaderString = \"Notes\"\n", Run("call SetWindowListType 1"));
			// While notes are listed, selecting a quest leaves the selection null.
			Assert.Contains("SelectedQuest = null\n", Run("call OnQuestInstanceSelected @qi_scout"));
			// Back on the quests list, opening without a selection picks qi_well, the first main
			// quest.
			Assert.Contains("SelectedQuest = @qi_well\n", Run("call SetWindowListType 0", "call OnQuestWindowOpenedWithoutSelectedQuest"));
			Assert.Equal("true", Value("@qi_well.IsSelectedInQuestWindow"));

			int opened = 0;
			WorldObject<VMEventVoid>("open_quests").Event += () => opened++;
			Run("key J", "tick");
			// With the quest manager open, key J raises open_quests once.
			Assert.Equal(1, opened);
			Run("close", "key J", "tick");
			// After the close, the same key raises nothing more, so the count stays 1.
			Assert.Equal(1, opened);

			string actor = Run("open PCActorsToQuestsViewModel [@hale, [@qi_scout, @qi_well]]");
			// The quests are passed as scout then well, yet well is the first to open.
			Assert.Contains("ActorPortrait = hale_icon (Sprite)\nShowSeparator = true\nFirstQuestInstanceToOpen = @qi_well\n", actor);
			// The header counts Hale's two quests, and the description lists their titles one per
			// line.
			Assert.Contains("ActorsAssignmentsHeader = \"Hale gave 2 quests\"\nActorsAssignmentsDescription = \"Fill the well\nScout the ridge\"\n", actor);
			// An actor with no quests gives no model.
			Assert.Contains("(no model)", Run("open PCActorsToQuestsViewModel [@juno, []]"));
		}

		[Fact]
		public void NoShownSideQuestsIsFalseWhileASideQuestIsPinned()
		{
			Start("quests-events.json");
			// Scout is pinned, trade is not: a side quest is shown.
			Assert.Contains("NoShownSideQuests = false\n", Run("open PCQuestManagerViewModel PCQuestManager"));
			// Unpinning scout leaves no pinned side quest.
			Assert.Contains("NoShownSideQuests = true\n", Run("set @qi_scout.ShowOnQuestToolbar false", "show"));
		}

		[Fact]
		public void AQuestShowsItsTimerAndConditionsIsPinnedAndIsHandedInOnceFulfilled()
		{
			Start("quests-events.json");
			string row = Run("open PCQuestInstanceViewModel @qi_well");
			Assert.Contains("LocalizedDescription = \"Hale asks for 20 logs.\"\n", row);
			Assert.Contains("Actor = @hale\nActorPortrait = hale_icon (Sprite)\nActorImage = hale_full (Sprite)\n", row);
			Assert.Contains("ConditionsString = \"Logs: 12 / 20\n---------\nFood runs out\"\n", row);
			// 600 ticks allowed, 150 passed, 60 a day.
			Assert.Contains("DaysLeft = \"7days\"\nDaysLeftText = \"7 days left\"\n", row);
			// 450 / 600 = 0.75 of the time remains.
			Assert.Contains("RemainingTimeProgress = 0.75\n", row);
			// With 12 of 20 logs, the quest cannot be finished yet.
			Assert.Contains("IsPlayerFinishedQuest = true\nCanFinishQuest = false\n", row);
			Assert.Contains("IsShownOnQuestsTooblar = false\n", Run("call OnShowOnQuestsToolbarToggle false"));

			// A finish click while it cannot finish does not move the quest into the succeeded
			// list.
			Run("call OnFinishQuestButtonClick");
			Assert.DoesNotContain("@qi_well", Value("PCQuestManager.State.SucceededQuestInstances"));
			// 25 logs and a tick make the condition green and enable finishing.
			row = Run("call @wood.SetResourceValue 25", "tick", "show");
			Assert.Contains("ConditionsString = \"<color=\\\"green\\\">Logs: 25 / 20</color>\n---------\nFood runs out\"\n", row);
			Assert.Contains("IsPlayerFinishedQuest = true\nCanFinishQuest = true\n", row);
			row = Run("call OnFinishQuestButtonClick");
			Assert.Contains("IsPlayerFinishedQuest = false\nCanFinishQuest = false\n", row);
			// Handing in pays its outcome: food goes from 8 to 23.
			Assert.Contains("QuestOutcome =\n  [0] Stock: +15 Food\nHasAnyOutcome = true\n", row);
			Assert.Equal("23", Value("@food.Value"));
		}

		[Fact]
		public void AConditionShowsItsProgressTooltipAndMapPlacesAndItsButtonsFocusThem()
		{
			Start("quests-events.json");
			string condition = Run("open PCQuestConditionInstanceViewModel @qi_well.SuccessConditions[0]");
			// The three registered places are a structure, a cluster and a tile, each with its
			// marker type.
			Assert.Contains("RegisteredLocation =\n  [0] (@s_forest, MarkerType.Structure)\n  [1] (@harbour, MarkerType.Cluster)\n  [2] (@tile_ridge, MarkerType.Tile)\n", condition);
			Assert.Contains("Log = \"Logs: 12 / 20\"\n", condition);
			Assert.Contains("ProgressString = \"12 / 20\"\nShowTimeLeftLabel = true\nDaysLeft = \"7 days\"\n", condition);
			Assert.Contains("HasRegisteredLocation = true\n", condition);
			Assert.Contains("TooltipHeader = \"Fill the well\"\nTooltipDescription = \"Bring 20 logs to the well\"\n", condition);

			Assert.Contains("event: EventShowConditionLocationOnMap\n", Run("call OnShowConditionLocationButton @harbour"));
			// Showing a cluster focuses it on the terrain grid controller.
			Assert.Equal("@harbour", Value("PCTerrainGridController.FocusedCluster"));
			Run("call OnShowConditionLocationButton @s_forest");
			Assert.Equal("@s_forest", Value("PCTerrainGridController.FocusedStructure"));
			object tile = null;
			WorldObject<PC.PCCoreEventTerrainGridTileParameter>("focus_tile").Event += focused => tile = focused;
			Run("call OnShowConditionLocationButton @tile_ridge");
			// A tile is not focused on the grid controller. Its focus goes out through the
			// focus_tile event, which carries the tile itself.
			Assert.Same(WorldObject<object>("tile_ridge"), tile);

			// Row 1 is the harbour, and its button raises the go-to event with that cluster.
			Assert.Contains("event: EventGoToLocationButton @harbour\n", Run("open PCQuestLocationViewModel $.RegisteredLocation[1]", "call OnGoToLocationButton"));
			// A failure condition without a tooltip of its own shows its text with the progress.
			Assert.Contains("TooltipDescription = \"Food runs out\u00A0\u00A0<sprite name=\\\"IconCircleInfo\\\">\"\n", Run("open PCQuestConditionInstanceViewModel @qi_well.FailureConditions[0]"));
		}

		[Fact]
		public void AConditionRowRefreshesEveryFiveTicksAndCapsProgressUnlessItCounts()
		{
			Start("quests-events.json");
			Run("open PCQuestConditionInstanceViewModel @qi_well.SuccessConditions[0]", "call @wood.SetResourceValue 25");
			string shown = Run("tick 4", "show");
			// The tick count here is 154. Fullfilled is true, but the cached icon and progress
			// still show the old values until the refresh.
			Assert.Contains("Fullfilled = true\n", shown);
			Assert.Contains("IconCached = icon_open (Sprite)\nIcon = icon_done (Sprite)\n", shown);
			Assert.Contains("CachedProgressString = \"<nobr>12 / 20</nobr>\"\n", shown);
			// Tick 155: the fulfilment flipped, the progress is capped at what is required.
			shown = Run("tick", "show");
			Assert.StartsWith("event: EventBeginAnimationForCompleted\n", shown);
			Assert.Contains("IconCached = icon_done (Sprite)\n", shown);
			Assert.Contains("CachedProgressString = \"<nobr>20 / 20</nobr>\"\n", shown);
			// The fifth tick refreshes the row and plays the completed animation.
			Assert.Contains("BackgroundColor = RGBA(0.459, 0.510, 0.075, 1.000)\n", shown);

			// The scout condition counts, so 150 of 100 is shown uncapped.
			Assert.Contains("CachedProgressString = \"<nobr>150 / 100</nobr>\"\n", Run("call @wood.SetResourceValue 150", "open PCQuestConditionInstanceViewModel @qi_scout.SuccessConditions[0]"));
		}

		[Fact]
		public void QuestsFailOnAFailureConditionOrWhenTheirTimeRunsOutAndLeaveOnceTheirEndIsClosed()
		{
			Start("quests-events.json");
			Run("call @food.SetResourceValue 0", "tick");
			// Food at 0 trips the well quest's failure condition on the next tick.
			Assert.Equal("EQuestInstanceState.Failed", Value("@qi_well.State"));
			// The failed list keeps its order: lost was already there, and well is appended.
			Assert.Equal("[@qi_lost, @qi_well]", Value("PCQuestManager.State.FailedQuestInstances"));
			Assert.Contains("CanBeShownOnQuestsToolbar = false\n", Run("open PCQuestInstanceViewModel @qi_well"));
			// The scout quest has 20 ticks.
			Run("tick 18");
			Assert.Equal("EQuestInstanceState.InProgress", Value("@qi_scout.State"));
			Run("tick");
			// The tick before this one is the scout's 19th, so this 20th tick fails it.
			Assert.Equal("EQuestInstanceState.Failed", Value("@qi_scout.State"));
			// Failed quests stay in the active list until their end is closed.
			Assert.Equal("[@qi_well, @qi_scout, @qi_trade]", Value("PCQuestManager.State.ActiveQuestInstances"));

			// A choice in the well quest's event closes its end.
			Run("open PCGameEventViewModel @ev_walls", "open PCGameEventChoiceViewModel $.EventChoicesWithIndex[0]", "call GameEventViewModel.Set @ev_walls", "call EventChoiceButtonClick");
			// The choice removes well from the active list, but its state stays Failed.
			Assert.Equal("[@qi_scout, @qi_trade]", Value("PCQuestManager.State.ActiveQuestInstances"));
			Assert.Equal("EQuestInstanceState.Failed", Value("@qi_well.State"));
		}

		[Fact]
		public void AnEventShowsItsChoicesAndChoosingOnePaysItRunsItsEffectsAndStartsItsQuest()
		{
			Start("quests-events.json");
			string window = Run("open PCGameEventViewModel @ev_well");
			Assert.Contains("EventHeader = \"The dry well\"\nEventDescription = \"The well of Lowmill ran dry.\n\n\"\n", window);
			// The cistern asks for 50 food: not offered.
			Assert.Contains("EventChoicesWithIndex =\n  [0] (1, @choice_dig)\n  [1] (2, @choice_trade)\n", window);
			Assert.Contains("ActiveTribeLeaders =\n  [0] @leader_mira\n  [1] @leader_tova\n", window);
			Assert.Contains("HasSuccessConditions = true\n", window);
			Assert.Contains("ActorName = \"Hale\"\nActorTitle = \"The elder\"\nActorImage = hale_full (Sprite)\n", window);

			string choice = Run("open PCGameEventChoiceViewModel $.EventChoicesWithIndex[0]", "call GameEventViewModel.Set @ev_well");
			// Choices are numbered from 1.
			Assert.Contains("ChoiceAssetDescription = \"Dig a new well\"\nChoiceIndex = \"1\"\nIsSuggested = false\n", choice);
			Assert.Contains("ChoiceCost = [Wood 5]\nHasInfluenceCost = true\nChoiceInfluenceString = \"2\"\nChoiceInfluenceCost = 2\n", choice);
			// Hovering Mira marks this choice as the one she suggests.
			Assert.Contains("IsSuggested = true\n", Run("call OnEventLeaderHoverStart @leader_mira"));
			Run("call EventChoiceButtonClick", "close");
			// Paying the choice: wood 12 - 5 = 7 and influence 10 - 2 = 8. The effects then add 10
			// food (8 to 18) and 5 Rivers unrest, trigger Seq_Unrest, and start quest_dig.
			Assert.Equal("7", Value("@wood.Value"));
			Assert.Equal("8", Value("PCCitizenInfluenceManager.Influence"));
			Assert.Equal("18", Value("@food.Value"));
			Assert.Equal("35", Value("@tribe_rivers.TribeUnrest.UnrestValue"));
			Assert.Equal("[EStartingIDKey.Seq_Unrest]", Value("PCOnboardingSequenceManager.State.TriggeredSequences"));
			Assert.Equal("[@qi_well, @qi_scout, @qi_trade, quest_dig (PCQuestInstance)]", Value("PCQuestManager.State.ActiveQuestInstances"));

			window = Run("show");
			Assert.Contains("EventEffectsDescription = \"Dig a new well\nStock: +10 Food\nRivers unrest +5\"\n", window);
			Assert.Contains("EventOutcomeList =\n  [0] Stock: +10 Food\n  [1] Rivers unrest +5\nHasAnyOutcome = true\n", window);
			// The row colors print with 255-scale channel values.
			Assert.Contains("TextColor = RGBA(0.000, 0.000, 0.000, 255.000)\n", Run("open PCLogEntryViewModel $.EventOutcomeList[0]"));
			Run("close");
			Assert.Contains("TextColor = RGBA(255.000, 255.000, 255.000, 255.000)\n", Run("open PCLogEntryViewModel $.EventOutcomeList[1]"));
			// $.EntryColor reads the log entry row that is open, row 1.
			Assert.Equal("RGBA(0.886, 0.463, 0.365, 1.000)", Value("$.EntryColor"));
			Run("close");

			// The dig quest's 5 logs are there: it succeeds on its own, and its perk gives power.
			Run("tick");
			// The dig quest's perk is unlocked after the tick.
			Assert.Equal("false", Value("@perk_power.Locked"));
			// The event window, shown again, reports electricity unlocked.
			Assert.Contains("IsUnlockElectricity = true\n", Run("show"));
		}

		[Fact]
		public void AChoiceWhoseConditionsFailIsRefusedAndAnEventTakesOneChoice()
		{
			Start("quests-events.json");
			Run("open PCGameEventViewModel @ev_well", "open PCGameEventChoiceViewModel $.EventChoicesWithIndex[1]");
			string choice = Run("call GameEventViewModel.Set @ev_well");
			// The trade choice costs nothing and grants the map token.
			Assert.Contains("HasCost = false\nGrantsToken = true\nToken = @token_map\n", choice);
			Assert.Contains("ConditionText = \"Logs to trade: 12 / 30\"\n", Run("open PCGameEventChoiceConditionViewModel $.EventConditions[0]"));
			Run("close", "call EventChoiceButtonClick");
			Assert.Equal("[]", Value("PCTokensManager.State.CollectedTokens"));
			// With 12 of the 30 logs, the click is refused: no token is granted and no choice logs
			// are written.
			Assert.Equal("[]", Value("@ev_well.LastChoiceLogs"));

			Run("call @wood.SetResourceValue 30", "call EventChoiceButtonClick");
			// At 30 logs, the same click succeeds and the token is collected.
			Assert.Equal("[@token_map]", Value("PCTokensManager.State.CollectedTokens"));
			Run("close", "open PCGameEventChoiceViewModel $.EventChoicesWithIndex[0]", "call GameEventViewModel.Set @ev_well", "call EventChoiceButtonClick");
			Assert.Equal("30", Value("@wood.Value"));
			// After the event has taken choice 1, choosing index 0 is refused, so wood stays 30
			// and food stays 8.
			Assert.Equal("8", Value("@food.Value"));
		}

		[Fact]
		public void AQuestsEventChoiceCostsTheQuestsAmountsAndIsRefusedWhileTheCityLacksThem()
		{
			Start("quests-events.json");
			Run("set @choice_accept.ResourceCost [[@wood, \"Amount\"]]", "set @choice_accept.InfluenceCost \"Amount\"", "open PCGameEventViewModel @ev_walls");
			// The string "Amount" resolves to the quest's amount, so the cost prints as 20 wood.
			Assert.Contains("ChoiceCost = [Wood 20]\n", Run("open PCGameEventChoiceViewModel $.EventChoicesWithIndex[0]", "call GameEventViewModel.Set @ev_walls"));
			// 12 logs, then 25 logs and 10 influence: refused; with 20 influence it is paid.
			Run("call EventChoiceButtonClick", "call @wood.SetResourceValue 25", "call EventChoiceButtonClick");
			Assert.Equal("25", Value("@wood.Value"));
			Run("call PCCitizenInfluenceManager.ChangeInfluence 10", "call EventChoiceButtonClick");
			// 25 - 20 leaves 5 wood, and the 20 influence is spent down to 0.
			Assert.Equal("5", Value("@wood.Value"));
			Assert.Equal("0", Value("PCCitizenInfluenceManager.Influence"));
		}

		[Fact]
		public void ObjectivesTurnGreenWhenTheQuestSucceedsAndRedWhenItFails()
		{
			Start("quests-events.json");
			Run("open PCGameEventViewModel @ev_walls");
			string objective = Run("open PCQuestObjectiveViewModel $.QuestObjectives[0]", "call EventInstance.Set @ev_walls");
			Assert.Contains("IsQuestCompleted = false\nIsQuestFailed = false\nBackgroundColor = RGBA(0.898, 0.843, 0.710, 1.000)\n", objective);
			Assert.Contains("ObjectiveDescription = \"Logs: 12 / 20\"\nIsObjectiveFulfilled = false\nIsObjectiveNotFulfilled = true\n", objective);
			// Returning the quest once 25 logs are held completes it, and the background turns
			// green.
			objective = Run("call @wood.SetResourceValue 25", "tick", "call @qi_well.ReturnQuestManually", "show");
			Assert.Contains("IsQuestCompleted = true\nIsQuestFailed = false\nBackgroundColor = RGBA(0.063, 0.722, 0.247, 1.000)\n", objective);
			Assert.Contains("ObjectiveTextColor = RGBA(255.000, 255.000, 255.000, 255.000)\n", objective);
			Run("close", "close");

			Run("open PCGameEventViewModel @ev_scout", "open PCQuestObjectiveViewModel $.QuestObjectives[0]", "call EventInstance.Set @ev_scout", "tick 20");
			// Twenty ticks run out the scout quest, and its objective turns red.
			Assert.Contains("IsQuestCompleted = false\nIsQuestFailed = true\nBackgroundColor = RGBA(0.945, 0.333, 0.145, 1.000)\n", Run("show"));
		}

		[Fact]
		public void AMajorEventOpensTallerWithItsGraphicAndAnEndingWithThatOfTheIdeologiesChosenMost()
		{
			Start("quests-events.json");
			string walls = Run("open PCGameEventViewModel @ev_walls");
			Assert.Contains("ShowSpecialConfirmButtonChoice = true\nShowStandardButtonChoices = false\n", walls);
			// The major event widens its anchors and shows its own graphic.
			Assert.Contains("AnchorsMaxDependingOnWindowStyle = (0.50, 0.70)\nMajorEventGraphic = walls_art (Sprite)\nIsMajorEvent = true\n", walls);
			// New world 3 and autocracy 2 beat new world and liberty, 3 and 1.
			Assert.Contains("MajorEventGraphic = end_graphite_new (Sprite)\n", Run("open PCGameEventViewModel @ev_end"));
			Run("set @events.State.ChoicesStatisticsManager.SupportingChoicesByIdeology []");
			// With the ideology statistics emptied, the ending shows the neutral graphic.
			Assert.Contains("MajorEventGraphic = end_neutral (Sprite)\n", Run("open PCGameEventViewModel @ev_end"));
		}

		[Fact]
		public void TheCollectablesWindowListsTheCollectedEventsAndSelectsOne()
		{
			Start("quests-events.json");
			string window = Run("open PCEventsManagerViewModel");
			// The first collected event is selected when the window opens.
			Assert.Contains("CollectedCollectables =\n  [0] @ev_ruins\n  [1] @ev_song\nSelectedCollectableEventInstance = @ev_ruins\nAnyCollectedCollectables = true\n", window);
			Assert.Contains("SelectedCollectableEventInstance = @ev_song\n", Run("call OnSelectCollectableEventInstance @ev_song"));
			string row = Run("open PCCollectableEventViewModel $.CollectedCollectables[1]");
			// The song row has no description key and counts 2 of 5.
			Assert.Contains("CollectableNameKey = \"STORY_Song\"\nCollectableDescriptionKey = null\nCollectableCountString = \"2 / 5\"\n", row);
			// The row's click raises the selection event with ev_song.
			Assert.Contains("event: EventCollectableEventInstanceSelected @ev_song\n", Run("call OnCollectableEventInstanceSelected"));
			string story = Run("open PCGameEventViewModel @ev_ruins");
			Assert.Contains("event: OnCollectableEvent\n", story);
			// A collectable event shows the count instead of the standard layout.
			Assert.Contains("IsStandardEvent = false\nIsCollectableEvent = true\nCollectedEventsCountString = \"2 / 5\"\n", story);
		}

		[Fact]
		public void TheCrisisBarShowsKnownCrisesAndTheDiseaseTooltipListsTheDistrictsAnEpidemicThreatens()
		{
			Start("quests-events.json");
			string bar = Run("open PCCrisisesViewModel [\"EpidemicCrisis\", \"FloodCrisis\", \"CrimeStateCrisis\"]");
			// FloodCrisis is asked for but not listed. Crime is also expected between ticks 100
			// and 300.
			Assert.Contains("AnyActiveCrisises = true\nActiveCrisises =\n  [0] @crisis_epidemic\n  [1] @crisis_crime\nExpectedCrisises =\n  [@crisis_crime] (100, 300)\n", bar);
			string disease = Run("open PCCrisisViewModel $.ActiveCrisises[0]");
			Assert.Contains("LocalizedDescriptionWithEmptyEpidemicStateParameter = \"Sickness spreads.\"\n", disease);
			Assert.Contains("EpidemicStateSummary = \"3 sick in 2 districts\"\n", disease);
			// The epidemic lists the districts it threatens and uses the special disease tooltip.
			Assert.Contains("ContaminatedClustersWithDiseaseManagers =\n  [0] Harbour\n  [1] Hill\nEnableDiseaseSpecialTooltip = true\nEnableStandardCrisisTooltip = false\n", disease);
			// The fever leaves the harbour; one sick citizen there is cured.
			Run("set @harbour.ClusterDiseaseManager.EpidemicTypeKey null", "call @c1.RemoveStatus @sick");
			string hover = Run("call OnHover");
			// After the cure and with the fever gone from Harbour, the hover recounts to 2 sick in
			// 1 district.
			Assert.Contains("EpidemicStateSummary = \"2 sick in 1 districts\"\n", hover);
			Assert.Contains("ContaminatedClustersWithDiseaseManagers =\n  [0] Hill\n", hover);
			Run("close");
			string crime = Run("open PCCrisisViewModel $.ActiveCrisises[1]");
			Assert.Contains("CrimeSummary = \"Harbour: crime 12\"\n", crime);
			// Crime uses the standard tooltip.
			Assert.Contains("EnableDiseaseSpecialTooltip = false\nEnableStandardCrisisTooltip = true\n", crime);
			Run("close", "close");
			// An empty name list shows no active crisis.
			Assert.Contains("ActiveCrisises = []\n", Run("open PCCrisisesViewModel []"));
		}

		[Fact]
		public void AnExpectedCrisisShowsHowFarItHasComeAndRefreshesEveryFifthTickWhileShown()
		{
			Start("quests-events.json");
			Run("open PCCrisisesViewModel []");
			string expected = Run("open PCExpectedCrisisViewModel [@crisis_crime, $.ExpectedCrisises[@crisis_crime]]");
			Assert.Contains("LocalizedName = \"\"\nLocalizedDescription = \"Crime wave is coming\"\n", expected);
			// Tick 150 of 100 to 300.
			Assert.Contains("TimeToCrisisStart = 0.25\n", expected);
			int redraws = 0;
			((MVVMViewModel)Player.Open).EventViewModelChanged += () => redraws++;
			Run("tick 4");
			// Four ticks redraw nothing, since the row refreshes only on every fifth tick.
			Assert.Equal(0, redraws);
			Run("tick");
			Assert.Equal(1, redraws);
			// At tick 155: (155 - 100) / 200 = 0.275.
			Assert.Contains("TimeToCrisisStart = 0.275\n", Run("show"));
			Run("set enabled false", "tick 10");
			// While disabled, ten ticks cause no redraw.
			Assert.Equal(1, redraws);
		}
	}
}
