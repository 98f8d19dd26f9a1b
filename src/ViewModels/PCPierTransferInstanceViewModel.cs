/*
 * Drives one transfer row in a pier panel. It exposes bindable texts and per-tribe citizen counts
 * for a pier transfer model, and it keeps a progress slider in step with that model. Set and
 * OnEnable attach handlers to the model's ready-citizens event and to the progress event of the
 * transport's position command. When no transport exists yet, they first subscribe to the
 * instance-created event. Every handler path ends in RefreshSliderValue, and UnbindFromEvents must
 * run while the old Model is still assigned, which is why Set calls it before replacing the model.
 */
using System.Collections.Generic;
using DG.Tweening;
using PC.Citizens;
using PC.Extensions;
using UnityEngine;
using UnityEngine.UI;
using VM.MVVM;

namespace PC.ViewModels {

    public class PCPierTransferInstanceViewModel : MVVMGenericDefaultViewModel<PCBuildingFunctionModulePierHandlerTransfer> {

        [SerializeField]
        private Slider JourneyProgressSlider;

        [SerializeField]
        private PCPierModuleViewModel RelatedPierModuleViewModel;

        /// <summary>
        /// The source is the cluster of the building that owns the related pier handler, and it is
        /// null while no model is set.
        /// </summary>
        private PCCluster SourceCluster {
            get {
                if (!Model) {
                    return null;
                }

                return Model.RelatedPierHandler.RootFunction.BuildingInstance.ClusterInfo.Cluster;
            }
        }

        private PCCluster DestinationCluster {
            get {
                if (!Model) {
                    return null;
                }

                return Model.ProvideTargetCluster;
            }
        }

        private List<PCCitizen> AccommodatedCitizens => Model.TransferCitizenHolder.AccommodatedCitizens;

        [MVVMBiding]
        public Dictionary<PCCitizenTribe, int> TribesWithCitizenCountToTransfer {
            get {
                Dictionary<PCCitizenTribe, int> tribesFoundInQueues = new();

                void AddTribeByType(PCCitizen citizenType) {
                    if (!tribesFoundInQueues.ContainsKey(citizenType.Tribe)) {
                        tribesFoundInQueues.Add(citizenType.Tribe, 1);
                    } else {
                        tribesFoundInQueues[citizenType.Tribe]++;
                    }
                }

                foreach (PCCitizen incomingCitizen in Model.ProvideIncomingCitizens) {
                    AddTribeByType(incomingCitizen);
                }

                foreach (PCCitizen citizenReadyToTransport in Model.ProvideCitizensReadyToTransport) {
                    AddTribeByType(citizenReadyToTransport);
                }

                return tribesFoundInQueues;
            }
        }

        [MVVMBiding]
        public string SourceClusterName {
            get {
                if (!SourceCluster) {
                    return "";
                }

                return SourceCluster.GetClusterName();
            }
        }

        [MVVMBiding]
        public string DestinationClusterName {
            get {
                if (!DestinationCluster) {
                    return "";
                }

                return DestinationCluster.GetClusterName();
            }
        }

        [MVVMBiding]
        public string JourneyLabel {
            get {
                Dictionary<string, string> parameters = new Dictionary<string, string>();
                if (RelatedPierModuleViewModel && RelatedPierModuleViewModel.CurrentDisplayMode == PCPierModuleViewModel.EPierDisplayMode.ArrivalsMode) {
                    parameters.Add("ClusterName", SourceClusterName);
                    return LocalizationStaticKeys.BUILDINGPANEL_Pier_TransferLabelFrom.GetTranslationFromId(parameters);
                }
                
                parameters.Add("ClusterName", DestinationClusterName);
                return LocalizationStaticKeys.BUILDINGPANEL_Pier_TransferLabelTo.GetTranslationFromId(parameters);
            }
        }

        /// <summary>
        /// Unbinds before base.Set so that handlers come off the previous model. A null model
        /// returns after that step, leaving the previous Model assigned but with no handlers
        /// attached.
        /// </summary>
        public override void Set(PCBuildingFunctionModulePierHandlerTransfer model) {
            UnbindFromEvents();
            if (!model) {
                return;
            }

            base.Set(model);

            BindToEvents();
            RefreshSliderValue();
        }

        /// <summary>
        /// Blends 30% queue readiness with 70% travel progress. For example, 2 incoming and 3 ready
        /// citizens give 3/5 = 0.6, and a path progress of 0.5 gives 0.6*0.3 + 0.5*0.7 = 0.53.
        /// Without a transport instance, path progress stays 0.
        /// </summary>
        private void RefreshSliderValue() {
            if (!Model) {
                JourneyProgressSlider.value = 0;
                return;
            }

            // With both queues empty the queue readiness counts as 0.
            int totalCitizens = Model.ProvideIncomingCitizens.Count + Model.ProvideCitizensReadyToTransport.Count;
            float sliderValue = totalCitizens > 0 ? (float) Model.ProvideCitizensReadyToTransport.Count / totalCitizens : 0f;


            float pathProgress = 0;
            PCPierTransportInstance pierTransportInstance = Model.TransportInstance;
            if (pierTransportInstance) {
                pathProgress = pierTransportInstance.ProvidePositionManager.PositionChangeCommand.GetProgress();
            }

            float finalSliderValue = sliderValue * 0.3f + pathProgress * 0.7f;
            JourneyProgressSlider.value = finalSliderValue;
        }

        /// <summary>
        /// The signature matches the progress event. Its arguments are ignored and the full blend
        /// is recomputed.
        /// </summary>
        private void RefreshSliderWithPathProgress(int current, int max) {
            RefreshSliderValue();
        }

        /// <summary>
        /// Hooks the transport's progress now if the transport exists; otherwise it defers until
        /// the model reports that the instance was created.
        /// </summary>
        private void BindToEvents() {
            Model.EventNonSerializedCitizensReadyToTransferChanged += RefreshSliderValue;

            if (Model.TransportInstance) {
                BindToTransportInstance();
                return;
            }

            Model.EventNonSerializedPierInstanceCreated += BindToTransportInstance;
        }

        /// <summary>
        /// Drops the creation subscription so binding happens once, and removes the handler before
        /// adding it so repeated calls leave a single progress handler.
        /// </summary>
        private void BindToTransportInstance() {
            Model.EventNonSerializedPierInstanceCreated -= BindToTransportInstance;
            PCPierTransportInstance pierTransportInstance = Model.TransportInstance;
            pierTransportInstance.ProvidePositionManager.PositionChangeCommand.EventProgress -= RefreshSliderWithPathProgress;
            pierTransportInstance.ProvidePositionManager.PositionChangeCommand.EventProgress += RefreshSliderWithPathProgress;
        }

        private void UnbindFromEvents() {
            if (!Model) {
                return;
            }

            Model.EventNonSerializedCitizensReadyToTransferChanged -= RefreshSliderValue;
            Model.EventNonSerializedPierInstanceCreated -= BindToTransportInstance;
            if (Model.TransportInstance) {
                Model.TransportInstance.ProvidePositionManager.PositionChangeCommand.EventProgress -= RefreshSliderWithPathProgress;
            }
        }

        private void OnDisable() {
            UnbindFromEvents();
        }

        /// <summary>
        /// Unbinds first so that re-enabling cannot stack handlers on the same model.
        /// </summary>
        private void OnEnable() {
            UnbindFromEvents();
            if (!Model) {
                return;
            }

            BindToEvents();
        }
    }

}
