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
			var redraws = new int[1];
			((MVVMViewModel)Player.Open).EventViewModelChanged += () => redraws[0]++;
			return redraws;
		}

		[Fact]
		public void DistrictsWindowSwitchesTabsAndPairsTwoDistrictsForMigration()
		{
			Start("districts.json");
			Run("set @window.LeftSideCluster @north");
			string shown = Run("open PCClustersWindowViewModel @window");
			Assert.Contains("LeftSideCluster = @north\nRightSideCluster = null\nIsInTransferMode = false\n", shown);
			Assert.Contains("AnyPierOnMainCluster = true\nInformationActive = true\nMigrationsActive = false\nAreMigrationsPossible = true\nIsDistrictsViewAvailable = true\n", shown);
			Assert.Contains("DistrictAdministrationLawHyperlink = (null, null)\nDistrictAdministrationTooltipDescription = \"Draw borders\"\nMigrationsTooltipWarning = \"\"\n", shown);

			shown = Run("call OnOptionButtonClicked 1", "set @window.RightSideCluster @harbour", "show");
			Assert.Contains("RightSideCluster = @harbour\nIsInTransferMode = true\n", shown);
			Assert.Contains("ShowMigrationBlankCluster = false\nShowRightSideCluster = true\nShowLeftSideCluster = true\n", shown);
			Assert.Contains("MigrationsActive = true\n", shown);
			Assert.Contains("ShowMainInformationComponents = false\n", shown);

			// The law locked: its link and the tooltip that names it.
			shown = Run("set @law_admin.Established false", "show");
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
			Run("set @s_pier_n.Content @pier_upgrade", "set @window.LeftSideCluster @north");
			Assert.Contains("AnyPierOnMainCluster = false\n", Run("show"));
			Run("set @s_pier_n.Content @pier_n_down", "set @window.LeftSideCluster @north");
			Assert.Contains("AnyPierOnMainCluster = false\n", Run("show"));
		}

		[Fact]
		public void DistrictCardShowsItsTribesSicknessAndTransferAndATribeRowItsPendingTransfer()
		{
			Start("districts.json");
			string shown = Run("open PCDistrictViewModel @north");
			Assert.Contains("DiseaseSpreadingChanceString = \"Medium\"\nIsDistrictActive = true\nShowInactiveLabel = false\n", shown);
			Assert.Contains("DistrictName = \"North\"\n", shown);
			Assert.Contains("CitizensInDistrictCountString = \"4\"\nIdleCitizensInDistrictCountString = \"(3)\"\nDistrictColor = RGBA(0.000, 0.000, 1.000, 1.000)\n", shown);
			Assert.Contains("AnySickCitizensInDistrict = true\nShowStandardHealthIcon = false\nDiseaseStatusLabel = \"1 sick\"\n", shown);
			Assert.Contains("AutoManagementLawHyperlink = (@link_law, \"DistrictAutonomy\")\nAutoToggleTooltipDescription = \"Needs District Autonomy. Assigns workers\"\n", shown);

			// Harbour is across the water, both with a pier: people can be moved there.
			shown = Run("call SetShowCitizenTransferButtonBasedOnLastCluster @harbour", "set IsInTransferMode true", "show");
			Assert.Contains("ShowCitizenTransferButton = true\nShouldDisplayCitizenTransferButton = true\nCitizenTransferButtonInteractable = true\n", shown);
			Assert.Contains("TransferTooltipHeader = \"Transfer\"\nTransferTooltipDescription = \"Move people\"\n", shown);

			// Rivers here: r1 works, r2 is idle, r3 idle and sick; two of them are to leave.
			shown = Run("open PCCitizenTribeInfoInClusterViewModel $.TribesInDistrict[0]");
			Assert.Contains("Tribe = @tribe_rivers\nPopulation = \"2\"\nPopulationCountAllowSick = \"3\"\nTribeName = \"Rivers\"\nIdleCitizenCountString = \"(1)\"\nIdleCitizenCountAllowSickString = \"(2)\"\n", shown);
			shown = Run("set Model.TransferCount -2", "set Model.CanCitizenBeAdded true", "show");
			Assert.Contains("Population = \"0\"\nPopulationCountAllowSick = \"1\"\nTribeName = \"Rivers\"\nIdleCitizenCountString = \"(0)\"\nIdleCitizenCountAllowSickString = \"(0)\"\n", shown);
			Assert.Contains("CanCitizenBeAdded = true\nAddButtonTooltipDescription = \"Add one of Rivers\"\n", shown);
			// A tribe that can take no part in the transfer is hidden.
			Run("set Model.IsAvailableForTransfer false");
			Assert.False(Player.Open.gameObject.activeSelf);
		}

		[Fact]
		public void TransferNeedsTwoDistrictsEachWithAFinishedPierOnItsOwnLand()
		{
			Start("districts.json");
			Run("open PCDistrictViewModel @north");
			Assert.Contains("CitizenTransferButtonInteractable = false\n", Run("call SetShowCitizenTransferButtonBasedOnLastCluster @north"));
			Assert.Contains("ShouldDisplayCitizenTransferButton = false\n", Run("show"));
			Assert.Contains("CitizenTransferButtonInteractable = false\n", Run("call SetShowCitizenTransferButtonBasedOnLastCluster @outpost"));
			Assert.Contains("CitizenTransferButtonInteractable = true\n", Run("call SetShowCitizenTransferButtonBasedOnLastCluster @harbour"));
			// The harbour's pier stands on other land than the harbour's centre.
			Assert.Contains("CitizenTransferButtonInteractable = false\n", Run("set @tile_h_pier.Region 1", "call SetShowCitizenTransferButtonBasedOnLastCluster @harbour"));
			Run("set @tile_h_pier.Region 2", "set @s_pier_h.Content @pier_upgrade");
			Assert.Contains("CitizenTransferButtonInteractable = false\n", Run("call SetShowCitizenTransferButtonBasedOnLastCluster @harbour"));

			// An inactive district can't send anyone, and says why; an empty one shows every tribe only in transfer mode.
			string shown = Run("open PCDistrictViewModel @outpost", "call SetShowCitizenTransferButtonBasedOnLastCluster @harbour");
			Assert.Contains("TransferTooltipDescription = \"District not active\"\n", shown);
			Assert.Contains("TribesInDistrictNoEmptyTribes = []\nShowTribesCollectionDecors = true\nShowTribesCollection = false\nTribesInDistrictConditional = []\n", shown);
			Assert.Contains("TribesInDistrictConditional =\n  [0] PCCitizenTribeInfoInClusterModel\n  [1] PCCitizenTribeInfoInClusterModel\n", Run("set IsInTransferMode true", "show"));
		}

		[Fact]
		public void DistrictCardFollowsItsCitizensAndWritesAutomaticManagement()
		{
			Start("districts.json");
			Run("open PCDistrictViewModel @harbour");
			Assert.Contains("IsAutomaticModeUnlocked = true\n", Run("show"));
			Assert.Contains("AutoManagementLawHyperlink = (null, null)\nAutoToggleTooltipDescription = \"Assigns workers\"\n", Run("show"));
			Run("call ToggleAutoClusterManagement false");
			Assert.Equal("false", Value("@harbour.ClusterCitizenManager.WorkforceDistributor.WorkforceAutoAssigner.Enabled"));

			var redraws = CountRedraws();
			Assert.Contains("CitizensInDistrictCountString = \"4\"\nIdleCitizensInDistrictCountString = \"(3)\"\n", Run("call @harbour.ClusterCitizenManager.AddCitizen @r2", "show"));
			Assert.Equal(1, redraws[0]);
			// Showing another district, the card no longer follows this one; a citizen leaving the city leaves its district.
			Run("call Set @north", "call @harbour.ClusterCitizenManager.RemoveCitizen @r2");
			Assert.Equal(2, redraws[0]);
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
			Assert.Contains("AnyActiveClusters = false\n", Run("call @harbour.SetActive false"));
			Assert.Equal(2, redraws[0]);
			// A new district gets the handler; a removed one loses it.
			Run("call PCClusterManager.CreateCluster @spare");
			Assert.Contains("AnyActiveClusters = true\n", Run("call @spare.SetActive true"));
			Assert.Equal(4, redraws[0]);
			Run("call PCClusterManager.RemoveCluster @spare", "call @spare.SetActive false");
			Assert.Equal(5, redraws[0]);
			// Disabled, it listens to nothing.
			Run("set enabled false", "call PCClusterManager.CreateCluster @spare", "call @north.SetActive true");
			Assert.Equal(5, redraws[0]);
		}

		[Fact]
		public void DivideInfoShowsOnlyWhileTheLawAllowsDistricts()
		{
			Start("districts.json");
			Assert.Contains("(no model)", Run("open PCDistrictDivideInfoViewModel"));
			Run("call Set @divide_info");
			var redraws = CountRedraws();
			string shown = Run("set @divide_info.InfoContent \"Pick tiles\"", "set @divide_info.ShowInfoWindow true", "show");
			Assert.Contains("InfoContent = \"Pick tiles\"\nShowInfoWindow = true\n", shown);
			Assert.Equal(2, redraws[0]);
			Assert.Contains("ShowInfoWindow = false\n", Run("set @law_admin.Established false", "show"));
			// Set again with the same model (a redraw), it still has one handler.
			Run("call Set @divide_info", "set @divide_info.ShowInfoWindow true");
			Assert.Equal(4, redraws[0]);
		}
	}
}
