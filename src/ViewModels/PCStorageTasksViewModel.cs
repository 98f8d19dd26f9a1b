/*
 * Builds the three task lists for one storage (venture, construction and stockpile) from a
 * PCStorageTasksModel. A task is kept when the model's RequestReceiver is its closest receiver or
 * its executor base; a construction task is also kept when this storage's workforce is already
 * working on it. Each list is sorted by Priority, highest first, and its first and last rows are
 * flagged for the row view models. OnEnable subscribes to the model's change event, builds the
 * lists and only then marks the window active, which IsModelNotNull requires. RefreshViewModel
 * rebuilds every list and notifies bindings, and it runs after model changes and priority edits.
 */
using PC.Logistics;
using PC.Extensions;
using System.Linq;
using VM.MVVM;
using Zenject;
using UnityEngine;
using System.Collections.Generic;
using System;

namespace PC.ViewModels
{
    public class PCStorageTasksViewModel : MVVMGenericDefaultViewModel<PCStorageTasksModel>
    {
        [Inject] private IResourceRequestManager IResourceRequestManager;
        private PCResourceRequestManager ResourceRequestManager => (PCResourceRequestManager)IResourceRequestManager;
        private void SetConstructionCommandStructureInstances()
        {
            // The list is new on each refresh, but the task models in it are the model's own
            // objects and are reused between refreshes.
            ConstructionCommandStructureInstances = new List<PCConstructionTaskModel>();
            // The sort runs in place on the model's own list, so the model's order changes too.
            Model.ConstructionCommandStructureInstances.Sort((PCConstructionTaskModel a, PCConstructionTaskModel b) => b.Priority.CompareTo(a.Priority));
            foreach (var ccsi in Model.ConstructionCommandStructureInstances)
            {
                var receiver = ResourceRequestManager.GetClosestReceiverForLogisticPoint(ccsi.StructureInstance.LogisticPoint);
                bool isCurrentReceiverTheClosestForStructureInstance = receiver == Model.RequestReceiver;

                // The flags are cleared on every kept task because these reused objects still hold
                // values from earlier refreshes.
                if (IsExecuting(ccsi) || isCurrentReceiverTheClosestForStructureInstance)
                {
                    ccsi.IsLastOnList = false;
                    ccsi.IsFirstOnList = false;
                    ConstructionCommandStructureInstances.Add(ccsi);
                }
            }

            // Only the first and last kept rows are flagged; a single row gets both flags.
            if (ConstructionCommandStructureInstances.Any())
            {
                ConstructionCommandStructureInstances.Last().IsLastOnList = true;
                ConstructionCommandStructureInstances.First().IsFirstOnList = true;
            }
        }

        private void SetVentureTaskList()
        {
            // Venture rows are new PCVentureTaskModel objects on each refresh. Each is filled from
            // one source: a derelict, a deposit group, an explore request or an event request.
            VentureTaskList = new List<PCVentureTaskModel>();
            bool addedToList = false;

            foreach (var ventureTask in Model.DerelictScavengeRequestsDictionary)
            {
                // A derelict or deposit group is listed when any one of its requests qualifies.
                if (!IsClosestReceiverOrExecutorForAnyRequest(ventureTask.Value)) continue;

                var newScavengeTask = new PCVentureTaskModel()
                {
                    DerelictModulesController = ventureTask.Key,
                };
                VentureTaskList.Add(newScavengeTask);
                addedToList = true;
            }
            foreach (var ventureTask in Model.DepositScavengeRequestsDictionary)
            {
                if (!IsClosestReceiverOrExecutorForAnyRequest(ventureTask.Value)) continue;

                var newScavengeTask = new PCVentureTaskModel()
                {
                    DepositGroup = ventureTask.Key,
                };
                VentureTaskList.Add(newScavengeTask);
                addedToList = true;
            }
            foreach (var ventureTask in Model.LogisticExploreRequests)
            {
                if (!IsClosestReceiverOrExecutor(ventureTask)) continue;

                var newScavengeTask = new PCVentureTaskModel()
                {
                    ExploreTask = ventureTask,
                };
                VentureTaskList.Add(newScavengeTask);
                addedToList = true;
            }
            foreach (var ventureTask in Model.LogisticEventRequests)
            {
                if(!IsClosestReceiverOrExecutor(ventureTask)) continue;

                var newScavengeTask = new PCVentureTaskModel()
                {
                    EventTask = ventureTask,
                };
                VentureTaskList.Add(newScavengeTask);
                addedToList = true;
            }

            VentureTaskList.Sort((PCVentureTaskModel a, PCVentureTaskModel b) => b.Priority.CompareTo(a.Priority));
            // addedToList is true exactly when at least one row was added, which the Last and
            // First calls need.
            if (addedToList)
            {
                VentureTaskList.Last().IsLastOnList = true;
                VentureTaskList.First().IsFirstOnList = true;
            }
        }
        private void SetStockpileTaskList()
        {
            StockpileTaskList = new List<StockpileTaskModel>();

            bool addedToList = false;
            // Only the dictionary keys are used; each key is a resource manager that becomes one
            // stockpile row.
            foreach (var key in Model.StockpileResourceTransferDictionary.Keys)
            {
                var providerRequests = key.Requests;
                // Only the manager's first request is tested. A manager with no requests yields
                // null and is skipped.
                if(!IsClosestReceiverOrExecutor(providerRequests.FirstOrDefault())) continue;

                StockpileTaskModel request = new StockpileTaskModel()
                {
                    ResourceStructureInstanceManager = key
                };
                StockpileTaskList.Add(request);
                addedToList = true;
            }
                
            StockpileTaskList.Sort((StockpileTaskModel a, StockpileTaskModel b) => b.Priority.CompareTo(a.Priority));
            if(addedToList)
            {
                StockpileTaskList.Last().IsLastOnList = true;
                StockpileTaskList.First().IsFirstOnList = true;
            }
        }

        [MVVMBiding] public List<PCConstructionTaskModel> ConstructionCommandStructureInstances { get; set; }
        /// <summary>
        /// A construction task counts as executing for this storage when a citizen working on its
        /// production cycle command has a workplace whose workforce provider matches the receiver's
        /// related workforce. Any other structure content gives false.
        /// </summary>
        private bool IsExecuting(PCConstructionTaskModel ccsi)
        {
            if(ccsi.StructureInstance.GetStructureContent() is PCConstructionProductionCycleCommand productionCycleCommand)
            {
                foreach (var workforce in productionCycleCommand.GetWorkforces())
                {
                    foreach (var citizen in workforce.WorkingCitizens)
                    {
                        if (citizen.Workplace) 
                        {
                            var citizenWorkforceProvider = citizen.Workplace.GetWorkforceProvider();
                            // The receiver and its related workforce are checked before they are
                            // used, so if either is missing the citizen simply does not match.
                            if (Model.RequestReceiver
                                && Model.RequestReceiver.RelatedWorkforce
                                && citizenWorkforceProvider == Model.RequestReceiver.RelatedWorkforce.GetWorkforceProvider())
                            {
                                return true;
                            }
                        }
                    }
                }   
            }

            return false;
        }

        [MVVMBiding] public List<PCVentureTaskModel> VentureTaskList { get; set; }
        [MVVMBiding] public List<StockpileTaskModel> StockpileTaskList { get; set; }
        
        /// <summary>
        /// The type selects the list: 0 for construction, 1 for venture, and any other value for
        /// stockpile (stockpile rows send 2). A positive step moves the row one place up, toward
        /// index 0 and higher priority; zero or less moves it one place down.
        /// </summary>
        public void ChangePriority(PCStorageTaskModelWithPriority storageTaskModel, int type, int step)
        {
            List<PCStorageTaskModelWithPriority> changedTasksCollection;
            bool isConstructionGroup = false;
            switch (type)
            {
                case 1:
                    changedTasksCollection = VentureTaskList.Cast<PCStorageTaskModelWithPriority>().ToList();
                    break;
                case 0:
                    changedTasksCollection = ConstructionCommandStructureInstances.Cast<PCStorageTaskModelWithPriority>().ToList();
                    isConstructionGroup = true;
                    break;
                default:
                    changedTasksCollection = StockpileTaskList.Cast<PCStorageTaskModelWithPriority>().ToList();
                    break;
            }

            // Rows are matched by their logistic priority object. This still finds the row when
            // the caller holds a model from an earlier build of the list, as long as it shares the
            // priority object.
            int startTaskIndex = changedTasksCollection.FindIndex((PCStorageTaskModelWithPriority t) => t.GetLogisticPriority() == storageTaskModel.GetLogisticPriority());
            // Moving up from the top row or down from the bottom row does nothing; an unfound task
            // (-1) is also ignored either way.
            if (startTaskIndex < 0 || (step > 0 && startTaskIndex <= 0) || (step <= 0 && startTaskIndex >= changedTasksCollection.Count - 1)) return;

            // Moving up raises the moved row itself. Moving down raises the row below it, which
            // then ends up above the moved row. In both cases indexWithExistingPriority is the row
            // directly above the raised one.
            int indexToSetPriority = step > 0
                ? startTaskIndex
                : startTaskIndex + 1;

            int indexWithExistingPriority = step > 0
                ? startTaskIndex - 1
                : startTaskIndex;

            // A plain delivery row has no priority to raise or to mark, so moving it, or moving a
            // row past it, changes nothing.
            if (!changedTasksCollection[indexToSetPriority].GetLogisticPriority() || !changedTasksCollection[startTaskIndex].GetLogisticPriority()) return;
            
            // The raised row asks for one more than the row above it; for example, a value of 4
            // above gives a request of 5.
            changedTasksCollection[indexToSetPriority].GetLogisticPriority()
                .SetTopPriority(changedTasksCollection[indexWithExistingPriority].CurrentTopPriorityValue + 1);

            int lastChangedPriorityValue = changedTasksCollection[indexToSetPriority].CurrentTopPriorityValue;
            // The rows above are bumped one at a time so that each stays above the row below it,
            // and the loop stops at the first row that is already higher. Example: with top values
            // 5, 4, 3 and the third row moved up, that row asks for 5. If it reads back 5, row 0
            // (5, which is not above 5) asks for 6, and the loop ends.
            for (int currentIndex = indexToSetPriority - 2; currentIndex >= 0; currentIndex--)
            {
                var currentTask = changedTasksCollection[currentIndex];
                if(currentTask.CurrentTopPriorityValue > lastChangedPriorityValue) break;
                
                lastChangedPriorityValue++;
                currentTask.GetLogisticPriority()?.SetTopPriority(lastChangedPriorityValue);
            }
            
            // In the construction group, every construction and deconstruction command grouped
            // with the raised task gets its new top value, so the whole group moves together.
            if (isConstructionGroup)
            {
                if (changedTasksCollection[indexToSetPriority] is PCConstructionTaskModel constructionTask)
                {
                    if (constructionTask.StructureContentGroup.IsNullOrEmpty() == false)
                    {
                        foreach (var content in constructionTask.StructureContentGroup)
                        {
                            if (content is PCConstructionCommand constructionCommand)
                            {
                                constructionCommand.LogisticPriority.SetTopPriority(changedTasksCollection[indexToSetPriority].GetLogisticPriority().GetTopPriorityValue);
                            }
                            if (content is PCDeconstructionCommand deconstructionCommand)
                            {
                                deconstructionCommand.LogisticPriority.SetTopPriority(changedTasksCollection[indexToSetPriority].GetLogisticPriority().GetTopPriorityValue);
                            }
                        }
                    }
                }
            }

            // The moved row's priority is flagged, so a row view model such as
            // PCStockpileTaskViewModel plays the priority changed animation on its next Set and
            // then clears the flag.
            changedTasksCollection[startTaskIndex].GetLogisticPriority().TopPriorityModified = true;

            // Rebuilding re-sorts the lists by Priority and notifies the bindings.
            RefreshViewModel();
        }

        /// <summary>
        /// This returns on the first qualifying request; an empty list gives false.
        /// </summary>
        private bool IsClosestReceiverOrExecutorForAnyRequest(List<PCLogisticRequest> requests)
        {
            foreach (var request in requests)
            {
                if (IsClosestReceiverOrExecutor(request)) return true;
            }

            return false;
        }
        private bool IsClosestReceiverOrExecutor(PCLogisticRequest request)
        {
            if (request == null) return false;
            // A request qualifies when this storage's receiver is its closest receiver, or,
            // failing that, when its current executor is based at this receiver.
            if (ResourceRequestManager.GetClosestReceiver(request) == Model.RequestReceiver) return true;

            if ((request.Executor != null) && (request.Executor.ExecutorBase != null)
                && (request.Executor.ExecutorBase == Model.RequestReceiver))
                return true;

            return false;
        }

        private PCStorageTasksModel.EActiveTaskGroup ActiveTaskGroup => Model.ActiveTaskGroup;

        [MVVMBiding] public bool ShowVentureGroup => ActiveTaskGroup == PCStorageTasksModel.EActiveTaskGroup.VentureGroup;
        [MVVMBiding] public bool ShowStockpileGroup => ActiveTaskGroup == PCStorageTasksModel.EActiveTaskGroup.StockpileGroup;
        [MVVMBiding] public bool ShowBuildingGroup => ActiveTaskGroup == PCStorageTasksModel.EActiveTaskGroup.ConstructionGroup;
        [MVVMBiding]
        public bool ShowNoTasksLabel
        {
            get
            {
                // Any group other than venture and construction reads the stockpile list. This
                // matches the default branch in ChangePriority and ActiveTaskHeader.
                return ActiveTaskGroup switch
                {
                    PCStorageTasksModel.EActiveTaskGroup.VentureGroup => VentureTaskList.IsNullOrEmpty(),
                    PCStorageTasksModel.EActiveTaskGroup.ConstructionGroup => ConstructionCommandStructureInstances.IsNullOrEmpty(),
                    _ => StockpileTaskList.IsNullOrEmpty(),
                };
            }
        }
        [MVVMBiding]
        public string ActiveTaskHeader
        {
            get
            {
                var translationId = ActiveTaskGroup switch
                {
                    PCStorageTasksModel.EActiveTaskGroup.VentureGroup => LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_VentureTasksHeader,
                    PCStorageTasksModel.EActiveTaskGroup.ConstructionGroup => LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_BuildingTasksHeader,
                    _ => LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_StockpileTasksHeader,
                };

                return translationId.GetTranslationFromId();
            }
        }
        [MVVMBiding]
        public string ActiveTaskCount
        {
            get
            {
                return ActiveTaskGroup switch
                {
                    PCStorageTasksModel.EActiveTaskGroup.VentureGroup => VentureTaskCount,
                    PCStorageTasksModel.EActiveTaskGroup.ConstructionGroup => BuildingTaskCount,
                    _ => StockpileTaskCount,
                };
            }
        }
        [MVVMBiding]
        public string BuildingTaskCount => ConstructionCommandStructureInstances.Count.ToString();
        [MVVMBiding]
        public string VentureTaskCount => VentureTaskList.Count.ToString();
        [MVVMBiding]
        public string StockpileTaskCount => StockpileTaskList.Count.ToString();

        /// <summary>
        /// The name is an empty string when the model has no storage instance.
        /// </summary>
        [MVVMBiding]
        public string StorageInstanceName => Model.StorageInstance
            ? Model.StorageInstance.GetNameKey().GetTranslationFromId()
            : "";

        /// <summary>
        /// Set only stores the model; subscribing and building the lists happen in OnEnable. A
        /// model set while the window is already enabled is not shown until RefreshViewModel runs.
        /// </summary>
        public override void Set(PCStorageTasksModel model)
        {
            if (model == null) return;
            Model = model;
        }

        protected override bool IsModelNotNull()
        {
            // Bindings count as ready only between OnEnable and OnDisable, which is after the
            // lists have been built.
            return Model != null && IsWindowActive;
        }

        private void OnDisable()
        {
            if(Model != null) Model.EventModelChanged -= RefreshViewModel;
            IsWindowActive = false;
        }
        
        private void OnEnable()
        {
            if (Model != null)
            {
                // The handler is removed before it is added, so repeated enables do not stack
                // handlers.
                Model.EventModelChanged -= RefreshViewModel;
                Model.EventModelChanged += RefreshViewModel;
                RefreshTaskLists();

                // The window is marked active only after the lists are built, so the notification
                // that follows finds them filled.
                IsWindowActive = true;
                InvokeEventModelViewChanged();
            }
        }

        private void OnDestroy()
        {
            if (Model == null) return;

            Model.EventModelChanged -= RefreshViewModel;
        }

        private bool IsWindowActive;
        public void SetVentureTaskTopPriority(PCLogisticPriority priority)
        {
            // Calls the SetTopPriority overload without a value, then rebuilds the lists so the
            // row moves to its new place.
            priority.SetTopPriority();
            RefreshViewModel();
        }

        public void RefreshViewModel()
        {
            RefreshTaskLists();
            InvokeEventModelViewChanged();
        }

        private void RefreshTaskLists()
        {
            SetVentureTaskList();
            SetConstructionCommandStructureInstances();
            SetStockpileTaskList();
        }
    }
}
