/*
 * Exposes a resource supply manager's supplies to bindings, narrowed by an optional associated
 * structure. Set first moves the manager's three event subscriptions from the old model to the new
 * one, then hands the model to the base class. Each event triggers the Refresh overload that
 * matches its delegate type. Those handlers raise the model-changed notification, and the
 * parameterless one also fires EventSupplyUsed. Supplies, MaterialsNeededForBuild and
 * GetMaterialsDeliveryPercentage each look at the structure's content. They treat construction
 * commands, deconstruction commands and other content differently.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Extensions;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCSupplyManagerViewModel : MVVMGenericDefaultViewModel<PCResourceSupplyManager>
    {
        [Inject] private PCResourceSet.Factory ResourceSetFactory;

        public UnityEvent EventSupplyUsed;
        /// <summary>
        /// Created lazily by the factory and reused as the fallback set for
        /// MaterialsNeededForBuild; destroyed in OnDestroy.
        /// </summary>
        PCResourceSet _MaterialsNeededForBuild;
        private PCStructureInstance _AssociatedStructureInstance { get; set; }

        [MVVMBiding]
        public PCStructureInstance AssociatedStructureInstance
        {
            get => _AssociatedStructureInstance;
            set
            {
                _AssociatedStructureInstance = value;
                InvokeEventModelViewChanged();
            }
        }

    #region MVVM
        #region BindingSetter

        /// <summary>
        /// BindToSupply must run before base.Set so that UnbindFromSupply still sees the previous
        /// Model when it removes handlers.
        /// </summary>
        public override void Set(PCResourceSupplyManager model)
        {
            BindToSupply(model);
            base.Set(model);
        }

        private void BindToSupply(PCResourceSupplyManager model)
        {
            if (model == null)
            {
                UnbindFromSupply();
                Model = null;

                return;
            }

            // Re-setting the same manager keeps the existing subscriptions instead of adding
            // duplicates.
            if (Model == model)
            {
                return;
            }

            UnbindFromSupply();

            model.EventSupplyResourcesChanged += Refresh;
            model.EventNonSerializedSuppliesListChanged += Refresh;
            model.EventSupplyResourcesUsed += Refresh;
        }

        private void Refresh()
        {
            EventSupplyUsed?.Invoke();

            InvokeEventModelViewChanged();
        }

        private void Refresh(PCResourceSupplyManager supplyManager)
        {
            InvokeEventModelViewChanged();
        }

        private void UnbindFromSupply()
        {
            if (Model == null)
            {
                return;
            }

            Model.EventSupplyResourcesChanged -= Refresh;
            Model.EventNonSerializedSuppliesListChanged -= Refresh;
            Model.EventSupplyResourcesUsed -= Refresh;
        }

        /// <summary>
        /// Clearing Model means a later Set with the same manager passes the equality check in
        /// BindToSupply and subscribes again.
        /// </summary>
        private void OnDisable()
        {
            UnbindFromSupply();
            Model = null;
        }

        private void OnDestroy()
        {
            DestroyImmediate(_MaterialsNeededForBuild);
        }
        #endregion
        #region MvvmBinding

        [MVVMBiding]
        public string Name => LocalizationStaticKeys.BUILDINGPANEL_Supply_Name.GetTranslationFromId();


        [MVVMBiding]
        public PCResourceSet MaterialsNeededForBuild
        {
            get
            {
                if (_MaterialsNeededForBuild == null)
                {
                    _MaterialsNeededForBuild = ResourceSetFactory.Create();
                }

                if (AssociatedStructureInstance == false)
                {
                    return _MaterialsNeededForBuild;
                }

                PCConstructionProductionCycleCommand cycleCommand = AssociatedStructureInstance.GetStructureContent() as PCConstructionProductionCycleCommand;

                // The construction command's materials are returned only when Supplies is empty;
                // otherwise the lazily created fallback set is returned.
                return cycleCommand && Supplies.IsNullOrEmpty() ? cycleCommand.GetMaterials() : _MaterialsNeededForBuild;
            }
        }

        [MVVMBiding]
        public List<PCResourceSupply> Supplies
        {
            get
            {
                if (!Model)
                {
                    return new List<PCResourceSupply>();
                }

                // Human-type resources and entries with zero capacity are dropped before any
                // structure-specific filtering.
                List<PCResourceSupply> _inventory = Model.Supplies.Where(supplyResource => !supplyResource.Resource.IsHumanTypeResource() && supplyResource.SupplyCapacity != 0).ToList();

                if (AssociatedStructureInstance == false)
                {
                    return _inventory;
                }

                PCConstructionProductionCycleCommand cycleCommand = AssociatedStructureInstance.GetStructureContent() as PCConstructionProductionCycleCommand;

                // For a construction, the result follows the order of the command's materials,
                // with one entry for each material. That entry is the first filtered supply with
                // the same resource. A material with no matching supply is left out.
                if (cycleCommand)
                {
                    PCResourceSet materials = cycleCommand.GetMaterials();

                    List<PCResourceSupply> supplies = new List<PCResourceSupply>();

                    foreach (KeyValuePair<PCResource, int> buildMaterial in materials.ValueByResource)
                    {
                        PCResourceSupply supply = _inventory.FirstOrDefault(resource => resource.Resource == buildMaterial.Key);

                        if (supply)
                            supplies.Add(supply);
                    }

                    return supplies;
                }

                // A deconstruction shows no supplies. Any other content falls through to the full
                // filtered inventory.
                if (AssociatedStructureInstance.GetStructureContent() as PCDeconstructionProductionCycleCommand)
                {
                    return new List<PCResourceSupply>();
                }

                return _inventory;
            }
        }

        [MVVMBiding]
        public float GetMaterialsDeliveryPercentage
        {
            get
            {
                if (!AssociatedStructureInstance)
                {
                    return 0.0f;
                }

                PCConstructionProductionCycleCommand cycleCommand = AssociatedStructureInstance.GetStructureContent() as PCConstructionProductionCycleCommand;

                if (!cycleCommand)
                {
                    return 0.0f;
                }

                // A running construction reports full delivery. Otherwise the model computes how
                // much of the command's materials its supplies fulfil.
                if (cycleCommand.IsRunning())
                {
                    return 1.0f;
                }

                return Model.GetSupplyFullfillAsPercentage(cycleCommand.GetMaterials());
            }
        }

        /// <summary>
        /// Evaluates the full Supplies filtering on each read.
        /// </summary>
        [MVVMBiding]
        public bool HasAnySupply => !Supplies.IsNullOrEmpty();
        #endregion
    #endregion
    }
}
