using System;
using System.Linq;
using PC.TerrainGrid;
using PC.ViewModels;

namespace PC.Logistics
{
	/// <summary>Hands the city's jobs to its storages: the closest storage takes a job up; the storages' task lists follow the jobs and sites made and done.</summary>
	public class PCResourceRequestManager : PCManagerWithState<PCResourceRequestManagerState>, IResourceRequestManager
	{
		void OnEnable()
		{
			foreach (var receiver in State.Receivers) receiver.TasksModel = CreateTasksModel(receiver);
			foreach (var request in State.Requests) request.EventRequestDisposed += OnRequestDone;
		}

		/// <summary>A request is made: it joins the open ones and every storage's task lists, until it is done.</summary>
		public void AddRequest(PCLogisticRequest request)
		{
			State.Requests.Add(request);
			request.EventRequestDisposed += OnRequestDone;
			foreach (var receiver in State.Receivers) AssignToModel(receiver.TasksModel, request);
		}

		/// <summary>A request is done (finished or called off): it leaves the open ones and every storage's task lists.</summary>
		void OnRequestDone(PCLogisticRequest request)
		{
			request.EventRequestDisposed -= OnRequestDone;
			State.Requests.Remove(request);
			foreach (var model in State.Receivers.Select(receiver => receiver.TasksModel))
			{
				switch (request)
				{
					case PCLogisticRequestExplore explore: model.RemoveExploreRequestsFromModel(explore); break;
					case PCLogisticRequestEvent eventRequest: model.RemoveEventRequestsFromModel(eventRequest); break;
					case PCLogisticRequestScavenge scavenge: model.RemoveScavengeRequestsFromModel(scavenge); break;
					case PCLogisticRequestResource resource: model.RemoveStockpileResourceFromModel(resource); break;
				}
			}
		}

		/// <summary>A site is under way: it joins the constructions and every storage's task lists, until it is done.</summary>
		public void AddConstruction(PCStructureContent site)
		{
			State.Constructions.Add(site);
			foreach (var receiver in State.Receivers) receiver.TasksModel.AssignConstructionCommandToModel(site);
		}

		/// <summary>A site is done: it leaves the constructions and every storage's task lists.</summary>
		public void RemoveConstruction(PCStructureContent site)
		{
			State.Constructions.Remove(site);
			foreach (var receiver in State.Receivers) receiver.TasksModel.RemoveConstructionCommandFromModel(site);
		}

		/// <summary>A storage's task lists: every open job, for its panel to sort out the storage's own.</summary>
		PCStorageTasksModel CreateTasksModel(PCLogisticRequestReceiver receiver)
		{
			var model = new PCStorageTasksModel
			{
				RequestReceiver = receiver,
				StorageInstance = receiver.LogisticPoint ? receiver.LogisticPoint.StructureInstance : null
			};
			foreach (var content in State.Constructions) model.AssignConstructionCommandToModel(content);
			foreach (var content in State.RoadConstructions) model.AssignRoadConstructionCommandToModel(content);
			foreach (var request in State.Requests) AssignToModel(model, request);
			return model;
		}

		static void AssignToModel(PCStorageTasksModel model, PCLogisticRequest request)
		{
			switch (request)
			{
				case PCLogisticRequestExplore explore: model.AssignExploreRequestsToModel(explore); break;
				case PCLogisticRequestEvent eventRequest: model.AssignEventRequestsToModel(eventRequest); break;
				case PCLogisticRequestScavenge scavenge: model.AssignScavengeRequestsToModel(scavenge); break;
				case PCLogisticRequestResource resource: model.AssignStockpileResourceToModel(resource); break;
			}
		}

		/// <summary>The storage nearest to the point (in tiles, either way); the first listed of equally near ones.</summary>
		public PCLogisticRequestReceiver GetClosestReceiverForLogisticPoint(PCLogisticPoint point, Func<PCLogisticRequestReceiver, bool> takes = null)
		{
			if (!point || !point.Tile) return null;
			return State.Receivers.Where(receiver => receiver.LogisticPoint && receiver.LogisticPoint.Tile && (takes == null || takes(receiver)))
				.OrderBy(receiver => Distance(receiver.LogisticPoint.Tile, point.Tile)).FirstOrDefault();
		}

		/// <summary>The storage nearest to where the request comes from.</summary>
		public PCLogisticRequestReceiver GetClosestReceiver(PCLogisticRequest request) =>
			request.GetProvider() ? GetClosestReceiverForLogisticPoint(request.GetProvider().LogisticPoint) : null;

		static int Distance(PCTerrainGridTile a, PCTerrainGridTile b) =>
			Math.Max(Math.Abs(a.GlobalIndex_X - b.GlobalIndex_X), Math.Abs(a.GlobalIndex_Y - b.GlobalIndex_Y));
	}
}
