/*
 * Decides whether a structure panel shows a warning about the storage workers serving it, and
 * reports whether the building's primary workforce has emergency shifts enabled. Set rebuilds the
 * state from scratch. It unbinds from the previous model's events and clears cached fields. It
 * then collects the workforces of logistic request receivers found for a structure, a deposit
 * group or a given receivers list. Finally it binds to events on those objects and raises the
 * view-changed event. Every handler only raises that event, so the warning text is worked out
 * again whenever bound views read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Citizens;
using PC.Extensions;
using PC.Logistics;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCStructureCustomWarningsViewModel : MVVMGenericDefaultViewModel<PCRelatedStorageWorkforceModel>
    {
        /// <summary>
        /// These are the workforces whose working citizens decide the warning; the deposit and
        /// receiver branches of Set add each one only once.
        /// </summary>
        private List<PCCitizenWorkforce> RelatedWorkforces = new List<PCCitizenWorkforce>();
        /// <summary>
        /// This constraint is passed when looking up the closest logistic receiver: derelict for
        /// derelict buildings and deposits, construction for structures being built or
        /// deconstructed.
        /// </summary>
        private ERequestConstrain RequestConstrainFilter;
        private PCBuildingDerelictModulesController DerelictModulesController;
        private bool IsConstructionStructure;

        private void ResetPorperties()
        {
            DerelictModulesController = null;
            IsConstructionStructure = false;

            RelatedWorkforces.Clear();
        }

        public override void Set(PCRelatedStorageWorkforceModel model)
        {
            // Unbinding first still uses the old Model, controller and workforces to detach
            // handlers; resetting or assigning Model before it would leave the old subscriptions
            // attached.
            UnbindFromEvents();
            ResetPorperties();

            Model = model;

            // Sources are tried in order: a structure with content, then a deposit group, then the
            // receivers list; only the first one present supplies workforces.
            if (Model.StructureInstance && Model.StructureInstance.GetStructureContent())
            {
                var content = Model.StructureInstance.GetStructureContent();

                if (content.IsBuilding())
                {
                    var buildingInstance = content as PCBuildingInstance;

                    // Only a derelict building gets a modules controller here, and its scavenging
                    // state later gates the warning.
                    if (buildingInstance && buildingInstance.Building.IsDerelict)
                    {
                        DerelictModulesController = buildingInstance.DerelictModulesController;
                        RequestConstrainFilter = ERequestConstrain.REQUEST_DERELICT;
                    }
                }
                else if (content.WillBeBuilding() || content.WillBeDeconstructed())
                {
                    IsConstructionStructure = true;
                    RequestConstrainFilter = ERequestConstrain.REQUEST_CONSTRUCTION;
                }

                // In this branch, the closest receiver for the structure's logistic point under
                // the chosen constraint contributes at most one workforce.
                var logisticReceiver = Model.StructureInstance.StatesManager.GetClosestLogisticRequestReceiver(RequestConstrainFilter,
                    Model.StructureInstance.LogisticPoint, true, false);

                if (logisticReceiver)
                {
                    RelatedWorkforces.Add(logisticReceiver.RelatedWorkforce);
                }
            }
            else if (Model.DepositGroup)
            {
                RequestConstrainFilter = ERequestConstrain.REQUEST_DERELICT;

                // Each deposit looks up its own closest receiver, and a workforce serving several
                // deposits is added once.
                foreach (var deposit in Model.DepositGroup.DepositInstances)
                {
                    var logisticReceiver = Model.DepositGroup.StatesManager.GetClosestLogisticRequestReceiver(RequestConstrainFilter,
                        deposit.GetStructureInstance().LogisticPoint, true, false);

                    if (logisticReceiver && !RelatedWorkforces.Contains(logisticReceiver.RelatedWorkforce))
                    {
                        RelatedWorkforces.Add(logisticReceiver.RelatedWorkforce);
                    }
                }
            }
            else if (!Model.ReceiversList.IsNullOrEmpty())
            {
                foreach (var receiver in Model.ReceiversList)
                {
                    if (!RelatedWorkforces.Contains(receiver.RelatedWorkforce))
                    {
                        RelatedWorkforces.Add(receiver.RelatedWorkforce);
                    }
                }
            }

            BindToEvents();

            InvokeEventModelViewChanged();
        }


        #region Binded Properties

        [MVVMBiding]
        public string CustomBuildingWarningText
        {
            get
            {
                return GetAvailableStorageWorkersStatus();
            }
        }

        [MVVMBiding]
        public bool IsEmergencyShiftEnabled
        {
            get
            {
                return StructureInstanceWorkforce && StructureInstanceWorkforce.IsEmergencyShiftEnabled;
            }
        }

        private string GetAvailableStorageWorkersStatus()
        {
            // No warning is shown without related workforces. It is also not shown when there is
            // no deposit group, no receivers list, no construction and no derelict module
            // scavenging.
            if (RelatedWorkforces.IsNullOrEmpty() || (!Model.DepositGroup && !IsConstructionStructure && (!DerelictModulesController
                || !DerelictModulesController.IsAnyModuleDuringScavenging()) && Model.ReceiversList.IsNullOrEmpty()))
            {
                return "";
            }

            // The warning is returned only if every related workforce has members and none of its
            // working citizens is in the workplace. Any workforce with a total count of zero, or
            // with someone in the workplace, ends the loop with an empty string. For example, a
            // 3-member workforce with nobody present plus a 2-member one with one present gives no
            // warning; if both are fully absent, the warning is shown.
            foreach (var workforce in RelatedWorkforces)
            {
                if (workforce.GetTotalWorkforceCount() > 0)
                {
                    if (workforce.WorkingCitizens.Count(w => w.IsInWorkplace()) <= 0)
                    {
                        continue;
                    }
                }

                return "";
            }

            return LocalizationStaticKeys.BUILDINGPANEL_Warning_StorageWorkersAreResting.GetTranslationFromId();
        }

        private void OnDisable()
        {
            UnbindFromEvents();
        }

        private void BindToEvents()
        {
            if (DerelictModulesController)
            {
                DerelictModulesController.EventNonSerializedAnyModuleChangedState += Refresh;
                DerelictModulesController.EventNonSerializedScavengeRequested += InvokeEventModelViewChanged;
            }

            if (!RelatedWorkforces.IsNullOrEmpty())
            {
                foreach (var workforce in RelatedWorkforces)
                {
                    // Only the citizens working at bind time are subscribed, and UnbindFromEvents
                    // walks the same workforce lists to detach them.
                    foreach (var worker in workforce.WorkingCitizens)
                    {
                        worker.EventNonSerializedCitizenStateChanged += InvokeEventModelViewChanged;
                    }
                }
            }

            if (Model == null || !Model.StructureInstance)
            {
                return;
            }

            if (!StructureInstanceWorkforce)
            {
                return;
            }

            StructureInstanceWorkforce.EventNonSerializedEmergencyShiftEnabledChanged += Refresh;
        }

        private void Refresh()
        {
            InvokeEventModelViewChanged();
        }

        private void UnbindFromEvents()
        {
            if (DerelictModulesController)
            {
                DerelictModulesController.EventNonSerializedAnyModuleChangedState -= Refresh;
                DerelictModulesController.EventNonSerializedScavengeRequested -= InvokeEventModelViewChanged;
            }

            if (!RelatedWorkforces.IsNullOrEmpty())
            {
                foreach (var workforce in RelatedWorkforces)
                {
                    foreach (var worker in workforce.WorkingCitizens)
                    {
                        worker.EventNonSerializedCitizenStateChanged -= InvokeEventModelViewChanged;
                    }
                }
            }

            if (Model == null || !Model.StructureInstance)
            {
                return;
            }

            if (!StructureInstanceWorkforce)
            {
                return;
            }

            StructureInstanceWorkforce.EventNonSerializedEmergencyShiftEnabledChanged -= Refresh;
        }

        /// <summary>
        /// This is resolved on each access from the structure's building instance. It is null when
        /// there is no model, structure or building, which keeps IsEmergencyShiftEnabled false and
        /// skips the emergency shift subscription.
        /// </summary>
        private PCCitizenWorkforce StructureInstanceWorkforce
        {
            get
            {
                if (Model != null && Model.StructureInstance)
                {
                    PCBuildingInstance buildingInstance = Model.StructureInstance.ProvideBuildingInstance;

                    if (!buildingInstance)
                    {
                        return null;
                    }

                    return buildingInstance.GetPrimaryWorkforce();
                }

                return null;
            }
        }
        #endregion

        public void RefreshViewModel()
        {
            InvokeEventModelViewChanged();
        }

        private void Refresh(PCBuildingDerelictModulesController a)
        {
            InvokeEventModelViewChanged();
        }
    }
}
