/*
 * Keeps a single "any active cluster" flag in sync with the cluster manager. While the component
 * is enabled, it listens for cluster creation and removal on the manager's state and for each
 * cluster's active-state change. Any of these events raises a model-view change so bindings
 * re-read the flag. Disabling the component detaches those handlers.
 */
using System.Linq;
using PC.ViewModels;
using Sirenix.Utilities;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCClusterManagerViewModel : MVVMViewModel
    {
        [Inject] PCClusterManager ClusterManager;
        
        [MVVMBiding] public bool AnyActiveClusters => ClusterManager.GetClusters().Any(c => c.Active);
        
        void OnEnable()
        {
            BindClusterEvents();
        }

        protected override bool IsModelNotNull()
        {
            return ClusterManager;
        }

        void OnDisable()
        {
            UnbindClusterEvents();
        }

        void BindClusterEvents()
        {
            // Each handler is removed before it is added, so enabling the component again never
            // leaves a handler subscribed twice.
            ClusterManager.GetState().EventClusterCreated -= OnEventClusterCreated;
            ClusterManager.GetState().EventClusterCreated += OnEventClusterCreated;

            ClusterManager.GetState().EventClusterRemoved -= OnEventClusterRemoved;
            ClusterManager.GetState().EventClusterRemoved += OnEventClusterRemoved;

            foreach (PCCluster cluster in ClusterManager.GetClusters())
            {
                cluster.EventNonSerializedClusterActiveChanged -= Refresh;
                cluster.EventNonSerializedClusterActiveChanged += Refresh;
            }
        }

        void UnbindClusterEvents()
        {
            // Unsubscribing is skipped when the state evaluates false, for instance when it is
            // null.
            if (ClusterManager.GetState())
            {
                ClusterManager.GetState().EventClusterCreated -= OnEventClusterCreated;
                ClusterManager.GetState().EventClusterRemoved -= OnEventClusterRemoved;

                foreach (PCCluster cluster in ClusterManager.GetClusters())
                {
                    cluster.EventNonSerializedClusterActiveChanged -= Refresh;
                }
            }
        }

        void OnEventClusterCreated(PCCluster cluster)
        {
            // Clusters created after enabling are hooked here, because the loop in
            // BindClusterEvents only reaches clusters that already exist.
            cluster.EventNonSerializedClusterActiveChanged += Refresh;
            Refresh();
        }

        void OnEventClusterRemoved(PCCluster cluster)
        {
            cluster.EventNonSerializedClusterActiveChanged -= Refresh;
            Refresh();
        }

        /// <summary>
        /// Adapter matching the cluster-argument signature of the active-change event.
        /// </summary>
        private void Refresh(PCCluster cluster)
        {
            Refresh();
        }

        private void Refresh()
        {
            InvokeEventModelViewChanged();
        }
    }
}
