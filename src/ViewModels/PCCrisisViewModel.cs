/*
 * Binds one crisis asset to its tooltip: localized texts, icon and cluster-level epidemic and
 * crime summaries. Set derives two flags from the crisis ID and then raises the view change event
 * itself. The disease flag picks between the disease and standard tooltip, and the hover flag lets
 * OnHover raise the event again so the summaries are read anew.
 */
using PC.Extensions;
using PC.GameEvents;
using System.Collections.Generic;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	public class PCCrisisViewModel : MVVMGenericDefaultViewModel<PCGameEventCrisesAsset>
	{
        [Inject]
        private PCClusterManager ClusterManager;

        private bool CanRefreshOnHover;
        private bool IsDiseaseCrisis;

        public override void Set(PCGameEventCrisesAsset model)
        {
            Model = model;
            // Only these two IDs refresh on hover; every other crisis keeps the texts read after
            // Set.
            CanRefreshOnHover = Model.Data.ID == "EpidemicCrisis" || Model.Data.ID == "CrimeStateCrisis";
            IsDiseaseCrisis = Model.Data.ID == "EpidemicCrisis" || Model.Data.ID == "EpidemicAlertCrisis";
            base.InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public string LocalizedName => Model.Data.NameKey.GetTranslationFromId();

        [MVVMBiding]
        public string LocalizedDescription => Model.Data.DescriptionKey.GetTranslationFromId();

        /// <summary>
        /// Fills the EpidemicState placeholder with an empty string so the description renders
        /// without the state text.
        /// </summary>
        [MVVMBiding]
        public string LocalizedDescriptionWithEmptyEpidemicStateParameter =>
			Model.Data.DescriptionKey.GetTranslationFromId(new Dictionary<string, string>{ { "EpidemicState", "" } });

        [MVVMBiding]
        public Sprite Icon => Model.GetIcon;

        [MVVMBiding]
        public string EpidemicStateSummary => ClusterManager.GetOverallEpidemicSummary();

        [MVVMBiding]
        public string CrimeSummary => ClusterManager.GetCrimeSummary();

        [MVVMBiding]
        public List<PCClusterDiseaseManager> ContaminatedClustersWithDiseaseManagers => ClusterManager.GetAllContaminatedClustersWithDiseaseManagers();

        [MVVMBiding]
        public bool EnableDiseaseSpecialTooltip => IsDiseaseCrisis;

        [MVVMBiding]
        public bool EnableStandardCrisisTooltip => !IsDiseaseCrisis;

        public void OnHover()
		{
            if (!CanRefreshOnHover) return;
            
            base.InvokeEventModelViewChanged();
        }
    }
}
