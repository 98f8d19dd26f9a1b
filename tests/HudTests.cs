/*
 * Drives the console Player through the HUD view models of the hud.json world and checks the text
 * each command prints: the notification feed, the go-to-last-event key, the task list with the
 * bottom-left toolbar, leader comments and their history, onboarding steps, the clock, the paused
 * overlay, the universal tooltip and hyperlink widgets. Each test calls Start before Run, because
 * Run executes on the Player that Start creates. Opened view models stack, so "close" returns to
 * the one below. Most assertions match fragments of a printed property dump, so the order and
 * spelling of its lines matter.
 */
using System.Linq;
using PC;
using PC.Onboarding;
using VM.MVVM;
using Xunit;

namespace Tests
{
	public class HudTests : PlayerTest
	{
		/// <summary>
		/// Resolves PCCameraController from the Player's container on each read and returns the
		/// structure it focuses. It is null until some go-to-location action has run.
		/// </summary>
		PCStructureInstance Focused => ((PCCameraController)Player.Container.Resolve(typeof(PCCameraController))).FocusedStructure;

		/// <summary>
		/// The bool from TryGetObject is discarded. Tests pass the returned object to Assert.Same,
		/// or compare it by reference with what the code under test holds.
		/// </summary>
		object World(string id)
		{
			Player.World.TryGetObject(id, out var value);
			return value;
		}

		/// <summary>
		/// Opens the notifications runtime view model on the PCNotificationManager. Every feed test
		/// runs it before adding logs.
		/// </summary>
		const string Feed = "open NotificationsRuntimeViewModel PCNotificationManager";

		static string Add(string log) => "call PCNotificationManager.AddNotificationLog " + log;

		[Fact]
		public void FeedPutsTheNewestOnTopDropsTheOldestUnpinnedAndLetsRowsLeaveAfterTheirTime()
		{
			Start("hud.json");
			// The logs arrive in the order storm, fire, birth, so row 0 is the newest (birth) and
			// row 2 is the oldest (storm).
			Run(Feed, Add("@log_storm"), Add("@log_fire"), Add("@log_birth"));
			Assert.Contains("NotificationText = \"A child is born\"\n", Run("open NotificationsLogViewModel $.NotificationLogs[0]"));
			// "close" leaves the row model, so the next "open" indexes NotificationLogs of the
			// feed again.
			string storm = Run("close", "open NotificationsLogViewModel $.NotificationLogs[2]");
			// "(1)" counts how many times the storm has been told. The storm row has an icon and
			// no location link.
			Assert.Contains("NotificationText = \"A storm hits the farm (1)\"\nNotificationIcon = icon_storm (Sprite)\nHasIcon = true\n", storm);
			Assert.Contains("NotificationColor = RGBA(0.886, 0.463, 0.365, 1.000)\nIsNotificationLinkingToLocation = false\n", storm);
			string fire = Run("close", "open NotificationsLogViewModel $.NotificationLogs[1]");
			Assert.Contains("NotificationColor = RGBA(0.973, 0.953, 0.533, 1.000)\nIsNotificationLinkingToLocation = true\n", fire);
			// The fire row links to a location, so its go-to action moves the camera focus to
			// s_well.
			Run("call CallGoToLocationAction");
			Assert.Same(World("s_well"), Focused);

			// The storm is pinned: the trader's log drops the fire, the oldest that is not.
			Run("close", "open NotificationsLogViewModel $.NotificationLogs[2]", "call MarkForKeepingOnScreen", "close", Add("@log_trade"));
			// Rows returns the texts newest first, and the feed is back to three rows.
			Assert.Equal(new[] { "Traders arrive", "A child is born", "A storm hits the farm (1)" }, Rows());
			// Told again while shown, the storm stacks on its row.
			Run(Add("@log_storm"));
			// The stacked storm keeps its place at the bottom instead of moving to the top.
			Assert.Equal(new[] { "Traders arrive", "A child is born", "A storm hits the farm (2)" }, Rows());

			// Five seconds on, the others left; the pinned storm stays until a row shows it again, which lets it go.
			Run("tick 60");
			// Trade and birth are gone after the 60 ticks, and only the pinned storm remains.
			Assert.Equal(new[] { "A storm hits the farm (2)" }, Rows());
			// Opening and closing row 0, the storm, counts as showing it again. It survives the
			// next 19 ticks, and one more tick removes it.
			Run("open NotificationsLogViewModel $.NotificationLogs[0]", "close", "tick 19");
			Assert.Single(Rows());
			// Show drops everything up to the first newline. What is left must be exactly the
			// empty list line.
			Assert.Equal("NotificationLogs = []\n", Show(Run("tick", "show")));
		}

		/// <summary>
		/// Casts Player.Open, so it works only while the feed is the open model. It returns each
		/// row's log text in list order.
		/// </summary>
		string[] Rows() => ((PC.ViewModels.NotificationsRuntimeViewModel)Player.Open).NotificationLogs.Select(row => row.NotificationLog.Text).ToArray();

		/// <summary>
		/// When the output has no newline, IndexOf returns -1 and the whole string comes back
		/// unchanged.
		/// </summary>
		static string Show(string printed) => printed.Substring(printed.IndexOf('\n') + 1);

		[Fact]
		public void FeedPastItsCapTrimsAgainOnceARowIsUnpinned()
		{
			Start("hud.json");
			Run(Feed);
			foreach (var log in new[] { "@log_storm", "@log_fire", "@log_birth", "@log_trade" })
			{
				// Each new log is row 0 when it is pinned, so every one of the four rows ends up
				// pinned.
				Run(Add(log), "open NotificationsLogViewModel $.NotificationLogs[0]", "call MarkForKeepingOnScreen", "close");
			}
			// All four rows are pinned, so the feed holds more rows than the three it trimmed to
			// in the first test.
			Assert.Equal(4, ((PC.ViewModels.NotificationsRuntimeViewModel)Player.Open).NotificationLogs.Count);
			// The oldest row, the storm, is let go: the next log drops it, and the feed stays at four.
			Run("open NotificationsLogViewModel $.NotificationLogs[3]", "call MarkAsReadyToRemove", "close", Add("@log_rain"));
			// Keeps the collection reference and reads it again after one more add. This relies on
			// the feed updating its list in place.
			var logs = ((PC.ViewModels.NotificationsRuntimeViewModel)Player.Open).NotificationLogs;
			Assert.Equal(4, logs.Count);
			// == compares object references here, so the check is about the storm log instance
			// itself.
			Assert.DoesNotContain(logs, row => row.NotificationLog == World("log_storm"));
			// Dropped, its display is over: told again, it is the newest row.
			Run(Add("@log_storm"));
			// The storm is newest, at index 0, and is no longer stacked onto an old row.
			Assert.Same(World("log_storm"), logs[0].NotificationLog);
		}

		[Fact]
		public void GoToLastEventKeyJumpsToTheNewestLogAndDoesNothingOnAnEmptyFeed()
		{
			Start("hud.json");
			// Each key is followed by a tick before Focused is read. With no logs, the key leaves
			// the focus null.
			Run(Feed, "key G", "tick");
			Assert.Null(Focused);
			// The storm is added last, so it is the newest log. Its location is s_farm, while the
			// fire's location is s_well.
			Run(Add("@log_fire"), Add("@log_storm"), "key G", "tick");
			Assert.Same(World("s_farm"), Focused);
		}

		[Fact]
		public void TaskListGroupsTasksByPriorityAndTheToolbarCountsThemRingsAndGoesQuiet()
		{
			Start("hud.json");
			string list = Run("open PCTaskListViewModel PCNotificationManager");
			// The world starts with one urgent task and one normal task and no important one. Both
			// tasks are unread: 2 of 2.
			Assert.Contains("AnyUrgentTask = true\nAnyImportantTask = false\nAnyNormalTask = true\nUnreadTaskCountString = \"2\"\nTaskCountString = \"2\"\n", list);
			// While any task exists, the toolbar tooltip offers to open the list. This contrasts
			// with "No tasks" at the end of the test.
			Assert.Contains("TaskListToggleTooltip = \"Open the task list\"\n", Run("open PCBottomLeftToolbarViewModel", "call Initialize $$"));
			// A new task rings the bell; one of an unknown level goes to the normal list, whose last row has no separator.
			string added = Run("call PCNotificationManager.AddTask @task_roads", "call PCNotificationManager.AddTask @task_scout");
			Assert.Contains("event: EventPlayNewTaskAnimation\n", added);
			Assert.EndsWith("UnreadTaskCountString = \"4\"\nTaskCountString = \"4\"\nShouldDisplayUnreadTasksLabel = true\nShouldDisplayTasksLabel = true\n" +
				"ShouldTaskListToggleBeInteractable = true\nTaskListToggleTooltip = \"Open the task list\"\n", added);
			// Scout has an unknown level, so it lands at index 1 of the normal list. As that
			// list's last row, it has ShowSeparator false.
			Assert.Contains("TaskElementText = \"Send a scout\"\nTaskElementIcon = icon_task (Sprite)\nIsMarkedAsNotSeen = true\nShowSeparator = false\n",
				Run("open PCTaskListElementViewModel $$.NormalTaskList[1]"));
			// Marking hunger as seen clears its not-seen flag. Its go-to action focuses s_farm.
			string hunger = Run("close", "open PCTaskListElementViewModel $$.UrgentTaskList[0]", "call MarkAsSeen", "call CallGoToLocationAction");
			Assert.Contains("TaskElementText = \"Feed the hungry\"\nTaskElementIcon = icon_hunger (Sprite)\nIsMarkedAsNotSeen = false\nShowSeparator = true\n", hunger);
			Assert.Same(World("s_farm"), Focused);
			// Setting the toolbar on the manager again recounts unread tasks: 4 minus the seen one
			// gives 3.
			Assert.Contains("UnreadTaskCountString = \"3\"\n", Run("close", "call Set PCNotificationManager", "show"));

			// Marking every task as seen stops the new-task animation and hides the unread label.
			Assert.Contains("event: EventStopNewTaskAnimation\n", Run("call $$.SetAllElementAsSeenByPlayer"));
			Assert.Contains("ShouldDisplayUnreadTasksLabel = false\n", Run("show"));
			foreach (var task in new[] { "@task_hunger", "@task_storage", "@task_roads" }) Run("call PCNotificationManager.RemoveTask " + task);
			// Removing scout, the last remaining task, stops the animation. It also makes the
			// toggle non-interactable with the "No tasks" tooltip.
			string empty = Run("call PCNotificationManager.RemoveTask @task_scout");
			Assert.Contains("event: EventStopNewTaskAnimation\n", empty);
			Assert.EndsWith("ShouldTaskListToggleBeInteractable = false\nTaskListToggleTooltip = \"No tasks\"\n", empty);
		}

		[Fact]
		public void ATaskListLetGoOfItsManagerShowsNoModel()
		{
			Start("hud.json");
			// Setting the model to null prints "(no model)" instead of a property dump.
			Assert.Contains("(no model)\n", Run("open PCTaskListViewModel PCNotificationManager", "call Set null"));
		}

		[Fact]
		public void ATaskWhoseLevelChangedIsSoughtInItsNewListAndStaysListed()
		{
			Start("hud.json");
			// Hunger's priority changes to normal after the list was built, so the task sits in
			// the urgent list under a normal level.
			Run("open PCTaskListViewModel PCNotificationManager", "set @task_hunger.NotificationPriorityLevel PC.Notifications.ENotificationPriorityLevel.normal");
			int emptied = 0;
			((PC.ViewModels.PCTaskListViewModel)Player.Open).EventTaskListEmpty += () => emptied++;
			// The removal looks for hunger in the normal list, does not find it, and leaves it in
			// the urgent list, so AnyUrgentTask stays true.
			Assert.Contains("AnyUrgentTask = true\n", Run("call PCNotificationManager.RemoveTask @task_hunger"));
			// Removing storage empties the normal list. Hunger still remains, so
			// EventTaskListEmpty is never raised and the counter stays 0.
			Assert.Contains("AnyUrgentTask = true\nAnyImportantTask = false\nAnyNormalTask = false\n", Run("call PCNotificationManager.RemoveTask @task_storage"));
			Assert.Equal(0, emptied);
		}

		[Fact]
		public void LeaderCommentsCountTheQueueSpeakTheFirstAndKeepTheHistory()
		{
			Start("hud.json");
			Assert.Contains("CommentsQueueCount = 2\nCommentsQueueCountString = \"2\"\nEnableHintIndicator = false\n",
				Run("open PCLeaderCommentHintViewModel", "call ToolbarViewModel.Set @toolbar_model"));
			// Turning the tribes toolbar off is what enables the indicator.
			Assert.Contains("EnableHintIndicator = true\n", Run("set @toolbar_model.TribesToolbarEnabled false", "show"));
			Assert.Contains("CanTriggerLeaderComment = true\n", Run("open PCCitizenLeadersCommentsManagerViewModel"));
			// Triggering a comment makes it active, and no further comment can be triggered.
			Assert.Contains("CanTriggerLeaderComment = false\n", Run("call PCCitizenLeadersCommentsManager.State.TriggerNextComment"));
			Assert.Equal("TribeEmblemIcon = emblem_rivers (Sprite)\nLeaderComment = \"We need more food.\"\nLeaderName = \"Mira\"\nLeaderId = \"leader_mira\"\n",
				Show(Run("open PCCitizenLeaderCommentViewModel PCCitizenLeadersCommentsManager.State.ActiveCommentModel")));
			// Two closes return to the hint model, whose queue has dropped from 2 to 1.
			Assert.Contains("CommentsQueueCount = 1\n", Run("close", "close", "show"));

			// The history leaves out the comment spoken now, oldest first; an unknown leader keeps the last one shown.
			string history = Run("open PCLeaderCommentHistoryViewModel");
			Assert.Contains("CommentsHistoryChat =\n  [0] PCAnyLeaderCommentRecord\n  [1] PCAnyLeaderCommentRecord\nShowNoCommentsLabel = false\n", history);
			// Record 0 is Oren's comment. Its ActorId prints empty.
			Assert.Equal("LeaderComment = \"An old word.\"\nLeaderTribeEmblem = emblem_ash (Sprite)\nLeaderName = \"Oren\"\nActorId = \"\"\n",
				Show(Run("open PCAnyLeaderCommentRecordViewModel $.CommentsHistoryChat[0]")));
			Assert.Contains("LeaderName = \"Oren\"\n", Run("call Set $$.CommentsHistoryChat[1]"));
			Run("close");
			// After the close, the first tick prints a single EventOnEnable and the next tick
			// prints nothing, so it is raised once.
			Assert.Equal("event: EventOnEnable\n", Run("tick"));
			Assert.Equal("", Run("tick"));
		}

		[Fact]
		public void ALeaderCommentWaitsWhileAWindowIsOpenOrALeaderSpeaks()
		{
			Start("hud.json");
			Run("open PCCitizenLeadersCommentsManagerViewModel");
			// An open TechTree window blocks triggering.
			Assert.Contains("CanTriggerLeaderComment = false\n", Run("call IUIController.OpenWindow \"TechTree\""));
			// QuestWindow stays open while TechTree closes and triggering is allowed again, so
			// QuestWindow does not block.
			Assert.Contains("CanTriggerLeaderComment = true\n", Run("call IUIController.OpenWindow \"QuestWindow\"", "call IUIController.CloseWindow \"TechTree\""));
			Run("call PCCitizenLeadersCommentsManager.State.TriggerNextComment");
			// Split("[")[0] keeps the text before the first "[", so only the call's result line is
			// compared.
			Assert.Equal("=> false\n", Run("call PCCitizenLeadersCommentsManager.State.TriggerNextComment").Split("[")[0]);
			// Clearing the active snippet frees the manager to trigger again.
			Assert.Contains("CanTriggerLeaderComment = true\n", Run("call PCCitizenLeadersCommentsManager.State.SetActiveSnippet null"));
		}

		/// <summary>
		/// Opens the onboarding view model on the manager's current sequence. Tests reopen it after
		/// each step change to see the new step.
		/// </summary>
		const string Onboarding = "open PCOnboardingSequenceInstanceViewModel PCOnboardingSequenceManager.State.CurrentSequence";

		[Fact]
		public void OnboardingStepPlacesItsMessageAndArrowAndMovesOnWithItsButtons()
		{
			Start("hud.json");
			string roads = Run(Onboarding);
			// Opening the step plays the entry animation before anything else is printed.
			Assert.StartsWith("event: EventPlayMessageEntryAnimation\n", roads);
			Assert.Contains("SequenceTitleKey = \"ONB_Roads\"\nSequenceDescriptionKey = \"ONB_Roads_Desc\"\nHasNextButton = true\nHasOkButton = false\n" +
				"HasSkipSequenceButton = true\nCutoutRaycastThreshold = 0\nIsCameraSequenceActive = false\n", roads);
			// The roads' options move the window to the middle, shifted by (400, 200).
			Assert.StartsWith("=> \"(400.00, 200.00)\"", Run("call OnboardingMessageRectTransform.anchoredPosition.ToString"));
			// Two frames later the element is lifted above the overlay, the resources light up and the arrow stands above it.
			Run("set @el_roads.transform.position [960, 540, 0]", "set @el_roads.transform.rect [0, 0, 200, 100]", "tick 2");
			var controller = (PCWorldObjectController)Player.Container.Resolve(typeof(PCWorldObjectController));
			Assert.True(controller.AllResourcesHighlighted);
			// A Canvas is added to the element with this sorting order. After the step ends, the
			// Canvas is gone again.
			Assert.Equal(1910, ((PCOnboardingElement)World("el_roads")).GetComponent<UnityEngine.Canvas>().sortingOrder);
			Assert.StartsWith("=> \"(960.00, 585.00, 0.00)\"", Run("call PrimaryArrowRectTransform.position.ToString"));

			// Next: a second later the step after it is current, and the element is as it was.
			Assert.Contains("event: EventPlayMessageExitAnimation\n[", Run("call OnClosingButton"));
			// These 10 ticks are the second the existing comment refers to.
			Run("tick 10");
			Assert.False(controller.AllResourcesHighlighted);
			Assert.Null(((PCOnboardingElement)World("el_roads")).GetComponent<UnityEngine.Canvas>());
			string camera = Run(Onboarding);
			// The camera step shows OK instead of Next, offers no skip, and has its cutout raycast
			// threshold at 1.
			Assert.Contains("HasNextButton = false\nHasOkButton = true\nHasSkipSequenceButton = false\nCutoutRaycastThreshold = 1\nIsCameraSequenceActive = true\n", camera);
			Assert.StartsWith("=> \"(0.00, 100.00)\"", Run("call OnboardingMessageRectTransform.anchoredPosition.ToString"));
			// Its OK is the element's own button: the last step fades the background too.
			Assert.StartsWith("event: EventPlayMessageExitAnimation\nevent: EventPlayBackgroundFadeOutAnimation\n", Run("call @el_ok.onClick.Invoke"));
			Run("tick 10");
			// Ten ticks after the last step's OK, no sequence is current.
			Assert.Null(((PCOnboardingSequenceManager)World("onboarding")).GetState().CurrentSequence);
		}

		[Fact]
		public void OnboardingSkipEndsTheSequenceATriggerStartsOneWhileNoneRunsAndDisablingStopsAnyFromStarting()
		{
			Start("hud.json");
			// Skipping ends the whole sequence at once.
			Run(Onboarding, "call OnSkipOnboardingButton");
			var state = ((PCOnboardingSequenceManager)World("onboarding")).GetState();
			Assert.Null(state.CurrentSequence);
			// Seq_Unrest does not trigger a sequence, and E40UnrestTribe starts step_camera.
			Assert.StartsWith("=> false", Run("call PCOnboardingSequenceManager.State.TryTriggerSequenceById PCDataOnboardingSequenceTuple.EStartingIDKey.Seq_Unrest"));
			Assert.StartsWith("=> true", Run("call PCOnboardingSequenceManager.State.TryTriggerSequenceById PCDataOnboardingSequenceTuple.EStartingIDKey.E40UnrestTribe"));
			Assert.Same(World("step_camera"), state.CurrentSequence);
			// A second trigger while step_camera runs returns false.
			Assert.StartsWith("=> false", Run("call PCOnboardingSequenceManager.State.TryTriggerSequenceById PCDataOnboardingSequenceTuple.EStartingIDKey.E40UnrestTribe"));
			// Roads is made current again and the view reopened. Disabling tutorials then clears
			// the current sequence, and even E40UnrestTribe no longer triggers.
			Run("set @onboarding.State.Current @step_roads", "close", Onboarding, "call OnDisableTutorialsButton");
			Assert.Null(state.CurrentSequence);
			Assert.StartsWith("=> false", Run("call PCOnboardingSequenceManager.State.TryTriggerSequenceById PCDataOnboardingSequenceTuple.EStartingIDKey.E40UnrestTribe"));
		}

		[Fact]
		public void AnOnboardingStepClosedByAnElementThatTakesNoClickClosesAtOnce()
		{
			Start("hud.json");
			Run("set @onboarding.State.Current @step_broken");
			// Opening the broken step logs the message first and clears the current sequence
			// without waiting for a click.
			Assert.StartsWith("log: Sequence Step_Broken has an element that should close it", Run(Onboarding));
			Assert.Null(((PCOnboardingSequenceManager)World("onboarding")).GetState().CurrentSequence);
		}

		[Fact]
		public void ClockShowsTheDayTimeAndPhaseAndSkipsToTheNextPhase()
		{
			Start("hud.json");
			string start = Run("open PCUITimeManagerViewModel");
			Assert.Contains("CanSkipPhase = true\nPhaseIcon = icon_work (Sprite)\nDayString = \"Day 1\"\nPhaseString = \"00:00\"\nPhaseTime = \"12:00 AM\"\nPhaseName = \"Work\"\n" +
				"PhaseDescription = \"Citizens work.\"\n", start);
			// The slider is set to 300 wide, so the graphic widths below add up to it.
			string later = Run("set SliderRectTransform.rect [0, 0, 300, 20]", "tick 5", "show");
			// Tick 5 of 100, a day starting a quarter past midnight: 7:12, the phase clock in quarters.
			Assert.Contains("PhaseString = \"Work 7:00\"\nPhaseTime = \"7:12 AM\"\n", later);
			// 150 + 60 + 90 = 300. SliderValue 0.05 is tick 5 of the 100-tick day.
			Assert.Contains("DayGraphicWidth = 150\nLeisureGraphicWidth = 60\nRestGraphicWidth = 90\nSliderValue = 0.05\n", later);

			// Right after a skip, a further skip is refused.
			Assert.Contains("CanSkipPhase = false\n", Run("call SkipPhase"));
			// Ten ticks a frame; the view is redrawn once a frame, and once more when the phase changes.
			int redraws = 0;
			((MVVMViewModel)Player.Open).EventViewModelChanged += () => redraws++;
			Run("tick 4");
			// Each tick command here is one frame, so 4 ticks give 4 redraws.
			Assert.Equal(4, redraws);
			string leisure = Run("tick", "show");
			// The phase changes on this frame, so one tick adds two redraws: from 4 to 6.
			Assert.Equal(6, redraws);
			Assert.Contains("CanSkipPhase = true\nPhaseIcon = icon_leisure (Sprite)\nDayString = \"Day 1\"\nPhaseString = \"Leisure 18:00\"\nPhaseTime = \"6:00 PM\"\n", leisure);
			// Leisure starts at 18:00, which puts the slider halfway through the day at 0.5.
			Assert.Contains("SliderValue = 0.5\nWorkPhaseColor = RGBA(0.608, 0.612, 0.573, 1.000)\nLeisurePhaseColor = RGBA(0.898, 0.902, 0.902, 1.000)\n", leisure);
			Assert.Contains("PhaseString = \"Rest 22:45\"\n", Run("call SkipPhase", "tick 2", "show"));
			// Skipping from rest wraps the clock to Day 2 and back to the work phase at 6:00.
			Assert.Contains("PhaseIcon = icon_work (Sprite)\nDayString = \"Day 2\"\nPhaseString = \"Work 6:00\"\n", Run("call SkipPhase", "tick 3", "show"));
		}

		[Fact]
		public void TheSampleWorldsDayIsItsWorkLeisureAndRestPhases()
		{
			Start("sample/world.json");
			string day = Run("open PCUITimeManagerViewModel", "set SliderRectTransform.rect [0, 0, 300, 20]", "tick", "show");
			// The sample world splits the 300-pixel slider as 150, 50 and 100.
			Assert.Contains("DayGraphicWidth = 150\nLeisureGraphicWidth = 50\nRestGraphicWidth = 100\n", day);
			Assert.Contains("PhaseName = \"Leisure\"\nPhaseDescription = \"Citizens rest from work.\"\n", Run("call SkipPhase", "tick 3", "show"));
		}

		[Fact]
		public void TheSampleWorldsClockLosesNoMinute()
		{
			Start("sample/world.json");
			// Tick 726: 6:00 and 6 ticks of 24 minutes.
			Assert.Contains("PhaseTime = \"8:24 AM\"\n", Run("open PCUITimeManagerViewModel", "tick", "show"));
		}

		[Fact]
		public void PausedOverlayShowsWhenTimeStopsUnlessAWindowIsOpenAndItsButtonResumes()
		{
			Start("hud.json");
			Run("open PCGamePausedOverlayViewModel");
			Assert.StartsWith("event: EventGamePaused\n", Run("call PCTimeManager.Pause"));
			// While the game is paused, the clock refuses phase skips.
			Assert.Contains("CanSkipPhase = false\n", Run("open PCUITimeManagerViewModel"));
			Run("close");
			// The overlay's button resumes the game.
			Assert.StartsWith("event: EventGameUnpaused\n", Run("call OnLabelButtonPressed"));
			foreach (var window in new[] { "\"TechTree\"", "\"SaveLoadMenu\"", "\"QuestWindow\"" })
			{
				Run("call IUIController.OpenWindow " + window);
				// With any of these three windows open, Pause raises no overlay event. After each
				// window, the window is closed and the button resumes.
				Assert.DoesNotContain("event:", Run("call PCTimeManager.Pause"));
				Run("call IUIController.CloseWindow " + window, "call OnLabelButtonPressed");
			}
			// With no window open, Pause raises the overlay again.
			Assert.StartsWith("event: EventGamePaused\n", Run("call PCTimeManager.Pause"));
		}

		[Fact]
		public void TooltipDiscardsTheOverflowDownToTheReservedStockAndListsADerelictsLocks()
		{
			Start("hud.json");
			string wood = Run("open PCUniversalTooltipViewModel", "set ResourceToThrowAway @wood", "show");
			Assert.Contains("ShowThrowResourcesButton = true\n", wood);
			// The throw amount prints as a negative count of the resource.
			Assert.Contains("ResourceToThrowIcon = icon_wood (Sprite)\nResourcesToThrowAmountString = \"-20\"\n", wood);
			// 110 held, 100 reserved: only 10 go.
			Assert.Contains("ResourcesToThrowAmountString = \"-10\"\n", Run("call ThrowAwayResource"));
			// After the throw, wood sits at the reserved 100.
			Assert.Equal(100, ((PCResource)World("wood")).GetResourceValue());

			// A single lock gets a title and description, and is then tied to the saws perk.
			Run("set DeconstructionLocks [[null, -1, \"Saws\", \"Cut the wreck\"]]", "call DeconstructionLocks[0].SetTechRelatedData true @perk_saws");
			Assert.Contains("IsDeconstructionLocked = true\nPerkToRedirect = @perk_saws\nIsTechTreeUnlocked = false\nUnlockedByButtonTooltipTitle = \"Saws\"\n" +
				"UnlockedByButtonTooltipDescription = \"Cut the wreck\"\n", Run("set UnrestValueStringWithCap \"30/100\"", "show"));
			// The unrest string set earlier is still there on the next show.
			Assert.Contains("UnrestValueStringWithCap = \"30/100\"\n", Run("show"));
			string two = Run("set DeconstructionLocks [[null, -1, \"Saws\", \"Cut the wreck\"], [null, 2, \"Building\", \"Skilled hands\"]]", "show");
			// With two locks, the title becomes "Unlocked by". Each lock is written as "title -
			// description", and the locks are separated by a blank line.
			Assert.Contains("UnlockedByButtonTooltipTitle = \"Unlocked by\"\nUnlockedByButtonTooltipDescription = \"Saws - Cut the wreck\n\nBuilding - Skilled hands\"\n", two);
			// With no locks, the perk is cleared.
			Assert.Contains("PerkToRedirect = null\nIsTechTreeUnlocked = false\n", Run("set DeconstructionLocks null", "show"));
		}

		[Fact]
		public void HyperlinkWidgetsShowTheirAssetItsIdAndTheContext()
		{
			Start("hud.json");
			// The hyperlink model defaults to link_building, whose id is H1.
			Assert.Equal("GetHyperlinkAsset = @link_building\nHyperlinkID = \"H1\"\n", Show(Run("open PCHyperlinkAssetViewModel")));
			// Split('\n', 2)[1] drops the asset line that Show leaves, so only the id H6 of
			// link_tribe is compared.
			Assert.Equal("HyperlinkID = \"H6\"\n", Show(Run("call Set @link_tribe")).Split('\n', 2)[1]);
			// The context model prints the asset paired with its context string.
			Assert.Equal("Hyperlink = (@link_tribe, \"tribe_rivers\")\n", Show(Run("open PCContextHyperlinkViewModel [@link_tribe, \"tribe_rivers\"]")));
		}
	}
}
