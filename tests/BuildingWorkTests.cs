/*
 * Drives the game's building panels through the PlayerTest harness: each test loads a JSON world,
 * feeds text commands to Run and checks the text dump of the opened view model with substring
 * asserts, so expected strings must match field order and newlines exactly. Open restarts from the
 * building-work.json fixture, while the sample tests call Start on sample/world.json themselves.
 * Commands in one Run, and later Run calls, act on the same player state until the next Start, so
 * later asserts see the effects of earlier calls. A few tests reach into Player.Open or
 * Player.World to hook events and count how often they fire.
 */
using Xunit;

namespace Tests
{
	/// <summary>Building panels at work: workforce, modes, upgrades, production, shelters, services and police.</summary>
	public class BuildingWorkTests : PlayerTest
	{
		const string Workforce = "open PCBuildingWorkforceViewModel [@workshop_1, @wf_workshop]";

		/// <summary>
		/// Starts the building-work.json world afresh on every call and returns the output of the
		/// commands. A second Open in one test therefore drops whatever the first part changed, and
		/// the upgrade test relies on that after its Upgrade call.
		/// </summary>
		string Open(params string[] commands)
		{
			Start("building-work.json");
			return Run(commands);
		}

		[Fact]
		public void WorkforceShowsItsSlotTypesWorkersAndPriorityAndTakesAWorkerIntoASlot()
		{
			// The fixture starts with two of four places filled and logistic priority 3; the
			// raises in the priority test build on that value.
			string panel = Open(Workforce);
			Assert.Contains("WorkforceCountString = \"2/4\"\n", panel);
			Assert.Contains("CurrentLogisticPriorty = 3\nCanIncreaseLogisticPriority = true\nGetPriorityLabel = \"High\"\n", panel);
			Assert.Contains("IsLogisticPriorityFour = true\nIsLogisticPriorityFive = false\n", panel);
			// Mira (crafting 1) works, Oren is on his way; an opened crafting slot waits.
			string mira = Run("open PCBuildingWorkerEfficiencyViewModel $.WorkerEfficiencies[0]", "close");
			// Reading the info card's figures, 20.0 is Mira's share of daily cycles: a crafter's
			// 200 points a tick over 120 production ticks a day, against a cycle of 1200, gives
			// 200 * 120 / 1200 = 20.
			Assert.Contains("WorkerDailyEfficiencyString = \"20.0\"\n", mira);
			Assert.Contains("CitizenWorking = true\n", mira);
			Assert.Contains("Efficiency = 2\n", mira);
			Assert.Contains("SkillLevelIcon = level_1 (Sprite)\n", mira);
			Assert.Contains("CitizenOnWayToWork = true\n", Run("open PCBuildingWorkerEfficiencyViewModel $.WorkerEfficiencies[1]", "close"));

			string unskilled = Run("open PCBuildingWorkerTypeViewModel $.Slots[1]");
			// One of two unskilled places is taken. Another worker here would bring 10.00 cycles a
			// day, half of a crafter's 20, because an unskilled worker puts in 100 points rather
			// than 200.
			Assert.Contains("WorkerCountString = \"1/2\"\n", unskilled);
			Assert.Contains("DailyCyclesIncreaseString = \"10.00\"\n", unskilled);
			// AddWorker fills the remaining place and the warning text appears. RemoveWorker
			// undoes it, going back to the fixture's 1/2.
			string added = Run("call AddWorker");
			Assert.Contains("WorkerCountString = \"2/2\"\n", added);
			Assert.Contains("SkillSlotWarningString = \"All places taken\"\n", added);
			Assert.Contains("WorkerCountString = \"1/2\"\n", Run("call RemoveWorker"));
			// The slot view is closed first so the emblem tooltip opens over the workforce's first
			// skill slot; @tribe_rivers is the first tribe it lists.
			Assert.Contains("Tribes =\n  [0] @tribe_rivers\n", Run("close", "open PCTooltipTribeEmblemsViewModel @wf_workshop.WorkforceSkillsSlots[0]"));
		}

		[Fact]
		public void PriorityStopsAtItsHighestLevelAndEmergencyShiftWaitsForItsLaw()
		{
			Open(Workforce);
			// Two raises from 3: the first reaches 4 and the second is ignored, so 4 is the
			// highest level and the increase flag goes false there.
			string top = Run("call OnIncreaseLogisticPriorityButton", "call OnIncreaseLogisticPriorityButton");
			Assert.Contains("CurrentLogisticPriorty = 4\nCanIncreaseLogisticPriority = false\nGetPriorityLabel = \"Very high\"\n", top);
			// A direct set above the top is refused and the value stays 4, while 0 is accepted as
			// a level.
			Assert.Contains("CurrentLogisticPriorty = 4\n", Run("call SetLogisticPriority 5"));
			Assert.Contains("CurrentLogisticPriorty = 0\n", Run("call SetLogisticPriority 0"));

			// Turning the shift on needs nothing else. Once @law_shift is suspended, turning it
			// off is refused and the flag stays true, as the bare show confirms.
			Assert.Contains("IsEmergencyShiftEnabled = true\n", Run("call ToggleEmergencyShift true"));
			Run("set @law_shift.IsSuspended true", "call ToggleEmergencyShift false");
			Assert.Contains("IsEmergencyShiftEnabled = true\n", Run("show"));
		}

		[Fact]
		public void APreferredTribeSendsTheOthersAwayAndAStoppedWorkforceMakesNothing()
		{
			// The view is given its workforce and district by set commands. Its toggle only raises
			// EventPreferredTribeSelected; the choice takes effect when the panel's own
			// OnPreferredTribeSelected is called after close.
			string ash = Open(Workforce, "open PCPreferredTribeViewModel @tribe_ash", "set Workforce @wf_workshop", "set ClusterOfWorkforce @district", "show");
			Assert.Contains("CanSetAsPreferredClan = true\n", ash);
			Assert.Contains("event: EventPreferredTribeSelected @tribe_ash\n", Run("call OnTribeToggle true"));
			string panel = Run("close", "call OnPreferredTribeSelected @tribe_ash");
			// Choosing @tribe_ash sets index 1 and the workforce drops from 2/4 to 1/4, so the
			// worker of the other tribe leaves the place.
			Assert.Contains("PreferredTribeIndex = 1\n", panel);
			Assert.Contains("WorkforceCountString = \"1/4\"\n", panel);
			// Ada knows crafting but is of the other tribe: the crafting slot stays empty.
			Assert.Contains("CanAddWorker = false\n", Run("open PCBuildingWorkerTypeViewModel $.Slots[0]", "close"));

			// Stopping work for the building and its workforce makes the tools function's daily
			// output read 0.0.
			Assert.Contains("IsWorkStopped = true\n", Run("open PCStopProductionViewModel [@workshop_1, @wf_workshop]", "call OnStopWorkToggle true"));
			Assert.Contains("ProductionDailySingleResourceString = \"0.0\"\n", Run("open PCProductionOutputDataViewModel @workshop_tools"));
		}

		[Fact]
		public void AnEmptySkilledSlotShowsNoSkillLevel()
		{
			// The third efficiency entry is the crafting place the fixture leaves empty, so it has
			// no citizen and no skill icon, and it adds nothing to the day.
			string empty = Open(Workforce, "open PCBuildingWorkerEfficiencyViewModel $.WorkerEfficiencies[2]");
			Assert.Contains("CitizenInSlot = false\nIsSkillSlot = true\n", empty);
			Assert.Contains("SkillLevelIcon = null\n", empty);
			Assert.Contains("WorkerDailyEfficiencyString = \"0.0\"\n", empty);
		}

		[Fact]
		public void ASlotViewGivenAnotherSlotOrClosedNoLongerFollowsItsFormerCitizensWork()
		{
			Open(Workforce, "open PCBuildingWorkerEfficiencyViewModel $.WorkerEfficiencies[0]");
			// The opened view model is taken straight from the player so the test can count its
			// EventViewModelChanged raises.
			var view = (PC.ViewModels.PCBuildingWorkerEfficiencyViewModel)Player.Open;
			int refreshes = 0;
			view.EventViewModelChanged += () => refreshes++;
			// Adding work to the cycle Mira works on refreshes the view once while it shows her
			// slot.
			Run("call @tools_cycle_run.AddWork 1 100");
			Assert.Equal(1, refreshes);
			// After Set moves the view to the empty slot, the same work must not refresh it, so
			// Set has to drop the old citizen's subscription. The counter is zeroed only after the
			// switch, so any refresh raised by Set itself is not counted.
			Run("call Set $$.WorkerEfficiencies[2]");
			refreshes = 0;
			Run("call @tools_cycle_run.AddWork 1 100");
			Assert.Equal(0, refreshes);

			// Back on Mira's slot and then closed: closing must unsubscribe as well, so work after
			// close raises nothing.
			Run("call Set $$.WorkerEfficiencies[0]", "close");
			refreshes = 0;
			Run("call @tools_cycle_run.AddWork 1 100");
			Assert.Equal(0, refreshes);
		}

		[Fact]
		public void ASchoolTakesOnlyIdleCitizensOfItsTribesWhoCanStillLearn()
		{
			// Adding one learner fills the first of two places; the second stays empty because no
			// other citizen qualifies.
			string row = Open("open PCBuildingWorkforceSlotsViewModel [@school_1, @wf_school]", "open PCBuildingWorkerTypeViewModel $.Slots[0]", "call AddWorker");
			Assert.Contains("WorkerCountString = \"1/2\"\n", row);
			// Bo is idle but his tribe has all the experience there is.
			Assert.Contains("CanAddWorker = false\n", row);
			Assert.Contains("SkillSlotWarningString = \"BUILDINGPANEL_Worker_SlotWarningNoCitizen\"\n", row);
			Assert.Contains("TribeToGatheredExperienceDictionary =\n  [@tribe_rivers] 30\n", Run("open PCProductionEfficiencyViewModel @school_study"));
		}

		[Fact]
		public void APlacedBuildingSwitchesToAnUnlockedModeAndABlueprintListsItsUnlockedModes()
		{
			string modes = Open("open PCBuildingInstanceModesViewModel @workshop_1");
			// The placed building lists its two unlocked modes, with Tools active.
			Assert.Contains("ModesNames =\n  [0] \"Tools\"\n  [1] \"Repair\"\nActiveModeIndex = 0\n", modes);
			// Switching to Repair raises EventRefreshPanelEvent and the panel reads index 1.
			string repair = Run("call HandleModeSelected 1");
			Assert.Contains("event: EventRefreshPanelEvent\n", repair);
			Assert.Contains("ActiveModeIndex = 1\n", repair);
			// Index 2 lies past the two listed modes, so the selection is ignored and Repair stays
			// active.
			Assert.Contains("ActiveModeIndex = 1\n", Run("call HandleModeSelected 2"));
			// Activating the Tools mode from its own view raises OnModeActivated and puts the
			// building back on index 0, which the show after close confirms.
			Assert.Contains("event: OnModeActivated\n", Run("open PCBuildingModeViewModel [@workshop_tools, @workshop_1]", "call ToggleMode true"));
			Assert.Contains("ActiveModeIndex = 0\n", Run("close", "show"));

			Assert.Contains("Modes =\n  [0] @f_tools\n  [1] @f_repair\n", Run("open PCBuildingModesFromPCBuildingViewModel @b_workshop"));
			Assert.Contains("ModeName = \"Tools\"\n", Run("open PCBuildingModeFromPCBuildingViewModel @f_tools"));
			// With ListAlsoLockedModes set before Set, the list also takes the locked Planks mode
			// at index 1, which moves Repair to index 2.
			string blueprint = Run("open PCBuildingModesViewModel @b_workshop", "set ListAlsoLockedModes true", "call Set @b_workshop");
			Assert.Contains("ShowBuildingModesList = true\n", blueprint);
			// Planks waits for its perk: picking it changes nothing; Repair is unlocked.
			Assert.Contains("DefaultModeOverrideIndex = 0\n", Run("call OnModeSelected 1"));
			Assert.Contains("DefaultModeOverrideIndex = 2\n", Run("call OnModeSelected 2"));
			// The dropdown's index is passed on unchanged in EventIndexOnDropdownChanged.
			Assert.Contains("event: EventIndexOnDropdownChanged 1\n", Run("call OnFunctionIndexChanged 1"));
		}

		[Fact]
		public void AnUpgradeShowsItsTargetAndCostAndStartsBuildingIt()
		{
			string upgrade = Open("open PCBuildingUpgradeViewModel @workshop_1");
			// @workshop_1 upgrades to @b_workshop2. The cost line lists 10 wood and 4 tools, the
			// same as the info card's construction need for that upgrade.
			Assert.Contains("UpgradedBuilding = @b_workshop2\n", upgrade);
			Assert.Contains("CanUpgrade = true\n", upgrade);
			Assert.Contains("DerelictUpgradeResourceCost = \"Cost: <wood> 10  <tools> 4  </size>\"\n", upgrade);
			// Starting the upgrade turns CanUpgrade off, and the building's construction cycle now
			// carries the cancel-upgrade header.
			Assert.Contains("CanUpgrade = false\n", Run("call Upgrade"));
			Assert.Contains("CancelConstructionTooltipHeader = \"BUILDINGPANEL_Building_CancelUpgrade_Button\"\n",
				Run("open PCBuildingCancelConstructionViewModel @s_workshop.ProvideConstructionCycleProvider"));

			// This fresh Open resets the world and undoes the upgrade just started.
			string button = Open("open PCBuildingUpgradeButtonViewModel @workshop_1");
			Assert.Contains("event: EventSetupButton @workshop_1 @b_workshop2\n", button);
			Assert.Contains("ButtonIsInteractable = true\nIsUpgradable = true\n", button);
			// With the upgrade unlocked and possible, the click raises no event, unlike the locked
			// case that redirects to the tech tree.
			Assert.DoesNotContain("event:", Run("call UpgradeButtonClicked"));
		}

		[Fact]
		public void TheUpgradeButtonOfABuildingWithNoNextLevelIsNotUpgradable()
		{
			// Retargeting the button to @warehouse_1, which has no next level, turns both flags
			// off.
			Assert.Contains("ButtonIsInteractable = false\nIsUpgradable = false\n", Open("open PCBuildingUpgradeButtonViewModel @workshop_1", "call Set @warehouse_1"));
		}

		[Fact]
		public void TheSampleSmithsAreAmongTheActiveTribesTheWorkshopPrefersAndTheCraftersEmblems()
		{
			// The sample world uses bw_ ids and is loaded with Start rather than Open.
			Start("sample/world.json");
			Run("open PCBuildingWorkforceViewModel [@bw_workshop_1, @bw_wf_workshop]");
			// In the sample, the smiths tribe sits at index 2 of the preferred-tribe choices.
			Assert.Contains("PreferredTribeIndex = 2\n", Run("call OnPreferredTribeSelected @bw_tribe_smiths"));
			Assert.Contains("Tribes =\n  [0] @bw_tribe_smiths\n", Run("open PCTooltipTribeEmblemsViewModel @bw_wf_workshop.WorkforceSkillsSlots[0]"));
		}

		[Fact]
		public void ALockedUpgradeSendsThePlayerToTheTechTreeAndNamesThePerkThatUnlocksIt()
		{
			// After jumping straight to @b_workshop2, the next level, Factory, still needs
			// @perk_factory.
			string button = Open("call @workshop_1.UpgradeImmediate @b_workshop2", "open PCBuildingUpgradeButtonViewModel @workshop_1");
			Assert.Contains("ButtonIsInteractable = true\n", button);
			Assert.Contains("ButtonText = \"Factory\"\n", button);
			// A click on that locked upgrade raises EventRedirectToTechTree.
			Assert.Contains("event: EventRedirectToTechTree\n", Run("call UpgradeButtonClicked"));
			string perk = Run("open PCBuildingPerkUpgradeViewModel @workshop_1");
			Assert.Contains("UnlockTargetPerk = @perk_factory\n", perk);
			Assert.Contains("NextUnlockBuildingNameString = \"Factory\"\n", perk);
			// Once the tech-tree content lock is active, the same button is no longer
			// interactable.
			Assert.Contains("ButtonIsInteractable = false\n", Run("call @locks.SetLockTypeActive PCContentLockManagerState.EContentLockType.TechTree true", "open PCBuildingUpgradeButtonViewModel @workshop_1"));
		}

		[Fact]
		public void ProductionChainShowsProgressProductsAndHeapsPausesAndGreysWhenWorkersRest()
		{
			string chain = Open("open PCProductionChainViewModel @workshop_tools");
			// The fixture's tools cycle stands at 25% and is running.
			Assert.Contains("ProgressString = \"25%\"\nIsProductionPaused = false\n", chain);
			Assert.Contains("Heaps =\n  [0] @tools_heap\nSupplies =\n  [0] @workshop_wood\n", chain);
			Assert.Contains("IsProductionPaused = true\n", Run("call OnProductionPauseToggle true"));
			// The rest phase, together with Mira leaving her workplace, marks the chain's workers
			// as resting.
			Assert.Contains("WorkersResting = true\n", Run("set @schedule.Phase \"Phase_Rest\"", "call @mira.SetInWorkplace false", "show"));
			// The generator's bar reads 0.75 here; the sample generator test shows it counting
			// down.
			Assert.Contains("Progress = 0.75\n", Run("open PCProductionChainProgressViewModel @gen_power"));
			string repair = Run("open PCBuildingActionProgressViewModel @repair_action");
			Assert.Contains("ActionProgress = 0.6\nActivationDescriptionKey = \"Mend what is broken\"\n", repair);
			// The repair action has its own pause toggle, under a different method name from the
			// chain's.
			Assert.Contains("IsProductionPaused = true\n", Run("call OnPauseProductionToggle true"));
		}

		[Fact]
		public void TicksWorkTheCycleUnlessPausedAndAFinishedCycleTurnsTheSuppliesIntoTheHeap()
		{
			// Once a production tick (10 ticks) Mira puts 100 points and her crafting's 100 into the function's cycle of 1200.
			Assert.Contains("ProgressString = \"25%\"\n", Open("open PCProductionChainViewModel @workshop_tools", "tick 9", "show"));
			// Progress moves in steps of a production tick. After nine ticks it still reads 25%,
			// or 300 of 1200, and the tenth adds 200 to make 500, or 41.7%, shown as 42%. Likewise
			// 100/1200, or 8.3%, reads 9% below, so the asserted strings are rounded up.
			Assert.Contains("ProgressString = \"42%\"\n", Run("tick", "show"));
			// While the chain is paused, ten ticks add nothing.
			Assert.Contains("ProgressString = \"42%\"\n", Run("call OnProductionPauseToggle true", "tick 10", "show"));
			// The 100 points past the cycle's end go into the next.
			Assert.Contains("ProgressString = \"9%\"\n", Run("call OnProductionPauseToggle false", "tick 40", "show"));
			// Four production ticks add 800 to 500, which ends one cycle. The finished cycle puts
			// one tool on the heap, making 4, and takes 2 wood, leaving 4 of 20.
			Assert.Contains("HeapAmountString = \"4\"\n", Run("open PCHeapViewModel $.Heaps[0]", "close"));
			Assert.Contains("SupplyValueString = \"4/20\"\n", Run("open PCSupplyViewModel $.Supplies[0]"));
		}

		[Fact]
		public void ADayOfTicksMakesTheCyclesTheEfficiencyTooltipReckons()
		{
			Start("sample/world.json");
			// Mira's 20 and Oren's 10 of 100 in each production tick of the day's 30 work ticks; none in its other 30: from 0.25, a tool a day.
			string tooltip = Run("call @bw_oren.SetInWorkplace true", "open PCProductionEfficiencyViewModel @bw_workshop_tools");
			Assert.Contains("DailyCyclesString = \"0.90\"\n", tooltip);
			// A full day of 60 ticks takes progress from 0.25 to 0.25 + 0.9 = 1.15, so one cycle
			// ends and the heap grows by one to 4.
			Assert.Contains("HeapAmountString = \"4\"\n", Run("tick 60", "open PCHeapViewModel @bw_tools_heap"));
		}

		[Fact]
		public void AProductionTickWorthMoreThanACycleEndsEachWholeCycleWhileTheSuppliesHoldItsMaterials()
		{
			// Crafting level 2 and a 30-point cycle are set by command, so one production tick of
			// 40 points is worth more than a whole cycle.
			Start("sample/world.json");
			// Mira's 30 and Oren's 10 a production tick of a cycle of 30: 4 cycles a day.
			Assert.Contains("DailyCyclesString = \"4.00\"\n", Run("set @bw_smiths_crafting.Level 2", "set @bw_mode_tools_asset.Data.FunctionProductionPoints 30",
				"call @bw_oren.SetInWorkplace true", "open PCProductionEfficiencyViewModel @bw_workshop_tools"));
			// Wood for 3 cycles: from 0.25 they end at 1.58, 1.92 and 2.25, and the fourth waits for wood, full.
			Assert.Contains("Progress = 1\n", Run("set @bw_workshop_wood.Amount 6", "open PCProductionChainViewModel @bw_workshop_tools", "tick 60", "show"));
			// The three cycles the wood can pay for end, taking the heap from 3 to 6.
			Assert.Contains("HeapAmountString = \"6\"\n", Run("open PCHeapViewModel @bw_tools_heap"));
			// With wood, the next production tick ends it and one more.
			Assert.Contains("ProgressString = \"59%\"\n", Run("set @bw_workshop_wood.Amount 20", "open PCProductionChainViewModel @bw_workshop_tools", "tick 10", "show"));
			// Two more cycles end in that production tick, taking the heap from 6 to 8.
			Assert.Contains("HeapAmountString = \"8\"\n", Run("open PCHeapViewModel @bw_tools_heap"));
		}

		[Fact]
		public void AnEmergencyShiftWorksOnIntoTheRestPhaseAsTheTooltipReckons()
		{
			Start("sample/world.json");
			// 30 points of 100 in the day's 3 production ticks of work and, with the shift, the rest phase's first: from 0.25, 1.45 cycles.
			string tooltip = Run("call @bw_oren.SetInWorkplace true", "open PCBuildingWorkforceViewModel [@bw_workshop_1, @bw_wf_workshop]", "call ToggleEmergencyShift true",
				"open PCProductionEfficiencyViewModel @bw_workshop_tools");
			Assert.Contains("DailyCyclesString = \"1.20\"\n", tooltip);
			// A day of 60 ticks takes progress from 0.25 to 1.45: one cycle ends and 0.45 remains,
			// shown as 46%.
			Assert.Contains("ProgressString = \"46%\"\n", Run("open PCProductionChainViewModel @bw_workshop_tools", "tick 60", "show"));
			// That one cycle brings the heap from 3 to 4.
			Assert.Contains("HeapAmountString = \"4\"\n", Run("open PCHeapViewModel @bw_tools_heap"));
		}

		[Fact]
		public void ACycleWaitsForTheMaterialsItsSuppliesLackAndTellsWhenTheyAreThere()
		{
			// Wood is cut to 1 before the chain opens, below the 2 a cycle needs.
			Open("set @workshop_wood.Amount 1", "open PCProductionChainViewModel @workshop_tools");
			// The production submodule is fetched from the world by its id so the test can
			// subscribe to its supply events directly.
			Player.World.TryGetObject("tools_sub", out var found);
			var production = (PC.PCBuildingFunctionModuleProductionSubmodule)found;
			var told = new System.Collections.Generic.List<string>();
			production.EventNeededSuppliesAreUnprepared += _ => told.Add("short");
			production.EventNeededSuppliesArePrepared += _ => told.Add("ready");
			// 2 wood a cycle, 1 in the supply: the cycle stays, the supply too.
			Assert.Contains("ProgressString = \"25%\"\n", Run("tick 60", "show"));
			Assert.Contains("SupplyValueString = \"1/20\"\n", Run("open PCSupplyViewModel $.Supplies[0]", "close"));
			// With 2 wood, the waiting cycle resumes at once: one production tick adds 200 to 300,
			// giving 42%.
			Assert.Contains("ProgressString = \"42%\"\n", Run("set @workshop_wood.Amount 2", "tick 10", "show"));
			// Without supplies it waits as well, and the buildings' ticks go on.
			Assert.Contains("ProgressString = \"42%\"\n", Run("set @tools_sub.Supplies null", "tick 60", "show"));
			// Restoring the supplies lets one production tick add 200 to 500, giving 59%.
			Assert.Contains("ProgressString = \"59%\"\n", Run("set @tools_sub.Supplies @workshop_supplies", "tick 10", "show"));
			// Each event fires once per change of state, not once per waiting production tick: the
			// six starved production ticks of the first wait give a single short.
			Assert.Equal(new[] { "short", "ready", "short", "ready" }, told);
		}

		[Fact]
		public void TheSampleGeneratorBurnsItsWoodOnItsOwnClockWithoutWorkers()
		{
			Start("sample/world.json");
			// A cycle of 4 production ticks, a quarter gone; the bar counts down and starts full again.
			Assert.Contains("Progress = 0.5\n", Run("open PCProductionChainProgressViewModel @bw_gen_power", "tick 10", "show"));
			// Two more reach the end of the cycle; the next cycle starts and the bar reads 1
			// again.
			Assert.Contains("Progress = 1\n", Run("tick 20", "show"));
			// The burnt cycle has taken wood from the generator's supply, leaving 2 of 10.
			Assert.Contains("SupplyValueString = \"2/10\"\n", Run("open PCSupplyViewModel @bw_gen_wood"));
		}

		[Fact]
		public void TheSampleGeneratorsEfficiencyTooltipOpensOnItsWorkforce()
		{
			Start("sample/world.json");
			// The generator works without workers, yet its efficiency tooltip still finds its
			// daily resources available.
			string tooltip = Run("open PCProductionEfficiencyViewModel @bw_gen_power");
			Assert.Contains("DailyUsageResourcesAvailable = true\n", tooltip);
			Assert.Contains("ProductionDailySingleResourceString = \"0.0\"\n", Run("open PCProductionOutputDataViewModel @bw_gen_power"));
			string workforce = Run("open PCBuildingWorkforceViewModel [@bw_generator_1, @bw_wf_generator]");
			Assert.Contains("WorkforceCountString = \"0/2\"\n", workforce);
			// The dump must carry no exception text, so the workforce panel of a building with no
			// workers renders without error.
			Assert.DoesNotContain("Exception", workforce);
		}

		[Fact]
		public void TheSampleRepairModeIsWorkedByTheWorkshopsWorkersWithItsWood()
		{
			Start("sample/world.json");
			// Repair is mode index 1 in the sample and is selected before the action's view opens.
			Run("open PCBuildingInstanceModesViewModel @bw_workshop_1", "call HandleModeSelected 1", "open PCBuildingActionProgressViewModel @bw_repair_action");
			// Mira's 20 points a production tick of the repair's 100.
			Assert.Contains("ActionProgress = 0.8\n", Run("tick 10", "show"));
			// One more production tick adds 0.2 to 0.8 and reaches 1.0, so the repair completes
			// and the bar starts again from 0.
			Assert.Contains("ActionProgress = 0\n", Run("tick 10", "show"));
			// The repair took its wood from the workshop's supply, leaving 4 of 20.
			Assert.Contains("SupplyValueString = \"4/20\"\n", Run("open PCSupplyViewModel @bw_workshop_wood"));
		}

		[Fact]
		public void EfficiencyTooltipShowsDailyUseAndOutputWorkerSharesCyclesAndTraitEffects()
		{
			string tooltip = Open("open PCProductionEfficiencyViewModel @workshop_tools");
			// The 30.00 cycles are Mira's 20 plus 10 from the one unskilled worker. Each share is
			// points a tick * 120 production ticks / 1200, and 100 * 120 / 1200 = 10 for the
			// unskilled place.
			Assert.Contains("DailyCyclesString = \"30.00\"\nUnskilledWorkerEfficiencyIncreaseString = \"10.00\"\n", tooltip);
			Assert.Contains("AffectingTraits =\n  [0] @trait_sharp_tools\n  [1] @trait_guild\n", tooltip);
			// Daily wood use is 30 cycles * 2 wood = 60.
			Assert.Contains("EfficiencyValueString = \"+60.0\"\n", Run("open PCProductionEfficiencyResourcesViewModel $.DailyUsageResources[0]", "close"));
			// The +20 and +10 are the skilled and unskilled shares of the 30 cycles, at one tool
			// each.
			Assert.Contains("EfficiencyValueString = \"+20.0\"\n", Run("open PCProductionEfficiencyResourcesViewModel $.DailyProductResourcesForSkilledWorkers[0]", "close"));
			Assert.Contains("EfficiencyValueString = \"+10.0\"\n", Run("open PCProductionEfficiencyResourcesViewModel $.DailyProductResourcesForUnskilledWorkers[0]", "close"));
			// The shift adds half the leisure phase here, half the work phase to the daily output.
			Assert.Contains("DailyCyclesString = \"35.00\"\n", Run("call @wf_workshop.set_IsEmergencyShiftEnabled true", "call Set null", "call Set @workshop_tools"));
			// The output view opens after the shift went on, so its 45.0 includes the shift.
			string output = Run("open PCProductionOutputDataViewModel @workshop_tools");
			Assert.Contains("ProductionDailySingleResourceIcon = icon_tools (Sprite)\nProductionDailySingleResourceString = \"45.0\"\n", output);
			Assert.Contains("ProductionDailySingleResourceString = \"45.0\"\n", Run("open PCProductionOutputResourceViewModel $.ProductionDailyResourcesList[0]"));

			// Each trait view is given @tools_module before its change is read: sharp tools adds
			// +6.0 and the guild +30.0 to the daily output.
			Assert.Contains("EfficiencyValueString = \"+6.0\"\n", Run("open PCProductionAffectingTraitInstanceViewModel @trait_sharp_tools",
				"set ResourceProductionModule @tools_module", "open PCProductionEfficiencyResourcesViewModel $.DailyOutputTraitChange[0]"));
			Assert.Contains("EfficiencyValueString = \"+30.0\"\n", Run("open PCProductionAffectingTraitInstanceViewModel @trait_guild",
				"set ResourceProductionModule @tools_module", "open PCProductionEfficiencyResourcesViewModel $.DailyOutputTraitChange[0]"));
		}

		[Fact]
		public void ElectricityModuleShowsUseGenerationAndWhatIsLeftInTheGrid()
		{
			string workshop = Open("open PCElectricityModuleViewModel @s_workshop");
			// The workshop draws 20, and the grid has 20 left with the generator's 50 in it.
			Assert.Contains("PowerModifier = -20\nPowerInGrid = 20\n", workshop);
			Assert.Contains("IsElectricityFunctional = true\n", workshop);
			Assert.Contains("BUILDINGPANEL_Electricity_PowerInGrid50\n", workshop);
			string generator = Run("open PCElectricityModuleViewModel @s_generator");
			Assert.Contains("IsPowerGeneratorBuilding = true\n", generator);
			Assert.Contains("PowerConsumptionInformationLabelWithSign = \"+50\"\n", generator);
			Assert.Contains("ProductionSubmodule = @gen_sub\n", generator);
			// The workshop's module has no production submodule, unlike the generator's @gen_sub.
			Assert.Contains("ProductionSubmodule = null\n", workshop);
			// Without the generator's power the workshop stops and asks for it.
			string dark = Run("set @gen_service.ProvidedEnergy 0", "tick", "open PCElectricityModuleViewModel @s_workshop");
			// With the generator giving 0 after a tick, the grid falls by its 50, from 20 to -30.
			Assert.Contains("PowerInGrid = -30\n", dark);
			Assert.Contains("IsElectricityFunctional = false\n", dark);
			Assert.Contains("BUILDINGPANEL_Electricity_ProvidePower\"", dark);
		}

		[Fact]
		public void ShelterListsResidentsThenNewcomersThenFreePlacesWithItsRoomTrait()
		{
			string house = Open("open PCShelterViewModel @holder_house");
			// Residents counts 2 though three citizens are listed, because Ada is still moving in.
			Assert.Contains("ResidentsString = \"2\"\nTotalSlotsString = \"/5\"\n", house);
			// Residents come first, then the newcomer, then one null for each free place.
			Assert.Contains("Slots =\n  [0] @mira\n  [1] @oren\n  [2] @ada\n  [3] null\n  [4] null\n", house);
			Assert.Contains("ActiveModifyBuildingFunctionCapacityTraits =\n  [0] @trait_roomy\n", house);
			string ada = Run("open PCCitizenViewModel", "set BuildingInstance @house_1", "call Set @ada");
			Assert.Contains("CitizenMoving = true\n", ada);
			// Set null shows an empty place with its empty-slot key.
			string empty = Run("call Set null");
			Assert.Contains("CitizenInResidence = false\nCitizenShelterSlotEmptyOrOccupiedDescription = \"BUILDINGPANEL_Shelter_SlotDescription_Empty\"\n", empty);
		}

		[Fact]
		public void ServiceListsItsGuestsWithHealingProgressAndFreePlacesAndTheNeedsItServes()
		{
			string clinic = Open("open PCServiceViewModel @clinic_slots", "set BuildingInstance @clinic_1", "show");
			// Each slot pairs a citizen with a flag; one of three places is taken, and the free
			// ones read (null, false).
			Assert.Contains("SlotsString = \"1\"\nSlotsAvailableString = \"/3\"\nSlots =\n  [0] (@bo, true)\n  [1] (null, false)\n  [2] (null, false)\nHeaderKey = \"Patients\"\n", clinic);
			string slot = Run("open PCServiceSlotViewModel $.Slots[0]");
			Assert.Contains("CitizenIsHealingInHospital = true\n", slot);
			Assert.Contains("HealthNeedValue = 0.7\n", slot);
			// Building and slot pair are set before Set @bo, and the view then reports the
			// hospital stay and 40% healing.
			string bo = Run("open PCCitizenViewModel", "set BuildingInstance @clinic_1", "call SlotViewModel.Set [@bo, true]", "call Set @bo");
			Assert.Contains("CitizenHospitalized = true\n", bo);
			Assert.Contains("HealingProgressDescription = \"Healed 40%\"\n", bo);

			// The clinic serves two needs, the second being Leisure, while the warehouse serves
			// none and gets an empty list.
			Assert.Contains("NamesByIcons =\n  [0] PCBuildingNeedFullfillmentData\n  [1] PCBuildingNeedFullfillmentData\n", Run("open PCBuildingNeedsFullfillmentViewModel @clinic_1"));
			Assert.Contains("Icon = icon_leisure (Sprite)\nName = \"Leisure\"\nDescription = \"Time off\"\n", Run("open PCBuildingNeedFullfillmentViewModel $.NamesByIcons[1]"));
			Assert.Contains("NamesByIcons = []\n", Run("open PCBuildingNeedsFullfillmentViewModel @warehouse_1"));
		}

		[Fact]
		public void InfoCardShowsTheModesDailyUseAndOutputItsSlotsResidentsGuestsAndExperience()
		{
			// Full slots: 2 unskilled at 100 and 2 crafters at 100 + 100 put in 600 points a tick; a day's
			// 1200 ticks are 120 production ticks, so 120 * 600 / 1200 = 60 cycles of 1 tool for 2 wood.
			string card = Open("open PCBuildingInfoViewModel @b_workshop");
			Assert.Contains("TechnicalDescription = \"Makes tools Hammers and saws\"\n", card);
			// The blueprint's slot rows pair a skill, or null for unskilled places, with a
			// capacity.
			Assert.Contains("Slots =\n  [0] (@skill_crafting, 2)\n  [1] (null, 3)\n", card);
			// The 120 wood a day is 60 cycles * 2 wood.
			Assert.Contains("EfficiencyValueString = \"+120.0\"\n", Run("open PCProductionEfficiencyResourcesViewModel $.UsedResourcesForProduction[0]", "close"));
			Assert.Contains("EfficiencyValueString = \"+60.0\"\n", Run("open PCProductionEfficiencyResourcesViewModel $.ProducedResources[0]", "close"));
			Assert.Contains("SkillIcon = icon_crafting (Sprite)\nSkillSlotCapacityString = \"2\"\n", Run("open PCSkillSlotViewModel $.Slots[0]", "close"));
			Assert.Contains("SkillIcon = icon_citizen (Sprite)\nSkillSlotCapacityString = \"3\"\n", Run("open PCSkillSlotViewModel $.Slots[1]", "close"));
			// Function index 3 is past the workshop's modes, so the card has no produced resources
			// and hides its slots.
			string past = Run("call SetFunctionIndex 3");
			Assert.Contains("ProducedResources = null\n", past);
			Assert.Contains("ShowSlots = false\nSlots = []\n", past);
			// With BuildingToUpgradeFrom set, Set on @b_workshop2 shows that upgrade's
			// construction cost.
			Assert.Contains("ConstructionResourcesNeed = [Wood 10, Tools 4]\n", Run("set BuildingToUpgradeFrom @b_workshop", "call Set @b_workshop2"));

			// BuildingToUpgradeFrom is cleared first, and the card then steps through the house,
			// clinic and generator blueprints.
			Assert.Contains("ShowShelterInfo = true\nIsHoldingResidents = true\nTotalResidentsString = \"5\"\n", Run("set BuildingToUpgradeFrom null", "call Set @b_house"));
			Assert.Contains("TotalGuestsString = \"3\"\nIsServiceBuilding = true\n", Run("call Set @b_clinic"));
			Assert.Contains("IsElectricityGeneratorBuilding = true\nElectricityGeneratedAmount = \"50\"\n", Run("call Set @b_generator"));
			// A school's cycle of 100 points gives half as much experience; its two learners run 240 cycles a day.
			Assert.Contains("IsExperienceGatheringType = true\nExperienceGatheredOnCycleFinishString = \"12000\"\n", Run("call Set @b_school"));
		}

		[Fact]
		public void PolicePointShowsItsDistrictsCrimeAndItsEfficiency()
		{
			// The point's district has crime 12, and the point works at 3.
			Assert.Contains("CrimeValue = 12\nPolicePointEfficiencyString = \"3\"\n", Open("open PCFunctionPolicePointViewModel @police_handler"));
			// A police point that lies in no district has no crime manager, and its view still
			// opens with null there.
			Assert.Contains("ClusterCrimeManager = null\n", Run("open PCFunctionPolicePointViewModel @nowhere_police"));
		}
	}
}
