/*
 * Binds one upcoming crisis, keyed by its asset with a pair of ticks, to a notification. While
 * enabled it listens to the time manager's tick progress and raises the view change every
 * CrisisProgressUpdateInterval ticks, so TimeToCrisisStart and the cluster summaries are read
 * again.
 */
using PC.Extensions;
using PC.GameEvents;
using System.Collections.Generic;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCExpectedCrisisViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCGameEventCrisesAsset, (int, int)>>
    {
        [Inject]
        private PCClusterManager ClusterManager;
        [Inject] 
        private PCTimeManager TimeManager;

        [SerializeField]
        private int CrisisProgressUpdateInterval = 5;

        public override void Set(KeyValuePair<PCGameEventCrisesAsset, (int, int)> model)
        {
            Model = model;
            base.InvokeEventModelViewChanged();
        }

        private void OnEnable()
        {
            // The listener is added only when a time manager has been injected.
            if (TimeManager != null)
            {
                TimeManager.AddStateTimeMilestoneProgressUpdatedListener(RefreshProgress);
            }
        }

        private void OnDisable()
        {
            // Removal is skipped when no time manager was injected and while the game is reloading
            // or quitting.
            if (TimeManager == null || PCGameController.gameReloadingOrQuitting)
                return;
            
            TimeManager.RemoveStateTimeMilestoneProgressUpdatedListener(RefreshProgress);
        }

        private void RefreshProgress(int currentTick)
        {
            // With the default interval of 5, ticks 10 and 15 refresh and tick 12 does not.
            if (currentTick % CrisisProgressUpdateInterval == 0)
                base.InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public string LocalizedName => "";

        /// <summary>
        /// Fills the notification's CrisisID placeholder with the crisis's translated name.
        /// </summary>
        [MVVMBiding]
        public string LocalizedDescription => LocalizationStaticKeys.NOTIFICATIONS_UpcomingCrisisNotification.GetTranslationFromId(new Dictionary<string, string>()
        {
            {
                "CrisisID",
                Model.Key.Data.NameKey.GetTranslationFromId()
            }
        });

        [MVVMBiding]
        public string LocalizedDescriptionWithEmptyEpidemicStateParameter =>
            Model.Key.Data.DescriptionKey.GetTranslationFromId(new Dictionary<string, string>{{ "EpidemicState", "" } });

        [MVVMBiding]
        public Sprite Icon => Model.Key.GetIcon;

        [MVVMBiding]
        public string EpidemicStateSummary => ClusterManager.GetOverallEpidemicSummary();

        [MVVMBiding]
        public string CrimeSummary => ClusterManager.GetCrimeSummary();

        [MVVMBiding]
        public List<PCClusterDiseaseManager> ContaminatedClustersWithDiseaseManagers => ClusterManager.GetAllContaminatedClustersWithDiseaseManagers();

        /// <summary>
        /// Fraction of the span between the pair's first and second tick that has passed: with 100
        /// and 200 at tick 150 this is 50 / 100 = 0.5.
        /// </summary>
        [MVVMBiding]
        public float TimeToCrisisStart => (float)(TimeManager.CurrentTick - Model.Value.Item1) / (float)(Model.Value.Item2 - Model.Value.Item1);
    }
}
