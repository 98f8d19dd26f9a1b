/*
 * Presents one logistics request as a task row with a name, an icon, an assigned-people count and
 * resource amounts. Set chooses the name and icon from the request's concrete type and fills the
 * resource dictionary. It also subscribes to executor manager events so the row re-notifies its
 * bindings when this request's executor starts or is added. GetDestinationTileAndRequestFocus
 * raises EventDestinationTile with the tile to focus, preferring the path destination over the
 * provider's point. Name and resources are computed only in Set; refreshes just re-read the
 * bindings.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Common;
using PC.Extensions;
using PC.GameServices.Time;
using PC.Logistics;
using PC.Reactive;
using PC.TerrainGrid;
using UnityEngine;
using UnityEngine.Events;
using VM;
using VM.MVVM;
using PC.TimeInGame;
using PC.Helpers;

namespace PC.ViewModels
{
    public class PCLogisticRequestViewModel : MVVMGenericDefaultViewModel<PCLogisticRequest>
    {
        [Zenject.Inject]
        private PCTerrainGridManager TerrainGridManager;

        [Zenject.Inject]
        private PCExecutorsManager ExecutorsManager;

        public UnityEvent<PCTerrainGridTile, PCLogisticRequest> EventDestinationTile;

        [MVVMBidingAttribute]
        public string TaskName { get; set; }

        [MVVMBidingAttribute]
        public string AssignedPeople
        {
            get
            {
                // There is at most one executor per request, so the count shown is only ever "0"
                // or "1".
                if (!this.Model || !Model.Executor)
                {
                    return "0";
                }
                return "1";
            }
        }

        [MVVMBidingAttribute]
        public Sprite TaskIcon { get; set; }

        [MVVMBidingAttribute]
        public bool ShowIcon { get; set; }

        [MVVMBidingAttribute]
        public Dictionary<PCResource, int> ResourcesToScavengeOrTransport { get; set; }


        private PCLogisticPoint StartPoint
        {
            get
            {
                // When the request has no logistic path, both path endpoints are reported as null.
                if (!Model.LogisticPath)
                {
                    return null;
                }
                return Model.LogisticPath.GetSource();
            }
        }

        private PCLogisticPoint EndPoint
        {
            get
            {
                if (!Model.LogisticPath)
                {
                    return null;
                }
                return Model.LogisticPath.GetDestination();
            }
        }

        private PCLogisticPoint ProviderPoint
        {
            get
            {
                // Without a provider there is no provider point, so focus and naming fall through
                // to nothing.
                if (!Model.GetProvider())
                {
                    return null;
                }
                return Model.GetProvider().LogisticPoint;
            }
        }

        public override void Set(PCLogisticRequest model)
        {
            if (!model)
            {
                return;
            }

            // The model is assigned directly rather than through base.Set.
            Model = model;
            // ShowIcon goes back to true on every Set, and only the resource delivery branch turns
            // it off. A request type that matches no branch keeps the TaskName and TaskIcon left
            // by the previous Set.
            ShowIcon = true;

            if (Model is PCLogisticRequestExplore)
            {
                TaskName = LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ExplorationHeader.GetTranslationFromId();
                TaskIcon = TerrainGridManager.ApproachingIcon;

            }
            else if (Model is PCLogisticRequestScavenge)
            {
                TaskName = LocalizationStaticKeys.BUILDINGPANEL_Building_Scavenge_Button.GetTranslationFromId();
                TaskIcon = TerrainGridManager.DerelictResourceGatheringWorkforceIcon;

            }
            else if (Model is PCLogisticRequestResourceToSupply || Model is PCLogisticRequestResourceFromHeap)
            {
                // The name comes from the structure on the destination tile, or on the provider's
                // tile when there is no destination. If neither tile holds a structure, the
                // generic delivery task name is used. TaskIcon is not touched in this branch.
                PCStructureInstance structure = null;
                if (EndPoint)
                {
                    structure = GetStructureContentOnTile(EndPoint.Tile);
                }
                else if (ProviderPoint)
                {
                    structure = GetStructureContentOnTile(ProviderPoint.Tile);
                }

                TaskName = structure ? structure.GetNameKey().GetTranslationFromId() : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ResourceDeliveryTaskName.GetTranslationFromId();
                ShowIcon = false;
            }

            RefreshResource();

            // Removing a handler before adding it keeps repeated Set calls from stacking handlers
            // on the shared executors manager.
            ExecutorsManager.EventExecutorRequestStarted -= Refresh;
            ExecutorsManager.EventExecutorRequestStarted += Refresh;

            ExecutorsManager.EventExecutorAdded -= Refresh;
            ExecutorsManager.EventExecutorAdded += Refresh;

            InvokeEventModelViewChanged();
        }

        private void OnDisable()
        {
            ExecutorsManager.EventExecutorRequestStarted -= Refresh;
            ExecutorsManager.EventExecutorAdded -= Refresh;
        }

        private void Refresh(PCLogisticRequestExecutor executor)
        {
            // Events about any other executor are ignored, so only the row whose request owns the
            // executor refreshes.
            if (!this.Model || executor != Model.Executor)
            {
                return;
            }

            InvokeEventModelViewChanged();
        }

        private PCStructureInstance GetStructureContentOnTile(PCTerrainGridTile tile)
        {
            return tile.TryGetStructure(out PCStructureInstance structure) ? structure : null;
        }

        private void RefreshResource()
        {
            // A new dictionary is built on each call. Request types not handled below end up with
            // an empty one.
            ResourcesToScavengeOrTransport = new Dictionary<PCResource, int>();

            switch (Model)
            {
                // While an executor is assigned, ExecutingAmount is shown; otherwise GoalAmount is
                // shown. This runs only in Set, so Refresh does not switch between the two.
                case PCLogisticRequestResource request:
                    ResourcesToScavengeOrTransport[request.Resource] =
                        Model.Executor ? request.ExecutingAmount : request.GoalAmount;
                    break;

                case PCLogisticRequestScavenge request:
                    // The scavenge totals are copied into a new dictionary rather than bound to
                    // the request's own collection.
                    ResourcesToScavengeOrTransport =
                        request.ResourcesToScavenge.ValueByResource.ToDictionary(kv => kv.Key, kv => kv.Value);
                    break;
            }
        }

        /// <summary>
        /// If the request has neither a path destination nor a provider point, no event is raised.
        /// </summary>
        public void GetDestinationTileAndRequestFocus()
        {
            if (EndPoint)
            {
                EventDestinationTile?.Invoke(EndPoint.Tile, Model);
            }
            else if (ProviderPoint)
            {
                EventDestinationTile?.Invoke(ProviderPoint.Tile, Model);
            }

        }
    }
}
