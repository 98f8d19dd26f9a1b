/*
 * Stores a row model and, when a building archetype is clicked, builds a numbered list of that
 * building's structure instances that lie in the row's cluster, then notifies the view. The toggle
 * handler only stores a visibility flag and raises no change event.
 */
using System;
using System.Collections.Generic;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCStructuresBuiltInClusterViewModel : MVVMGenericDefaultViewModel<PCStructuresInClusterRowModel> 
    {
        
        #region VM Methods
        
        public override void Set(PCStructuresInClusterRowModel model)
        {
            Model = model;

            InvokeEventModelViewChanged();
        }

        #endregion

        #region Input
        
        [MVVMBiding]
        public List<Tuple<PCStructureInstance,int>> SelectedStructureInstances{ get; set; }
        
        [MVVMBiding]
        public bool ShowBuildingStructureInstances { get; set; }
        
        #endregion
        
        #region User Actions

        public void BuildingToggleStateHandler(bool active)
        {
            ShowBuildingStructureInstances = active;
        }
        
        public void BuildingClickedHandler(IBuildableArchetype buildingArchetype)
        {
            // Archetypes that are not a PCBuilding are ignored, and the previous list stays as it
            // was.
            if (buildingArchetype is not PCBuilding building)
            {
                return;
            }
            
            // Each click replaces the list rather than adding to it.
            SelectedStructureInstances= new List<Tuple<PCStructureInstance, int>>();

            // The index counts only the instances that match, starting at 1. For example,
            // instances in clusters A, B and A, filtered by A, get indices 1 and 2.
            int index = 1;
            
            foreach (PCBuildingInstance buildingInstance in building.BuildingInstances)
            {
                if (buildingInstance.ClusterInfo.Cluster != Model.ClusterForFilter)
                {
                    continue;
                }
                
                SelectedStructureInstances.Add(new Tuple<PCStructureInstance, int>(buildingInstance.ProvideStructureInstance, index));
                index++;
            }
            
            InvokeEventModelViewChanged();
        }
        
        #endregion

        private void OnDisable()
        {
            Model = null;
        }
    }
}
