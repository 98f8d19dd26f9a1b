using System.Collections.Generic;
using UnityEngine;
using VM;
using Zenject;

namespace PC.Logistics
{
	/// <summary>
	/// Sends the city's people out to derelicts: files scavenge and approach requests with the request
	/// manager, each one of the city's logistic actions, and finds the storage nearest to a derelict.
	/// </summary>
	public class PCScavengeRequestsManager
	{
		[Inject] IResourceRequestManager ResourceRequestManager;
		[Inject] PCLogisticManager LogisticManager;
		[Inject(Id = "CoreEventScavengingStarted")] VMEventVoid CoreEventScavengingStarted;

		PCResourceRequestManager RequestManager => (PCResourceRequestManager)ResourceRequestManager;

		public PCLogisticRequestReceiver GetClosestReceiverForLogisticPoint(PCLogisticPoint point) => RequestManager.GetClosestReceiverForLogisticPoint(point);

		public PCLogisticRequestScavenge CreateScavengeRequest(PCLogisticRequestProvider provider, Dictionary<PCResource, int> resources)
		{
			var request = ScriptableObject.CreateInstance<PCLogisticRequestScavenge>();
			request.ResourcesToScavenge = ScriptableObject.CreateInstance<PCResourceSet>();
			foreach (var resource in resources) request.ResourcesToScavenge.AddResource(resource.Key, resource.Value);
			File(request, provider);
			CoreEventScavengingStarted.Invoke();
			return request;
		}

		public PCLogisticRequestEvent CreateApproachRequest(PCLogisticRequestProvider provider)
		{
			var request = ScriptableObject.CreateInstance<PCLogisticRequestEvent>();
			File(request, provider);
			return request;
		}

		void File(PCLogisticRequest request, PCLogisticRequestProvider provider)
		{
			request.SetProvider(provider);
			if (provider) provider.Requests.Add(request);
			RequestManager.AddRequest(request);
			LogisticManager.GetState().ChangeLogisticActionsCount(1);
		}

		/// <summary>The request is done with (finished or called off): it leaves the lists and frees its logistic action.</summary>
		public void EndRequest(PCLogisticRequest request)
		{
			if (request.GetProvider()) request.GetProvider().Requests.Remove(request);
			RequestManager.GetState().Requests.Remove(request);
			LogisticManager.GetState().ChangeLogisticActionsCount(-1);
			request.Dispose();
		}
	}
}
