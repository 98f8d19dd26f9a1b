/*
 * Presents a building's construction or deconstruction cycle: a header, progress, materials,
 * products, workforce, productivity, per-worker slot data and a manual pause toggle. Set first
 * unbinds the previous command's callbacks and then stores the new command. It subscribes to three
 * events: the structure's first reveal, construction finished, and cycle value updates. Value
 * updates refresh the whole view, and the other two are forwarded to UnityEvents. A null model
 * returns before base.Set. Callbacks are also unbound on OnDisable, and -= on a handler that is
 * not subscribed does nothing.
 */
using System.Collections.Generic;
using PC.Citizens;
using PC.Extensions;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCBuildingConstructionViewModel : MVVMGenericDefaultViewModel<IConstructionProductionCycleProvider>
    {
        [Inject] private PCDefaults Defaults;
        IConstructionProductionCycleProvider ConstructionCycleCommand;
        
        public override void Set(IConstructionProductionCycleProvider model)
        {
            // UnbindCallbacks reads ConstructionCycleCommand, so it has to run before the field is
            // overwritten. Otherwise the old command's events would keep calling this view model.
            UnbindCallbacks();
            ConstructionCycleCommand = model;
            if (ConstructionCycleCommand != null)
            {
                ConstructionCycleCommand.LogisticPoint.StructureInstance.EventVisibilityFirstRevealed += OnVisibilityFirstRevealed;
                ConstructionCycleCommand.EventConstructionFinished += ConstructionFinished;
                ConstructionCycleCommand.GetProductionCycle().EventNonSerializedProductionCycleValueUpdated += InvokeEventRefreshProgress;
            }
            else
            {
                // base.Set is not reached, so Model keeps its earlier value while the null-guarded
                // bindings fall back to empty or zero values.
                return;
            }
            base.Set(model);
        }

        PCConstructionProductionCycleCommand testCommand;

        
        /// <summary>
        /// The provider argument is ignored. The UnityEvent is invoked only when it is assigned.
        /// </summary>
        void ConstructionFinished(IPCConstructionRequestsProvider a)
        {
            UnityEventConstructionFinished?.Invoke();
        }
        
        /// <summary>
        /// The progress value is ignored, and every bound property is re-read on refresh.
        /// </summary>
        void InvokeEventRefreshProgress(float progress) => InvokeEventModelViewChanged();

        [MVVMBiding] public bool ShowConstruction => ConstructionCycleCommand != null && ConstructionCycleCommand.IsConstructionRunning;
        [MVVMBiding] public PCCitizenWorkforce Workforce => ConstructionCycleCommand?.GetPrimaryWorkforce();
        [MVVMBiding] public string ConstructionViewHeader 
        { 
            get
            {
                // With an archetype the result reads "<building or deconstructing> <archetype
                // name> <in progress>", and without one it reads "<prefix> <in progress>". A
                // command that is neither type leaves the prefix empty, so the text starts with a
                // space.
                if(ConstructionCycleCommand == null) return "";
                string result = "";
                if (ConstructionCycleCommand is PCConstructionProductionCycleCommand)
                {
                    result = LocalizationStaticKeys.BUILDINGPANEL_Building_Building.GetTranslationFromId();
                }
                else if (ConstructionCycleCommand is PCDeconstructionProductionCycleCommand)
                {
                    result = LocalizationStaticKeys.BUILDINGPANEL_Building_Deconstructing.GetTranslationFromId();
                }
                if (ConstructionCycleCommand.GetConstructionArchetype == null)
                {
                    return result + " " + LocalizationStaticKeys.BUILDINGPANEL_Building_BuildingInProgress.GetTranslationFromId();
                }
                return result + " " + ConstructionCycleCommand.GetConstructionArchetype.GetNameKey().GetTranslationFromId() + " " + LocalizationStaticKeys.BUILDINGPANEL_Building_BuildingInProgress.GetTranslationFromId();
            }
        }
        [MVVMBiding] public float ConstructionProgress => ConstructionCycleCommand?.GetProductionProgress() ?? 0f;
        /// <summary>
        /// A progress of 0.456 becomes 45.6, which rounds to 46 and shows as "46%".
        /// </summary>
        [MVVMBiding] public string ConstructionProgressString => $"{Mathf.RoundToInt(ConstructionProgress * 100)}%";
        [MVVMBiding] public PCResourceSet Materials => ConstructionCycleCommand?.GetConstructionMaterials;
        /// <summary>
        /// The products set is checked with Unity's object truth test, so a missing or destroyed
        /// set binds as null.
        /// </summary>
        [MVVMBiding] public PCResourceSet Products => ConstructionCycleCommand != null && ConstructionCycleCommand.GetConstructionProducts ? ConstructionCycleCommand.GetConstructionProducts : null;
        /// <summary>
        /// Produced points are divided by the full-capacity points. With 3 slots, 10 per citizen
        /// and 15 points, that is 15 / 30 = 0.5. No workforce or zero slots gives 0 and avoids
        /// dividing by zero.
        /// </summary>
        [MVVMBiding] public float Productivity => Workforce && Workforce.GetWorkforceSlots() > 0 ? (float)Workforce.GetCalculatedProductionPoints() / (float)(Defaults.ProductivityPerCitizen * Workforce.GetWorkforceSlots()) : 0f;
        /// <summary>
        /// Unlike ConstructionProgressString, the percentage here is not rounded, so fractional
        /// values print with their decimals.
        /// </summary>
        [MVVMBiding] public string ProductivityString => $"{LocalizationStaticKeys.BUILDINGPANEL_Budiling_ProductivityName.GetTranslationFromId()} {Productivity * 100}%";
        /// <summary>
        /// Only construction commands can block cancelling, and only while packing. Deconstruction
        /// and a null command both cast to null and fall through to true.
        /// </summary>
        [MVVMBiding] public bool CanCancel => !(ConstructionCycleCommand as PCConstructionProductionCycleCommand)?.IsPackingProcess ?? true;
        /// <summary>
        /// This reads Model rather than ConstructionCycleCommand. It is true only when the cycle is
        /// paused and that pause was manual.
        /// </summary>
        [MVVMBiding] public bool IsProductionPaused => Model.GetProductionCycle().IsPaused() && Model.GetProductionCycle().IsManuallyPaused;
        /// <summary>
        /// Yields "/N" for N slots. It is meant to follow WorkersCountString, which gives the
        /// assigned count.
        /// </summary>
        [MVVMBiding] public string WorkforceSlotsCountString => Workforce? "/" + Workforce.GetWorkforceSlots() : "/0";
        [MVVMBiding] public string WorkersCountString => Workforce? Workforce.GetTotalWorkforceCount().ToString() : "0";
        [MVVMBiding]
        public List<PCBuildingWorkerEfficiencyData> WorkerEfficiencies 
        {
            // Assigned citizens come first in skill-slot order, and all free slots are appended
            // after them. For example, slot A with one citizen and one free place plus slot B with
            // one citizen gives [A citizen, B citizen, A free].
            get
            {
                List<PCBuildingWorkerEfficiencyData> workerEfficiencies = new List<PCBuildingWorkerEfficiencyData>();
                List<PCBuildingWorkerEfficiencyData> freeWorkSlots = new List<PCBuildingWorkerEfficiencyData>();
                if (!Workforce) return workerEfficiencies;
                
                foreach (PCCitizenWorkforceSkillSlots workforceSkillsSlot in Workforce.WorkforceSkillsSlots)
                {
                    foreach (PCCitizen citizen in workforceSkillsSlot.AssignedCitizens)
                    {
                        workerEfficiencies.Add(new PCBuildingWorkerEfficiencyData(Workforce, workforceSkillsSlot, citizen, workforceSkillsSlot.Skill, null));
                    }

                    for (int i = 0; i < workforceSkillsSlot.FreeSlotsCount; i++)
                    {
                        freeWorkSlots.Add(new PCBuildingWorkerEfficiencyData(Workforce, workforceSkillsSlot, null, workforceSkillsSlot.Skill, null));
                    }
                }
                workerEfficiencies.AddRange(freeWorkSlots);
                return workerEfficiencies;
            }
        }

        [MVVMBiding] public bool IsDeconstruction => ConstructionCycleCommand != null && ConstructionCycleCommand is PCDeconstructionProductionCycleCommand;
        [MVVMBiding] public string ModuleHeaderKey => !IsDeconstruction ? LocalizationStaticKeys.BUILDINGPANEL_Building_Progress_Header : LocalizationStaticKeys.BUILDINGPANEL_Building_DeconstructionInProgress;

        public UnityEvent EventVisibilityFirstRevealed;
        void OnVisibilityFirstRevealed()
        {
            EventVisibilityFirstRevealed.Invoke();
        }

        public UnityEvent UnityEventConstructionFinished;

        /// <summary>
        /// The logistic point and structure instance are checked with Unity's truth test, because
        /// either may already be destroyed when unbinding.
        /// </summary>
        void UnbindCallbacks()
        {
            if (ConstructionCycleCommand == null) return;
            if(ConstructionCycleCommand.LogisticPoint && ConstructionCycleCommand.LogisticPoint.StructureInstance)
                ConstructionCycleCommand.LogisticPoint.StructureInstance.EventVisibilityFirstRevealed -= OnVisibilityFirstRevealed;
            ConstructionCycleCommand.EventConstructionFinished -= ConstructionFinished;
            ConstructionCycleCommand.GetProductionCycle().EventNonSerializedProductionCycleValueUpdated -= InvokeEventRefreshProgress;
        }

        private void OnDisable()
        {
            UnbindCallbacks();
        }

        /// <summary>
        /// A true toggle pauses the cycle manually and false lifts the manual pause. Both act on
        /// Model.
        /// </summary>
        public void OnPauseProductionToggle(bool toggle)
        {
            if (toggle)
            {
                Model.GetProductionCycle().ManuallyPauseProductionCycle();
            }
            else
            {
                Model.GetProductionCycle().ManuallyUnpauseProductionCycle();
            }
        }
    }
}
