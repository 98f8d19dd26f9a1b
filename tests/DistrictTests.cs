/*
 * Drives the district (cluster) screens through the test player and checks what their view models
 * print. Each test loads districts.json with Start, sends script commands through Run, and reads
 * back the printed property dump, events, or single values through Value. Commands act on the view
 * model opened last, so the order of open, Set, set, call, tick and close decides which panel a
 * check reads. CountRedraws counts EventViewModelChanged on the open view model, which shows which
 * model changes a panel still follows after its model is swapped, cleared or disabled.
 */
using PC.ViewModels;
using VM.MVVM;
using Xunit;

namespace Tests
{
	public class DistrictTests : PlayerTest
	{
		/// <summary>What a path holds, as the player prints it.</summary>
		string Value(string path) => Player.Format(Player.Evaluate(path, typeof(object)));

		/// <summary>Counts the open view model's redraws.</summary>
		int[] CountRedraws()
		{
			// A one-element array lets the handler raise a count that the test goes on reading
			// after this returns. Only the view model open at the moment of the call is counted,
			// so a test that opens another panel has to call this again, as the crime brackets
			// check does.
			var redraws = new int[1];
			((MVVMViewModel)Player.Open).EventViewModelChanged += () => redraws[0]++;
			return redraws;
		}

		[Fact]
		public void DistrictsWindowSwitchesTabsAndPairsTwoDistrictsForMigration()
		{
			Start("districts.json");
			// The left district is set before the window opens, so the first dump already shows
			// north on the left and no right district.
			Run("set @window.LeftSideCluster @north");
			string shown = Run("open PCClustersWindowViewModel @window");
			// Assert.Contains matches one unbroken run of the dump, so these checks also pin the
			// order in which the properties are printed.
			Assert.Contains("LeftSideCluster = @north\nRightSideCluster = null\nIsInTransferMode = false\n", shown);
			Assert.Contains("AnyPierOnMainCluster = true\nInformationActive = true\nMigrationsActive = false\nAreMigrationsPossible = true\nIsDistrictsViewAvailable = true\n", shown);
			Assert.Contains("DistrictAdministrationLawHyperlink = (null, null)\nDistrictAdministrationTooltipDescription = \"Draw borders\"\nMigrationsTooltipWarning = \"\"\n", shown);

			// Option 1 is the migrations tab. With a right district set, the window enters
			// transfer mode and shows both district columns instead of the blank one.
			shown = Run("call OnOptionButtonClicked 1", "set @window.RightSideCluster @harbour", "show");
			Assert.Contains("RightSideCluster = @harbour\nIsInTransferMode = true\n", shown);
			Assert.Contains("ShowMigrationBlankCluster = false\nShowRightSideCluster = true\nShowLeftSideCluster = true\n", shown);
			Assert.Contains("MigrationsActive = true\n", shown);
			Assert.Contains("ShowMainInformationComponents = false\n", shown);

			// The law locked: its link and the tooltip that names it.
			shown = Run("set @law_admin.Established false", "show");
			// Once the administration law is no longer established, the hyperlink points at the
			// law, and the tooltip puts the "Needs District Administration." line before the usual
			// description.
			Assert.Contains("DistrictAdministrationLawHyperlink = (@link_law, \"DistrictAdministration\")\n" +
				"DistrictAdministrationTooltipDescription = \"Needs District Administration. Draw borders\"\n", shown);
		}

		[Fact]
		public void MigrationsNeedAPierOnTheLeftDistrictAndASecondActiveDistrict()
		{
			Start("districts.json");
			Run("set @window.LeftSideCluster @north", "open PCClustersWindowViewModel @window", "call OnOptionButtonClicked 1");
			// A left district without a pier: the window goes back to its first tab's toggle.
			Assert.Contains("=> false\n", Run("call DefaultModeToggle.get_isOn"));
			// Outpost has no pier, so the window falls back to its default toggle and gives the
			// not-connected warning.
			string shown = Run("set @window.LeftSideCluster @outpost", "call DefaultModeToggle.get_isOn");
			Assert.Contains("=> true\n", shown);
			Assert.Contains("AnyPierOnMainCluster = false\n", shown);
			Assert.Contains("MigrationsTooltipWarning = \"Islands not connected\"\n", shown);
			// One active district left: its warning comes first.
			Assert.Contains("AreThereMoreThanOneCluster = false\n", Run("call @harbour.SetActive false"));
			Assert.Contains("MigrationsTooltipWarning = \"Only one district\"\n", Run("show"));

			// A pier being built or taken down is no pier yet.
			Run("set @window.LeftSideCluster @north");
			Assert.Contains("AnyPierOnMainCluster = true\n", Run("show"));
			// After each change to the pier structure's content, the left district is set again
			// before the window is shown. The pier upgrade site and the pier being taken down both
			// read as no pier.
			Run("set @s_pier_n.Content @pier_upgrade", "set @window.LeftSideCluster @north");
			Assert.Contains("AnyPierOnMainCluster = false\n", Run("show"));
			Run("set @s_pier_n.Content @pier_n_down", "set @window.LeftSideCluster @north");
			Assert.Contains("AnyPierOnMainCluster = false\n", Run("show"));
		}

		[Fact]
		public void DistrictsWindowLeftWithoutAModelShowsNothing()
		{
			Start("districts.json");
			// Set null clears the model. The window must print only its header and "(no model)",
			// and no error.
			string shown = Run("open PCClustersWindowViewModel @window", "call Set null");
			Assert.DoesNotContain("error:", shown);
			Assert.EndsWith("[PCClustersWindowViewModel]\n(no model)\n", shown);
		}

		[Fact]
		public void DistrictCardShowsItsTribesSicknessAndTransferAndATribeRowItsPendingTransfer()
		{
			Start("districts.json");
			string shown = Run("open PCDistrictViewModel @north");
			Assert.Contains("DiseaseSpreadingChanceString = \"Medium\"\nIsDistrictActive = true\nShowInactiveLabel = false\n", shown);
			Assert.Contains("DistrictName = \"North\"\n", shown);
			// North counts 4 citizens, of whom 3 are idle. The idle count is printed in brackets.
			Assert.Contains("CitizensInDistrictCountString = \"4\"\nIdleCitizensInDistrictCountString = \"(3)\"\nDistrictColor = RGBA(0.000, 0.000, 1.000, 1.000)\n", shown);
			Assert.Contains("AnySickCitizensInDistrict = true\nShowStandardHealthIcon = false\nDiseaseStatusLabel = \"1 sick\"\n", shown);
			Assert.Contains("AutoManagementLawHyperlink = (@link_law, \"DistrictAutonomy\")\nAutoToggleTooltipDescription = \"Needs District Autonomy. Assigns workers\"\n", shown);

			// Harbour is across the water, both with a pier: people can be moved there.
			shown = Run("call SetShowCitizenTransferButtonBasedOnLastCluster @harbour", "set IsInTransferMode true", "show");
			Assert.Contains("ShowCitizenTransferButton = true\nShouldDisplayCitizenTransferButton = true\nCitizenTransferButtonInteractable = true\n", shown);
			Assert.Contains("TransferTooltipHeader = \"Transfer\"\nTransferTooltipDescription = \"Move people\"\n", shown);

			// Rivers here: r1 works, r2 is idle, r3 idle and sick; two of them are to leave.
			shown = Run("open PCCitizenTribeInfoInClusterViewModel $.TribesInDistrict[0]");
			// Population leaves out the sick: r1 and r2 give 2, and adding r3 gives 3. The idle
			// counts are r2 alone (1), then r2 and r3 (2).
			Assert.Contains("Tribe = @tribe_rivers\nPopulation = \"2\"\nPopulationCountAllowSick = \"3\"\nTribeName = \"Rivers\"\nIdleCitizenCountString = \"(1)\"\nIdleCitizenCountAllowSickString = \"(2)\"\n", shown);
			shown = Run("set Model.TransferCount -2", "set Model.CanCitizenBeAdded true", "show");
			// With TransferCount -2 each count drops by two: 2→0, 3→1, 2→0. The idle count 1 reads
			// "(0)" rather than a negative number.
			Assert.Contains("Population = \"0\"\nPopulationCountAllowSick = \"1\"\nTribeName = \"Rivers\"\nIdleCitizenCountString = \"(0)\"\nIdleCitizenCountAllowSickString = \"(0)\"\n", shown);
			Assert.Contains("CanCitizenBeAdded = true\nAddButtonTooltipDescription = \"Add one of Rivers\"\n", shown);
			// A tribe that can take no part in the transfer is hidden.
			Run("set Model.IsAvailableForTransfer false");
			// Turning IsAvailableForTransfer off deactivates the row's GameObject instead of
			// changing a printed property.
			Assert.False(Player.Open.gameObject.activeSelf);
		}

		[Fact]
		public void AStatusOfTheSicknessCategoryMakesTheCitizenSickOnTheDistrictCardAndItsTribeRow()
		{
			Start("districts.json");
			Run("open PCDistrictViewModel @harbour");
			// The status alone does not refresh the card. Set @harbour is called again after
			// AddStatus so the label is recomputed. r4 then counts only in
			// PopulationCountAllowSick.
			Assert.Contains("DiseaseStatusLabel = \"1 sick\"\n", Run("call @r4.AddStatus @sick", "call Set @harbour"));
			Assert.Contains("Population = \"0\"\nPopulationCountAllowSick = \"1\"\n", Run("open PCCitizenTribeInfoInClusterViewModel $.TribesInDistrict[0]"));
		}

		[Fact]
		public void TransferNeedsTwoDistrictsEachWithAFinishedPierOnItsOwnLand()
		{
			Start("districts.json");
			Run("open PCDistrictViewModel @north");
			// The same district as the last one gives a button that can't be pressed and, in the
			// next dump, no button at all.
			Assert.Contains("CitizenTransferButtonInteractable = false\n", Run("call SetShowCitizenTransferButtonBasedOnLastCluster @north"));
			Assert.Contains("ShouldDisplayCitizenTransferButton = false\n", Run("show"));
			Assert.Contains("CitizenTransferButtonInteractable = false\n", Run("call SetShowCitizenTransferButtonBasedOnLastCluster @outpost"));
			Assert.Contains("CitizenTransferButtonInteractable = true\n", Run("call SetShowCitizenTransferButtonBasedOnLastCluster @harbour"));
			// The harbour's pier stands on other land than the harbour's centre.
			Assert.Contains("CitizenTransferButtonInteractable = false\n", Run("set @tile_h_pier.Region 1", "call SetShowCitizenTransferButtonBasedOnLastCluster @harbour"));
			// The tile is put back to region 2 first, so the next check fails only because of the
			// pier under upgrade.
			Run("set @tile_h_pier.Region 2", "set @s_pier_h.Content @pier_upgrade");
			Assert.Contains("CitizenTransferButtonInteractable = false\n", Run("call SetShowCitizenTransferButtonBasedOnLastCluster @harbour"));

			// An inactive district can't send anyone, and says why; an empty one shows every tribe only in transfer mode.
			string shown = Run("open PCDistrictViewModel @outpost", "call SetShowCitizenTransferButtonBasedOnLastCluster @harbour");
			Assert.Contains("TransferTooltipDescription = \"District not active\"\n", shown);
			// Outpost has no citizens. Without transfer mode, the conditional tribe list is empty
			// and only the decorations show.
			Assert.Contains("TribesInDistrictNoEmptyTribes = []\nShowTribesCollectionDecors = true\nShowTribesCollection = false\nTribesInDistrictConditional = []\n", shown);
			// In transfer mode the same empty district lists both tribe rows, so people can be
			// moved into it.
			Assert.Contains("TribesInDistrictConditional =\n  [0] PCCitizenTribeInfoInClusterModel\n  [1] PCCitizenTribeInfoInClusterModel\n", Run("set IsInTransferMode true", "show"));
		}

		[Fact]
		public void DistrictCardFollowsItsCitizensAndWritesAutomaticManagement()
		{
			Start("districts.json");
			// The autonomy law in force unlocks every district's automatic management; suspended, it locks them again.
			Run("call @law_autonomy.TryToEstablish", "open PCDistrictViewModel @harbour");
			Assert.Contains("IsAutomaticModeUnlocked = true\n", Run("show"));
			Assert.Contains("AutoManagementLawHyperlink = (null, null)\nAutoToggleTooltipDescription = \"Assigns workers\"\n", Run("show"));
			Assert.Contains("IsAutomaticModeUnlocked = true\n", Run("call Set @north"));
			// Suspending the law takes effect on the card only when Set runs again.
			Assert.Contains("IsAutomaticModeUnlocked = false\n", Run("call @law_autonomy.TrySuspend null true", "call Set @harbour"));
			Run("call ToggleAutoClusterManagement false");
			// The toggle writes through to the harbour's auto assigner, read here straight from
			// the model and not from the card.
			Assert.Equal("false", Value("@harbour.ClusterCitizenManager.WorkforceDistributor.WorkforceAutoAssigner.Enabled"));

			var redraws = CountRedraws();
			Assert.Contains("CitizensInDistrictCountString = \"4\"\nIdleCitizensInDistrictCountString = \"(3)\"\n", Run("call @harbour.ClusterCitizenManager.AddCitizen @r2", "show"));
			// Adding a citizen to the followed district causes exactly one redraw and raises the
			// count from 3 to 4.
			Assert.Equal(1, redraws[0]);
			// Showing another district, the card no longer follows this one; a citizen leaving the city leaves its district.
			Run("call Set @north", "call @harbour.ClusterCitizenManager.RemoveCitizen @r2");
			// The single extra redraw comes from Set @north. Removing r2 from the harbour after
			// the swap must not redraw the card.
			Assert.Equal(2, redraws[0]);
			// a1 lives in the north. Removing it from the city-wide manager takes it from the
			// district too: 4→3, with one redraw.
			Assert.Contains("CitizensInDistrictCountString = \"3\"\n", Run("call PCCitizenManager.RemoveCitizen @a1"));
			Assert.Equal(3, redraws[0]);
		}

		[Fact]
		public void AnyActiveDistrictFollowsDistrictsCreatedRemovedAndSwitched()
		{
			Start("districts.json");
			Assert.Contains("AnyActiveClusters = true\n", Run("open PCClusterManagerViewModel"));
			var redraws = CountRedraws();
			Run("call @north.SetActive false");
			// Each of the two switches redraws once, and with both districts off,
			// AnyActiveClusters turns false.
			Assert.Contains("AnyActiveClusters = false\n", Run("call @harbour.SetActive false"));
			Assert.Equal(2, redraws[0]);
			// A new district gets the handler; a removed one loses it.
			Run("call PCClusterManager.CreateCluster @spare");
			Assert.Contains("AnyActiveClusters = true\n", Run("call @spare.SetActive true"));
			// Creating and activating the spare district add one redraw each.
			Assert.Equal(4, redraws[0]);
			Run("call PCClusterManager.RemoveCluster @spare", "call @spare.SetActive false");
			// Removing the spare district and then deactivating it add one redraw in total. The
			// removed district's switch no longer reaches the manager.
			Assert.Equal(5, redraws[0]);
			// Disabled, it listens to nothing.
			Run("set enabled false", "call PCClusterManager.CreateCluster @spare", "call @north.SetActive true");
			// With the component disabled, neither a new district nor a switch is heard.
			Assert.Equal(5, redraws[0]);
		}

		[Fact]
		public void DivideInfoShowsOnlyWhileTheLawAllowsDistricts()
		{
			Start("districts.json");
			// Opened without an argument, the divide info panel has no model until Set gives it
			// one.
			Assert.Contains("(no model)", Run("open PCDistrictDivideInfoViewModel"));
			Run("call Set @divide_info");
			var redraws = CountRedraws();
			string shown = Run("set @divide_info.InfoContent \"Pick tiles\"", "set @divide_info.ShowInfoWindow true", "show");
			Assert.Contains("InfoContent = \"Pick tiles\"\nShowInfoWindow = true\n", shown);
			// Two property changes give two redraws, one each.
			Assert.Equal(2, redraws[0]);
			// With the administration law no longer established, ShowInfoWindow reads false even
			// though the model's flag was set true.
			Assert.Contains("ShowInfoWindow = false\n", Run("set @law_admin.Established false", "show"));
			// Set again with the same model (a redraw), it still has one handler.
			Run("call Set @divide_info", "set @divide_info.ShowInfoWindow true");
			// Set with the same model adds one redraw and the flag one more: 2→4. Had Set
			// subscribed twice, the flag change would have counted double.
			Assert.Equal(4, redraws[0]);
		}

		[Fact]
		public void CrimePanelShowsCrimeLawEnforcementBracketAndTraitsAndDiseaseTooltipWhatSpreadsIt()
		{
			Start("districts.json");
			string shown = Run("open PCClusterCrimeManagerViewModel @north.ClusterCitizenManager.ClusterCrimeManager");
			// Unrest 30, 30, 30 and 60 over 4 citizens: 37.5; crime 25 after the police.
			Assert.Contains("CrimeValue = 25\nTotalCrimeValue = 37.5\nLawEnforcementStrengthValue = 12\nLawEnforcementStrengthValueString = \"12\"\n", shown);
			Assert.Contains("TheftAndMurderString = \"Thefts 4% Murders: every 3 days\"\nTheftString = \"4%\"\nShowCrimeLabel = true\n", shown);
			// The mid crime level prints the name "Restless" under the key CRIME_Mid, and the
			// bracket panel below picks the matching crime_mid sprite.
			Assert.Contains("CrimeLvlName = \"Crime: Restless\"\nCrimeLvlNameKey = \"CRIME_Mid\"\nCrimeLevel = \"Restless\"\nCrimeExistenceThreshold = 5\n", shown);
			Assert.Contains("CrimeHasConsequences = true\nGrayoutCrimeBar = false\n", shown);
			Assert.Contains("TraitInstances =\n  [0] @trait_watch\n", shown);
			Assert.Contains("CrimeSprite = crime_mid (Sprite)\n", Run("open PCClusterCrimeBracketsViewModel @north.ClusterCitizenManager.ClusterCrimeManager"));

			shown = Run("open PCClusterDiseaseManagerViewModel @north.ClusterDiseaseManager");
			// The normalized chance 0.376 prints as "38", that is 37.6 rounded to a whole percent.
			Assert.Contains("DiseaseSpreadingChanceString = \"Medium\"\nFinalDiseaseSpreadingChanceString = \"38\"\nFinalDiseaseSpreadingChanceNormalized = 0.376\nRelatedClusterName = \"North\"\n", shown);
			// The traits at work, then each status of the district's citizens once: at 1 and above it spreads the disease (red).
			Assert.Contains("GetListOfStatusesThatInfluenceTheDiseaseSpreadingChanceString = \"Spread by:\n<color=#E2765DFF>Crowded</color>\n<color=#70B603FF>Clean water</color>\n" +
				"<color=#70B603FF>Masked</color>\n<color=#E2765DFF>Sick</color>\n\"\n", shown);
			Assert.Contains("EpidemicPreInfo = \"Epidemic threat in North\"\nEpidemicSpreadingChanceLabel = \"12%\"\nEpidemicTypeInfo = \"Disease: Flu\"\n", shown);
		}

		[Fact]
		public void MurdersReadAsADailyCountOrDaysBetweenAndNoneWithoutCitizens()
		{
			Start("districts.json");
			Run("open PCClusterCrimeManagerViewModel @north.ClusterCitizenManager.ClusterCrimeManager");
			// 2.7 murders a day print as "2 a day", so the fraction is dropped and not rounded up.
			Assert.Contains("MurderString = \"2 a day\"\nMurderValueString = \"2 a day\"\n", Run("set @north.ClusterCitizenManager.ClusterCrimeManager.MurdersFrequency 2.7", "show"));
			// A rate under one a day, 0.7, reads "every day". The original north rate read "every
			// 3 days".
			Assert.Contains("MurderString = \"every day\"\n", Run("set @north.ClusterCitizenManager.ClusterCrimeManager.MurdersFrequency 0.7", "show"));
			string shown = Run("set @north.ClusterCitizenManager.ClusterCrimeManager.MurdersFrequency 0", "show");
			Assert.Contains("ShowMurderTitle = false\nMurderString = \"No murders\"\nMurderValueString = \"0\"\n", shown);
			// At zero the murder part becomes "No murders". The joined line then has two spaces
			// after the theft share.
			Assert.Contains("TheftAndMurderString = \"Thefts 4%  No murders\"\n", shown);
			// Without consequences there is no theft and murder line.
			Assert.Contains("TheftAndMurderString = \"\"\n", Run("set @north.ClusterCitizenManager.ClusterCrimeManager.CrimeHasConsequences false", "show"));
			Assert.Contains("GrayoutCrimeBar = true\n", Run("show"));

			// A district with nobody: no unrest to share, no thefts, no murders whatever the rates.
			shown = Run("set @outpost.ClusterCitizenManager.ClusterCrimeManager.MurdersFrequency 3", "open PCClusterCrimeManagerViewModel @outpost.ClusterCitizenManager.ClusterCrimeManager");
			Assert.Contains("TotalCrimeValue = 0\n", shown);
			Assert.Contains("TheftString = \"0%\"\n", shown);
			Assert.Contains("MurderString = \"No murders\"\nMurderValueString = \"0\"\n", shown);
		}

		[Fact]
		public void CrimeSimulationReckonsWithThePlannedTransferAndPanelsFollowTheirOwnDistrictsCrime()
		{
			Start("districts.json");
			Run("open PCClusterCrimeManagerViewModel @north.ClusterCitizenManager.ClusterCrimeManager");
			// Two of Rivers leave and one of Ash comes: 30, 60 and 60 over 3.
			string shown = Run("set @north.ClusterCitizenManager.ClusterCrimeManager.IsSimulation true", "show");
			// In simulation the planned transfer is counted: (30 + 60 + 60) / 3 = 50.
			Assert.Contains("TotalCrimeValue = 50\nLawEnforcementStrengthValue = 25\n", shown);

			var redraws = CountRedraws();
			Run("call @north.ClusterCitizenManager.ClusterCrimeManager.SetCrimeValue 30 1", "call @north.ClusterCitizenManager.ClusterCrimeManager.SetOverallPoliceEfficiency 20");
			// SetCrimeValue and SetOverallPoliceEfficiency redraw once each, and the trait added
			// next makes a third.
			Assert.Equal(2, redraws[0]);
			Assert.Contains("TraitInstances =\n  [0] @trait_watch\n  [1] @trait_pickpockets\n", Run("call @north.ClusterTraitsManager.AddTrait @trait_pickpockets"));
			Assert.Equal(3, redraws[0]);
			// Showing the harbour's crime, the panel no longer follows the north's.
			Run("call Set @harbour.ClusterCitizenManager.ClusterCrimeManager");
			// The count is reset after Set, so only changes to the north's manager are counted
			// from here.
			redraws[0] = 0;
			Run("call @north.ClusterCitizenManager.ClusterCrimeManager.SetCrimeValue 60 2", "call @north.ClusterTraitsManager.RemoveTrait @trait_watch");
			Assert.Equal(0, redraws[0]);
			Assert.Contains("MurderString = \"2 a day\"\n", Run("show"));

			Run("open PCClusterCrimeBracketsViewModel @harbour.ClusterCitizenManager.ClusterCrimeManager", "call Set @north.ClusterCitizenManager.ClusterCrimeManager");
			redraws = CountRedraws();
			// The brackets panel, moved to the north, shows the high sprite for the north crime
			// set to 60 earlier.
			Assert.Contains("CrimeSprite = crime_high (Sprite)\n", Run("show"));
			Run("call @harbour.ClusterCitizenManager.ClusterCrimeManager.SetCrimeValue 5 0");
			// A change to the harbour, which the panel first showed, must not redraw it. Only the
			// north's efficiency change does.
			Assert.Equal(0, redraws[0]);
			Run("call @north.ClusterCitizenManager.ClusterCrimeManager.SetOverallPoliceEfficiency 40");
			Assert.Equal(1, redraws[0]);
		}

		[Fact]
		public void DiseaseTooltipWithoutADistrictOrAnythingThatSpreadsIt()
		{
			Start("districts.json");
			Run("open PCClusterDiseaseManagerViewModel");
			// Without a district, the chance string is "-" and the final chance "0".
			Assert.Equal("\"-\"", Value("$.DiseaseSpreadingChanceString"));
			Assert.Equal("\"0\"", Value("$.FinalDiseaseSpreadingChanceString"));
			// The harbour's people have no status that spreads it, and no trait is at work: no list, no epidemic.
			string shown = Run("call @traits.State.ActiveTraits.Clear", "call Set @harbour.ClusterDiseaseManager");
			Assert.Contains("GetListOfStatusesThatInfluenceTheDiseaseSpreadingChanceString = \"\"\nEpidemicPreInfo = \"\"\nEpidemicSpreadingChanceLabel = \"\"\nEpidemicTypeInfo = \"\"\n", shown);
		}

		[Fact]
		public void StructuresPanelRowsTheDistrictsBuildingTypesAndListsAClickedTypesNumberedInstances()
		{
			Start("districts.json");
			// North's building kinds are split into rows. The first row starts with farm and pier.
			Assert.Contains("BuildingsInClusterOneRowModelList =\n  [0] PCStructuresInClusterRowModel\n  [1] PCStructuresInClusterRowModel\n", Run("open PCStructuresInClusterViewModel @north"));
			Assert.Contains("BuildingsInOneRow =\n  [0] (@b_farm, @north)\n  [1] (@b_pier, @north)\n", Run("open PCStructuresInClusterRowViewModel $.BuildingsInClusterOneRowModelList[0]"));
			string shown = Run("open PCStructuresInClusterByBuildingViewModel $.BuildingsInOneRow[0]");
			// Two north farms give the counter "x2". Their states are listed as well.
			Assert.Contains("BuildingName = \"Farm\"\nBuildingIcon = icon_farm (Sprite)\nCounterText = \"x2\"\nShowCounter = true\nBuildingArchetype = @b_farm\n", shown);
			Assert.Contains("ShowStructureStatuses = true\nStrucureStates =\n  [0] StructureState.NoWorkers\n  [1] StructureState.NoMaterials\n", shown);
			Assert.Contains("event: EventBuildingInRowClicked @b_farm\n", Run("call InvokeEventBuildingInRowClicked"));

			// The click lists the farms of this district only, numbered from 1.
			Run("close", "close", "open PCStructuresBuiltInClusterViewModel $.BuildingsInClusterOneRowModelList[0]");
			// Only north's farms are listed, each paired with a number that starts at 1.
			Assert.Contains("SelectedStructureInstances =\n  [0] (@s_farm_1, 1)\n  [1] (@s_farm_2, 2)\n", Run("call BuildingClickedHandler @b_farm"));
			shown = Run("open PCStructureInClusterInfoPanelViewModel $.SelectedStructureInstances[1]");
			Assert.Contains("StructureName = \"Farm\"\nStructureIndex = \"2.\"\nShowStructureWorkforceLabel = true\n", shown);
			// With 0 of 2 workers, the label is red and the warning shows.
			Assert.Contains("StructureWorkforceLabel = \"<color=#FF564B><sprite name=\\\"IconCitizens\\\" tint=1> 0/2\"\n", shown);
			// Only the states with an icon.
			Assert.Contains("ShowStructureStatuses = true\nShowWorkforceLabelWarning = true\nStrucureStates =\n  [0] StructureState.NoWorkers\n", shown);
			Run("call SelectStructureInstanceOnMap true");
			// Selecting the row focuses the same farm on the terrain grid.
			Assert.Equal("@s_farm_2", Value("PCTerrainGridController.FocusedStructure"));

			// The hut stands on a fogged tile, so its title gets the unexplored prefix.
			Assert.Contains("StructureTitleWithVisibilityInfoPrefix = \"Unexplored Old hut\"\n", Run("open PCStructureVisibilityDependantInfoViewModel @s_hut"));
		}

		[Fact]
		public void StructureRowShowsWorkforceElseShelterElseServiceAndFollowsThem()
		{
			Start("districts.json");
			string shown = Run("open PCStructureInClusterInfoPanelViewModel [@s_farm_1, 1]");
			// Farm 1 shows the emergency shift icon before its 1 of 3 workers, and no warning.
			Assert.Contains("StructureWorkforceLabel = \"<sprite name=\\\"IconEmergencyShift\\\" tint=1> <sprite name=\\\"IconCitizens\\\" tint=1> 1/3\"\n", shown);
			Assert.Contains("ShowWorkforceLabelWarning = false\n", shown);
			// Adding a worker to the farm's workforce updates the open row to 2/3 without another
			// Set.
			Assert.Contains("1> 2/3\"\n", Run("call @farm_workers.AddCitizen @r2"));
			// Stopped work: no label, no warning.
			shown = Run("call Set [@s_farm_3, 1]");
			// Farm 3 has stopped work. Every label is hidden except the stopped one, and the
			// workforce text is empty.
			Assert.Contains("ShowStructureWorkforceLabel = false\nShowWorkforceStoppedLabel = true\nShowServiceBuildingStatus = false\nShowShelterBuildingStatus = false\nStructureWorkforceLabel = \"\"\n", shown);
			Assert.Contains("ShowWorkforceLabelWarning = false\n", shown);
			shown = Run("call Set [@s_hut, 1]");
			Assert.Contains("ShowServiceBuildingStatus = false\nShowShelterBuildingStatus = true\n", shown);
			// The hut has no workforce label, so the row falls back to its residents, 2 of 4.
			Assert.Contains("ShelterBuildingLabel = \"<sprite name=\\\"IconCitizens\\\" tint=1> 2/4\"\n", shown);
			Assert.Contains("1> 1/4\"\n", Run("call @hut_residents.RemoveCitizen @r3"));
			// The tavern's workforce has no places: its guests show.
			shown = Run("call Set [@s_tavern, 1]");
			Assert.Contains("ShowServiceBuildingStatus = true\nShowShelterBuildingStatus = false\n", shown);
			// The tavern's workforce has no places, so the row shows its guests, 1 of 6. Shelter
			// is checked before service, and the hut showed shelter.
			Assert.Contains("ServiceBuildingLabel = \"<sprite name=\\\"IconCitizens\\\" tint=1> 1/6\"\n", shown);
			Assert.Contains("1> 2/6\"\n", Run("call @tavern_guests.AddActiveUser @r1"));
			// The hut no longer refreshes the row.
			var redraws = CountRedraws();
			Run("call @hut_residents.RemoveCitizen @r2");
			// After the row moved on to the tavern, a change to the hut's residents must not
			// redraw it.
			Assert.Equal(0, redraws[0]);
		}

		[Fact]
		public void TypeTileLeftWithoutATypeLetsBuildingsComeUp()
		{
			Start("districts.json");
			Run("open PCStructuresInClusterByBuildingViewModel [@b_farm, @north]", "call Set null");
			// A type tile cleared with Set null must still let a new farm come up without an
			// error.
			Assert.DoesNotContain("error:", Run("call PCBuildingManager.AddBuildingInstance @farm_4"));
		}

		[Fact]
		public void StructureRowToggleFollowsTheStructureSelectedOnTheMap()
		{
			Start("districts.json");
			Run("call PCTerrainGridController.RequestFocusOnStructureInstance @s_farm_1", "open PCStructureInClusterInfoPanelViewModel [@s_farm_1, 1]");
			// A structure focused on the map before the row opens turns the row's toggle on.
			Assert.Contains("=> true\n", Run("call ThisToggle.get_isOn"));
			Assert.Contains("=> false\n", Run("call Set [@s_farm_2, 2]", "call ThisToggle.get_isOn"));
			// The toggle comes on again once that farm is reported as selected.
			Assert.Contains("=> true\n", Run("call SetToggleStateIfBuildingIsSelectedAndItemActive @s_farm_2", "call ThisToggle.get_isOn"));
			// SetToggleOffIfSameStructure with the row's own structure switches the toggle off.
			Assert.Contains("=> false\n", Run("call SetToggleOffIfSameStructure @s_farm_2", "call ThisToggle.get_isOn"));
			Run("call SelectStructureInstanceOnMap false");
			// Deselecting from the row clears the map focus.
			Assert.Equal("null", Value("PCTerrainGridController.FocusedStructure"));
		}

		[Fact]
		public void StructureRowOfABuildingWithoutWorkforcesShowsNoWorkforceLabel()
		{
			Start("districts.json");
			string shown = Run("call @farm_3_production.Workforces.Clear", "open PCStructureInClusterInfoPanelViewModel [@s_farm_3, 1]");
			Assert.DoesNotContain("error:", shown);
			// A building with an empty workforce list shows neither the workforce label nor the
			// stopped label, and no error.
			Assert.Contains("ShowStructureWorkforceLabel = false\nShowWorkforceStoppedLabel = false\n", shown);
		}

		[Fact]
		public void TypeTilesAndThePanelFollowBuildingsComingAndGoingInTheirDistrict()
		{
			Start("districts.json");
			string shown = Run("open PCStructuresInClusterByBuildingViewModel [@b_farm, @harbour]");
			Assert.Contains("CounterText = \"x1\"\n", shown);
			// The harbour's one farm lacks only materials.
			Assert.Contains("StrucureStates =\n  [0] StructureState.NoMaterials\n", shown);

			Run("open PCStructuresInClusterByBuildingViewModel [@b_farm, @north]", "set BuildingToggle.isOn true");
			var redraws = CountRedraws();
			// A new farm here is counted and its state joins; the open list is raised again.
			shown = Run("call PCBuildingManager.AddBuildingInstance @farm_4", "show");
			Assert.Contains("CounterText = \"x3\"\n", shown);
			Assert.Contains("StrucureStates =\n  [0] StructureState.NoWorkers\n  [1] StructureState.NoMaterials\n  [2] StructureState.Paused\n", shown);
			Assert.Contains("event: EventBuildingInRowClicked @b_farm\n", shown);
			Assert.Equal(1, redraws[0]);
			Run("call PCBuildingManager.AddBuildingInstance @well_1");
			// A well is another kind, so the farm tile is not redrawn.
			Assert.Equal(1, redraws[0]);
			Assert.Contains("CounterText = \"x2\"\n", Run("call PCBuildingManager.DisposeBuildingInstance @farm_4", "show"));

			// The panel lists a new kind, drops it when none is left, and keeps a kind while any stands.
			Run("open PCStructuresInClusterViewModel @north", "call PCBuildingManager.AddBuildingInstance @farm_4");
			// A new kind is added at the end of the panel's list.
			Assert.Equal("[@b_farm, @b_pier, @b_hut, @b_tavern, @b_well]", Value("$._BuildingsInCluster"));
			Run("call PCBuildingManager.DisposeBuildingInstance @farm_4", "call PCBuildingManager.DisposeBuildingInstance @well_1");
			// Disposing the only well drops its kind. Farms remain, so farm stays listed.
			Assert.Equal("[@b_farm, @b_pier, @b_hut, @b_tavern]", Value("$._BuildingsInCluster"));
			Run("set NumberOfBuildingsInOneRow 3");
			Assert.Equal("[@b_farm, @b_pier, @b_hut]", Value("$.BuildingsInClusterOneRowModelList[0].BuildingsInOneRow"));
			// Three kinds to a row split the four kinds into rows of three and one.
			Assert.Equal("[@b_tavern]", Value("$.BuildingsInClusterOneRowModelList[1].BuildingsInOneRow"));

			// A road's click leaves the list as it is.
			Run("open PCStructuresBuiltInClusterViewModel $.BuildingsInClusterOneRowModelList[0]", "call BuildingClickedHandler @b_farm");
			// A road is no building kind of this list, so the farms listed before stay.
			Assert.Contains("[1] (@s_farm_2, 2)\n", Run("call BuildingClickedHandler @road_dirt"));
		}

		[Fact]
		public void StructuresPanelIgnoresABuildingComingUpInAnotherDistrict()
		{
			Start("districts.json");
			Run("open PCStructuresInClusterViewModel @harbour", "call PCBuildingManager.AddBuildingInstance @well_1");
			// The well comes up in the north, so the harbour panel keeps its two kinds.
			Assert.Equal("[@b_pier, @b_farm]", Value("$._BuildingsInCluster"));
		}

		[Fact]
		public void TitleTakesTheUnexploredPrefixOnlyUnderFogAndOutsideConstruction()
		{
			Start("districts.json");
			Run("open PCStructureVisibilityDependantInfoViewModel @s_hut");
			var redraws = CountRedraws();
			Assert.Contains("StructureTitleWithVisibilityInfoPrefix = \"Old hut\"\n",
				Run("call @tile_fog.VisibilityController.SetVisibility PCTerrainGridTileVisibilityController.Visibility.Seen", "show"));
			Assert.Equal(1, redraws[0]);
			Run("call @tile_fog.VisibilityController.SetVisibility PCTerrainGridTileVisibilityController.Visibility.HiddenInFogOfWar", "set @s_hut.Content @hut_site");
			// The hut is fogged again but now a construction site, and the title still has no
			// prefix.
			Assert.Contains("StructureTitleWithVisibilityInfoPrefix = \"Old hut\"\n", Run("show"));
			// A kind of building, a road, nothing.
			Assert.Contains("StructureTitleWithVisibilityInfoPrefix = \"Hut\"\n", Run("call Set @b_hut"));
			Assert.Contains("StructureTitleWithVisibilityInfoPrefix = \"Dirt road\"\n", Run("call Set @road_dirt"));
			// Away from the hut, its tile's fog no longer redraws the title.
			Run("call @tile_fog.VisibilityController.SetVisibility PCTerrainGridTileVisibilityController.Visibility.Seen");
			// The final fog change comes after the model moved away, and it leaves the count where
			// the earlier steps put it.
			Assert.Equal(4, redraws[0]);
		}

		/// <summary>
		/// Reads the journey slider of the open transfer row as a float.
		/// </summary>
		float Journey() => (float)Player.Evaluate("$.JourneyProgressSlider.value", typeof(object));

		[Fact]
		public void StructuresPanelDropsAKindWhenItsLastBuildingInThisDistrictGoes()
		{
			Start("districts.json");
			// Farms still stand in the north; the harbour's last one is gone.
			Run("open PCStructuresInClusterViewModel @harbour", "call PCBuildingManager.DisposeBuildingInstance @farm_3");
			// Disposing farm 3 removes the harbour's only farm, so only the pier stays listed.
			Assert.Equal("[@b_pier]", Value("$._BuildingsInCluster"));
		}

		[Fact]
		public void PierPanelListsDeparturesAndArrivalsAndATransfersTribesLabelAndJourney()
		{
			Start("districts.json");
			string shown = Run("open PCPierModuleViewModel @pier_n_handler");
			// The pier panel starts in departures mode, so the empty label text is the departures
			// one.
			Assert.Contains("RelatedCluster = @north\nAreMigrationsPossible = true\nAnyDeparturesActive = true\nAnyArrivalsActive = true\nShowTransferCollection = true\nShowNoTransfersLabel = false\n", shown);
			Assert.Contains("NoTransfersLabel = \"No departures\"\n", shown);
			Assert.Contains("TransferListBasedOnDisplayMode =\n  [0] @to_harbour\n", shown);
			// Two of Rivers on their way to the pier, one of Ash waiting there.
			shown = Run("open PCPierTransferInstanceViewModel $.TransferListBasedOnDisplayMode[0]");
			Assert.Contains("TribesWithCitizenCountToTransfer =\n  [@tribe_rivers] 2\n  [@tribe_ash] 1\nSourceClusterName = \"North\"\nDestinationClusterName = \"Harbour\"\nJourneyLabel = \"To Harbour\"\n", shown);
			// 2 of the 3 people are still on their way, so 1 of 3 is ready: 0.3 × 1/3 = 0.1.
			// Waiting fills the first 0.3 of the slider.
			Assert.Equal(0.1f, Journey(), 5);

			shown = Run("close", "call SetArrivalsMode true");
			Assert.Contains("NoTransfersLabel = \"No arrivals\"\n", shown);
			Assert.Contains("TransferListBasedOnDisplayMode =\n  [0] @to_north\n", shown);
			// The ferry from the harbour is half way: waiting 1 of 1 (0.3) and the path (0.5 of 0.7).
			Run("open PCPierTransferInstanceViewModel $.TransferListBasedOnDisplayMode[0]");
			// All waiting is done (0.3), and the path is half travelled: 0.3 + 0.5 × 0.7 = 0.65.
			Assert.Equal(0.65f, Journey(), 5);
			Assert.Contains("JourneyLabel = \"From Harbour\"\n", Run("call @pier_panel.SetArrivalsMode true", "show"));
			Run("tick");
			// One tick takes this ferry a quarter of its path further: 0.3 + 0.75 × 0.7 = 0.825.
			Assert.Equal(0.825f, Journey(), 5);

			// It lands: its people live in the north now, and the pier has no arrivals left.
			Run("tick", "close");
			// The second tick lands the ferry, and the panel then has no arrivals to show.
			Assert.Contains("ShowTransferCollection = false\nShowNoTransfersLabel = true\n", Run("show"));
			Assert.Contains("ActiveTransfersArrivalsList = []\n", Run("show"));
			// The ferry's passengers were added to the north's citizens, which makes 5.
			Assert.Equal("5", Value("@north.ClusterCitizenManager.Citizens.Count"));
		}

		[Fact]
		public void CitizensAtThePierReadyTheFerryWhoseJourneyMovesTheRowUntilItLands()
		{
			Start("districts.json");
			Run("open PCPierModuleViewModel @pier_n_handler");
			var panelRedraws = CountRedraws();
			Run("open PCPierTransferInstanceViewModel $.TransferListBasedOnDisplayMode[0]");
			Run("call @to_harbour.CitizenReady @r2");
			// 2 of 3 ready: 0.3 × 2/3 = 0.2.
			Assert.Equal(0.2f, Journey(), 5);
			// The last one in: the ferry is made ready and the row follows its journey.
			Run("call @to_harbour.CitizenReady @r3");
			// The third one readies the ferry, so the slider sits at the full waiting share, 0.3.
			Assert.Equal(0.3f, Journey(), 5);
			Run("tick");
			// One tick is 0.05 of this path: 0.3 + 0.05 × 0.7 = 0.335. Twenty ticks in all bring
			// it to 1.
			Assert.Equal(0.335f, Journey(), 5);
			Run("tick 19");
			Assert.Equal(1f, Journey(), 5);
			// Both of the pier's transfers have ended: the arrival from the harbour, then this one.
			Assert.Equal(2, panelRedraws[0]);
			Assert.Equal("5", Value("@harbour.ClusterCitizenManager.Citizens.Count"));
			// Without a model the row keeps its transfer.
			Assert.Contains("SourceClusterName = \"North\"\n", Run("call Set null", "show"));

			// A new transfer is listed, and followed until it ends; a toggle turning off changes nothing.
			Run("close");
			Assert.Contains("TransferListBasedOnDisplayMode =\n  [0] PCBuildingFunctionModulePierHandlerTransfer (PCBuildingFunctionModulePierHandlerTransfer)\n", Run("call @pier_n_handler.CreateTransfer @pier_h_handler [@r1]", "show"));
			// Creating a transfer lists it in the open panel and redraws it once.
			Assert.Equal(3, panelRedraws[0]);
			Run("call $.TransferListBasedOnDisplayMode[0].CitizenReady @r1", "tick 20");
			// Readying its one passenger and 20 ticks end the new transfer, which adds the fourth
			// redraw.
			Assert.Equal(4, panelRedraws[0]);
			Assert.Contains("NoTransfersLabel = \"No departures\"\n", Run("call SetArrivalsMode false"));
		}
	}
}
