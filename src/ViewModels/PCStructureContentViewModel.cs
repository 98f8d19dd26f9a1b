/*
 * Drives one construction or deconstruction row in a task list from a PCConstructionTaskModel,
 * exposing bound values for group progress, header text, status list and icon. Set unsubscribes
 * from the previous model and subscribes to the structure instance's content-changed and state
 * added/removed events. It then picks a production-cycle provider from the current content and
 * refreshes. A content change swaps the provider and its construction-started listener, and a
 * state change rebuilds the status text. The priority buttons only raise UnityEvents carrying the
 * model or a priority; they do not change priorities here.
 */
using UnityEngine.Events;
using UnityEngine;
using Zenject;
using PC.TerrainGrid;
using PC.Logistics;
using VM.MVVM;
using PC.Extensions;
using PC.Buildings;
using PC.PointsOfInterests;
using System.Linq;
using System.Text;
using PC.Conditions;

namespace PC.ViewModels
{
    public class PCStructureContentViewModel : MVVMGenericDefaultViewModel<PCConstructionTaskModel>
    {
        [Inject] PCStructureStatesDataManager StatesDataManager;
        [Inject] PCTerrainGridManager TerrainGridManager;
        public UnityEvent<PCStructureInstance> EventDestinationStructure;
        public UnityEvent<PCLogisticPriority> EventSetTopPriority;
        public UnityEvent EventPlayPriorityChangedAnimation;
        public UnityEvent EventCancelPriorityChangedAnimation;
        public UnityEvent<PCStorageTaskModelWithPriority, int, int> EventMoveTaskPriority;

        #region Statics

        [MVVMBiding] public bool ShowSeparator => !Model.IsLastOnList;
        [MVVMBiding] public bool MoveUpButtonInteractable => !Model.IsFirstOnList;
        [MVVMBiding] public bool MoveDownButtonInteractable => !Model.IsLastOnList;
        [MVVMBiding] public bool IsStructureGroup => !Model.StructureContentGroup.IsNullOrEmpty();
        [MVVMBiding] public bool IsSingleStructure => Model.StructureContentGroup.IsNullOrEmpty();
        /// <summary>
        /// A single structure counts as 1, so the count and initial count are both 1 and progress
        /// is 0.
        /// </summary>
        private int StructureGroupCount => !IsStructureGroup ? 1 : Model.StructureContentGroup.Count;
        private int StructureGroupCountInitial => !IsStructureGroup ? 1 : Model.StructureContentGroupCountInitial;
        /// <summary>
        /// Example: a group that started at 5 and now holds 2 gives (5 - 2) / 5 = 0.6. The cast to
        /// float keeps the division from truncating to 0.
        /// </summary>
        [MVVMBiding] public float StructureGroupProgress => (StructureGroupCountInitial - StructureGroupCount) / (float)StructureGroupCountInitial;
        [MVVMBiding] public string StructureGroupCountInitialString => "x" + StructureGroupCountInitial;
        [MVVMBiding] public string StructureGroupCountString => "" + StructureGroupCount;
        [MVVMBiding] public PCStructureInstance StructureInstanceModel => Model.StructureInstance;
        [MVVMBiding] public IConstructionProductionCycleProvider ConstructionCycleProvider { get; set; }
        /// <summary>
        /// Besides returning the provider, this overwrites TaskIcon as a side effect. The
        /// point-of-interest icon is the default, and the provider stays null when no branch
        /// matches. A deconstruction command that has finished only reaches the third branch, which
        /// uses the current structure's state rather than the content argument.
        /// </summary>
        private IConstructionProductionCycleProvider GetConstructionCycleProvider(PCStructureContent content)
        {
            IConstructionProductionCycleProvider provider = null;
            TaskIcon = TerrainGridManager.PointOfInterestIcon;

            if (content is PCConstructionProductionCycleCommand constructionProductionCycleCommand)
            {
                provider = constructionProductionCycleCommand;
                TaskIcon = TerrainGridManager.BillboardIconsCollection.QuestMarkerBuildIcon;
            }
            else if (content is PCDeconstructionProductionCycleCommand deconstructionProductionCycleCommand && !deconstructionProductionCycleCommand.IsDeconstructionFinished())
            {
                provider = deconstructionProductionCycleCommand;
                TaskIcon = TerrainGridManager.DefaultDeconstructionIcon;
            }
            else if (IsAfterDeconstructingAndDuringExtractingLeftoverResources)
            {
                // The cast yields null when the content is not a deconstruction cycle command, so
                // the extraction icon can be shown with no provider.
                provider = content as PCDeconstructionProductionCycleCommand;
                TaskIcon = TerrainGridManager.DerelictResourceGatheringWorkforceIcon;
            }

            return provider;
        }
        [MVVMBiding] public PCResourceSupplyManager SupplyManager => StructureInstanceModel ? StructureInstanceModel.GetSupplyManager() : null;
        [MVVMBiding] public PCResourceHeapManager HeapManager => StructureInstanceModel ? StructureInstanceModel.GetHeapManager() : null;
        private bool IsAfterDeconstructingAndDuringExtractingLeftoverResources
        {
            get
            {
                // The extraction phase means the structure's current content is a deconstruction
                // command and its heap still holds resources. In addition, either deconstruction
                // has finished or there is no longer an instance to deconstruct.
                if (StructureInstanceModel && StructureInstanceModel.GetStructureContent() is PCDeconstructionCommand deconstructionCommand && !HeapManager.IsEmpty())
                    return deconstructionCommand.IsDeconstructionFinished() || deconstructionCommand.GetInstanceToDeconstruct() == null;
                else
                    return false;
            }
        }
        [MVVMBiding]
        public string ConstructionViewHeaderFromContent
        {
            get
            {
                if (ConstructionCycleProvider == null)
                    return "";
                else
                {
                    string constructionTask = "";
                    if (ConstructionCycleProvider is PCConstructionProductionCycleCommand) constructionTask = LocalizationStaticKeys.BUILDINGPANEL_Building_Building.GetTranslationFromId();
                    else if (ConstructionCycleProvider is PCDeconstructionProductionCycleCommand)
                    {
                        if (IsAfterDeconstructingAndDuringExtractingLeftoverResources)
                            constructionTask = LocalizationStaticKeys.BUILDINGPANEL_Building_ExtractingResources.GetTranslationFromId();
                        else
                            constructionTask = LocalizationStaticKeys.BUILDINGPANEL_Building_Deconstructing.GetTranslationFromId();
                    }

                    // Combines the translated task verb and the archetype's translated name with a
                    // space between them. The verb alone is used when there is no archetype, and
                    // the verb is empty for provider types other than the two commands.
                    return (ConstructionCycleProvider.GetConstructionArchetype == null ? constructionTask : constructionTask + " " + ConstructionCycleProvider.GetConstructionArchetype.GetNameKey().GetTranslationFromId()) ?? "";
                }
            }
        }
        [MVVMBiding] public string StructureStatusesString { get; set; }
        [MVVMBiding] public bool ShowStructureStatuses { get; set; }
        [MVVMBiding] public Sprite TaskIcon { get; set; }

        #endregion Statics

        #region Events
        public override void Set(PCConstructionTaskModel model)
        {
            // The running animation is cancelled first, even when the new model is null and
            // nothing else changes.
            EventCancelPriorityChangedAnimation?.Invoke();

            if (model == null)
                return;

            // This must run before Model is replaced. OnDisable reads the old Model and its
            // structure instance to remove the old subscriptions.
            OnDisable();

            // Removing before adding keeps a handler from being attached twice when the same
            // structure instance is set again.
            model.StructureInstance.EventNonSerializedContentChanged -= ConstructionContentChanged;
            model.StructureInstance.EventNonSerializedContentChanged += ConstructionContentChanged;

            if (model.StructureInstance.StatesManager != null)
            {
                model.StructureInstance.StatesManager.StateAdded -= OnStructureStateAdded;
                model.StructureInstance.StatesManager.StateAdded += OnStructureStateAdded;
                model.StructureInstance.StatesManager.StateRemoved -= OnStructureStateRemoved;
                model.StructureInstance.StatesManager.StateRemoved += OnStructureStateRemoved;
            }

            // Model must be assigned before the next two calls. Both read StructureInstanceModel
            // through Model, including the extraction check inside provider selection.
            Model = model;
            AssignConstructionProviderAndBindToEvents(model.StructureInstance.GetStructureContent());
            RefreshStatesAndInvokeViewModelChanged();

            // Resets the priority's TopPriorityModified flag and then plays the animation. This
            // relies on GetLogisticPriority returning a priority, which only happens for
            // construction or deconstruction commands.
            if (Model.PlayPriorityChangedAnimationOnEnable)
            {
                Model.GetLogisticPriority().TopPriorityModified = false;
                EventPlayPriorityChangedAnimation?.Invoke();
            }
        }
        private void OnStructureStateAdded(PCStructureStatesManager statesManager, PCStructureStateData.StructureState stateAdded) => RefreshStatesAndInvokeViewModelChanged();
        private void OnStructureStateRemoved(PCStructureStatesManager statesManager, PCStructureStateData.StructureState stateRemoved) => RefreshStatesAndInvokeViewModelChanged();
        /// <summary>
        /// Rebuilds the status text as one translated state name per line, each followed by a
        /// newline. Example: two current states give "A\nB\n" and ShowStructureStatuses is true;
        /// with no states the text is empty and the flag stays false.
        /// </summary>
        private void RefreshStatesAndInvokeViewModelChanged()
        {
            if (Model == null || StructureInstanceModel == false || StructureInstanceModel.StatesManager == null)
                return;

            ShowStructureStatuses = false;
            StringBuilder statuses = new StringBuilder();
            PCStructureStateData stateData;
            foreach (var state in StructureInstanceModel.StatesManager.CurrentStates)
            {
                StatesDataManager.TryGetStateData(state, out stateData);
                statuses.Append(stateData.NameKey.GetTranslationFromId());
                statuses.Append("\n");
                ShowStructureStatuses = true;
            }
            StructureStatusesString = statuses.ToString();

            InvokeEventModelViewChanged();
        }
        /// <summary>
        /// Set also calls this, not only the component lifecycle. It first detaches the
        /// construction-started listener, then the structure instance's events, stopping early when
        /// there is no model or no structure instance.
        /// </summary>
        private void OnDisable()
        {
            if (Model == null)
                return;

            if (ConstructionCycleProvider is PCConstructionProductionCycleCommand constructionCycleProvider)
                constructionCycleProvider.AfterProductionCycleCreatedEventListeners -= ConstructionStarted;

            if (StructureInstanceModel == null)
                return;

            StructureInstanceModel.EventNonSerializedContentChanged -= ConstructionContentChanged;

            if (StructureInstanceModel.StatesManager != null)
            {
                StructureInstanceModel.StatesManager.StateAdded -= OnStructureStateAdded;
                StructureInstanceModel.StatesManager.StateRemoved -= OnStructureStateRemoved;
            }
        }
        /// <summary>
        /// The old content's provider is resolved only so its listener can be removed. That call
        /// also overwrites TaskIcon, so the call that follows must come afterwards to leave the
        /// icon matching the new content.
        /// </summary>
        private void ConstructionContentChanged(PCStructureContent oldContent, PCStructureContent newContent)
        {
            IConstructionProductionCycleProvider oldProvider = GetConstructionCycleProvider(oldContent);
            if (oldProvider is PCConstructionProductionCycleCommand oldConstructionCycleCommand)
                oldConstructionCycleCommand.AfterProductionCycleCreatedEventListeners -= ConstructionStarted;

            AssignConstructionProviderAndBindToEvents(newContent);

            InvokeEventModelViewChanged();
        }
        /// <summary>
        /// Only a construction cycle command gets a listener, so a deconstruction provider never
        /// triggers ConstructionStarted.
        /// </summary>
        private void AssignConstructionProviderAndBindToEvents(PCStructureContent content)
        {
            ConstructionCycleProvider = GetConstructionCycleProvider(content);

            if (ConstructionCycleProvider is PCConstructionProductionCycleCommand constructionCycleProvider)
                constructionCycleProvider.AfterProductionCycleCreatedEventListeners += ConstructionStarted;
        }
        /// <summary>
        /// The request provider argument is ignored; any started cycle just triggers a view
        /// refresh.
        /// </summary>
        private void ConstructionStarted(IPCConstructionRequestsProvider _) => InvokeEventModelViewChanged();

        /// <summary>
        /// Passes the current structure instance, which may be null when the model has none.
        /// </summary>
        public void GetDestinationStructureAndRequestFocus()
        {
            EventDestinationStructure?.Invoke(StructureInstanceModel);
        }
        /// <summary>
        /// This does nothing when ConstructionCycleProvider is null, which happens when no branch in
        /// GetConstructionCycleProvider matched.
        /// </summary>
        public void MakeTopPriority()
        {
            if (ConstructionCycleProvider == null)
                return;
            EventSetTopPriority?.Invoke(ConstructionCycleProvider.LogisticPriority);
        }
        /// <summary>
        /// Passes 0 as the second argument, where PCVentureTaskViewModel passes 1, together with
        /// the step that is given.
        /// </summary>
        public void InvokeEventChangePriority(int step)
        {
            EventMoveTaskPriority?.Invoke(Model, 0, step);
        }
        #endregion Events
    }
}
