/*
 * Tests of the building screens and of a building's life from site to teardown, driven through a
 * scripted player. Start loads a named world file, and Run executes command strings (open, set,
 * call, tick, show, close) and returns their text. Each test asserts on the "Name = value" and
 * "event:" lines in that text. A "$." path addresses the model currently open, and Player.Open
 * gives the live view model for direct checks. Each test loads its own world, and calling Start or
 * Open again within a test resets everything the earlier commands changed.
 */
using PC;
using PC.TerrainGrid;
using PC.ViewModels;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class BuildingTests : PlayerTest
	{
		/// <summary>
		/// Gets an object of the loaded world by its id, written without the @ that commands use,
		/// and casts it to T.
		/// </summary>
		T WorldObject<T>(string id)
		{
			Player.World.TryGetObject(id, out var value);
			return (T)value;
		}

		/// <summary>
		/// Loads a fresh buildings.json world before the command, so a test that calls this again
		/// drops everything its earlier commands changed.
		/// </summary>
		string Open(string command)
		{
			Start("buildings.json");
			return Run(command);
		}

		[Fact]
		public void BuildMenuMarksItsTabsHandsACategoryOnAndShowsEachBuildingsLevelsMarkerCountAndTooltip()
		{
			Start("buildings.json");
			Run("open PCBuildingCategoriesListViewModel PCBuildingManager.BuildingCategories",
				"set CategoryDisplayMode PCBuildingCategoriesListViewModel.ECategoryDisplayMode.RoadsMode");
			// With the display mode set to roads, the food category reads locked while the roads
			// category below reads unlocked.
			Assert.Contains("CategoryName = \"Food\"\nCategoryDescription = \"Farms and granaries\"\nCategoryIcon = icon_cat_food (Sprite)\nIsUnlocked = false\n",
				Run("open PCBuldingsCategoryViewModel @cat_food"));
			Assert.Contains("IsUnlocked = true\n", Run("open PCBuldingsCategoryViewModel @cat_roads"));
			// Invoking the open category's event hands listeners the very category model the view
			// shows.
			Assert.Contains("event: EventProvideCategoryModel @cat_roads\n", Run("call InvokeEventProvideCategoryModel"));

			Run("open PCToolbarTribesAndBuildingsViewModel @toolbar", "set @toolbar.BuildingsToolbarEnabled true");
			// Selecting a category on the enabled toolbar marks it selected and hides the category
			// images.
			Assert.Contains("IsCategorySelected = true\nCategoryImagesEnabled = false\n", Run("set @toolbar.SelectedCategory @cat_food", "show"));
			// Run returns the text of all its commands, so this string holds the toolbar's list
			// from show as well as the first item's fields.
			string farm = Run("show", "open PCBuldingToolbarItemViewModel $.BuildingsList[0]");
			Assert.Contains("BuildingsList =\n  [0] @item_farm\n  [1] @item_hut\n", farm);
			Assert.Contains("BuildingName = \"Farm\"\nBuildingIcon = icon_farm (Sprite)\nIsUnlocked = true\nIsUnlockedLvl2 = true\nIsUnlockedLvl3 = false\n", farm);
			Assert.Contains("ShowIsNewNotificationIcon = false\n", farm);
			// The farm item's counter reads x2 here; a later test finishes the farm site and sees
			// it become x3.
			Assert.Contains("CounterText = \"x2\"\nShowCounter = true\n", farm);
			// Turning the hover flag on raises the highlight event with the item's building.
			Assert.Contains("event: EventHighlightBuildingInstances @b_farm\n", Run("call ToggleHoverFlagAndRefresh true"));

			// A perk unlocks the hut: its button and its category are marked new.
			string hut = Run("open PCBuldingToolbarItemViewModel @item_hut", "call @b_hut.Unlock", "show");
			Assert.Contains("IsUnlocked = true\n", hut);
			Assert.Contains("ShowIsNewNotificationIcon = true\n", hut);
			// The hut sits in the food category, so the indicator stays off while only road
			// categories count; counting all categories turns it on.
			Assert.Contains("AnyNewBuildingAvailable = false\n", Run("open PCBuldingsNewItemIndicatorViewModel PCBuildingManager.BuildingCategories"));
			Assert.Contains("AnyNewBuildingAvailable = true\n", Run("set ConsiderOnlyRoadCategories false", "call Set PCBuildingManager.BuildingCategories"));

			// Open reloads the world, so the hut unlock above no longer applies from here on.
			string tooltip = Open("open PCWorldViewStructureViewModel @b_farm");
			Assert.Contains("TotalWorkersString = \"7\"\n", tooltip);
			Assert.Contains("DailyProductionString = \"300.0\"\n", tooltip);
			Assert.Contains("ConstructionResourcesNeed = @farm_cost\n", tooltip);
			Assert.Contains("EfficiencyValueString = \"+250.0\"\n", Run("open PCProductionEfficiencyResourcesViewModel $.ProducedResourcesDaily[0]"));
			Assert.Contains("TotalResidentsString = \"6\"\n", Run("open PCWorldViewStructureViewModel @b_hut"));
			Assert.Contains("TotalGuestsString = \"8\"\n", Run("open PCWorldViewStructureViewModel @b_tavern"));
			// An upgrade costs what the next level takes beyond what the building was built of.
			Assert.Contains("ConstructionResourcesNeed = [Wood 15, Food 10]\n", Run("set BuildingToUpgradeFrom @b_farm", "call Set @b_farm2"));
		}

		[Fact]
		public void ALevelButtonSelectsItsLevelAndAPerkUnlockingALevelSelectsIt()
		{
			Start("buildings.json");
			string second = Run("open PCBuldingToolbarItemViewModel @item_farm", "call Level2ButtonClicked true");
			Assert.Contains("BuildingName = \"Big farm\"\n", second);
			Assert.Contains("IsSelectedLvl1 = false\nIsSelectedLvl2 = true\nIsSelectedLvl3 = false\n", second);
			// The counter follows the selected level: level one read x2, and level two has no
			// building standing.
			Assert.Contains("CounterText = \"x0\"\n", second);
			// Setting the level buttons up again puts the selection back on level one.
			Assert.Contains("IsSelectedLvl1 = true\nIsSelectedLvl2 = false\n", Run("call SetupBuildingsLevelButtons 7"));

			// Unlocking the third level switches the item's name and icon to it and selects it; it
			// also marks both the item and its food category new.
			string third = Run("call @b_farm3.Unlock", "show");
			Assert.Contains("BuildingName = \"Great farm\"\nBuildingIcon = icon_farm3 (Sprite)\nIsUnlocked = true\nIsUnlockedLvl2 = true\nIsUnlockedLvl3 = true\n", third);
			Assert.Contains("ShowIsNewNotificationIcon = true\n", third);
			Assert.Contains("IsSelectedLvl1 = false\nIsSelectedLvl2 = false\nIsSelectedLvl3 = true\n", third);
			Assert.True(WorldObject<PCBuldingsCategoryModel>("cat_food").IsNewItemInThisCategory);
		}

		[Fact]
		public void StructurePanelShowsABuildingARoadADepositAndABlueprintWithTheirLabelsWarningsAndTraits()
		{
			string farm = Open("open PCStructureViewModel @s_farm");
			Assert.Contains("StructureTitle = \"North farm\"\nStructureNameKey = \"S_Farm\"\nStructureDescription = \"Grows wheat\"\n", farm);
			// The localized description joins the plain description and a second text, with a
			// blank line between them.
			Assert.Contains("LocalizedStructureDescription = \"Grows wheat\n\nFields of wheat\"\n", farm);
			Assert.Contains("StructureSizeLabel = \"3x2\"\n", farm);
			Assert.Contains("BuildingClusterName = \"North\"\n", farm);
			Assert.Contains("PlayerHasManyBuildings = true\n", farm);
			Assert.Contains("ActiveTraitsNoModifyConstructionCost =\n  [0] @trait_rich_soil\n", farm);
			// The short info refers to the building kind and flags that it describes a placed
			// instance.
			Assert.Contains("Building = @b_farm\nForInstance = true\n", Run("open PCBuildingShortInfoViewModel $.ShortInfoModel"));
			// Each active warning takes its own line in the warning text.
			Assert.Contains("BuildingWarningText = \"No workers\nNo materials\"\n", Run("open PCStructureStatesManagerViewModel @s_farm.StatesManager"));
			// Traits lists every trait of the building, while ActiveTraits lists only the one in
			// effect.
			Assert.Contains("Traits =\n  [0] @trait_rich_soil\n  [1] @trait_dry_spell\nActiveTraits =\n  [0] @trait_rich_soil\nTraitsThatActivates =\n  [0] @trait_harvest_feast\n",
				Run("open PCBuildingTraitsViewModel @farm_traits"));

			// Turning base information off hides both the description and the affected-by
			// sections, and FocusOnStructure points the grid at this structure.
			Run("open PCStructureBaseInformationViewModel @s_farm", "call HandleBaseInformationToggle false", "call FocusOnStructure");
			var baseInformation = (PCStructureBaseInformationViewModel)Player.Open;
			Assert.False(baseInformation.Description.activeSelf || baseInformation.AffectedBy.activeSelf);
			Run("call HandleBaseInformationToggle true");
			Assert.True(baseInformation.Description.activeSelf && baseInformation.AffectedBy.activeSelf);
			// The container keeps one instance per binding, so this is the same grid the view
			// model focused.
			var grid = (PCTerrainGridController)Player.Container.Resolve(typeof(PCTerrainGridController));
			Assert.Same(WorldObject<PCStructureInstance>("s_farm"), grid.FocusedStructure);

			string road = Run("open PCStructureViewModel @s_road_a");
			Assert.Contains("StructureTitle = \"Road\"\nStructureNameKey = \"S_Road\"\nStructureDescription = \"A track\"\n", road);
			// A road has no disease chance and shows a dash in its place.
			Assert.Contains("DiseaseSpreadingChanceString = \"-\"\n", road);
			string scrap = Run("open PCStructureViewModel @s_scrap");
			Assert.Contains("StructureDescription = \"Metal to pick\"\n", scrap);
			Assert.Contains("HasResourceDeposit = true\n", scrap);
			string blueprint = Run("open PCStructureViewModel @road_dirt");
			Assert.Contains("WarningText = \"You need Wood to build a Dirt road\"\n", blueprint);
			Assert.Contains("HasSizeLabel = true\n", blueprint);
			// This checks the farm text captured when its panel was first opened, before the trait
			// changes below.
			Assert.Contains("HasDeconstructionLock = false\n", farm);
			// A blueprint has no instance to deconstruct, so a deconstruction toggle among its traits counts for nothing.
			Run("set @trait_harvest_feast.IsHidden true", "set @trait_farm_pride.FunctionalType PCDataTraitsTuple.EFunctionalType.ToggleDeconstruction");
			Assert.Contains("ActivatesAnyTrait = false\n", Run("open PCStructureViewModel @b_farm"));
		}

		[Fact]
		public void ASiteShowsItsFullClearingDepositAndWarnsWhenItsStorageWorkersAllRest()
		{
			string label = Open("open PCBuildingTopLabelInformationViewModel @s_site");
			// The site reads its deposit as full; after @food is set to 99, the same flag reads
			// false.
			Assert.Contains("HasResourceDeposit = true\nIsDuringConstructionOrDeconstruction = true\nIsConstructionOrDerelictDepositFull = true\n", label);
			Assert.Contains("IsConstructionOrDerelictDepositFull = false\n", Run("call @food.SetResourceValue 99"));
			Assert.Contains("HasPriority = true\n", Run("open PCStructureViewModel @s_site"));
			// The warning is empty while the storage workers are at work, and names their rest
			// once @c1 leaves its workplace.
			Assert.Contains("CustomBuildingWarningText = \"\"\n", Run("open PCStructureCustomWarningsViewModel $.RelatedStorageWorkforceModel"));
			Assert.Contains("CustomBuildingWarningText = \"Storage workers are resting\"\n", Run("call @c1.SetInWorkplace false"));
			// A building, not under construction, gets no such warning.
			Assert.Contains("CustomBuildingWarningText = \"\"\n", Run("close", "close", "open PCStructureViewModel @s_farm", "open PCStructureCustomWarningsViewModel $.RelatedStorageWorkforceModel"));
		}

		[Fact]
		public void AReopenedCategoryStillAnswersAForcedToggle()
		{
			Open("open PCBuldingsCategoryViewModel @cat_roads");
			// The view is disabled and enabled again first, and must still answer the category's
			// forced toggle by sending the category model.
			Assert.Contains("event: EventProvideCategoryModel @cat_roads\n", Run("set enabled false", "set enabled true", "call @cat_roads.InvokeForceToggleCategory"));
		}

		[Fact]
		public void ControlsTabNamesEachCategoryByItsFirstAction()
		{
			Start("menus.json");
			Run("open PCControlsSettingsViewModel");
			// Each close returns to the settings view, so $ names it again for the next category.
			Assert.Contains("CategoryName = \"PAUSEMENUVIEW_InputCategory_Time\"\n", Run("open PCControlsCategoryViewModel $.InputUICategories[0]", "close"));
			// A category with no actions gets an empty name, as it has no first action to take one
			// from.
			Assert.Contains("InputActions = []\nCategoryName = \"\"\n", Run("open PCControlsCategoryViewModel $.InputUICategories[1]", "close"));
			Assert.Contains("CategoryName = \"PAUSEMENUVIEW_InputCategory_Other\"\n", Run("open PCControlsCategoryViewModel $.InputUICategories[3]"));
		}

		[Fact]
		public void ConstructionShowsProgressWorkersAndPauseAndEndsWhenItsWorkIsDone()
		{
			string panel = Open("open PCBuildingConstructionViewModel @cmd_build");
			// A progress of 0.456 is shown rounded to a whole percent: 46%.
			Assert.Contains("ConstructionViewHeader = \"Building Farm in progress\"\nConstructionProgress = 0.456\nConstructionProgressString = \"46%\"\nMaterials = @farm_cost\n", panel);
			Assert.Contains("Productivity = 0.5\n", panel);
			Assert.Contains("event: EventVisibilityFirstRevealed\n", Run("set @s_site.Visibility PCTerrainGridTileVisibilityController.Visibility.HiddenInFogOfWar", "call @s_site.Reveal"));
			// Revealing the site a second time raises nothing, so the first-revealed event fires
			// only once.
			Assert.DoesNotContain("event:", Run("call @s_site.Reveal"));
			// Two workers fill a workforce of four slots, and the efficiency list has four
			// entries, one per slot.
			Assert.Contains("WorkforceSlotsCountString = \"/4\"\nWorkersCountString = \"2\"\n", panel);
			Assert.Contains("WorkerEfficiencies =\n  [0] PCBuildingWorkerEfficiencyData\n  [1] PCBuildingWorkerEfficiencyData\n  [2] PCBuildingWorkerEfficiencyData\n  [3] PCBuildingWorkerEfficiencyData\n", panel);
			// Two builders put 20 points a tick into a cycle of 100.
			Assert.Contains("ConstructionProgressString = \"86%\"\n", Run("tick 2", "show"));
			// After two ticks, progress is 0.456 + 2 × 0.2 = 0.856, shown as 86%; while paused, it
			// must stay there through three more ticks.
			Assert.Contains("IsProductionPaused = true\n", Run("call OnPauseProductionToggle true"));
			Assert.Contains("ConstructionProgressString = \"86%\"\n", Run("tick 3", "show"));
			// Unpaused, one tick adds 0.2 to 0.856, which passes the end of the cycle: the
			// finished event fires and progress shows 100%.
			string done = Run("call OnPauseProductionToggle false", "tick 1");
			Assert.Contains("event: UnityEventConstructionFinished\n", done);
			Assert.Contains("ConstructionProgressString = \"100%\"\n", Run("show"));
		}

		[Fact]
		public void ADeconstructionWithoutWorkersShowsNoProductivity()
		{
			// A deconstruction with no workers reports a productivity of 0.
			Assert.Contains("Productivity = 0\n", Open("open PCBuildingConstructionViewModel @cmd_down"));
		}

		[Fact]
		public void AFinishedSiteBecomesItsBuildingInItsDistrictAndAFinishedDeconstructionTakesItsBuildingAway()
		{
			Start("buildings.json");
			// Three ticks finish the farm site, so the farm counter goes from x2 to x3 and the
			// site reports the farm as its building.
			Assert.Contains("CounterText = \"x3\"\n", Run("open PCBuldingToolbarItemViewModel @item_farm", "tick 3", "show"));
			Assert.Contains("Building = @b_farm\n", Run("open PCStructureViewModel @s_site"));
			Assert.Contains("=> 4\n", Run("call @district.ClusterBuildingManager.BuildingInstances.get_Count"));
			// A hut is added, then 100 work goes into @cycle_down at once; the deconstruction
			// finishes, so no hut remains, @s_old holds nothing and no construction is left.
			Run("call PCBuildingManager.AddBuildingInstance @hut_1", "open PCBuldingToolbarItemViewModel @item_hut", "call @cycle_down.AddWork 100");
			Assert.Contains("CounterText = \"x0\"\n", Run("show"));
			Assert.Contains("=> null\n", Run("call @s_old.GetStructureContent"));
			Assert.Contains("=> 0\n", Run("call PCBuildingManager.State.Constructions.get_Count"));
		}

		[Fact]
		public void AnUpgradeIsASiteTheBuildingsWorkersBuildIntoTheUpgrade()
		{
			Start("building-work.json");
			// Upgrade starts one construction, built by the workshop's own workforce; a single
			// tick finishes it, leaving the site holding the same instance and no construction.
			Run("open PCBuildingUpgradeViewModel @workshop_1", "call Upgrade");
			Assert.Contains("=> 1\n", Run("call PCBuildingManager.State.Constructions.get_Count"));
			Assert.Contains("=> @wf_workshop\n", Run("call @s_workshop.ProvideConstructionCycleProvider.GetPrimaryWorkforce"));
			Assert.Contains("=> @workshop_1\n", Run("tick", "call @s_workshop.GetStructureContent"));
			Assert.Contains("=> @b_workshop3\n", Run("call @workshop_1.GetUpgradeBuilding"));
			Assert.Contains("=> 0\n", Run("call PCBuildingManager.State.Constructions.get_Count"));
		}

		[Fact]
		public void AFinishedSitesBuildingRunsItsKindsFunctionWithAWorkforceOfItsOwn()
		{
			Start("buildings.json");
			// Three ticks finish the site; its building gets a resource production mode and a
			// six-slot workforce that starts empty, so one added citizen reads 1/6.
			string farm = Run("tick 3", "open PCStructureViewModel @s_site");
			Assert.Contains("Modes =\n  [0] PCBuildingFunctionResourceProduction (PCBuildingFunctionResourceProduction)\n", farm);
			Assert.Contains("IsProductionBuildingInstance = true\n", farm);
			Assert.Contains("WorkforceCountString = \"1/6\"\n", Run("open PCBuildingWorkforceViewModel $.BuildingWorkforce", "call Workforce.AddCitizen @c6"));
		}

		[Fact]
		public void AFinishedSitesBuildingHoldsModulesOfItsOwnWithItsKindsSettings()
		{
			Start("sample/world.json");
			// Built as a workshop: its cycle waits for workers of its own, its heap is its own and empty; the standing one's moves by Mira's 20 alone.
			string workshop = Run("set @bm_cmd_build.Archetype @bw_b_workshop", "tick 3", "open PCProductionChainViewModel @bm_s_site.Content.ActiveFunction", "tick 10", "show");
			// Ten ticks without workers leave the new workshop's chain at 0%, and its heap holds
			// nothing of the standing workshop's tools.
			Assert.Contains("ProgressString = \"0%\"\n", workshop);
			Assert.DoesNotContain("@bw_tools_heap", workshop);
			Assert.Contains("HeapAmountString = \"0\"\n", Run("open PCHeapViewModel $.Heaps[0]"));
			Assert.Contains("WorkforceCountString = \"0/4\"\n", Run("open PCBuildingWorkforceViewModel [@bm_s_site.Content, @bm_s_site.Content.ActiveFunction.Workforces[0]]"));
			// The standing workshop's chain keeps its own progress, untouched by the new building.
			Assert.Contains("ProgressString = \"45%\"\n", Run("open PCProductionChainViewModel @bw_workshop_tools"));
			// Built as a house: its places, no one living there.
			Start("sample/world.json");
			string house = Run("set @bm_cmd_build.Archetype @bw_b_house", "tick 3", "open PCShelterViewModel @bm_s_site.Content.ActiveFunction.CitizensHolderModule");
			// The house offers four places and has no resident yet.
			Assert.Contains("ResidentsString = \"0\"\nTotalSlotsString = \"/4\"\n", house);
		}

		[Fact]
		public void AStorageListsASiteWhileItIsUnderWay()
		{
			Start("buildings.json");
			Run("open PCStorageTasksViewModel @recv_wh.TasksModel", "call @farm_1.Upgrade @b_farm2");
			// The view is disabled and enabled before each read; the upgrade site counts as one
			// task while under way and as none once ten ticks have passed.
			Assert.Contains("BuildingTaskCount = \"1\"\n", Run("set enabled false", "set enabled true", "show"));
			Assert.Contains("BuildingTaskCount = \"0\"\n", Run("tick 10", "set enabled false", "set enabled true", "show"));
		}

		[Fact]
		public void TheSampleScrapDepositIsDescribedByItsKindsResources()
		{
			Start("sample/world.json");
			string scrap = Run("open PCStructureViewModel @bm_s_scrap");
			Assert.Contains("LocalizedStructureDescription = \"Metal to pick\"\n", scrap);
			// The deposit's description and base information both come through, so both flags read
			// true.
			Assert.Contains("HasDescription = true\n", scrap);
			Assert.Contains("AnyBaseInfo = true\n", scrap);
		}

		[Fact]
		public void CancelTooltipNamesConstructionDeconstructionUpgradeAndDowngrade()
		{
			Start("buildings.json");
			// Each cycle kind picks its own tooltip key, for construction, deconstruction, upgrade
			// and downgrade; only the downgrade case also checks a description key.
			Assert.Contains("CancelConstructionTooltipHeader = \"BUILDINGPANEL_Building_CancelConstruction_Button\"\n", Run("open PCBuildingCancelConstructionViewModel @cmd_build"));
			Assert.Contains("CancelConstructionTooltipHeader = \"BUILDINGPANEL_Building_CancelDeconstruction_Button\"\n", Run("open PCBuildingCancelConstructionViewModel @cmd_down"));
			Assert.Contains("CancelConstructionTooltipHeader = \"BUILDINGPANEL_Building_CancelUpgrade_Button\"\n", Run("open PCBuildingCancelConstructionViewModel @cmd_upgrade"));
			Assert.Contains("CancelConstructionTooltipHeader = \"BUILDINGPANEL_Building_CancelDowngrade_Button\"\n" +
				"CancelConstructionTooltipDescription = \"BUILDINGPANEL_Construction_CancelDowngradeButtonDescription\"\n", Run("open PCBuildingCancelConstructionViewModel @cmd_downgrade"));
			Assert.Contains("IsDeconstruction = true\nModuleHeaderKey = \"BUILDINGPANEL_Building_DeconstructionInProgress\"\n", Run("open PCBuildingConstructionViewModel @cmd_down"));
		}

		[Fact]
		public void DeconstructBlockCountsWaitingWorkersAndListsADerelictsLocks()
		{
			string farm = Open("open PCBuildingDeconstructViewModel @s_farm");
			// The farm's deconstruction goes to the warehouse receiver with its workers; one
			// worker waits, and the tooltip counts it.
			Assert.Contains("Receiver = @recv_wh\nWorkforce = @wh_workers\nDemountMaterials = @farm_returns\nWorkersCountString = \"1\"\nConditionalTooltipString = \"Take it down\"\n", farm);
			Assert.Contains("TooltipText = \"1 workers waiting\n\nGives back\"\n", farm);
			Assert.Contains("CanDeconstruct = true\n", farm);

			string wreck = Run("open PCBuildingDeconstructViewModel @s_wreck");
			// The wreck is out of reach and lists every missing requirement on its own line, so it
			// cannot be taken down.
			Assert.Contains("ConditionalTooltipString = \"Out of reach\n\nNeeds: Farming\"\n", wreck);
			Assert.Contains("WarningTooltipText = \"No storage near\nNeeds Farming 2\nNeeds the Vault key\nNeeds Cutting torches\"\n", wreck);
			Assert.Contains("CanDeconstruct = false\n", wreck);
			// A road gives back its materials per 4 tiles.
			Assert.Contains("TooltipText = \"Gives back per 4 tiles\"\n", Run("open PCBuildingDeconstructViewModel @s_road_a"));

			// Player.Open is now the road's deconstruct view, which has no locks.
			var locks = ((PC.ViewModels.PCBuildingDeconstructViewModel)Player.Open).DeconstructionLocks;
			Assert.Empty(locks);
			Run("open PCBuildingDeconstructViewModel @s_wreck");
			locks = ((PC.ViewModels.PCBuildingDeconstructViewModel)Player.Open).DeconstructionLocks;
			// The wreck has two locks: a skill lock at level 2 for Farming, and a tech lock whose
			// skill level is -1 and whose tech tree is available.
			Assert.Equal(new[] { 2, -1 }, locks.ConvertAll(entry => entry.SkillLockLevel));
			Assert.Equal("Farming", locks[0].TooltipContent);
			Assert.True(locks[1].IsTechLock && locks[1].IsTechTreeAvailable);
			// With the key in store and the perk researched, only the skill still locks it.
			Assert.Contains("WarningTooltipText = \"No storage near\nNeeds Farming 2\"\n", Run("call @vaultkey.SetResourceValue 1", "set @perk_cutting.Locked false", "show"));
		}

		[Fact]
		public void DeconstructLockTextsAreEmptyWithoutADerelict()
		{
			// Neither a standing farm nor a road is a derelict, so every lock text stays empty.
			const string empty = "SkillTooltipText = \"\"\nSkillLevelTooltipText = \"\"\nTechTooltipText = \"\"\nResourceTooltipText = \"\"\n";
			Assert.Contains(empty, Open("open PCBuildingDeconstructViewModel @s_farm"));
			Assert.Contains(empty, Run("open PCBuildingDeconstructViewModel @s_road_a"));
		}

		[Fact]
		public void ActionRowLetsOnlyAnEndOfRoadGoAndNoBuildingATraitForbidsTakingDown()
		{
			Start("buildings.json");
			// Of the road tiles only @s_road_c can be taken down; the farm can, but the warehouse
			// cannot, and neither can a site under construction.
			Assert.Contains("CanBeDeconstructed = false\n", Run("open PCBuildingButtonCollectionViewModel @s_road_b"));
			Assert.Contains("CanBeDeconstructed = true\n", Run("open PCBuildingButtonCollectionViewModel @s_road_c"));
			Assert.Contains("CanBeDeconstructed = true\n", Run("open PCBuildingButtonCollectionViewModel @s_farm"));
			Assert.Contains("CanBeDeconstructed = false\n", Run("open PCBuildingButtonCollectionViewModel @s_wh"));
			Assert.Contains("CanBeDeconstructed = false\nConstructionCycleProvider = @cmd_build\nIsDuringConstructionOrDeconstruction = true\n",
				Run("open PCBuildingButtonCollectionViewModel @s_site"));
		}

		[Fact]
		public void MoveButtonAsksTheGridToMoveTheBuildingAndClosureTimerRunsOut()
		{
			Start("buildings.json");
			// Requesting a move leaves the grid holding farm_1 as its moving building.
			Assert.Contains("CanBeMoved = true\n", Run("open PCBuildingMoveViewModel @farm_1", "call RequestBuildingMove"));
			var grid = (PCTerrainGridController)Player.Container.Resolve(typeof(PCTerrainGridController));
			Assert.Same(WorldObject<PCBuildingInstance>("farm_1"), grid.MovingBuilding.BuildingInstance);
			string moving = Run("open PCStructureViewModel @s_farm");
			Assert.Contains("HasMovingBuildingInstance = true\n", moving);
			// While it moves, the farm can neither be moved again nor taken down, and another farm
			// cannot start a move.
			Assert.Contains("CanBeMovedWhileMoving = false\nCanBeDeconstructed = false\n", moving);
			Assert.Contains("CanBeMoved = false\n", Run("open PCBuildingMoveViewModel @farm_2"));

			Assert.Contains("ClosureDescriptionKey = \"Closed_Strike\"\nClosureProgress = 0\n", Run("open PCBuildingClosureDataViewModel @closure_strike"));
			// Five ticks take the strike closure from 0 to 0.5, so it runs ten ticks in all; after
			// five more, @s_farm_b is no longer closed.
			Assert.Contains("ClosureProgress = 0.5\n", Run("tick 5", "show"));
			Assert.Contains("IsClosed = true\n", Run("open PCStructureViewModel @s_farm_b"));
			Assert.Contains("IsClosed = false\n", Run("tick 5", "show"));
		}

		[Fact]
		public void AReclaimPerkIsFoundPastPerksThatUnlockNothing()
		{
			// The first perk of the tech tree unlocks nothing; the reclaim perk comes after it.
			Assert.Contains("HasLockedUpgradesAndIsReclaim = true\n", Open("open PCStructureViewModel @s_wreck"));
		}
	}
}
