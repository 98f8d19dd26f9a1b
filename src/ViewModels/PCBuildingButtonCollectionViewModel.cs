/*
 * Feeds a building panel's button row with the selected structure, building, road and construction
 * command, and decides whether deconstruction may be offered. Binding subscribes to the building
 * instance's deconstructable-changed event so the buttons refresh when that flag changes.
 * Switching models or disabling the component removes that subscription and clears Model.
 * CanBeDeconstructed uses IsDuringConstructionOrDeconstruction, so both apply the same
 * scavenge-camp exception.
 */
using PC.Buildings;
using PC.Logistics;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCBuildingButtonCollectionViewModel : MVVMGenericDefaultViewModel<IStructureDetailsProvider>
    {
        [Inject]
        PCLogisticManager LogisticManager;

        public override void Set(IStructureDetailsProvider model)
        {
            TryBindToStructureDetailsProvider(model);
            base.Set(model);
        }

        /// <summary>
        /// Unbinds any previous provider before taking the new one. This keeps only the current
        /// building subscribed.
        /// </summary>
        private void TryBindToStructureDetailsProvider(IStructureDetailsProvider model)
        {
            if (Model != null) UnbindFromStructureDetailsProvider();
            Model = model;
            if (Model.ProvideBuildingInstance)
                Model.ProvideBuildingInstance.EventNonSerializedDeconstructableChanged += InvokeEventModelViewChanged;
        }
        private void UnbindFromStructureDetailsProvider()
        {
            if (Model != null && Model.ProvideBuildingInstance)
                Model.ProvideBuildingInstance.EventNonSerializedDeconstructableChanged -= InvokeEventModelViewChanged;
            Model = null;
        }

        /// <summary>
        /// Runs when the component is disabled. After this Model is null, so every binding below
        /// yields null or false until Set is called again.
        /// </summary>
        void OnDisable()
        {
            UnbindFromStructureDetailsProvider();
        }


        [MVVMBiding]
        public PCStructureInstance StructureInstance => Model?.ProvideStructureInstance;

        [MVVMBiding]
        public PCBuildingInstance BuildingInstance => Model?.ProvideBuildingInstance;

        [MVVMBiding]
        public PCLogisticRoadInstance RoadInstance => Model?.ProvideRoadInstance;

        [MVVMBiding]
        public bool CanBeDeconstructed
        {
            // Checks the cases in a fixed order, and the first one that matches decides the
            // result. A building asks itself, and a road asks the logistic regions controller
            // whether its connector can be removed. A running construction or deconstruction
            // blocks the action. Otherwise the answer comes from the construction cycle provider.
            get
            {
                if ( BuildingInstance )
                    return BuildingInstance.IsDeconstructable();
                if ( RoadInstance )
                    return LogisticManager.GetState().RegionsController.CanRemoveConnector( RoadInstance );
                if (IsDuringConstructionOrDeconstruction) return false;
                // This point is only reached when IsDuringConstructionOrDeconstruction was false.
                // Any command found here is therefore a scavenge camp one, and it is refused as
                // well.
                if (StructureInstance)
                {
                    var commandC = StructureInstance.GetStructureContent() as PCConstructionProductionCycleCommand;
                    var commandD = StructureInstance.GetStructureContent() as PCDeconstructionProductionCycleCommand;
                    if ( commandC )
                    {
                        var building = commandC.GetConstructionArchetype as PCBuilding;
                        if ( building != null && building.IsScavengeCamp() ) return false;
                    }
                    if ( commandD )
                    {
                        var building = commandD.GetConstructionArchetype as PCBuilding;
                        if ( building != null && building.IsScavengeCamp() ) return false;
                    }
                }
                // Allowed only for a construction that builds a PCBuilding and is not an upgrade.
                return  ConstructionCycleProvider != null
                       &&  ConstructionCycleProvider.GetConstructionArchetype is PCBuilding 
                       && !ConstructionCycleProvider.IsUpgradeCommand;
            }
        }

        [MVVMBiding]
        public IConstructionProductionCycleProvider ConstructionCycleProvider => Model?.ProvideConstructionCycleProvider;

        [MVVMBiding]
        public bool IsDuringConstructionOrDeconstruction
        {
            // True when the structure holds a construction or deconstruction command. Scavenge
            // camp commands report false. For example, a construction command whose archetype is a
            // scavenge camp returns false at the first check.
            get
            {
                if (!StructureInstance ) return false;
                var commandC = StructureInstance.GetStructureContent() as PCConstructionProductionCycleCommand;
                var commandD = StructureInstance.GetStructureContent() as PCDeconstructionProductionCycleCommand;
                if (commandC)
                {
                    var building = commandC.GetConstructionArchetype as PCBuilding;
                    if ( building != null && building.IsScavengeCamp() ) return false;
                }
                if (commandD)
                {
                    var building = commandD.GetConstructionArchetype as PCBuilding;
                    if ( building != null && building.IsScavengeCamp() ) return false;
                }
                return commandC || commandD;
            }
        }
    }
}
