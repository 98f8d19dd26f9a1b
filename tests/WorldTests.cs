/*
 * Exercises the derelict, deposit, expedition, scavenger camp, radio, immigration and
 * point-of-interest view models with a scripted player. Start loads world.json, Run sends commands
 * and returns what they print, and the asserts search that text. Opened views stack and close
 * returns to the previous one, so a call after close acts on the outer view. WorldObject and
 * managers resolved from the container let a test change the world directly. CountRedraws hooks
 * whichever view is open at that moment, to check how often such changes redraw it.
 */
using PC;
using VM.MVVM;
using Xunit;

namespace Tests
{
	/// <summary>Derelicts, scavenging and deposits, expeditions and camps, the radio tower, immigration and points of interest.</summary>
	public class WorldTests : PlayerTest
	{
		/// <summary>
		/// Fetches a world object by id and casts it to the caller's type.
		/// </summary>
		T WorldObject<T>(string id)
		{
			Player.World.TryGetObject(id, out var value);
			return (T)value;
		}

		/// <summary>Counts the open view model's redraws from now on.</summary>
		System.Func<int> CountRedraws()
		{
			// The counter is captured by both the handler and the returned function, so each call
			// of the result reads the live count; it counts only the view that was open when
			// CountRedraws ran.
			int redraws = 0;
			((MVVMViewModel)Player.Open).EventViewModelChanged += () => redraws++;
			return () => redraws;
		}

		[Fact]
		public void DerelictScavengesItsOpenLootThenSpendsTheKeyWhenNothingIsLeftAndCancels()
		{
			Start("world.json");
			string panel = Run("open PCDerelictViewModel @dmc_wreck");
			// Infection chance of the open loot, as a percent.
			Assert.Contains("InfectionChanceString = \"20%\"\n", panel);
			// The key is held, but open loot comes first: the button's text and its key both say scavenge.
			Assert.Contains("ScavengeButtonText = \"Scavenge\"\n", panel);
			// The button text and its localisation key must agree.
			Assert.Contains("ScavengeButtonTextKey = \"BUILDINGPANEL_Building_Scavenge_Button\"\n", panel);
			// The open loot is 10 wood.
			Assert.Contains("UnlockedResources = [Wood 10]\n", panel);
			// Each token is listed with its chance.
			Assert.Contains("TokensWithChances =\n  [0] (@tok_fever, 30)\n", panel);
			string scavenging = Run("call ScavengeDerelict");
			// While scavenging, the scavenge can be cancelled.
			Assert.Contains("IsDuringScavenging = true\nCanCancelScavenge = true\n", scavenging);
			Assert.Contains("ScavengeButtonText = \"Scavenging...\"\n", scavenging);
			// The scavenge takes up one logistic action; the actions view is closed again at once
			// so later calls go to the derelict view.
			Assert.Contains("LogisticActions = 1\n", Run("open PCLogisticActionsViewModel", "close"));
			// Progress is pushed on the module object directly, and the open view prints 0.5.
			Assert.Contains("ScavengingProgress = 0.5\n", Run("call @dmc_wreck.UpdateScavengeProgress 0.5"));
			// The wood is brought back; what is left (copper) lies in the vault, closed by a key.
			string done = Run("call @dmc_wreck.UpdateScavengeProgress 1");
			// Completing the scavenge brings the loot home; wood's stock is 60 after the 10 from
			// the loot.
			Assert.Equal(60, WorldObject<PCResource>("wood").GetResourceValue());
			Assert.Contains("event: EventAnyDerelictModuleChangedState\n", done);
			// The open loot is used up.
			Assert.Contains("UnlockedResources = []\n", done);
			Assert.Contains("ScavengeButtonText = \"Unlock and scavenge\"\n", done);
			Assert.Contains("ScavengeButtonTextKey = \"BUILDINGPANEL_Building_UnlockAndScavenge_Button\"\n", done);
			// With no open loot, the key opens the vault first: its copper and its infection chance come in.
			string vault = Run("call ScavengeDerelict");
			// The vault's infection chance replaces the loot's chance.
			Assert.Contains("InfectionChanceString = \"60%\"\n", vault);
			Assert.Contains("UnlockedResources = [Copper 6]\n", vault);
			// The keycard stock drops to 0.
			Assert.Equal(0, WorldObject<PCResource>("keycard").GetResourceValue());
			string cancelled = Run("call CancelScavenging");
			// Cancelling ends scavenging and frees the logistic action, as the next line checks.
			Assert.Contains("IsDuringScavenging = false\nCanCancelScavenge = false\n", cancelled);
			Assert.Contains("LogisticActions = 0\n", Run("open PCLogisticActionsViewModel"));
		}

		[Fact]
		public void ScavengeButtonListsEveryReasonItIsRefused()
		{
			Start("world.json");
			// The mast stands on a height and its only module is locked: climbing gear and nothing to take.
			Assert.Contains("IsScavengeButtonInteractable = false\nShowScavengeTooltip = true\nScavengeButtonTooltipText = \"Needs climbing gear\n\nNothing selected\"\n",
				Run("open PCDerelictScavengeActionViewModel @dmc_tower"));
			// The scavenge action view is opened on top of the wreck's derelict panel, whose
			// resource toggles decide what is selected.
			Run("close", "open PCDerelictViewModel @dmc_wreck", "open PCDerelictScavengeActionViewModel @dmc_wreck");
			// The wreck has open loot and nothing else in the way.
			Assert.Contains("IsScavengeButtonInteractable = true\n", Run("show"));
			// The panel's toggle leaves the wood behind: nothing is selected, though the vault's key could still open it.
			Run("close", "call OnResourceToggle @wood false");
			// Reopened after the toggle, the view lists only the selection reason.
			Assert.Contains("ScavengeButtonTooltipText = \"Nothing selected\"\n", Run("open PCDerelictScavengeActionViewModel @dmc_wreck"));
			// The city's ventures are at their limit: that reason comes last.
			Run("set @logistics.State.CurrentLogisticActions 2", "close");
			// Reasons are joined by blank lines, with the venture limit after the selection.
			Assert.Contains("ScavengeButtonTooltipText = \"Nothing selected\n\nToo many ventures\"\n", Run("open PCDerelictScavengeActionViewModel @dmc_wreck"));
			// The actions view agrees that no action is available.
			Assert.Contains("IsActionAvailable = false\n", Run("open PCLogisticActionsViewModel"));
		}

		[Fact]
		public void ModuleListsItsLocksAndOpensWithAnAccessKey()
		{
			Start("world.json");
			string vault = Run("open PCDerelictModuleViewModel @m_vault");
			// The vault is locked by a key the player holds, so the button is shown and usable.
			Assert.Contains("ShowUnlockButton = true\nUnlockButtonInteractable = true\n", vault);
			// The tooltip's title and description come from the key resource.
			Assert.Contains("UnlockedByButtonTooltipTitle = \"Keycard\"\nUnlockedByButtonTooltipDescription = \"TOOLTIP_Keycard\"\n", vault);
			// Unlocking clears the locks and flips both locked flags.
			string opened = Run("call UnlockModule");
			Assert.Contains("Locks = []\n", opened);
			Assert.Contains("IsLocked = false\nIsUnlocked = true\n", opened);
			// The keycard is spent.
			Assert.Equal(0, WorldObject<PCResource>("keycard").GetResourceValue());
			// The reactor needs a skill, a perk (its unknown second tech is skipped) and a key, in that order.
			string reactor = Run("close", "open PCDerelictModuleViewModel @m_reactor");
			// The reactor's perk is still locked, so the module counts as locked by tech.
			Assert.Contains("IsLockedByTech = true\nIsNotLockedByTech = false\nLockPerk = @perk_diving\n", reactor);
			// One entry per lock, with name and description joined by a dash and entries separated
			// by blank lines; the perk's entry names the building it gives.
			Assert.Contains("UnlockedByButtonTooltipDescription = \"Scavenging - Finds more in ruins\n\nDiving hut - BUILDING_DivingHut_Description\n\nKeycard - TOOLTIP_Keycard\"\n", reactor);
			// The button sends the lock perk in its event.
			Assert.Contains("event: EventUnlockedByButtonDown @perk_diving\n", Run("call OnUnlockedByButtonDown"));
			// Opens the first of the module's locks.
			string skill = Run("open PCDerelictModuleLockViewModel $.Locks[0]");
			Assert.Contains("LockIcon = icon_scavenging (Sprite)\nLockLevelString = \"1\"\nHasSkillLevel = true\n", skill);
			// The second lock is the perk; while the perk is locked, the lock shows the default
			// tech icon.
			string tech = Run("close", "open PCDerelictModuleLockViewModel $.Locks[1]");
			Assert.Contains("LockIcon = icon_tech_default (Sprite)\n", tech);
			// Pressing the button points the player at the perk.
			Assert.Contains("event: EventUnlockedButtonDownOnTech @perk_diving\n", Run("call OnUnlockedByButton"));
			// Once researched, the perk sends the player to the building it gives.
			Run("set @perk_diving.Locked false");
			// With the perk researched, show reprints the lock with the building icon.
			Assert.Contains("LockIcon = icon_building_default (Sprite)\n", Run("show"));
			// The button now points at the building the perk unlocks.
			Assert.Contains("event: EventUnlockedButtonDownOnBuilding @b_diving_hut\n", Run("call OnUnlockedByButton"));
		}

		[Fact]
		public void DerelictShowsWhoWaitsInsideItsProgressAndTheVisitedModules()
		{
			Start("world.json");
			// The new-citizens view is opened on the wreck's structure.
			string people = Run("open PCDerelictNewCitizensViewModel @s_wreck");
			// A known tribe waits inside, so no new-tribe label is shown.
			Assert.Contains("ShowTribeCitizenCountInDerelict = true\nDerelictContainsTribe = true\nShowNewTribeLabel = false\nDerelictName = \"Crashed freighter\"\nTribeInDerelictName = \"Rivers\"\n", people);
			Assert.Contains("TribeInDerelictIcon = emblem_rivers (Sprite)\n", people);
			// Three of its citizens wait there.
			Assert.Contains("TribeCitizenCountInDerelictString = \"3\"\n", people);
			// Before the first module is approached, nobody is counted yet.
			Run("set @m_hull.ModuleState PCBuildingDerelictModule.State.Unapproached");
			// With the hull unapproached, show hides the count.
			Assert.Contains("ShowTribeCitizenCountInDerelict = false\n", Run("show"));
			// No scavenging has started yet.
			Assert.Contains("ScavengingProgress = 0\n", Run("open PCScavengingProgressViewModel @dmc_wreck"));
			// The hull is set back to Idle, a scavenge is requested on the wreck, and progress is
			// pushed to a quarter.
			Run("set @m_hull.ModuleState PCBuildingDerelictModule.State.Idle", "call @dmc_wreck.RequestScavenge", "call @dmc_wreck.UpdateScavengeProgress 0.25");
			Assert.Contains("ScavengingProgress = 0.25\n", Run("show"));
			// The encounter manager view lists the visited modules in order.
			string visited = Run("open PCDerelictEncounterManagerViewModel PCBuildingDerelictEncounterManager");
			Assert.Contains("ActiveDerelictEncounters =\n  [0] @m_hull\n  [1] @m_vault\n", visited);
			// RemoveDerelictCommand drops the vault and the view reprints.
			Assert.Contains("ActiveDerelictEncounters =\n  [0] @m_hull\n", Run("call RemoveDerelictCommand @m_vault"));
		}

		[Fact]
		public void VisitedListRedrawsOnceWhenTheGameChangesItAndStopsFollowingAManagerItLeft()
		{
			Start("world.json");
			// Setting the same manager again must not add a second subscription, or the counts
			// below would double.
			Run("open PCDerelictEncounterManagerViewModel PCBuildingDerelictEncounterManager", "call Set PCBuildingDerelictEncounterManager");
			var redraws = CountRedraws();
			// Approaching the mast's module visits it.
			Run("call @dmc_tower.ApproachForEvent");
			// One redraw for the visit.
			Assert.Equal(1, redraws());
			// The reactor is appended as the third entry.
			Assert.Contains("  [2] @m_reactor\n", Run("show"));
			// Set null leaves the manager; its own redraw is the second one counted.
			Run("call Set null");
			var manager = Player.Container.Resolve<PC.Buildings.PCBuildingDerelictEncounterManager>();
			// The manager is changed straight through the container; the view has let it go, so
			// the count stays at 2.
			manager.RemoveDerelict(WorldObject<PC.Buildings.PCBuildingDerelictModule>("m_hull"));
			Assert.Equal(2, redraws());
		}

		[Fact]
		public void ApproachFilesARequestThatCanBeCalledOffUntilSomeoneSetsOut()
		{
			Start("world.json");
			// The mast stands on a height, so approaching it needs climbing gear.
			Run("set @grid.State.HasClimbingEquipment true");
			string mast = Run("open PCDerelictViewModel @dmc_tower");
			Assert.Contains("ApproachButtonInteractable = true\n", mast);
			// With no citizen named, the button shows a stranger's portrait.
			Assert.Contains("NoNameCitizenPortraitForApproachButton = stranger_b (Sprite)\n", mast);
			string approaching = Run("call Approach");
			// Approaching files a request: the approach button hides and the cancel button shows.
			Assert.Contains("ShowApproachButton = false\nShowCancelApproachButton = true\n", approaching);
			// Once someone has set out, cancelling is refused and the in-progress indicator shows.
			Run("set @dmc_tower.ApproachRequest.State ELogisticRequestState.InProgress");
			Assert.Contains("ShowCancelApproachButton = false\nShowApproachingInProgressIndicator = true\n", Run("call CancelApproach"));
			// Back in Pending, the request can be called off again.
			Run("set @dmc_tower.ApproachRequest.State ELogisticRequestState.Pending");
			Assert.Contains("ShowApproachButton = true\nShowCancelApproachButton = false\n", Run("call CancelApproach"));
			// The reactor module never left Unapproached.
			Assert.Equal(PC.Buildings.PCBuildingDerelictModule.State.Unapproached, WorldObject<PC.Buildings.PCBuildingDerelictModule>("m_reactor").CurrentState);
		}

		[Fact]
		public void DepositShowsItsResourcesWhatUnlocksItAndTheGroupsProgress()
		{
			Start("world.json");
			string vein = Run("open PCDepositInstanceViewModel @dep_copper_a");
			// A deposit that does not grow back uses the non-renewable description key.
			Assert.Contains("DepositDescriptionKey = \"BUILDINGPANEL_Deposit_NonRenewableResource\"\n", vein);
			// It needs a building that is not locked, and its lock perk is mining.
			Assert.Contains("RequiresBuilding = true\nIsFirstRequiredBuildingLocked = false\nLockPerk = @perk_mining\n", vein);
			// The perk's building is the quarry, so the unlocked-by button shows.
			Assert.Contains("BuildingToUnlockInTechPerk = @b_quarry\nShowUnlockedByButton = true\n", vein);
			// The button's event carries the perk.
			Assert.Contains("event: EventUnlockedButtonDown @perk_mining\n", Run("call OnUnlockedByButton"));
			// A deposit fed by a nearby spawner is renewable and uses the renewable key.
			Assert.Contains("IsDepositRenewable = true\nIsDepositFromSpawnerNearby = true\nDepositDescriptionKey = \"BUILDINGPANEL_Deposit_RenewableResource\"\n",
				Run("open PCDepositInstanceViewModel @dep_copper_b"));
			// Without a building to work it, the reef is unlocked by its own tech.
			Assert.Contains("LockPerk = @perk_diving\n", Run("open PCDepositInstanceViewModel @dep_reef"));
			// A quarter of the group's copper has been scavenged.
			Assert.Contains("DepositScavengePercentage = 0.25\n", Run("open PCDepositGroupProgressViewModel @g_copper"));
			// Taking 10 copper out of the second deposit's remaining set raises the share from
			// 0.25 to 0.5.
			Run("call @copper_b_left.AddResource @copper -10");
			Assert.Contains("DepositScavengePercentage = 0.5\n", Run("show"));
		}

		[Fact]
		public void AnEmptiedDepositThatDoesNotGrowBackIsRemovedAndItsGroupProgressLetsGoOfIt()
		{
			Start("world.json");
			// The group progress view is opened first so that the redraw counter hooks it, not the
			// deposit views opened later.
			Run("open PCDepositGroupProgressViewModel @g_copper");
			var redraws = CountRedraws();
			// Emptying the deposit that does not grow back removes it, and the event prints
			// through the nested deposit view.
			Assert.Contains("event: EventDepositRemoved\n", Run("open PCDepositInstanceViewModel @dep_copper_a", "call @copper_a_left.AddResource @copper -20"));
			// The group progress view redrew once for the removal.
			Assert.Equal(1, redraws());
			Run("call @copper_a_left.AddResource @copper 5");
			// Refilling the removed deposit causes no redraw: the group no longer follows it.
			Assert.Equal(1, redraws());
			// The renewable vein only runs empty: it stays.
			Assert.DoesNotContain("EventDepositRemoved", Run("open PCDepositInstanceViewModel @dep_copper_b", "call @copper_b_left.AddResource @copper -10"));
			// The renewable deposit's change still redraws the group.
			Assert.Equal(2, redraws());
		}

		[Fact]
		public void LogisticActionsNameEveryReasonADepositIsOutOfReachAndItsTech()
		{
			Start("world.json");
			// Without a deposit the default tooltip key shows.
			Assert.Contains("ScavengeTooltipString = \"TOOLTIPDESCRIPTIONS_ScavengeButtonDescription\"\n", Run("open PCLogisticActionsViewModel"));
			// Pointing the view at the reef reprints it for that deposit.
			string reef = Run("set DepositInstance @dep_reef", "show");
			Assert.Contains("IsLimitReached = true\nIsActionAvailable = false\n", reef);
			// Each missing condition is one paragraph: boat, reach, then diving gear.
			Assert.Contains("ScavengeTooltipString = \"Needs a scavenger boat\n\nOut of reach\n\nNeeds diving gear\"\n", reef);
			// The bottom text names what is needed.
			Assert.Contains("ShowBottomText = true\nBottomText = \"Needs Diving\"\n", reef);
			// The boat and the diving gear are given, and the reef's tile is placed inside the
			// logistic area.
			Run("set @grid.State.HasScavengerBoat true", "set @grid.State.HasDivingEquipment true", "set @t_reef.OutsideLogisticArea false");
			// With every reason gone, the action is available.
			Assert.Contains("IsActionAvailable = true\n", Run("show"));
		}

		[Fact]
		public void ExpeditionBuildingCreatesAnExpeditionOnlyInAnEmptySlot()
		{
			Start("world.json");
			// The first slot is selected when the view opens.
			Assert.Contains("CurrentlySelectedExpeditionSlot = @slot1\n", Run("open PCFunctionExpeditionViewModel @h_expedition"));
			Assert.Contains("MoreExpeditionSlotsThanOne = true\n", Run("show"));
			// Slot 2 is not empty, so nothing is created and no event prints.
			Assert.DoesNotContain("event:", Run("call CreateExpeditionInSlot @slot2"));
			string created = Run("call CreateExpeditionInSlot @slot1");
			// The empty first slot gets an expedition, and the view records the slot.
			Assert.Contains("event: EventCreateExpedition\n", created);
			Assert.Contains("NewExpeditionSlot = @slot1\n", created);
			// A building with a single slot.
			Assert.Contains("MoreExpeditionSlotsThanOne = false\n", Run("open PCFunctionExpeditionViewModel @h_lonely"));
		}

		[Fact]
		public void ExpeditionSetupPicksExpeditorsAndDaysThenPassesThemOnWhenTheCampMoves()
		{
			Start("world.json");
			// The slot view is given its parent expedition view.
			string slot = Run("open PCFunctionExpeditionSlotViewModel @slot1", "call ExpeditionViewModel.Set @h_expedition");
			// The minimum is one citizen and 2 food.
			Assert.Contains("MinimumExpeditionRequirementsString = \"RADIOPANEL_MinimumLabel: <size=36><sprite name=\\\"IconCitizens\\\">1 <food> 2 </size>\"\n", slot);
			// Each unmet requirement takes one line.
			Assert.Contains("ExpeditionRequirementsString = \"RADIOPANEL_ExpeditionWarning_MinimumDays\nRADIOPANEL_ExpeditionWarning_MinimumCitizens\"\n", slot);
			// Two rivers expeditors for three days: 2 food a person a day.
			Run("call SetExpeditorSlotIndex 0", "call AddCitizenToTribe @tribe_rivers", "call SetExpeditorSlotIndex 1", "call AddCitizenToTribe @tribe_rivers");
			// AddDayRation lifts the 2 minimum days to 3, so two expeditors need 2 × 3 × 2 = 12
			// food.
			string picked = Run("call AddDayRation");
			Assert.Contains("RationsResourceSet = [Food 12]\n", picked);
			// Two of the three places are filled.
			Assert.Contains("ExpeditorsCountString = \"2/3\"\n", picked);
			Assert.Contains("CanStartExpedition = true\n", picked);
			// Only resources are still short.
			Assert.Contains("ExpeditionRequirementsString = \"RADIOPANEL_ExpeditionWarning_NotEnoughResources\"\n", picked);
			Assert.Contains("CanRemoveDayRation = true\n", picked);
			// The expedition's camp is made, the panel follows it, and it sets out with the choices.
			Run("call StartExpeditionSetup", "call SetFromEvent @slot1");
			// Finishing the setup closes the panel, so no model is left.
			Assert.Contains("(no model)\n", Run("call FinishExpeditionSetup"));
			// Reopened, the slot shows the departed expedition with its 3 days of rations.
			string departed = Run("open PCFunctionExpeditionSlotViewModel @slot1");
			Assert.Contains("HasExpedition = true\n", departed);
			Assert.Contains("ExpeditionDeparted = true\n", departed);
			Assert.Contains("FoodRationsString = \"3 days\"\n", departed);
			// 3 food added to the slot's food supply is 3 of the 12 needed, which is 25%.
			Assert.Contains("PreparationProgressString = \"25%\"\nIsPreparationInProgress = true\n", Run("call @slot1_food.AddAmount 3", "show"));
		}

		[Fact]
		public void RationsCostOnePersonWhenNobodyIsPickedAndMaterialsOnce()
		{
			Start("world.json");
			// Add, remove and add end at 3 days; with nobody picked, one person is counted, 2 × 3
			// = 6 food.
			Run("open PCFunctionExpeditionSlotViewModel @slot1", "call AddDayRation", "call RemoveDayRation", "call AddDayRation");
			Assert.Contains("RationsResourceSet = [Food 6]\n", Run("show"));
			Run("set IncludeStorageMaterialsToggle.isOn true");
			// Storage materials are added once, not per day or per person.
			Assert.Contains("RationsResourceSet = [Food 6, Wood 4]\n", Run("call RefreshAndRecalculateMaterials"));
			// Past the three slots, nothing is removed; a tribe picked once leaves the list.
			Run("call SetExpeditorSlotIndex 2", "call AddCitizenToTribe @tribe_ash", "call RemoveCitizenOnIndex 3");
			// Removing index 3, past the three places, changes nothing, and the ash tribe stays
			// listed.
			Assert.Contains("Tribes =\n  [0] @tribe_ash\n", Run("show"));
			// Removing the pick in place 2 empties the tribe list.
			Assert.Contains("Tribes = []\n", Run("call RemoveCitizenOnIndex 2"));
		}

		[Fact]
		public void ASlotCostsOnePersonsRationsForTheMinimumDaysAsSoonAsItOpens()
		{
			Start("world.json");
			// Nobody picked yet: 2 food a person a day, 2 days at least.
			Assert.Contains("RationsResourceSet = [Food 4]\n", Run("open PCFunctionExpeditionSlotViewModel @slot1"));
		}

		[Fact]
		public void ExpeditorsAreKeptOnlyWhileTheirTribeHasIdleCitizensInTheDistrict()
		{
			Start("world.json");
			// Rivers has two idle citizens at home; a third pick of the same tribe is dropped when the panel is set again.
			Run("open PCFunctionExpeditionSlotViewModel @slot1");
			// Picks rivers for each of the three places.
			for (int i = 0; i < 3; i++) Run($"call SetExpeditorSlotIndex {i}", "call AddCitizenToTribe @tribe_rivers");
			// All three picks are kept until the view is set again.
			Assert.Contains("ExpeditorsCountString = \"3/3\"\n", Run("show"));
			// Set checks the picks against idle citizens and drops the pick that rivers cannot
			// fill.
			Assert.Contains("ExpeditorsCountString = \"2/3\"\n", Run("call Set @slot1"));
		}

		[Fact]
		public void ReturnReportCountsPeopleResourcesAndTokens()
		{
			Start("world.json");
			string report = Run("open PCExpeditionReturnViewModel @report");
			// The report names the new district and counts 5 people.
			Assert.Contains("DistrictNameLabel = \"New district: North\"\nHumanResourcesOutcomeDescription = \"<b>5</b> people settle\"\n", report);
			Assert.Contains("ShowRelocateButton = true\n", report);
			// The keep button names the district.
			Assert.Contains("KeepInDistrictButtonText = \"Keep in North\"\n", report);
			// The special fever hides the cough from the cured tokens.
			Assert.Contains("CuredTokensAndExecution =\n  [0] (@tok_fever, false)\nExecutedTokensAndExecution =\n  [0] (@tok_special, true)\n", report);
			// A report with nobody found.
			string nobody = Run("open PCExpeditionReturnViewModel @report_empty");
			Assert.Contains("HumanResourcesOutcomeDescription = \"Nobody found\"\n", nobody);
			// With nobody to keep, the button only closes.
			Assert.Contains("KeepInDistrictButtonText = \"Close\"\n", nobody);
			Assert.Contains("ShowRelocateButton = false\n", nobody);
		}

		[Fact]
		public void ReturnReportHidesCleanlyBeforeAReportIsSetAndWhenHiddenAgain()
		{
			Start("world.json");
			// Opening with no report and closing again must print no exception.
			Assert.DoesNotContain("Exception", Run("open PCExpeditionReturnViewModel", "close"));
			Run("open PCExpeditionReturnViewModel @report", "set enabled false", "set enabled true");
			// Hiding a second time after showing must print no exception either.
			Assert.DoesNotContain("Exception", Run("set enabled false"));
		}

		[Fact]
		public void TokenCountsItsKindAfreshOnEveryRead()
		{
			Start("world.json");
			Run("open PCTokenWithExecutionViewModel [@tok_fever, false]");
			// The token view reads its parent return view, here given the report.
			string counted = Run("call ExpeditionReturnViewModel.Set @report");
			// Two fever tokens came back.
			Assert.Contains("AmountString = \"x2\"\n", counted);
			Assert.Contains("LocalizedTokenName = \"Fever\"\n", counted);
			Assert.Contains("TokenExecutionTextKey = \"TOKEN_Fever_Cured\"\nTooltipDescription = \"Fever came back\"\n", counted);
			// A second show counts again and still gets 2, not 4.
			Assert.Contains("AmountString = \"x2\"\n", Run("show"));
			// The special fever counts one more when more than one token came back.
			Run("open PCTokenWithExecutionViewModel [@tok_special, true]");
			Assert.Contains("AmountString = \"x2\"\n", Run("call ExpeditionReturnViewModel.Set @report"));
		}

		[Fact]
		public void ScavengerCampListsItsPeopleAndStockAndTakesRationsAndStockSteps()
		{
			Start("world.json");
			string camp = Run("open PCScavengerCampViewModel @fn_camp");
			// The salt tribe's two travellers are listed; 2 of 3 places are taken.
			Assert.Contains("Travellers =\n  [0] (@tribe_salt, [@c6, @c7])\nTotalExpeditorCountString = \"2\"\nTotalTravellerCountString = \"2/3\"\n", camp);
			// People in the supplies are not carried load.
			Assert.Contains("TotalResourcesString = \"17/60\"\n", camp);
			// One day of rations is left.
			Assert.Contains("FoodRationsString = \"1 TIMEMANAGEMENT_DayPlural\"\n", camp);
			// Basic resources first, then by id; the people get no row.
			Assert.Contains("Resource = @food\n", Run("open PCScavengerCampStockElementViewModel $.StockElements[0]", "close"));
			// Copper sorts after the basic resources.
			Assert.Contains("Resource = @copper\n", Run("open PCScavengerCampStockElementViewModel $.StockElements[2]", "close"));
			string wood = Run("open PCScavengerCampStockElementViewModel $.StockElements[1]");
			// Wood has 5 in stock and 15 coming, with nothing going out, so the stock cannot be
			// lowered.
			Assert.Contains("StockAmount = 5\nIncomingAmount = 15\nOutgoingAmount = 0\nCanIncreaseStock = true\nCanDecreaseStock = false\n", wood);
			Run("call IncreaseStock");
			// The increase requested 5 from the camp's wood supply.
			Assert.Contains("=> 5\n", Run("call @camp_wood.RequestedAmount"));
			// After the decrease, stock reads 0, incoming 20 and outgoing 5, and no further
			// increase is allowed.
			Assert.Contains("StockAmount = 0\nIncomingAmount = 20\nOutgoingAmount = 5\nCanIncreaseStock = false\n", Run("call DecreaseStock"));
			// Back on the camp view, one ration requests 2 food.
			Run("close", "call AddRation");
			Assert.Contains("=> 2\n", Run("call @camp_food.RequestedAmount"));
			// The camp cannot return.
			Assert.Contains("CanReturn = false\n", Run("call Return"));
		}

		[Fact]
		public void CampPanelLeavesTheCampItShowedBefore()
		{
			Start("world.json");
			// The panel moves from the first camp to the second.
			Run("open PCScavengerCampViewModel @fn_camp", "call Set @fn_camp2");
			var redraws = CountRedraws();
			// A change to the first camp's wood supply no longer redraws it.
			Run("call @camp_wood.AddAmount 1");
			Assert.Equal(0, redraws());
			// Back on the first camp: the panel redraws when it is set and at each of the supply's two events.
			Run("call Set @fn_camp", "call @camp_wood.AddAmount 1");
			// Set accounts for 1 redraw, and AddAmount fires the supply's two events for 2 more.
			Assert.Equal(3, redraws());
		}

		[Fact]
		public void ExpeditorPortraitNeedsEnoughIdleCitizensForItsPlace()
		{
			Start("world.json");
			// Three idle citizens fill the second place; a place without a tribe shows the citizen's emblem.
			Run("open PCScavengerCampViewModel @fn_camp");
			// Opens the second expeditor place.
			string portrait = Run("open PCCitizenSimpleViewModel $.ExpeditorsCitizens[1]");
			// The place has no tribe, so the tribe visuals are hidden.
			Assert.Contains("HideTribeVisuals = true\n", portrait);
			Assert.Contains("CheckForAvailableIdleExpeditors = true\nCitizenTribeIcon = emblem_rivers (Sprite)\nNoNameCitizenPortrait = stranger_b (Sprite)\n", portrait);
			// Two idle citizens are given a workplace, which leaves too few idle citizens for the
			// second place.
			Run("set @c3.Workplace @wf_camp", "set @c4.Workplace @wf_camp");
			Assert.Contains("CheckForAvailableIdleExpeditors = false\n", Run("show"));
		}

		[Fact]
		public void RadioBroadcastsForAResourcePaysBatteriesFindsWhereItWaitsAndTurnsItsChoicesOff()
		{
			Start("world.json");
			// Listening costs 2 batteries.
			Assert.Contains("StartTransmissionCostString = \"2\"\n", Run("open PCFunctionTransmissionViewModel @h_radio"));
			// Broadcasting for food costs 4 and shows the food icon.
			string food = Run("call SelectResourceForBroadcast [@food, 0]");
			Assert.Contains("StartTransmissionCostString = \"4\"\n", food);
			Assert.Contains("SelectedResourceIcon = icon_food (Sprite)\n", food);
			// After 5 ticks the transmission is halfway, so one takes 10 ticks; paying 4 leaves 2
			// batteries.
			string started = Run("call StartTransmission", "tick 5", "show");
			Assert.Contains("IsTransmitting = true\nAnyTransmissionDone = true\n", started);
			Assert.Contains("TransmissionProgress = 0.5\n", started);
			Assert.Contains("BatteriesString = \"2\"\n", started);
			Assert.Contains("ProgressBarEnabled = true\n", started);
			// A choice toggle under the panel's toggle group goes off as the ended transmission falls back to listening.
			Run("call @radio_choice.transform.SetParent $.TransmissionChoiceToggleGroup.transform", "call @radio_choice.gameObject.SetActive true", "set @radio_choice.isOn true");
			// 5 more ticks finish the transmission, and DisableProgressBar falls back to
			// listening.
			string found = Run("tick 5", "call DisableProgressBar");
			// The choice toggle under the group is now off.
			Assert.Contains("=> false\n", Run("call @radio_choice.get_isOn"));
			// One of two messages has been heard, and the last one is the supply cache.
			Assert.Contains("LastMessagesString = \"1/2\"\nLastMessageName = \"Supply cache\"\n", found);
			// The broadcast button reads Anything again.
			Assert.Contains("BroadcasButtonString = \"Anything\"\n", found);
			Assert.Contains("ProgressBarEnabled = false\n", found);
			Run("call FocusPointOfInterest");
			// Focusing moves the grid to the wreck where the cache waits.
			Assert.Equal("s_wreck", Player.Container.Resolve<PC.TerrainGrid.PCTerrainGridController>().FocusedStructure.name);
		}

		[Fact]
		public void RadioCallsForPeopleAtTheirPriceAndStartsNothingWithoutTheBatteries()
		{
			Start("world.json");
			Run("open PCFunctionTransmissionViewModel @h_radio");
			string people = Run("call SelectPeopleForBroadcast");
			// Calling for people costs 5.
			Assert.Contains("StartTransmissionCostString = \"5\"\n", people);
			Assert.Contains("SelectedResourceIcon = icon_people (Sprite)\n", people);
			Run("call StartTransmission", "tick 10");
			// After 10 ticks the people message comes in.
			Assert.Contains("LastMessageName = \"Smoke signals\"\n", Run("show"));
			// One battery is left: listening (2) starts nothing.
			Run("call SelectListeningMode", "call StartTransmission", "tick 10");
			// Paying 5 left 1 battery, under the 2 that listening costs, so the button's tooltip
			// says batteries are short and nothing starts.
			Assert.Contains("StartTransmissionButtonTooltip = \"Not enough <sprite name=\\\"IconBatteries\\\">\"\n", Run("show"));
			Assert.Contains("IsSearching = false\n", Run("show"));
			// Nothing more was paid.
			Assert.Equal(1, WorldObject<PCResource>("batteries").GetResourceValue());
		}

		[Fact]
		public void ImmigrationHandsItsHandlerOnAndAPointOfInterestIsReadAndFocused()
		{
			Start("world.json");
			// The view hands on the immigration handler it was opened with.
			Assert.Contains("Immigration = @h_immigration\n", Run("open PCFunctionImmigrationViewModel @h_immigration"));
			string poi = Run("open PCPointOfInterestViewModel @poi_cache");
			Assert.Contains("Title = \"Supply cache\"\nTitleKey = \"POI_Cache\"\nDescription = \"Crates under the ice.\"\n", poi);
			Assert.Contains("Resources = @cache_loot\nPointOfInterestAvailable = true\nShowNotificationCircle = true\n", poi);
			// One tick after focusing, the grid's structure effect is on the wreck.
			Run("call FocusOnPointOfInterest", "tick");
			var controller = Player.Container.Resolve<PC.TerrainGrid.PCTerrainGridController>();
			Assert.Equal("s_wreck", controller.StructureEffect.structure.name);
			// Hiding the notification makes the point unavailable.
			Assert.Contains("PointOfInterestAvailable = false\n", Run("call HidePoiNotification"));
			// A point whose delivery is over is no longer offered.
			Assert.Contains("PointOfInterestAvailable = false\n", Run("open PCPointOfInterestViewModel @poi_old"));
		}

		[Fact]
		public void DepositGroupPanelShowsItsResourcesPriorityWorkersAndTraitsAndIsDeletedOnceNobodyWorksIt()
		{
			Start("world.json");
			string group = Run("open PCScavengeViewModel @g_copper");
			// The group holds 30 copper at very high priority.
			Assert.Contains("ResourceSet = [Copper 30]\nPriority = @p_copper\nIsVeryHighPriority = true\n", group);
			// The hidden trait is left out.
			Assert.Contains("Traits =\n  [0] @trait_fast_hands\nIsAffectedByTraits = true\nCanDepositGroupBeDeleted = false\n", group);
			// At very high priority the tooltip offers the reduce description.
			Assert.Contains("PriorityDescription = \"TOOLTIPDESCRIPTIONS_Reduce_Priority_Description\"\n", group);
			// Copper is at its storage limit.
			Assert.Contains("ResourceLimitReachedText = \"<copper> storage full\n\"\n", group);
			// 2 workers out of 5 places across the group's deposits.
			Assert.Contains("CurrentWorkersCountString = \"2\"\nWorkforcesInDepositsInGroupCountString = \"/5\"\n", group);
			// A worker leaving the quarry on the group's deposit redraws the panel.
			var redraws = CountRedraws();
			// The worker is removed from the quarry's workforce directly in the world.
			Assert.Contains("CurrentWorkersCountString = \"1\"\n", Run("call @wf_quarry.RemoveCitizen @c8"));
			// The removal causes exactly one redraw.
			Assert.Equal(1, redraws());
			Run("call OnResourceToggled @copper false");
			// The toggle turns off the group's first resource.
			Assert.False(WorldObject<PC.Buildings.PCDepositGroup>("g_copper").Resources[0].Active);
			Run("set @wf_quarry.WorkingCitizens []");
			// With no workers, the group can be deleted.
			Assert.Contains("CanDepositGroupBeDeleted = true\n", Run("show"));
			string deleted = Run("call OnGroupDeleteClicked");
			// Deleting empties the resource set and the storage-full text.
			Assert.Contains("ResourceSet = []\n", deleted);
			Assert.Contains("ResourceLimitReachedText = \"\"\n", deleted);
		}

		[Fact]
		public void ExplorationFlagListsTheStoragesInReachAndIsTakenDownUntilAnExplorerSetsOut()
		{
			Start("world.json");
			string flag = Run("open PCExplorationFlagViewModel @pt_flag");
			// Nobody has set out, so the flag can be deleted.
			Assert.Contains("CanBeDeleted = true\nDeleteFlagTooltipContent = \"TOOLTIPDESCRIPTIONS_DeleteExplorationAreaButtonDescription\"\n", flag);
			// The storage two tiles away comes before the camp four tiles away.
			Assert.Contains("=> 0\n", Run("call RelatedStorageWorkforceModel.ReceiversList.IndexOf @recv_store"));
			// Storages in reach are sorted by distance.
			Assert.Contains("=> 1\n", Run("call RelatedStorageWorkforceModel.ReceiversList.IndexOf @recv_camp"));
			Assert.Contains("CanBeDeleted = false\nDeleteFlagTooltipContent = \"TOOLTIPDESCRIPTIONS_ExplorationAreaDeleteNotPossible\"\n",
				Run("call @req_flag.SetState ELogisticRequestState.InProgress"));
			// Back in Pending, deleting works and marks the request Done.
			Run("call @req_flag.SetState ELogisticRequestState.Pending", "call DeleteExplorationArea");
			Assert.Equal(PC.Logistics.ELogisticRequestState.Done, WorldObject<PC.Logistics.PCLogisticRequest>("req_flag").State);
			// After deleting, deletion is off.
			Assert.Contains("CanBeDeleted = false\n", Run("show"));
			// Set null leaves the view with no model.
			Assert.Contains("(no model)\n", Run("call Set null"));
		}
	}
}
