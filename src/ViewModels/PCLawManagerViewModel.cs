/*
 * Feeds a law panel with the law manager's cooldown and the law being inspected. Zenject calls
 * Initialize with the manager, which becomes the model. Refresh sets the same model again, and
 * SetInspectedLaw stores a law and raises a refresh.
 */
using PC.Extensions;
using PC.Game;
using PC.Laws;
using Sirenix.Utilities;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCLawManagerViewModel : MVVMGenericDefaultViewModel<PCLawManager>
    {
        [Inject] PCDefaults Defaults;

        PCLaw InspectedLaw;

        [Inject]
        void Initialize(PCLawManager manager)
        {
            base.Set(manager);
        }

        public void Refresh()
        {
            base.Set(Model);
        }

        public void SetInspectedLaw(PCLaw law)
        {
            InspectedLaw = law;
            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public string CooldownString
        {
            get
            {
                // Fills the disabled-establishing text with the cooldown in whole cycles and the
                // matching singular or plural day word.
                var replacements = new System.Collections.Generic.Dictionary<string, string>();
                replacements.Add("Time", CooldownValueInCycles.ToString());
                replacements.Add("Days", DayString);
                return LocalizationStaticKeys.LAW_Law_EstablishingDisabledFor.GetTranslationFromId(replacements);
            }
        }

        [MVVMBiding]
        public bool IsLawCooldown => Model.GetState().Cooldown > 0;

        /// <summary>
        /// Converts the cooldown from ticks to cycles, rounding up; 250 ticks at 100 ticks per
        /// cycle give 3.
        /// </summary>
        [MVVMBiding]
        public float CooldownValueInCycles => Mathf.CeilToInt((float)Model.GetState().Cooldown / Defaults.Data.BaseTicksPerCycle);

        [MVVMBiding]
        public PCLaw Law => InspectedLaw;
        
        /// <summary>
        /// Uses the plural day word only when the rounded cycle count is above 1, so 0 and 1 both
        /// take the singular word.
        /// </summary>
        public string DayString
        {
            get
            {
                return CooldownValueInCycles > 1 ? LocalizationStaticKeys.TIMEMANAGEMENT_DayPlural.GetTranslationFromId() : LocalizationStaticKeys.TIMEMANAGEMENT_DaySingular.GetTranslationFromId();
            }
        }
    }
}
