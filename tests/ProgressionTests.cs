/*
 * Checks the tech tree window and its category, tab and perk panels, the law cards and law
 * manager, and the bottom-right toolbar through the console player. Each test asserts on the
 * printed bindings and events. Every test loads progression.json afresh. OpenCategory binds a new
 * category panel to the shared @tt_window and may add it to that window's list, so later panels
 * and the window itself see the list built by earlier calls in the same test. "tick" advances game
 * time and is used to run cooldowns down; Run returns only what the given commands print.
 */
using Xunit;

namespace Tests
{
	/// <summary>
	/// Tests here share no state: each starts its own world through Start.
	/// </summary>
	public class ProgressionTests : PlayerTest
	{
		/// <summary>
		/// Opens a category panel of the tech tree window: one the view gives perks goes in the window's
		/// list; one without (a panel elsewhere) is left to take them from the window's.
		/// </summary>
		string OpenCategory(string category, string perks)
		{
			// A fresh panel is opened each call and bound to the same window object, @tt_window.
			Run("open PCTechTreeMainCategoryViewModel", "call TechTreeWindowViewModel.Set @tt_window");
			// Here "$" is the open panel itself, so it joins the window's list before its perks
			// are set. Passing null skips both steps, leaving a panel outside the list.
			if (perks != null) Run("call @tt_window.CategoriesViewModelList.Add $", "set PerksInCategory " + perks);
			// Set runs last so the counts are worked out once list membership and perks are in
			// place. Only Set's output is returned.
			return Run("call Set " + category);
		}

		[Fact]
		public void TechTreeWindowStepsThroughItsCategoriesWhosePanelsCountTheirPerksAndNewOnes()
		{
			Start("progression.json");
			string industry = OpenCategory("@cat_industry", "[@perk_tools, @perk_mill, @perk_salvage]");
			// Of three perks none is unlocked; only Tools can be bought (Mill waits for it, Salvage is scavenged).
			Assert.Contains("NameKey = \"TECHTREE_Industry\"\nCategoryBackground = bg_industry (Sprite)\nCategoryForeground = fg_industry (Sprite)\n", industry);
			// None of the three perks is unlocked, giving "0/3". Tools alone can be bought, so one
			// perk is new.
			Assert.Contains("UnlockedToLockedString = \"0/3\"\nNewAvailableTechTreePerksInCategoryString = \"1\"\nShowNewPerksAvailable = true\n", industry);
			Assert.Contains("NotificationStatusesForCategory = \"1 new\"\n", industry);
			Assert.Contains("UnlockedToLockedString = \"0/1\"\n", OpenCategory("@cat_society", "[@perk_school]"));

			// The window lists categories in the order their panels were added by OpenCategory.
			string window = Run("open PCTechTreeWindowViewModel @tt_window");
			Assert.Contains("CategoriesModelList =\n  [0] @cat_industry\n  [1] @cat_society\nWindowTitleString = \"Tech tree\"\n", window);
			// Before any category is chosen the window is centred, at anchors 0.5 and 0.5.
			Assert.Contains("AnchorsDependingOnWindowStyle = (0.50, 0.50)\n", window);
			// From the overview, the first step enters category mode at index 0. The window then
			// moves to the left anchor at x 600.
			string first = Run("call SetNextCategoryMode");
			Assert.Contains("event: EventWindowModeChanged\nevent: EventSetCategoryCarouselIndexInstant 0\n", first);
			Assert.Contains("WindowTitleString = \"Industry\"\n", first);
			Assert.Contains("WindowActiveCategoryBackground = bg_industry (Sprite)\nWindowActiveCategoryForeground = fg_industry (Sprite)\nAnchorsDependingOnWindowStyle = (0.00, 0.50)\nPositionDependingOnWindowStyle = (600.00, 0.00)\n", first);
			Assert.Contains("WindowTitleString = \"Society\"\n", Run("call SetNextCategoryMode"));
			// The last category wraps round to the first, and back.
			Assert.Contains("WindowTitleString = \"Industry\"\n", Run("call SetNextCategoryMode"));
			Assert.Contains("WindowTitleString = \"Society\"\n", Run("call SetPreviousCategoryMode"));
			string clicked = Run("call SetActiveCategoryMode @cat_industry");
			// Going from Society back to Industry moves the carousel smoothly to index 0 in
			// direction -1.
			Assert.Contains("event: EventSetCategoryCarouselIndexSmooth 0\nevent: EventScrollCategoryProvideDirection -1\n", clicked);
			Assert.Contains("Category1Active = true\nCategory2Active = false\n", clicked);

			// Buying Tools leaves nothing new to buy in the category.
			Run("call @perk_tools.TryUnlock true false false");
			Assert.Contains("UnlockedToLockedString = \"1/3\"\nNewAvailableTechTreePerksInCategoryString = \"0\"\nShowNewPerksAvailable = false\n",
				OpenCategory("@cat_industry", null));
		}

		[Fact]
		public void SteppingBackFromAClosedWindowShowsTheLastCategory()
		{
			Start("progression.json");
			OpenCategory("@cat_industry", "[@perk_tools]");
			OpenCategory("@cat_society", "[@perk_school]");
			Run("open PCTechTreeWindowViewModel @tt_window");
			// From the overview, stepping back wraps to the last category in the list, Society.
			Assert.Contains("WindowTitleString = \"Society\"\n", Run("call SetPreviousCategoryMode"));
		}

		[Fact]
		public void ACategoryPanelWithoutPerksTakesThoseOfTheWindowsPanelOfTheSameCategoryOnlyWhileEmpty()
		{
			Start("progression.json");
			OpenCategory("@cat_industry", "[@perk_tools, @perk_salvage]");
			// The borrowed perks are the two of the listed Industry panel, giving "0/2".
			Assert.Contains("UnlockedToLockedString = \"0/2\"\n", OpenCategory("@cat_industry", null));
			// Setting the category again re-reads the borrowed perks and gives the same count.
			Assert.Contains("UnlockedToLockedString = \"0/2\"\n", Run("call Set @cat_industry"));
			// A panel with its own perks counts those instead, here Mill alone.
			Assert.Contains("UnlockedToLockedString = \"0/1\"\n", OpenCategory("@cat_industry", "[@perk_mill]"));
			// No Society panel is in the window's list here, so an empty one finds nothing to
			// borrow and reads "0/0".
			Assert.Contains("UnlockedToLockedString = \"0/0\"\n", OpenCategory("@cat_society", null));
		}

		[Fact]
		public void AnEmptyPanelInTheWindowsListCountsTheSharedPerksOnce()
		{
			Start("progression.json");
			OpenCategory("@cat_industry", "[@perk_tools, @perk_salvage]");
			// This second Industry panel joins the list with no perks of its own.
			Run("open PCTechTreeMainCategoryViewModel", "call TechTreeWindowViewModel.Set @tt_window", "call @tt_window.CategoriesViewModelList.Add $");
			// The count stays 2 rather than 4: the empty listed panel borrows the other panel's
			// perks without counting them twice.
			Assert.Contains("UnlockedToLockedString = \"0/2\"\n", Run("call Set @cat_industry"));
		}

		[Fact]
		public void ATabLockedByAPerkOpensWhenThePerkIsUnlockedAndTheInspectedPerkIsHeld()
		{
			Start("progression.json");
			// With no locking perk set, the Society tab opens.
			Assert.Contains("IsLocked = false\nNameKey = \"TECHTREE_Society\"\n", Run("open PCTechTreeVerticalCategoryViewModel @cat_society"));
			// Setting School as the tab's perk locks it until that perk is unlocked.
			Assert.Contains("IsLocked = true\n", Run("set TechTreePerk @perk_school", "call Set @cat_society"));
			Assert.Contains("IsLocked = false\n", Run("call @perk_school.TryUnlock false true false", "show"));
			// The manager keeps the perk being inspected, which the output echoes back.
			Assert.Contains("InspectedTechTreePerk = @perk_mill\n", Run("open PCTechTreeManagerViewModel", "call SetInspectedTechTreePerk @perk_mill"));
		}

		[Fact]
		public void APerkShowsItsRequirementsAndCostAndIsBoughtWithResearchPointsOnlyWhenEveryRequirementHolds()
		{
			Start("progression.json");
			string mill = Run("open PCTechTreePerkViewModel @perk_mill");
			Assert.Contains("PerkName = \"Mill\"\n", mill);
			// Mill waits on Tools, so the blockage reason shows and the perk stays locked.
			Assert.Contains("UnlockBlockageReasonLabel = \"Unlock Tools first\"\nUnlockBlockageReasonVisible = true\nIsLocked = true\n", mill);
			Assert.Contains("ShowUnlockButton = true\nCanPurchase = false\n", mill);
			// Each requirement gets one line, green when met and red when not.
			Assert.Contains("RequirementsText = \"<color=\\\"green\\\">Building 2</color>\n<color=\\\"red\\\">Needs Tools</color>\n\"\n", mill);
			Assert.Contains("CostText = \"Cost: <size=\\\"50%\\\"><sprite name=\\\"IconResearchpoints\\\"></size> 4\"\n", mill);
			Assert.Contains("BuildingToUnlock = @b_mill\n", mill);
			// The requirement entry is negative while Tools is locked, and jumps to it.
			string entry = Run("open PCEntryWithTechTreePerkViewModel $.RequirementsList[0]");
			// The entry is negative while Tools is locked. Its button focuses the required perk.
			Assert.Contains("EntryTextContent = \"Needs Tools\"\nIsNegative = true\n", entry);
			Assert.Contains("event: EventFocusOnPerk @perk_tools\n", Run("call OnFocusOnRequiredTechButton"));
			Run("close");
			// Unlocking Mill is refused while Tools is still locked.
			Assert.Contains("IsLocked = true\n", Run("call TryUnlockPerk"));

			Assert.Contains("UnlockBlockageReasonLabel = \"\"\n", Run("open PCTechTreePerkViewModel @perk_tools"));
			Assert.Contains("IsLocked = false\n", Run("call TryUnlockPerk"));
			// The toolbar starts at 5 points, as the toolbar test shows, so buying Tools took 3
			// and left 2.
			Assert.Contains("TechTreePointsString = \"2\"\n", Run("open PCBottomRightToolbarViewModel"));

			// 2 points of 4: still refused.
			string poor = Run("open PCTechTreePerkViewModel @perk_mill", "call TryUnlockPerk");
			// Mill costs 4 and only 2 points remain, so the purchase is refused and the cost turns
			// red.
			Assert.Contains("NotEnoughResearchPoints = true\n", poor);
			Assert.Contains("UnlockBlockageReasonLabel = \"Not enough points\"\nUnlockBlockageReasonVisible = true\nIsLocked = true\n", poor);
			Assert.Contains("CostTextColor = RGBA(1.000, 0.000, 0.000, 1.000)\n", poor);
			// Raising the points to 10 lets Mill be bought for 4.
			string bought = Run("call @techpoints.SetResourceValue 10", "call TryUnlockPerk", "call Refresh");
			Assert.Contains("IsLocked = false\nIsUnlocked = true\n", bought);
			Assert.Contains("ShowUnlockedIndicator = true\n", bought);
			// Unlocking Mill also lifts the perk lock on the Mill building.
			Assert.Contains("=> false\n", Run("call @b_mill.IsPerkLocked"));
			// The 10 points less Mill's 4 leave "6".
			Assert.Contains("TechTreePointsString = \"6\"\n", Run("open PCBottomRightToolbarViewModel"));

			// A skill level no tribe has, and a perk that only scavenging gives.
			string school = Run("open PCTechTreePerkViewModel @perk_school", "call TryUnlockPerk");
			Assert.Contains("UnlockBlockageReasonLabel = \"Skill too low\"\n", school);
			Assert.Contains("IsLocked = true\n", school);
			// School needs a level-3 building that no tribe has, shown as one red requirement.
			Assert.Contains("RequirementsText = \"<color=\\\"red\\\">Building 3</color>\n\"\n", school);
			// Salvage comes only from scavenging, so it has no unlock button and cannot be bought.
			Assert.Contains("ShowUnlockButton = false\nCanPurchase = false\n", Run("open PCTechTreePerkViewModel @perk_salvage"));
		}

		[Fact]
		public void ALockedTechTreeKeepsItsPerksLockedAndTheToolbarIndicatorOffUntilTheGameLiftsTheLock()
		{
			Start("progression.json");
			// Turning the tech tree lock on hides the points and purchase state on the toolbar and
			// shows the locked-feature tooltip.
			Run("call @locks.SetLockTypeActive PCContentLockManagerState.EContentLockType.TechTree true");
			string toolbar = Run("open PCBottomRightToolbarViewModel");
			Assert.Contains("AnyTechTreePointsAvailable = false\n", toolbar);
			Assert.Contains("CanPurchaseAnyTechTreePerk = false\n", toolbar);
			Assert.Contains("TechTreeTooltip = \"TOOLTIPDESCRIPTIONS_LockedFeatureWarning\"\n", toolbar);
			// The perk panel still reports it can be bought, but unlocking is refused while the
			// lock holds.
			Assert.Contains("CanPurchase = true\n", Run("open PCTechTreePerkViewModel @perk_tools"));
			Assert.Contains("IsLocked = true\n", Run("call TryUnlockPerk"));

			Run("close");
			// After close the toolbar is the open view again, and its refreshed values appear in
			// this command's output.
			string lifted = Run("call @locks.SetLockTypeActive PCContentLockManagerState.EContentLockType.TechTree false");
			Assert.Contains("AnyTechTreePointsAvailable = true\n", lifted);
			Assert.Contains("CanPurchaseAnyTechTreePerk = true\n", lifted);
			Assert.Contains("IsLocked = false\n", Run("open PCTechTreePerkViewModel @perk_tools", "call TryUnlockPerk"));
		}

		[Fact]
		public void ALawCardShowsItsCostCategoryDescriptionAndEveryReasonItIsLocked()
		{
			Start("progression.json");
			string school = Run("open PCLawViewModel @law_school");
			// Every blocking reason is listed on its own line, each starting with "- ".
			Assert.Contains("EstablishingLockedReasonSummaryString = \"- Establish the laws before\n- Building 3\n- Needs more Wood\n- Build a Mill\"\n", school);
			// A cost of 9 that cannot be paid is shown in red.
			Assert.Contains("CostText = \"Costs 9\"\nIsLawNotAffordable = true\nCostTextColor = RGBA(0.800, 0.000, 0.000, 1.000)\n", school);
			Assert.Contains("CanEstablishOrSuspend = false\n", school);

			string curfew = Run("open PCLawViewModel @law_curfew");
			Assert.Contains("NameTranslated = \"Curfew\"\n", curfew);
			// Curfew is excluded by the established Feast day, and that is its only locking
			// reason.
			Assert.Contains("ExcludingLawEstablishedString = \"Blocked by Feast day\"\n", curfew);
			Assert.Contains("EstablishingLockedReasonSummaryString = \"- Blocked by Feast day\"\n", curfew);
			Assert.Contains("CategoryColor = RGBA(1.000, 0.000, 0.000, 1.000)\nCategoryColorDesaturated = RGBA(0.650, 0.150, 0.150, 1.000)\n", curfew);
			Assert.Contains("CategoryBackground = bg_order (Sprite)\n", curfew);
			// Each effect becomes a bulleted, indented line.
			Assert.Contains("TechnicalDescriptionFormatted = \"<sprite name=\\\"IconDotOutline\\\"><indent=5%>Crime -20%</indent>\n<sprite name=\\\"IconDotOutline\\\"><indent=5%>Leisure -10%</indent>\n\"\n", curfew);
			Assert.Contains("CostValueString = \" <size=\\\"35%\\\"><sprite name=\\\"IconInfluence\\\"></size> 4\"\n", curfew);
			// Tagged lines start entries, untagged ones join the entry before, those before any tag are dropped.
			Assert.Contains("EntryTextContent = \"Less crime\nat night\"\nIsNegative = false\nIsPositive = true\n", Run("open PCEntryWithTypeViewModel $.LawDescriptionEntries[0]"));
			Run("close");
			// Entry [2] carries neither a positive nor a negative tag, so it reads as neutral.
			Assert.Contains("EntryTextContent = \"Quiet streets\nok\"\nIsNegative = false\nIsPositive = false\nIsNeutral = true\n", Run("open PCEntryWithTypeViewModel $.LawDescriptionEntries[2]"));
			Run("close");
			// The category is looked up by its key, "ORDER", in the manager's categories.
			Assert.Contains("NameKey = \"LAW_Category_Order\"\nColor = RGBA(1.000, 0.000, 0.000, 1.000)\nBackgroundImage = bg_order (Sprite)\n",
				Run("open PCLawTreeCategoryViewModel @laws.Categories[\"ORDER\"]"));

			string entry = Run("open PCEntryWithLawTreePerkViewModel @law_entry");
			// The entry is negative while Curfew is not established.
			Assert.Contains("EntryTextContent = \"Needs Curfew\"\nIsNegative = true\n", entry);
			// LawTreeAccessUnlocked shows whether the law tree can be reached from the entry.
			Assert.Contains("LawPerk = @law_curfew\nLawTreeAccessUnlocked = true\n", entry);
			Assert.Contains("event: EventFocusOnLawPerk @law_curfew\n", Run("call OnFocusOnRequiredLawButton"));

			// A category the manager doesn't know keeps the near-white colour.
			Assert.Contains("CategoryColor = RGBA(1.000, 0.988, 1.000, 1.000)\n", Run("open PCLawViewModel @law_feast"));
		}

		[Fact]
		public void SuspendingALawLiftsWhatItBlockedAndStartsItsRetrieveCooldownAndEstablishingALawStartsTheCooldownBeforeTheNext()
		{
			Start("progression.json");
			string feast = Run("open PCLawViewModel @law_feast");
			// Feast day starts out established, so its main action is Suspend.
			Assert.Contains("MainActionString = \"LAW_Law_SuspendLaw\"\n", feast);
			Assert.Contains("LawStateString = \"Established\"\n", feast);
			string suspended = Run("call OnSuspendButtonClick");
			Assert.Contains("LawStateString = \"Suspended\"\n", suspended);
			Assert.Contains("MainActionString = \"LAW_Law_RetrieveLaw\"\n", suspended);
			Assert.Contains("RetrieveLockedReasonSummaryString = \"- Retrieve cooldown\"\n", suspended);
			// Suspending starts a retrieve cooldown of 3 days, which is listed as a reason.
			Assert.Contains("RetrieveCooldownString = \"Retrieve in 3 days\"\n", suspended);
			// Retrieving asks the view to confirm.
			Assert.Contains("event: EventRetrieveButtonClicked\n", Run("call OnSuspendButtonClick"));
			// After 30 ticks the retrieve cooldown has run out and no reason is left.
			Assert.Contains("RetrieveLockedReasonSummaryString = \"\"\n", Run("tick 30", "show"));

			string curfew = Run("open PCLawViewModel @law_curfew");
			// With Feast day suspended, nothing blocks Curfew any more.
			Assert.Contains("EstablishingLockedReasonSummaryString = \"\"\n", curfew);
			Assert.Contains("ShowNewItemNotification = true\n", curfew);
			Assert.Contains("CanEstablishOrSuspend = true\n", curfew);
			string established = Run("call OnEstablishSuspendButtonClick");
			Assert.Contains("LawStateString = \"Established\"\n", established);
			// Once established the law costs nothing more, so its cost reads "free".
			Assert.Contains("CostValueString = \" free\"\n", established);
			Assert.Contains("InfluenceValueString = \"2\"\n", Run("open PCInfluenceViewModel", "call Set"));

			string cooldown = Run("open PCLawManagerViewModel");
			// Establishing a law starts a 3-day cooldown before the next one can be established.
			Assert.Contains("CooldownString = \"Wait 3 days\"\nIsLawCooldown = true\nCooldownValueInCycles = 3\n", cooldown);
			// After 16 ticks one day of the cooldown is left.
			Assert.Contains("CooldownValueInCycles = 1\n", Run("tick 16", "show"));
			// Another law waits for the cooldown, and says so.
			Assert.Contains("- Wait 1 day\n", Run("open PCLawViewModel @law_school"));
			// Ten more ticks make 26 in all, past the 25 ticks that this same establishment starts
			// with in the toolbar test.
			Assert.Contains("IsLawCooldown = false\n", Run("open PCLawManagerViewModel", "tick 10", "show"));
		}

		[Fact]
		public void APerTribeLawTakesTheTribesSelectedWithinItsLimitAndChangesOnlyForANewTribe()
		{
			Start("progression.json");
			// Feast day is suspended first, as in the toolbar test.
			Run("call @law_feast.TrySuspend null true");
			string rations = Run("open PCLawViewModel @law_rations");
			// A per-tribe law needs a tribe chosen within its limit, and both missing conditions
			// are listed.
			Assert.Contains("EstablishingLockedReasonSummaryString = \"- Choose a tribe\n- Choose at least 1 clans\"\n", rations);
			Assert.Contains("CanEstablishOrSuspend = false\n", rations);
			// Two tribes are selected against a limit of 1, giving "2/1". The next click is
			// refused.
			Assert.Contains("SelectedTribesCountString = \"LAW_SidePanel_SelectClans <sprite name=\\\"IconCitizens\\\" tint>2/1\"\n",
				Run("call SelectTribe @tribe_rivers", "call SelectTribe @tribe_ash", "show"));
			Assert.Contains("CanEstablishOrSuspend = false\n", Run("call OnEstablishSuspendButtonClick"));
			string established = Run("call DeselectTribe @tribe_ash", "call OnEstablishSuspendButtonClick");
			// With one tribe left the law is established for just that tribe.
			Assert.Contains("AlreadySelectedTribes =\n  [0] @tribe_rivers\n", established);
			Assert.Contains("Established = true\n", established);
			// The same tribe again is no change; another one is.
			string same = Run("show");
			// The same tribe set counts as no change, so the change button stays blocked with a
			// warning.
			Assert.Contains("EstablishingLockedReasonSummaryString = \"- LAW_Law_Warning_ToChangeLaw_ChangeTheTribesUnderLaw\"\n", same);
			Assert.Contains("MainActionString = \"LAW_Law_ChangeLawButton\"\n", same);
			string changed = Run("call DeselectTribe @tribe_rivers", "call SelectTribe @tribe_ash", "call OnEstablishSuspendButtonClick");
			// Swapping tribes establishes the law for the new set alone.
			Assert.Contains("AlreadySelectedTribes =\n  [0] @tribe_ash\n", changed);
			// With nobody selected the button suspends it for every tribe.
			string suspended = Run("call DeselectTribe @tribe_ash", "call OnEstablishSuspendButtonClick");
			// Clicking with no tribe selected empties the list and suspends the law.
			Assert.Contains("AlreadySelectedTribes = []\n", suspended);
			Assert.Contains("LawStateString = \"Suspended\"\n", suspended);
		}

		[Fact]
		public void LawCardArtIsDrawnFromItsPoolsAndHoverIsClearedWhenHidden()
		{
			Start("progression.json");
			string art = Run("open PCLawImageRandomizerViewModel");
			// Each image comes from its own pool, and hover starts off.
			Assert.Contains("ActiveImage = active_a (Sprite)\nAvailableImage = available_a (Sprite)\nHoverImage = hover_a (Sprite)\nSelectedImage = selected_a (Sprite)\nTrueHover = false\n", art);
			Assert.Contains("TrueHover = true\n", Run("call SetTrueHoverAndRefresh true"));
			// Closing the view clears the hover flag, and the close prints the cleared state.
			Assert.Contains("TrueHover = false\n", Run("close"));
		}

		[Fact]
		public void ToolbarShowsPointsLawCooldownNewItemsUntilSeenAndTribeButtonsByActiveTribes()
		{
			Start("progression.json");
			string toolbar = Run("open PCBottomRightToolbarViewModel");
			// The toolbar starts at 5 points, and no law cooldown is running.
			Assert.Contains("TechTreePointsString = \"5\"\nAnyTechTreePointsAvailable = true\nLawCooldownLeft = 0\nLawCooldownLeftForVisualisation = 0\nLawCooldowEnabled = false\n", toolbar);
			Assert.Contains("RelationsPanelUnlocked = true\nTribesPanelUnlocked = true\nCanPurchaseAnyTechTreePerk = true\n", toolbar);
			Assert.Contains("CanEstablishAnyLaw = false\n", toolbar);
			// Toggling Tools marks it seen, so no purchasable perk is new any more.
			Assert.Contains("CanPurchaseAnyTechTreePerk = false\n", Run("call TechTreeNodeToggled @perk_tools"));

			// Once the feast is suspended, influence coming in shows the laws that can now be established, until each is seen.
			Run("call @law_feast.TrySuspend null true");
			// One influence more makes laws establishable, and the toolbar flags them.
			Assert.Contains("CanEstablishAnyLaw = true\n", Run("call PCCitizenInfluenceManager.ChangeInfluence 1"));
			// Curfew is marked seen, but Rations is still new, so the flag stays on.
			Assert.Contains("CanEstablishAnyLaw = true\n", Run("call LawTreeNodeToggled @law_curfew"));
			// Once Rations is seen too, no new law is left to flag.
			Assert.Contains("CanEstablishAnyLaw = false\n", Run("call LawTreeNodeToggled @law_rations"));

			// The cooldown starts at 25, so its share for display is 25/25, which is 1.
			Assert.Contains("LawCooldownLeft = 25\nLawCooldownLeftForVisualisation = 1\nLawCooldowEnabled = true\n", Run("call @law_curfew.TryToEstablish"));
			// Ten ticks later 15 are left, and 15/25 gives 0.6.
			Assert.Contains("LawCooldownLeft = 15\nLawCooldownLeftForVisualisation = 0.6\n", Run("tick 10", "show"));
			// Twenty more ticks go past zero, which shows as 0 and turns the cooldown off.
			Assert.Contains("LawCooldownLeft = 0\nLawCooldownLeftForVisualisation = 0\nLawCooldowEnabled = false\n", Run("tick 20", "show"));

			string alone = Run("call PCCitizenManager.RemoveCitizen @c3");
			// Removing c3 leaves no other tribe, which locks the relations panel. The tribes panel
			// stays open.
			Assert.Contains("RelationsPanelUnlocked = false\nTribesPanelUnlocked = true\n", alone);
			Assert.Contains("RelationsPanelTooltip = \"TOOLTIPDESCRIPTIONS_RelationPanelLocked_NoOtherTribe\"\n", alone);
		}
	}
}
