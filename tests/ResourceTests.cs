/*
 * Exercises the resource, storage, stock, extraction, refill and discard view models by scripting
 * a player. Each test loads a world file with Start, sends text commands through Run and searches
 * the printed state that Run returns. An opened view stacks on the one before it, and later calls,
 * sets and shows act on it until close goes back to the outer view, so the order of commands
 * inside a test matters. Some tests also change a resource, set or deposit directly through
 * WorldObject, then check that the open view redraws or prints the new value by itself.
 */
using System.Globalization;
using PC;
using VM.MVVM;
using Xunit;

namespace Tests
{
	public class ResourceTests : PlayerTest
	{
		/// <summary>
		/// Argument for the discard views: one row per resource, each pairing it with the same
		/// three camp objects. Both discard tests open with it, and the second passes it again to
		/// Set after shrinking the camp's amounts.
		/// </summary>
		const string Camp = "[[@wood, @camp_heaps, @camp_supplies, @camp_stock], [@food, @camp_heaps, @camp_supplies, @camp_stock]]";

		/// <summary>
		/// Fetches a world object by id and casts it to the caller's type, so a test can change or
		/// query game state outside the command script and then see how the open view reacts.
		/// </summary>
		T WorldObject<T>(string id)
		{
			Player.World.TryGetObject(id, out var value);
			return (T)value;
		}

		[Fact]
		public void ResourceBarSplitsTheRowByWidthAndKeepsEveryResourceAfterTheFirstOverflowOut()
		{
			Start("resources.json");
			// Before any width is given the main list prints empty, so the lists are filled only
			// by AdjustResourcesListBasedOnContainerWidth.
			Assert.Contains("MainResourcesForDynamicContainer = []\n", Run("open PCResourceManagerViewModel"));
			// wood 70+54, food 70+18 and rations 70+36 fit in 400 with their spacing; copper (1.5k) does not, nor the narrow settlers after it.
			string shown = Run("call AdjustResourcesListBasedOnContainerWidth 400");
			Assert.Contains("MainResourcesForDynamicContainer =\n  [@wood] -3\n  [@food] -3\n  [@rations] -3\n" +
				"OtherResourcesForDynamicContainer =\n  [@copper] -3\n  [@settlers] -3\nResourcesForBackpackContainer = []\n" +
				"OtherResourcesForBackpackContainer =\n  [@vaultkey] -3\nShowBackpackResourcesButton = true\nShowOtherResourcesButton = true\n", shown);
			// The tech-tree currency is printed as its own pair, apart from the lists.
			Assert.Contains("GetTechTreeCurrencyResource = (@techpoints, -3)\n", shown);
			// Fuel starts locked in this world (the unlock test below unlocks it), so no list may
			// name it.
			Assert.DoesNotContain("@fuel", shown);
			// At 2000 everything fits: the other list empties and the vault key moves from the
			// other backpack list into the backpack list, so each call rebuilds the split instead
			// of adding to the previous one.
			Assert.Contains("MainResourcesForDynamicContainer =\n  [@wood] -3\n  [@food] -3\n  [@rations] -3\n  [@copper] -3\n  [@settlers] -3\n" +
				"OtherResourcesForDynamicContainer = []\nResourcesForBackpackContainer =\n  [@vaultkey] -3\n", Run("call AdjustResourcesListBasedOnContainerWidth 2000"));
		}

		[Fact]
		public void WithoutAWidthTextTheBarCountsDigits()
		{
			Start("resources.json");
			// With the measuring text component cleared, a resource's width comes from its digit
			// count times ResourceElementTextWidthOneCharacter, set here to 100 so that even one
			// digit is wide.
			Run("open PCResourceManagerViewModel", "set ResourceTextComponentForWidthSimulation null", "set ResourceElementTextWidthOneCharacter 100");
			// wood's 3 digits take 70 + 300 of 400; food's 1 digit no longer fits.
			Assert.Contains("MainResourcesForDynamicContainer =\n  [@wood] -3\nOtherResourcesForDynamicContainer =\n  [@food] -3\n",
				Run("call AdjustResourcesListBasedOnContainerWidth 400"));
		}

		[Fact]
		public void UnlockedResourcesLeaveOutPeopleLockedAndTechPointsAndRedrawOnceWhenOneUnlocks()
		{
			Start("resources.json");
			// Settlers and tech points are left out, and fuel is absent because it is still
			// locked.
			Assert.Contains("NonCitizenUnlockedResources =\n  [@wood] 0\n  [@food] 0\n  [@rations] 0\n  [@copper] 0\n  [@vaultkey] 0\n",
				Run("open PCUnlockedResourceManagerViewModel"));
			int redraws = 0;
			((MVVMViewModel)Player.Open).EventViewModelChanged += () => redraws++;
			var fuel = WorldObject<PCResource>("fuel");
			fuel.Unlock();
			// Exactly one redraw; a second would mean the view reacts more than once to a single
			// unlock.
			Assert.Equal(1, redraws);
			// show prints the open view again, which now lists fuel as well.
			Assert.Contains("  [@fuel] 0\n", Run("show"));
		}

		[Fact]
		public void ResourceTooltipCapsConsumptionAtStockAndProductionAndTheComplementTakesTheRest()
		{
			Start("resources.json");
			// A value of -3 makes the view show the resource's live stock, as the marker test's -3
			// case shows with wood; here food's stock is 3.
			string food = Run("open PCResourceViewModel [@food, -3]");
			Assert.Contains("ResourceValue = \"3\"\n", food);
			Assert.Contains("DailyUsageString = \"Consumption: 8.0\"\n", food);
			// 8 citizens eat 8 a day; a stock of 3 and production 2 cover 5, so the balance is -3 and 3 are missing.
			Assert.Contains("IsResourceIncreasing = false\nIsResourceDecreasing = true\nBalancePerDayValueString = \"-3.0 / day\"\n", food);
			// Stock over the storage limit, here 3 of 100.
			Assert.Contains("ResourceStorageValueString = \"3 / 100\"\n", food);
			// Rations cover what food misses: 3 a day, not their own prediction of 8.
			Assert.Contains("BalancePerDayValueString = \"-3.0 / day\"\nTotalValueString = \"36.0\"\n", Run("open PCResourceViewModel [@rations, -3]"));
			string copper = Run("open PCResourceViewModel [@copper, -3]");
			// Copper's 1500 is shortened to one decimal with a k suffix.
			Assert.Contains("ResourceValue = \"1.5k\"\n", copper);
			Assert.Contains("ResourceStorageValueString = \"<color=#FF2800>1.5k / 1.5k</color>\"\n", copper);
			// Stock equals the limit, so both limit flags are set and the toolbar fill bar is full
			// at 1.
			Assert.Contains("ShouldDisplayLimitReached = true\nIsResourceLimitReached = true\nSetToolbarResourceFillBar = 1\n", copper);
			// People shown without a derelict's tribe name no ideology.
			Assert.Contains("IsNewWorldAutocracy = false\nIsOldWorldLiberty = false\nIsOldWorldAutocracy = false\n", Run("open PCResourceViewModel [@settlers, 1]"));
		}

		[Fact]
		public void SampleFoodBalanceReadsTheLawsAndProductionsAndGainsOneWhenACitizenGoes()
		{
			Start("sample/world.json");
			// Takes the text after the last BalancePerDayValueString in the output, so the most
			// recent print wins, then the part before the first space: "-3.0 / day" gives -3.
			// Invariant culture keeps the dot as the decimal point on any machine.
			float Balance(string shown) => float.Parse(shown.Split("BalancePerDayValueString = \"")[^1].Split(' ')[0], CultureInfo.InvariantCulture);
			// A stock of 100 covers what the city eats, so the balance is production less consumption.
			string food = Run("open PCResourceViewModel [@food, -3]", "call @food.SetResourceValue 100");
			// The sample world must print the panel without any exception text.
			Assert.DoesNotContain("Exception", food);
			Assert.Contains("HasProductionInfoString = true\n", food);
			// Removing one citizen through the citizen manager reprints the open food view; its
			// balance must be exactly 1 higher than before, one fewer eater a day.
			Assert.Equal(Balance(food) + 1, Balance(Run("call PCCitizenManager.RemoveCitizen @c8")));
		}

		[Fact]
		public void ResourceValueMarkersAndMultiplier()
		{
			Start("resources.json");
			// Negative values other than -3 are markers, not amounts: -1 shows infinity, -2
			// nothing and -4 a question mark.
			Assert.Contains("ResourceValue = \"∞\"\n", Run("open PCResourceViewModel [@wood, -1]"));
			Assert.Contains("ResourceValue = \"\"\n", Run("open PCResourceViewModel [@wood, -2]"));
			Assert.Contains("ResourceValue = \"?\"\n", Run("open PCResourceViewModel [@wood, -4]"));
			// 7 × 1.5 = 10.5 rounds half to even.
			Assert.Contains("ResourceValue = \"10\"\n", Run("open PCResourceViewModel", "set GetMultiplier 1.5", "call Set [@wood, 7]"));
			// The colour follows the value set last: more than the 120 stored is red, 0 is not.
			Assert.Contains("ResourceValueColor = RGBA(0.920, 0.250, 0.200, 1.000)\n", Run("call Set [@wood, 500]"));
			// Setting 0 brings the colour back to white.
			Assert.Contains("ResourceValueColor = RGBA(1.000, 1.000, 1.000, 1.000)\n", Run("call Set [@wood, 0]"));
			// A stored value shown live follows the stock.
			Run("open PCResourceViewModel [@wood, -3]");
			// The stock is raised on the world object itself, so the view must follow the resource
			// to print 150 on show.
			WorldObject<PCResource>("wood").SetResourceValue(150);
			Assert.Contains("ResourceValue = \"150\"\n", Run("show"));
		}

		[Fact]
		public void ResourceSetListsAmountsAndRefreshesOnlyForTheSetItShows()
		{
			Start("resources.json");
			// Each resource in the set is listed with its amount, and a set with entries is not
			// empty.
			Assert.Contains("ValueByResource =\n  [@wood] 1\nIsEmpty = false\n", Run("open PCResourceSetViewModel @farm_materials"));
			Assert.Contains("ValueByResource =\n  [@food] 1\n", Run("open PCResourceSetTooltipViewModel @farm_products"));
			// Closing the tooltip view returns to the set view, which the redraw counter then
			// hooks.
			Run("close");
			int redraws = 0;
			((MVVMViewModel)Player.Open).EventViewModelChanged += () => redraws++;
			// Switching the view to another set redraws it, which is why the counter is reset on
			// the next line.
			Run("call Set @farm_products");
			redraws = 0;
			// Clearing the set the view showed before must not redraw it, so Set has let go of
			// farm_materials.
			WorldObject<PCResourceSet>("farm_materials").ClearSet();
			Assert.Equal(0, redraws);
			// Clearing the shown set redraws exactly once and leaves the view empty.
			WorldObject<PCResourceSet>("farm_products").ClearSet();
			Assert.Equal(1, redraws);
			Assert.Contains("ValueByResource = []\nIsEmpty = true\n", Run("show"));
		}

		[Fact]
		public void StorageShowsHeapsSuppliesAndNavigation()
		{
			Start("resources.json");
			Assert.Contains("Heaps =\n  [0] @storage_wood_heap\n", Run("open PCHeapManagerViewModel @storage_heaps"));
			// Amount held over the heap's capacity.
			Assert.Contains("HeapValueString = \"12/40\"\n", Run("open PCHeapViewModel @storage_wood_heap"));
			string copper = Run("open PCHeapViewModel @storage_copper_heap");
			// The copper heap prints a bare 0, and its warning names the resource by its display
			// name.
			Assert.Contains("HeapValueString = \"0\"\n", copper);
			Assert.Contains("CannotGatherThisResourceWarning = \"No room left for Copper\"\n", copper);
			string supply = Run("open PCSupplyViewModel @storage_wood_supply");
			// Held over capacity; the fill progress on the next line also counts half of the
			// delivery under way.
			Assert.Contains("SupplyValueString = \"8/40\"\n", supply);
			// 8 held and half of a 3-unit delivery: 9.5 of 40.
			Assert.Contains("SupplyFillingProgress = 0.2375\nCurrentRequestProgress = 0.5\nAnySupplyRequestInProgress = true\n", supply);
			// The food supply's warning says the stock cannot cover it.
			Assert.Contains("CannotProvideThisResourceWarning = \"Not enough Food in stock\"\n", Run("open PCSupplyViewModel @storage_food_supply"));
			// Supplies are listed in order with their indices.
			Assert.Contains("Supplies =\n  [0] @storage_wood_supply\n  [1] @storage_food_supply\n", Run("open PCSupplyManagerViewModel @storage_supplies"));
			// While a warehouse is built, only the supplies of its materials show: 8 of 20 wood delivered.
			Assert.Contains("Supplies =\n  [0] @storage_wood_supply\nGetMaterialsDeliveryPercentage = 0.4\n", Run("set AssociatedStructureInstance @s_construction", "show"));
			// resources.json has more than one storage, so the count view can step between them.
			Assert.Contains("CanSetNextOrPreviousStorage = true\n", Run("open PCStorageCountViewModel"));
		}

		[Fact]
		public void StorageNavigationFollowsAWarehousePulledDownAndBuilt()
		{
			Start("resources.json");
			Run("open PCStorageCountViewModel");
			// Removing warehouse2 through the building manager leaves too few storages to step
			// between; the open view updates without being reopened.
			Assert.Contains("CanSetNextOrPreviousStorage = false\n", Run("call PCBuildingManager.DisposeBuildingInstance @warehouse2"));
			// Adding it back turns navigation on again.
			Assert.Contains("CanSetNextOrPreviousStorage = true\n", Run("call PCBuildingManager.AddBuildingInstance @warehouse2"));
		}

		[Fact]
		public void StockButtonsRequestWhatTheProvidersHaveAndMoveTheSupplyToTheHeap()
		{
			Start("resources.json");
			// QuantityString shows what the supply holds plus what is requested, 8 + 3.
			Assert.Contains("CanIncreaseResource = true\nCanDecreaseResource = true\nQuantityString = \"8 + 3\"\n",
				Run("open PCStockSupplyViewModel [@storage_stock, @storage_wood_supply]"));
			// The button asks for 5 but the depot has only 3: 3 are requested, and the depot can give no more.
			Assert.Contains("CanIncreaseResource = false\n", Run("call IncreaseResource"));
			// The depot heap holds 3, and all 3 are requested out of it.
			Assert.Contains("QuantityString = \"3 - 3\"\n", Run("open PCStockHeapViewModel [@depot_stock, @depot_wood_heap]"));
			// Back to the stock supply view for the decrease buttons.
			Run("close");
			// The first decrease prints a wood amount of 3, the next one 0.
			Assert.Contains("Resource = (@wood, 3)\n", Run("call DecreaseResource"));
			// At 0 both buttons are off, while the 3 requested still show in QuantityString.
			Assert.Contains("Resource = (@wood, 0)\nCanIncreaseResource = false\nCanDecreaseResource = false\nQuantityString = \"0 + 3\"\n", Run("call DecreaseResource"));
			// The same stock's heap now holds 20 wood.
			Assert.Contains("Resource = (@wood, 20)\n", Run("open PCStockHeapViewModel [@storage_stock, @storage_wood_heap]"));
		}

		[Fact]
		public void DepositThatNeedsNoBuildingNorTechShowsNoUnlockedByButton()
		{
			Start("resources.json");
			string vein = Run("open PCDepositInstanceViewModel @copper_deposit");
			// With no lock perk and no building to unlock it, the tech tree counts as unlocked and
			// the unlocked-by button is hidden.
			Assert.Contains("LockPerk = null\nIsTechTreeUnlocked = true\nLock = null\nBuildingToUnlockInTechPerk = null\nShowUnlockedByButton = false\n", vein);
		}

		[Fact]
		public void ExtractionShowsReachableDepositsAndWhyNoneAre()
		{
			Start("resources.json");
			// The quarry and the near site both reach the copper deposit, which holds 0 in this
			// world.
			Assert.Contains("ResourcesSetsToExtract = [Copper 0]\n", Run("open PCResourcesToExtractViewModel @s_quarry"));
			Assert.Contains("ResourcesSetsToExtract = [Copper 0]\n", Run("open PCResourcesToExtractViewModel @s_site_near"));
			string far = Run("open PCResourcesToExtractViewModel @s_site_far");
			// The far site reaches no deposit, so the warning shows; no spawner is near enough for
			// the respawn warning either.
			Assert.Contains("ShowResourcesToExtractWarning = true\n", far);
			Assert.Contains("ShowResourcesNeedTimeToRespawnWarning = false\n", far);
			// A spawner 2 tiles away, with range 2 + 3 - 3, counts as in range.
			string wild = Run("open PCResourcesToExtractViewModel @s_site_wild");
			// A spawner in range turns the no-deposit warning off and the wait-to-respawn warning
			// on.
			Assert.Contains("ShowResourcesToExtractWarning = false\n", wild);
			Assert.Contains("ShowResourcesNeedTimeToRespawnWarning = true\n", wild);
			// With Range 1 the reach becomes 1 + 3 - 3 = 1, short of the 2 tiles, so the reopened
			// view shows no respawn warning.
			Run("set @copper_spawner.Data.Range 1", "close");
			Assert.Contains("ShowResourcesNeedTimeToRespawnWarning = false\n", Run("open PCResourcesToExtractViewModel @s_site_wild"));
		}

		[Fact]
		public void ExtractionFollowsTheDepositsAmountEachTimeItChanges()
		{
			Start("resources.json");
			Run("open PCResourcesToExtractViewModel @s_site_near");
			// Adding 5 copper to the deposit's set is picked up by the open view; amounts
			// accumulate, so another 2 gives 7.
			Assert.Contains("ResourcesSetsToExtract = [Copper 5]\n", Run("call @copper_deposit_set.AddResource @copper 5", "show"));
			Assert.Contains("ResourcesSetsToExtract = [Copper 7]\n", Run("call @copper_deposit_set.AddResource @copper 2", "show"));
		}

		[Fact]
		public void ExtractedResourceFollowsItsDepositAndTellsTheToggleBeforeIgnoring()
		{
			Start("resources.json");
			// The two parent view models are cleared so this entry works on its own, and the entry
			// is pointed at the copper deposit's set.
			Run("open PCExtractedResourceViewModel [@copper, 0]", "set ResourcesExtractionViewModel null", "set ProductionChainViewModel null",
				"set ResourceSet @copper_deposit_set");
			// Giving it a deposit group makes it read the deposit's state: 0 copper, not
			// extracted.
			string shown = Run("set DepositGroup @copper_group", "show");
			Assert.Contains("ResourceValue = \"0\"\n", shown);
			Assert.Contains("IsResourceExtracted = false\nIsResourceNotExtracted = true\n", shown);
			Assert.Contains("RenewableResourceColor = RGBA(0.922, 0.251, 0.204, 1.000)\n", shown);
			// StartsWith: the toggle event must be printed before anything else the call causes.
			Assert.StartsWith("event: EventResourceExtractionToggled @copper false\n", Run("call OnResourceToggled false"));
			Run("set DepositGroup null");
			// Without a deposit group both flags print true, so the two are not plain opposites.
			Assert.Contains("IsResourceExtracted = true\nIsResourceNotExtracted = true\n", Run("show"));
		}

		[Fact]
		public void ExtractedResourceInAChainWithNoProducingBuildingHasNoRenewableTooltip()
		{
			Start("resources.json");
			// The entry's production chain has no building yet.
			Assert.Contains("RenewableResourceTooltipDescription = \"\"\n", Run("open PCExtractedResourceViewModel [@copper, 0]"));
		}

		[Fact]
		public void RenewableDepositRefillsOnGameTicksAndTellsWhenItIsNoLongerEmpty()
		{
			Start("resources.json");
			Run("open PCReplenishViewModel @copper_replenish");
			// Run returns only what the ticks print, so an empty result means no event fired in
			// the first 29 ticks.
			Assert.Equal("", Run("tick 29"));
			// The 30th tick refills the empty deposit and reports the change once.
			Assert.Equal("event: EventDepositEmptyStateChanged\n", Run("tick"));
			// Refills go on every 60 ticks up to the capacity of 20, without the empty state changing again.
			Assert.Equal("", Run("tick 300"));
			// 300 more ticks leave the set at its capacity of 20 copper.
			Assert.Equal(20, WorldObject<PCResourceSet>("copper_deposit_set").TryGetResourceValue(WorldObject<PCResource>("copper")));
		}

		[Fact]
		public void RenewableDepositStillTellsItRefilledAfterItsViewIsHiddenAndShownAgain()
		{
			Start("resources.json");
			// Hiding and showing the view must keep its tick handling, so the event still arrives
			// on the 30th tick.
			Run("open PCReplenishViewModel @copper_replenish", "set enabled false", "set enabled true");
			Assert.Equal("event: EventDepositEmptyStateChanged\n", Run("tick 30"));
		}

		[Fact]
		public void DiscardPickerPicksWithinStockSumsThePicksAndHandsThemOn()
		{
			Start("resources.json");
			// Nothing is picked when the set view opens.
			Assert.Contains("AnyResourcesChosenForDiscard = false\n", Run("open PCDiscardResourceSetViewModel " + Camp));
			// The row view takes the set view's value for wood; one pick shows 1 chosen and (4)
			// left out of a stock of 5.
			Assert.Contains("DifferenceValueString = \"(4)\"\nDiscardValue = \"1\"\n",
				Run("open PCDiscardResourceViewModel [@wood, $.ResourcesToValueAndDiscardValue[@wood]]", "call AddToDiscardPile"));
			// Picking all of it leaves no difference, so adding is off and subtracting is on.
			Assert.Contains("DiscardValue = \"5\"\nDifferenceValue = 0\nResourceIcon = icon_wood (Sprite)\nCanAddToDiscardPile = false\nCanSubtractFromDiscardPile = true\n",
				Run("call SetAllResourcesToDiscard"));
			Run("close");
			// The label shows each picked resource as a sprite followed by its count.
			Assert.Contains("ResourcesToDiscardString = \"<nobr><sprite=wood> 5</nobr>  \"\n", Run("open PCDiscardResourcesLabelViewModel $.ResourcesToValueAndDiscardValue"));
			Run("close");
			// Pick-all is turned on, then the picks are handed on: the whole stock of both rows, 5
			// wood and 2 food, goes out in the event.
			string thrown = Run("call PickAllResourcesToggled true", "call InvokeEventProvideResourceSetToThrowAway");
			Assert.Contains("event: EventProvideResourceSetToThrowAway [Wood 5, Food 2]\n", thrown);
			Assert.EndsWith("AnyResourcesChosenForDiscard = false\n", thrown);
			// With no picks left, the label shows its default text.
			Assert.Contains("ResourcesToDiscardString = \"Throw away resources\"\n", Run("open PCDiscardResourcesLabelViewModel $.ResourcesToValueAndDiscardValue"));
		}

		[Fact]
		public void DiscardPicksAreCappedToAShrunkStockAndDroppedWithAnEmptyOne()
		{
			Start("resources.json");
			// Pick-all takes every unit; then the camp's amounts are cut to 2 wood and 0 food and
			// the set is given again.
			Run("open PCDiscardResourceSetViewModel " + Camp, "call PickAllResourcesToggled true");
			Run("set @camp_wood.Amount 2", "set @camp_food.Amount 0", "call Set " + Camp);
			// The wood pick is capped at the new stock of 2.
			Assert.Contains("DiscardValue = \"2\"\n", Run("open PCDiscardResourceViewModel [@wood, $.ResourcesToValueAndDiscardValue[@wood]]"));
			Run("close");
			// Food, with an empty stock, has no row left, so the lookup by key fails.
			Assert.Contains("error: no key @food", Run("open PCDiscardResourceViewModel [@food, $.ResourcesToValueAndDiscardValue[@food]]"));
			// Turning pick-all off restores the pick from before it was turned on.
			Assert.Contains("DiscardValue = \"0\"\n", Run("call PickAllResourcesToggled false", "open PCDiscardResourceViewModel [@wood, $.ResourcesToValueAndDiscardValue[@wood]]"));
		}
	}
}
