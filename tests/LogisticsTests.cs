/*
 * Drives the console player with text commands to check the storage task panel, the priority
 * panels and the logistic request rows, matching bindings and events in the text it prints. Each
 * test loads a world from the test data, opens a view model, acts on it, and asserts on what is
 * shown. A few steps reach past the commands into Player.Open or into world objects. OpenPanel
 * reloads the world each time it is called. Rows and Sites open rows through paths on the open
 * view model, so the panel must be the open view when they are called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC;
using PC.Logistics;
using PC.ViewModels;
using VM;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each test starts its own world through Start or OpenPanel, so no state carries from one test
	/// to the next.
	/// </summary>
	public class LogisticsTests : PlayerTest
	{
		/// <summary>
		/// Switches the open storage panel to its construction tab. Tests run it after opening a
		/// panel, before reading the construction list or its header and count.
		/// </summary>
		const string Construction = "set Model.ActiveTaskGroup PCStorageTasksModel.EActiveTaskGroup.ConstructionGroup";

		/// <summary>
		/// Fetches a world object by id so a test can call its methods directly. The found flag is
		/// not checked; the cast throws InvalidCastException if a found object is not a T.
		/// </summary>
		T WorldObject<T>(string id)
		{
			Player.World.TryGetObject(id, out var value);
			return (T)value;
		}

		/// <summary>Opens a storage's task panel as its window does: the model first, then the window shown.</summary>
		string OpenPanel(string receiver)
		{
			// Start builds a new Player, so every call begins from a fresh logistics.json and
			// drops whatever an earlier panel changed.
			Start("logistics.json");
			// Open alone leaves the view with no model; the first test prints "(no model)" at this
			// point. Turning enabled off and on binds it, and show prints the bindings this helper
			// returns.
			return Run($"open PCStorageTasksViewModel @{receiver}.TasksModel", "set enabled false", "set enabled true", "show");
		}

		/// <summary>What one binding of each row of a panel's list shows, top row first.</summary>
		string Rows(string list, string rowType, string binding)
		{
			// Collects the value of one binding from each row in order, stopping at the first
			// index the player refuses.
			var values = new List<string>();
			for (int i = 0; ; i++)
			{
				// The loop has no bound: it ends only when opening row i prints text starting with
				// "error:". An empty list therefore gives "".
				string shown = Run($"open {rowType} $.{list}[{i}]");
				if (shown.StartsWith("error:")) return string.Join(" ", values);
				// Closing returns the panel to being the open view, which the next $.list[i] path
				// needs.
				Run("close");
				// Output lines read "Name = value", so 3 extra characters skip " = ". For binding
				// "TaskName" and line TaskName = "Farm", the result is "Farm" with its quotes
				// kept. First throws if no line has the binding.
				values.Add(shown.Split('\n').First(line => line.StartsWith(binding + " = ")).Substring(binding.Length + 3));
			}
		}

		string Sites() => Rows("ConstructionCommandStructureInstances", "PCStructureContentViewModel", "StructureInstanceModel");

		[Fact]
		public void StorageTasksPanelListsEachTabByPriorityAndMovesARowOverItsNeighbour()
		{
			Start("logistics.json");
			Assert.Contains("(no model)", Run("open PCStorageTasksViewModel @recv_wh.TasksModel"));
			// The panel opens on its stockpile tab, so ActiveTaskCount matches StockpileTaskCount,
			// 2. The other tabs still report their own counts, 5 and 4.
			Assert.Contains("ShowStockpileGroup = true\nShowBuildingGroup = false\nShowNoTasksLabel = false\nActiveTaskHeader = \"Stockpiles\"\n" +
				"ActiveTaskCount = \"2\"\nBuildingTaskCount = \"5\"\nVentureTaskCount = \"4\"\nStockpileTaskCount = \"2\"\nStorageInstanceName = \"Warehouse\"\n",
				Run("set enabled false", "set enabled true", "show"));
			// After the switch, the header and active count follow the building tab, 5.
			Assert.Contains("ShowBuildingGroup = true\nShowNoTasksLabel = false\nActiveTaskHeader = \"Construction\"\nActiveTaskCount = \"5\"\n", Run(Construction, "show"));
			Assert.Equal("@s_far @s_hut @s_old @s_mill @s_r1", Sites());
			Assert.Equal("\"Exploration\" \"Crashed ship\" \"Scavenging\" \"Answer the call\"", Rows("VentureTaskList", "PCVentureTaskViewModel", "TaskName"));
			Assert.Equal("\"Farm\" \"Delivery\"", Rows("StockpileTaskList", "PCStockpileTaskViewModel", "TaskName"));

			// The hut's up button asks the panel to move it; the panel puts it over the far site.
			string button = Run("open PCStructureContentViewModel $.ConstructionCommandStructureInstances[1]", "call InvokeEventChangePriority 1", "close");
			// The row only raises an event. It carries the row's task model type and two numbers,
			// 0 and 1. The test passes the same two numbers to the panel's ChangePriority on the
			// next line.
			Assert.Contains("event: EventMoveTaskPriority PCConstructionTaskModel 0 1\n", button);
			Run("call ChangePriority $.ConstructionCommandStructureInstances[1] 0 1");
			// After the move the hut is row 0. Its up button is then not interactable because no
			// row sits above it.
			string hut = Run("open PCStructureContentViewModel $.ConstructionCommandStructureInstances[0]", "call GetDestinationStructureAndRequestFocus", "close");
			Assert.Contains("event: EventPlayPriorityChangedAnimation\n", hut);
			Assert.Contains("MoveUpButtonInteractable = false\n", hut);
			Assert.Contains("event: EventDestinationStructure @s_hut\n", hut);
			Assert.Equal("@s_hut @s_far @s_old @s_mill @s_r1", Sites());
			// Reopening the moved row does not play the animation again, so it plays once per
			// move.
			Assert.DoesNotContain("EventPlayPriorityChangedAnimation", Run("open PCStructureContentViewModel $.ConstructionCommandStructureInstances[0]", "close"));
		}

		[Fact]
		public void ATaskIsListedByItsClosestStorageAndByTheStorageWhoseWorkersAreOnIt()
		{
			string depot = OpenPanel("recv_depot");
			// The no-tasks label shows although BuildingTaskCount is 1: the panel opens on the
			// stockpile tab, whose count here is 0.
			Assert.Contains("ShowNoTasksLabel = true\n", depot);
			Assert.Contains("BuildingTaskCount = \"1\"\nVentureTaskCount = \"0\"\nStockpileTaskCount = \"0\"\nStorageInstanceName = \"Depot\"\n", depot);
			Assert.Equal("@s_far", Sites());
			// The far site is nearer the depot; the warehouse lists it while its builder works there.
			Assert.Contains("BuildingTaskCount = \"5\"\n", OpenPanel("recv_wh"));
			// Clearing the builder's workplace drops the far site from the warehouse list, taking
			// the count from 5 to 4. Sites below shows the list without it.
			Assert.Contains("BuildingTaskCount = \"4\"\n", Run("set @c_builder.Workplace null", Construction, "show"));
			Assert.Equal("@s_hut @s_old @s_mill @s_r1", Sites());
		}

		[Fact]
		public void RoadPiecesTouchingTwoGroupsJoinThemAndTheGroupShowsHowFarItGot()
		{
			OpenPanel("recv_wh");
			Run(Construction);
			// The pieces come as road 1, road 3, road 2: road 2 joins the two groups into one of three.
			Assert.Contains("IsStructureGroup = true\nIsSingleStructure = false\nStructureGroupProgress = 0\nStructureGroupCountInitialString = \"x3\"\nStructureGroupCountString = \"3\"\n",
				Run("open PCStructureContentViewModel $.ConstructionCommandStructureInstances[4]", "close"));
			// The removal has no player command, so the test calls the model behind the open panel
			// directly.
			var model = ((PCStorageTasksViewModel)Player.Open).Model;
			model.RemoveRoadConstructionCommandFromModel(WorldObject<PCStructureContent>("road2"));
			// One piece of an initial three is gone: progress 1/3 prints as 0.33333334 and the
			// count drops to 2. The group stays one row although the removed piece was the one
			// joining the others.
			Assert.Contains("StructureGroupProgress = 0.33333334\nStructureGroupCountInitialString = \"x3\"\nStructureGroupCountString = \"2\"\n",
				Run("open PCStructureContentViewModel $.ConstructionCommandStructureInstances[4]", "close"));
			model.RemoveRoadConstructionCommandFromModel(WorldObject<PCStructureContent>("road1"));
			model.RemoveRoadConstructionCommandFromModel(WorldObject<PCStructureContent>("road3"));
			// With every piece removed the group row is gone, and the building count falls from 5
			// to 4.
			Assert.Contains("BuildingTaskCount = \"4\"\n", Run("show"));
		}

		[Fact]
		public void MovingARowPushesTheRowsAboveItUpAndTheWholeRoadGroupWithIt()
		{
			OpenPanel("recv_wh");
			Run(Construction, "call ChangePriority $.ConstructionCommandStructureInstances[4] 0 1");
			Assert.Equal("@s_far @s_hut @s_old @s_r1 @s_mill", Sites());
			// After the move each row holds its distance from the bottom as its top priority, far
			// 4 down to mill 0. The three road pieces share the group's value, 1.
			Assert.Equal(new[] { 4, 3, 2, 1, 1, 1, 0 }, new[] { "p_far", "p_hut", "p_old", "p_road1", "p_road2", "p_road3", "p_mill" }
				.Select(id => WorldObject<PCLogisticPriority>(id).GetTopPriorityValue));
			// Down from the top row: the row below is raised over it.
			Run("call ChangePriority $.ConstructionCommandStructureInstances[0] 0 -1");
			Assert.Equal("@s_hut @s_far @s_old @s_r1 @s_mill", Sites());
			// Up from the top, down from the bottom, and a task of another list, change nothing.
			string edges = Run("call ChangePriority $.ConstructionCommandStructureInstances[0] 0 1", "call ChangePriority $.ConstructionCommandStructureInstances[4] 0 -1",
				"call ChangePriority $.VentureTaskList[0] 0 -1", "call ChangePriority $.VentureTaskList[0] 0 1");
			// These cases must neither print an error nor change the order, which the next
			// assertion checks.
			Assert.DoesNotContain("error:", edges);
			Assert.Equal("@s_hut @s_far @s_old @s_r1 @s_mill", Sites());
		}

		[Fact]
		public void MovingARowDownUnderARoadGroupRaisesEveryPieceOfTheGroup()
		{
			OpenPanel("recv_wh");
			Run(Construction, "call ChangePriority $.ConstructionCommandStructureInstances[3] 0 -1");
			Assert.Equal("@s_far @s_hut @s_old @s_r1 @s_mill", Sites());
			// Passing the group lifts every piece to 1 and leaves the mill at 0 below it.
			Assert.Equal(new[] { 1, 1, 1, 0 }, new[] { "p_road1", "p_road2", "p_road3", "p_mill" }.Select(id => WorldObject<PCLogisticPriority>(id).GetTopPriorityValue));
		}

		[Fact]
		public void StorageTaskListsFollowTheRequestsMadeAndDone()
		{
			// Uses the sample world, whose requests and derelict differ from logistics.json. The
			// panel is bound but never shown; Rows still reads its lists.
			Start("sample/world.json");
			Run("open PCStorageTasksViewModel @recv_wh.TasksModel", "set enabled false", "set enabled true");
			Assert.Contains("@req_explore", Rows("VentureTaskList", "PCVentureTaskViewModel", "ExploreLogisticRequest"));
			// Deleting the exploration area through its flag panel removes the request's row from
			// the open storage panel's venture list.
			Run("open PCExplorationFlagViewModel @pt_explore", "call DeleteExplorationArea", "close");
			Assert.DoesNotContain("@req_explore", Rows("VentureTaskList", "PCVentureTaskViewModel", "ExploreLogisticRequest"));
			// A scavenge request adds a venture row bound to the derelict's controller, and
			// cancelling it removes that row again.
			Run("call @dmc_wreck.RequestScavenge");
			Assert.Contains("@dmc_wreck", Rows("VentureTaskList", "PCVentureTaskViewModel", "DerelictModulesController"));
			Run("call @dmc_wreck.CancelScavenge");
			Assert.DoesNotContain("@dmc_wreck", Rows("VentureTaskList", "PCVentureTaskViewModel", "DerelictModulesController"));
		}

		[Fact]
		public void ConstructionRowNamesItsWorkWithItsIconAndStates()
		{
			OpenPanel("recv_wh");
			Run(Construction);
			// The header names the work and the site's content. The status string has one line per
			// missing need.
			string hut = Run("open PCStructureContentViewModel $.ConstructionCommandStructureInstances[1]", "call MakeTopPriority", "close");
			Assert.Contains("ConstructionViewHeaderFromContent = \"Building Hut\"\nStructureStatusesString = \"No workers\nNo materials\n\"\nShowStructureStatuses = true\nTaskIcon = icon_build (Sprite)\n", hut);
			// The event carries the hut's priority object, not the row.
			Assert.Contains("event: EventSetTopPriority @p_hut\n", hut);
			string old = "open PCStructureContentViewModel $.ConstructionCommandStructureInstances[2]";
			Assert.Contains("ConstructionViewHeaderFromContent = \"Taking down Shack\"\n", Run(old, "close"));
			// Taken down with wood left on its heap: the leftovers are cleared.
			Assert.Contains("ConstructionViewHeaderFromContent = \"Clearing Shack\"\nStructureStatusesString = null\nShowStructureStatuses = false\nTaskIcon = icon_scavenge (Sprite)\n",
				Run("set @cmd_old.Finished true", old, "close"));
			// A foundation has no building work yet: no header, the plain marker, and no priority to raise.
			string mill = Run("set @s_mill.Content @mill_foundation", "open PCStructureContentViewModel $.ConstructionCommandStructureInstances[3]", "call MakeTopPriority");
			// With the content swapped for a foundation the row has no construction provider. The
			// empty header and poi icon follow from that.
			Assert.Contains("ConstructionCycleProvider = null\n", mill);
			Assert.Contains("ConstructionViewHeaderFromContent = \"\"\n", mill);
			Assert.Contains("TaskIcon = icon_poi (Sprite)\n", mill);
			Assert.DoesNotContain("error:", mill);
			// MakeTopPriority with no provider neither fails nor raises the event.
			Assert.DoesNotContain("EventSetTopPriority", mill);
		}

		[Fact]
		public void ConstructionRowGivenAnotherSiteNoLongerFollowsTheFirst()
		{
			OpenPanel("recv_wh");
			// The hut row, row 1, is re-pointed at the entry of row 0, the far site.
			Run(Construction, "open PCStructureContentViewModel $.ConstructionCommandStructureInstances[1]", "call Set $$.ConstructionCommandStructureInstances[0]");
			// The hut's site changing its work leaves the row, now the far site's, as it was.
			string far = Run("call @s_hut.SetStructureContent @mill_foundation", "show");
			// The row now reports the far site and its command, so a change on the hut's site no
			// longer reaches it.
			Assert.Contains("StructureInstanceModel = @s_far\nConstructionCycleProvider = @cmd_far\n", far);
			Assert.Contains("ConstructionViewHeaderFromContent = \"Building Hut\"\n", far);
		}

		[Fact]
		public void VentureRowsFocusTheirTargetAndRaiseTheirPriority()
		{
			OpenPanel("recv_wh");
			string explore = Run("open PCVentureTaskViewModel $.VentureTaskList[0]", "call FocusCameraOnRequestEndPoint", "call MakeTopPriority", "close");
			// An exploration row focuses a tile and passes its request along with it.
			Assert.Contains("event: EventDestinationTile @t_explore @req_explore\n", explore);
			Assert.Contains("event: EventSetTopPriority @p_explore\n", explore);
			// Without a workforce the row reads one worker of none.
			Assert.Contains("ActiveWorkersCountString = \"1\"\nWorkersSlotCountString = \"/0\"\n", explore);
			// The first number of EventMoveTaskPriority names the list: 0 for construction rows, 1
			// for ventures here, 2 for stockpiles below. The second is the direction, the same two
			// numbers ChangePriority takes.
			string derelict = Run("open PCVentureTaskViewModel $.VentureTaskList[1]", "call FocusCameraOnRequestEndPoint", "call InvokeEventChangePriority -1", "close");
			Assert.Contains("ActiveWorkersCountString = \"1\"\nWorkersSlotCountString = \"/2\"\n", derelict);
			Assert.Contains("event: EventDestinationStructure @s_derelict\n", derelict);
			Assert.Contains("event: EventMoveTaskPriority PCVentureTaskModel 1 -1\n", derelict);
			// The third venture row focuses a deposit group rather than a tile or a structure.
			Assert.Contains("event: EventDestinationDepositGroup @g_copper\n", Run("open PCVentureTaskViewModel $.VentureTaskList[2]", "call FocusCameraOnRequestEndPoint", "close"));
			string signal = Run("open PCVentureTaskViewModel $.VentureTaskList[3]", "call FocusCameraOnRequestEndPoint", "call MakeTopPriority", "close");
			Assert.Contains("event: EventDestinationStructure @s_radio\n", signal);
			Assert.Contains("event: EventSetTopPriority @p_radio\n", signal);
			// The panel makes the raised venture its first.
			Run("call SetVentureTaskTopPriority @p_radio");
			// The raised venture moves to the top and the others keep their order below it.
			Assert.Equal("\"Answer the call\" \"Exploration\" \"Crashed ship\" \"Scavenging\"", Rows("VentureTaskList", "PCVentureTaskViewModel", "TaskName"));
			// PriorityString counts from 1, so the top row reads "1".
			Assert.Contains("PriorityString = \"1\"\n", Run("open PCVentureTaskViewModel $.VentureTaskList[0]"));
		}

		[Fact]
		public void StockpileRowCountsTheRequestsCarriedAndRaisesOnlyABuildingsPriority()
		{
			OpenPanel("recv_wh");
			string farm = Run("open PCStockpileTaskViewModel $.StockpileTaskList[0]", "call MakeTopPriority", "call InvokeEventChangePriority 1", "close");
			// The farm row reads 1 worker of 2 slots, shown as "1" and "/2".
			Assert.Contains("SupplyManager = @farm_supplies\nHeapManager = @farm_heaps\nActiveWorkersCountString = \"1\"\nWorkersSlotCountString = \"/2\"\n", farm);
			Assert.Contains("event: EventSetTopPriority @p_farm\n", farm);
			Assert.Contains("event: EventMoveTaskPriority StockpileTaskModel 2 1\n", farm);
			// The quarry's point has no structure: a plain delivery, with no priority to raise.
			string quarry = Run("open PCStockpileTaskViewModel $.StockpileTaskList[1]", "call MakeTopPriority", "call FocusCameraOnRequestEndPoint");
			// The quarry row reads no workers of 1 slot.
			Assert.Contains("ActiveWorkersCountString = \"0\"\nWorkersSlotCountString = \"/1\"\n", quarry);
			Assert.Contains("TaskName = \"Delivery\"\n", quarry);
			Assert.DoesNotContain("EventSetTopPriority", quarry);
			// With no structure at the point, focus sends a null structure rather than skipping
			// the event.
			Assert.Contains("event: EventDestinationStructure null\n", quarry);
			// Moving the farm down past the delivery, or the delivery up, changes nothing.
			Assert.DoesNotContain("error:", Run("close", "call ChangePriority $.StockpileTaskList[0] 2 -1", "call ChangePriority $.StockpileTaskList[1] 2 1"));
		}

		[Fact]
		public void PrioritiesToggleVeryHighAndTheTopPriorityButtonMakesTheJobTheCitysFirst()
		{
			Start("logistics.json");
			string panel = Run("open PCPrioritiesViewModel @p_hut");
			// The panel lists the five levels 0 to 4, and a job that is neither very high nor top
			// shows the plain icon.
			Assert.Contains("IsCurrentlyTopPriority = false\nPriorities =\n  [0] 0\n  [1] 1\n  [2] 2\n  [3] 3\n  [4] 4\nIsVeryHighPriority = false\nPriorityIcon = prio_plain (Sprite)\n", panel);
			Assert.Contains("PriorityButtonActive = true\nPriorityTooltipDescription = \"TOOLTIPDESCRIPTIONS_ConstructionModeTopPriorityTooltipDescription\"\n", panel);
			int raised = 0;
			((VMEventVoid)Player.Container.Resolve(typeof(VMEventVoid), "CoreEventHighPrioritySetByPlayer")).Event += () => raised++;
			// Turning very high on sets level 4.
			Assert.Contains("IsVeryHighPriority = true\n", Run("call HandleHighPriorityToggle true"));
			Assert.Equal(4, WorldObject<PCLogisticPriority>("p_hut").GetPriority());
			Run("call HandleHighPriorityToggle true");
			Assert.Contains("IsVeryHighPriority = false\n", Run("call HandleHighPriorityToggle false"));
			Assert.Equal(2, WorldObject<PCLogisticPriority>("p_hut").GetPriority());
			// After on, on again and off, the count is 1. A second on while already very high, and
			// the off, do not raise the event.
			Assert.Equal(1, raised);
			// Top priority is read after a tick. The top job shows the top icon and its button
			// turns inactive.
			string top = Run("call OnHighPriorityButton", "tick", "show");
			Assert.Contains("IsCurrentlyTopPriority = true\n", top);
			Assert.Contains("PriorityIcon = prio_top (Sprite)\n", top);
			Assert.Contains("PriorityButtonActive = false\n", top);
			// Another job made top takes the top from it.
			WorldObject<PCLogisticPriority>("p_mill").SetTopPriority();
			// Only one job holds the top: making the mill top clears it from the hut.
			Assert.Contains("IsCurrentlyTopPriority = false\n", Run("show"));
		}

		[Fact]
		public void APriorityTheManagerDoesNotListIsRankedWithTheOthers()
		{
			Start("sample/world.json");
			// p_grove can be made top although the priority manager does not list it.
			Assert.Contains("IsCurrentlyTopPriority = true\n", Run("open PCPrioritiesViewModel @p_grove", "call OnHighPriorityButton"));
			// Making the hut top then clears the grove, so the unlisted priority is ranked with
			// the listed ones.
			Assert.Contains("IsCurrentlyTopPriority = false\n", Run("call @p_hut.SetTopPriority"));
		}

		[Fact]
		public void APriorityLevelRowNamesItsLevelAndSetsItWhenTurnedOn()
		{
			Start("logistics.json");
			Run("open PCPrioritiesViewModel @p_mill");
			var priorities = (PCPrioritiesViewModel)Player.Open;
			// PriorityLabel counts from 1, so level 3 reads "4".
			Assert.Contains("PriorityLabel = \"4\"\nPriorityName = \"High\"\nPriorityIcon = prio_3 (Sprite)\n", Run("open PCPriorityViewModel 3"));
			((PCPriorityViewModel)Player.Open).PrioritiesView = priorities;
			Run("call ChangePriorityToggle false");
			// With the level-3 row turned off, the mill's priority reads 1. Turning the row on
			// sets 3.
			Assert.Equal(1, priorities.Priority.GetPriority());
			Run("call ChangePriorityToggle true");
			Assert.Equal(3, priorities.Priority.GetPriority());
			// EventInitialized carries whether the row's level equals the building's current one,
			// which is 3 after the toggle.
			Assert.Contains("event: EventInitialized true\n", Run("call Set 3"));
			// A row given another level tells whether that level is the building's.
			Assert.Contains("event: EventInitialized false\n", Run("call Set 2"));
			Assert.Contains("event: EventInitialized true\n", Run("call Set 3"));
			foreach (var level in new[] { "0", "5", "-1" })
			{
				// Level 0 is named "Very low". So are 5 and -1, which lie past the levels 0 to 4,
				// and neither prints an error.
				Assert.Contains("PriorityName = \"Very low\"\n", Run("open PCPriorityViewModel " + level));
			}
			Assert.Contains("PriorityName = \"Very high\"\n", Run("open PCPriorityViewModel 4"));
		}

		[Fact]
		public void ADerelictsPriorityCanBeSetOnlyWhileAModuleIsScavenged()
		{
			Start("logistics.json");
			string derelict = Run("open PCPrioritiesViewModel @p_derelict", "set BuildingInstance @derelict", "show");
			// While no module of the derelict is being scavenged, the priority cannot be set and
			// the button is inactive with the no-tasks tooltip.
			Assert.Contains("CanSetPriority = false\nPriorityButtonActive = false\nPriorityTooltipDescription = \"TOOLTIPDESCRIPTIONS_BuildingTopPriorityNoTasksTooltipDescription\"\n", derelict);
			// Putting one module in progress enables both the setting and the button, with a
			// different tooltip.
			Assert.Contains("CanSetPriority = true\nPriorityButtonActive = true\nPriorityTooltipDescription = \"TOOLTIPDESCRIPTIONS_BuildingTopPriorityTooltipDescription\"\n",
				Run("set @module_hull.ModuleState PCBuildingDerelictModule.State.InProgress", "show"));
			// With no building instance, a third tooltip key is shown.
			Assert.Contains("PriorityTooltipDescription = \"TOOLTIPDESCRIPTIONS_BuildingSetMaterialsAndProductsTopPriorityTooltipDescription\"\n",
				Run("set BuildingInstance null", "show"));
		}

		[Fact]
		public void LogisticRequestRowNamesTheTaskCountsItsPeopleAndFocusesItsDestination()
		{
			Start("logistics.json");
			string delivery = Run("open PCLogisticRequestViewModel @req_farm_wood", "call GetDestinationTileAndRequestFocus");
			// Carried to the warehouse; while carried, the amount taken shows.
			Assert.Contains("TaskName = \"Warehouse\"\nAssignedPeople = \"1\"\nTaskIcon = null\nShowIcon = false\nResourcesToScavengeOrTransport =\n  [@wood] 3\n", delivery);
			Assert.Contains("event: EventDestinationTile @t_wh @req_farm_wood\n", delivery);
			// Setting null leaves the row showing the last request's name rather than clearing it.
			Assert.Contains("TaskName = \"Warehouse\"\n", Run("call Set null"));
			// An exploration request has an icon, no resources and nobody assigned.
			Assert.Contains("TaskName = \"Exploration\"\nAssignedPeople = \"0\"\nTaskIcon = icon_approach (Sprite)\nShowIcon = true\nResourcesToScavengeOrTransport = []\n",
				Run("open PCLogisticRequestViewModel @req_explore"));
			Assert.Contains("TaskName = \"Scavenge\"\nAssignedPeople = \"0\"\nTaskIcon = icon_scavenge (Sprite)\nShowIcon = true\nResourcesToScavengeOrTransport =\n  [@copper] 6\n",
				Run("open PCLogisticRequestViewModel @req_scavenge_copper"));
			// No route and nothing built at the provider: the plain title, the goal, focus on the provider's tile.
			string quarry = Run("open PCLogisticRequestViewModel @req_quarry_copper", "call GetDestinationTileAndRequestFocus");
			// With no storage to name, the row falls back to "Delivery". Focus uses the provider's
			// tile.
			Assert.Contains("TaskName = \"Delivery\"\nAssignedPeople = \"0\"\nTaskIcon = null\nShowIcon = false\nResourcesToScavengeOrTransport =\n  [@copper] 5\n", quarry);
			Assert.Contains("event: EventDestinationTile @t_quarry @req_quarry_copper\n", quarry);
		}
	}
}
