/*
 * Turns a cluster's crime manager into bindable values for a crime panel: the current crime value,
 * average unrest per citizen, the gap between them, bracket names, theft and murder texts and
 * crime traits. Set rewires handlers on the manager and on the cluster's trait manager, and each
 * of those events only raises a view refresh, after which the getters recompute from the model. In
 * simulation, per-citizen figures use a computed transfer pool instead of the real citizen set.
 */
using System.Collections.Generic;
using PC.Citizens;
using PC.Extensions;
using PC.Traits;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCClusterCrimeManagerViewModel : MVVMGenericDefaultViewModel<PCClusterCrimeManager>
    {
        /// <summary>
        /// Margin in crime-value units; ShowCrimeLabel adds 2 to it before comparing against the
        /// crime value.
        /// </summary>
        const int RequiredBarSizeDifference = 20;
        [Inject] PCDefaults Defaults;

        /// <summary>
        /// The trait manager is reached through the model's citizen manager and cluster, so those
        /// links must already exist when a model is passed in. Old handlers are removed first so a
        /// swapped-out manager no longer refreshes this view.
        /// </summary>
        public override void Set(PCClusterCrimeManager model)
        {
            if (Model != null)
            {
                Model.EventCrimeValueChanged -= OnCrimeValueChanged;
                Model.EventOverallPoliceEfficiencyChanged -= OnOverallPoliceEfficiencyChanged;
                Model.ClusterCitizenManager.Cluster.ClusterTraitsManager.EventTraitModifyMurdersRate -= OnCrimeRatesChanged;
                Model.ClusterCitizenManager.Cluster.ClusterTraitsManager.EventTraitModifyTheftsRate -= OnCrimeRatesChanged;
            }

            if (model)
            {
                model.EventCrimeValueChanged += OnCrimeValueChanged;
                model.EventOverallPoliceEfficiencyChanged += OnOverallPoliceEfficiencyChanged;
                model.ClusterCitizenManager.Cluster.ClusterTraitsManager.EventTraitModifyMurdersRate += OnCrimeRatesChanged;
                model.ClusterCitizenManager.Cluster.ClusterTraitsManager.EventTraitModifyTheftsRate += OnCrimeRatesChanged;
            }
            base.Set(model);
        }

        void OnCrimeRatesChanged() => InvokeEventModelViewChanged();

        void OnOverallPoliceEfficiencyChanged(int currentOverallPoliceEfficiencyValue) => InvokeEventModelViewChanged();

        void OnCrimeValueChanged(int currentCrimeValue) => InvokeEventModelViewChanged();

        /// <summary>
        /// Picks the citizen set that per-citizen figures divide by. A real cluster uses its live
        /// citizen set; a simulated one uses the pool from CalculateTransferSimulationPool,
        /// computed again on every call.
        /// </summary>
        HashSet<PCCitizen> GetCitizensInCluster()
        {
            if (!Model.IsSimulation)
                return Model.ClusterCitizenManager.Citizens;
            
            return Model.ClusterCitizenManager.CalculateTransferSimulationPool();
        }
        
        [MVVMBiding]
        public float CrimeValue => Model.CurrentCrimeValue;

        [MVVMBiding]
        public float TotalCrimeValue => GetCitizensInCluster().Count > 0 ? Model.TotalUnrestValue / GetCitizensInCluster().Count : 0;

        [MVVMBiding]
        public int LawEnforcementStrengthValue => (int) (TotalCrimeValue - CrimeValue);

        [MVVMBiding]
        public string LawEnforcementStrengthValueString => LawEnforcementStrengthValue.ToString();

        [MVVMBiding]
        public float[] CrimeBrackets => Defaults.CrimeBrackets;

        [MVVMBiding]
        public string TheftAndMurderString
        {
            get
            {
                if (!CrimeHasConsequences)
                    return "";
                
                Dictionary<string, string> replacements = new Dictionary<string, string>()
                {
                    {"TheftPercentage", TheftString},
                    {"MurderPrefix", ShowMurderTitle ? LocalizationStaticKeys.LAW_Crime_MurderName.GetTranslationFromId(null) + ":": ""},
                    {"MurderString", MurderString},
                };

                return LocalizationStaticKeys.LAW_Crime_TheftAndMurderLabel.GetTranslationFromId(replacements);
            }
        }

        [MVVMBiding]
        public string TheftString
        {
            get
            {
                // Empty without a model. A cluster with no citizens shows 0%, otherwise the
                // model's theft frequency followed by a percent sign.
                if (!Model)
                    return "";
                
                return !GetCitizensInCluster().IsNullOrEmpty() ? $"{Model.CrimeTheftFrequency}%" : "0%";
            }
        }
        

        [MVVMBiding]
        public bool ShowCrimeLabel => CrimeValue > RequiredBarSizeDifference + 2;

        [MVVMBiding]
        public string CrimeLvlName
        {
            get
            {
                Dictionary<string, string> replacements = new Dictionary<string, string>()
                {
                    {"LevelName", Defaults.Data.CrimeBrachetsNamesKeys[Model.CurrentCrimeBracketIndex].GetTranslationFromId()},
                };
                
                return LocalizationStaticKeys.LAW_Crime_LevelNameHeader.GetTranslationFromId(replacements);
            }
        }

        [MVVMBiding]
        public string CrimeLvlNameKey => Defaults.Data.CrimeBrachetsNamesKeys[Model.CurrentCrimeBracketIndex];

        [MVVMBiding]
        public string CrimeLevel => Defaults.Data.CrimeBrachetsNamesKeys[Model.CurrentCrimeBracketIndex].GetTranslationFromId();

        [MVVMBiding]
        public int CrimeExistenceThreshold => Defaults.Data.CrimeExcludedPopulationThreshold;
        
        [MVVMBiding]
        public bool CrimeHasConsequences => Model.CrimeHasConsequences;

        [MVVMBiding]
        public bool GrayoutCrimeBar => !CrimeHasConsequences;

        [MVVMBiding]
        public string CrimeDescription => LocalizationStaticKeys.LAW_Crime_Description.GetTranslationFromId();

        [MVVMBiding]
        public bool ShowMurderTitle => Model.MurdersFrequency > 0f;

        [MVVMBiding]
        public string MurderString
        {
            get
            {
                if (Model == null)
                    return "";

                if (GetCitizensInCluster().IsNullOrEmpty())
                    return LocalizationStaticKeys.LAW_Crime_MurderMessage_NoMurdersInDistrict.GetTranslationFromId();

                if (Model.MurdersFrequency <= 0f)
                    return LocalizationStaticKeys.LAW_Crime_MurderMessage_NoMurdersInDistrict.GetTranslationFromId();
                
                Dictionary<string, string> replacements = new Dictionary<string, string>();
                if (Model.MurdersFrequency >= 1f)
                {
                    replacements.Add("Rate", Mathf.FloorToInt(Model.MurdersFrequency).ToString());
                    return LocalizationStaticKeys.LAW_Crime_MurderMessage_MurdersPerDay.GetTranslationFromId(replacements);
                }
                
                int intFrequency = Mathf.FloorToInt(1f / Model.MurdersFrequency);
                replacements.Add("Rate", intFrequency.ToString());
                
                if (intFrequency == 1)
                    return LocalizationStaticKeys.LAW_Crime_MurderMessage_MurdersEveryDaySingular.GetTranslationFromId(replacements);
                return LocalizationStaticKeys.LAW_Crime_MurderMessage_MurdersEveryDayPlural.GetTranslationFromId(replacements);
            }
        }

        [MVVMBiding]
        public string MurderValueString
        {
            get
            {
                if (Model == null)
                    return "";

                if (GetCitizensInCluster().IsNullOrEmpty())
                    return "0";

                if (Model.MurdersFrequency <= 0f)
                    return "0";

                Dictionary<string, string> replacements = new Dictionary<string, string>();
                if (Model.MurdersFrequency >= 1f)
                {
                    replacements.Add("Rate", Mathf.FloorToInt(Model.MurdersFrequency).ToString());
                    return LocalizationStaticKeys.LAW_Crime_MurderMessage_MurdersPerDay.GetTranslationFromId(replacements);
                }
                
                int intFrequency = Mathf.FloorToInt(1f / Model.MurdersFrequency);
                replacements.Add("Rate", intFrequency.ToString());

                if (intFrequency == 1)
                    return LocalizationStaticKeys.LAW_Crime_MurderMessage_MurdersEveryDaySingular.GetTranslationFromId(replacements);
                return LocalizationStaticKeys.LAW_Crime_MurderMessage_MurdersEveryDayPlural.GetTranslationFromId(replacements);
            }
        }

        [MVVMBiding]
        public List<PCTraitInstance> TraitInstances => Model.GetCrimeTraits();
    }
}
