/*
 * Exposes the sprite for the cluster's current crime bracket to bound views. Set moves the
 * crime-value and police-efficiency handlers from the old crime manager to the new one, and either
 * event only raises a view refresh.
 */
using TMPro;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCClusterCrimeBracketsViewModel : MVVMGenericDefaultViewModel<PCClusterCrimeManager>
    {
        [Inject] PCDefaults Defaults;

        /// <summary>
        /// Handlers are detached from the previous model before the new one is attached, so a
        /// replaced manager stops refreshing this view; a model that tests false is only detached
        /// from.
        /// </summary>
        public override void Set(PCClusterCrimeManager model)
        {
            if (Model != null)
            {
                Model.EventCrimeValueChanged -= OnCrimeValueChanged;
                Model.EventOverallPoliceEfficiencyChanged -= OnOverallPoliceEfficiencyChanged;
            }

            if (model)
            {
                model.EventCrimeValueChanged += OnCrimeValueChanged;
                model.EventOverallPoliceEfficiencyChanged += OnOverallPoliceEfficiencyChanged;
            }
            
            base.Set(model);
        }

        void OnOverallPoliceEfficiencyChanged(int a) => InvokeEventModelViewChanged();

        void OnCrimeValueChanged(int a) => InvokeEventModelViewChanged();
        
        [MVVMBiding]
        public Sprite CrimeSprite => Defaults.CurrentCrimeSprites[Model.CurrentCrimeBracketIndex];
    }
}
