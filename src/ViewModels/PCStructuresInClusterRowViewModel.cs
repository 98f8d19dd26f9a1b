/*
 * Exposes a row model and turns its building list into building and cluster pairs for the row's
 * building views. Set stores the model and notifies the view, and OnDisable clears it.
 */
using System.Collections.Generic;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCStructuresInClusterRowViewModel : MVVMGenericDefaultViewModel<PCStructuresInClusterRowModel>
    {
        
        #region State

        private List<System.Tuple<PCBuilding, PCCluster>> _BuildingsInOneRow = new List<System.Tuple<PCBuilding, PCCluster>>();

        #endregion
        
        #region VM Methods

        public override void Set(PCStructuresInClusterRowModel model)
        {
            Model = model;

            InvokeEventModelViewChanged();
        }

        #endregion

        #region Input

        [MVVMBiding]
        public PCStructuresInClusterRowModel ProvideModel => Model;
        
        [MVVMBiding]
        public List<System.Tuple<PCBuilding, PCCluster>> BuildingsInOneRow
        {
            get
            {
                // Each read clears and refills the same list object, so holders of an earlier
                // result see the new contents. For example, buildings B1 and B2 in cluster C give
                // (B1, C) and (B2, C).
                _BuildingsInOneRow.Clear();
                foreach (PCBuilding building in Model.BuildingsInOneRow)
                {
                    _BuildingsInOneRow.Add(new System.Tuple<PCBuilding, PCCluster>(building, Model.ClusterForFilter));
                }
                return _BuildingsInOneRow;
            }
        }
        
        #endregion

        private void OnDisable()
        {
            Model = null;
        }
    }
}
