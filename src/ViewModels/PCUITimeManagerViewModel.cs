/*
 * Presents the game clock to the UI: the day counter, the time of day, the current schedule phase
 * with its name, description, icon and highlight colors, the phase bar segment widths, the slider
 * position and a skip-phase command. Values come from the time manager model, the schedule manager
 * and the defaults data. The view refreshes when the schedule phase changes, when the language
 * changes and when the time manager reports milestone progress; progress refreshes are limited to
 * one per frame. Localized day and phase strings are cached and translated again only when their
 * inputs change, and OnDestroy removes the subscriptions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using I2.Loc;
using PC.Citizens;
using PC.Extensions;
using PC.UI;
using UnityEngine;
using VM;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCUITimeManagerViewModel : MVVMGenericDefaultViewModel<PCTimeManager>
    {
        [Inject] private PCCitizenScheduleManager ScheduleManager;
        [Inject] private PCTimeManager TimeManager;
        [Inject] private PCDefaults Defaults;
        [Inject] private PCUIBasicIconsVisualDefinition IconsVisualDefinition;

        /// <summary>
        /// Runs on injection: it makes the injected time manager the model and subscribes to phase,
        /// localization and time progress notifications.
        /// </summary>
        [Inject]
        private void Initialize(PCTimeManager timeManager, PCCitizenScheduleManager scheduleManager)
        {
            base.Set(timeManager);
            ScheduleManager.EventPhase += CheckPhase;
            LocalizationManager.OnLocalizeEvent += RefreshDayLabel;
            this.Model.AddStateTimeMilestoneProgressUpdatedListener(RefreshTime);
        }

        /// <summary>
        /// PCTimeManager will tick often during the day skip animation (in repeating frames) due to the usage of larger delta time.
        /// So we limit UI updates to just once to prevent unnecessary overhead.
        /// </summary>
        private void RefreshTime(int obj)
        {
            // While the time manager is updating and more ticks follow in this frame, only the
            // call for the frame's last tick refreshes; outside updating, every call refreshes.
            // The int argument is unused.
            bool timeManagerIsUpdating = TimeManager.GetState().IsUpdating;
            if (timeManagerIsUpdating && TimeManager.WillBeAnotherTickInThisFrame)
                return;
            
            InvokeEventModelViewChanged();
        }

        private void CheckPhase(string phase)
        {
            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public bool CanSkipPhase => Model.CanSkipPhase;

        [MVVMBiding] 
        public Sprite PhaseIcon
        {
            get
            {
                // Before any phase is set, the first icon the dictionary enumerates is shown.
                if (ScheduleManager.Phase == null)
                    return IconsVisualDefinition.PhaseIconByPhaseNameDictionary.Values.First();
                return IconsVisualDefinition.PhaseIconByPhaseNameDictionary[ScheduleManager.Phase];
            }
        }

        private string _CachedDayString = "";
        private int _CurrentDay = -1;
        [MVVMBiding]
        public string DayString
        {
            get
            {
                // The string is translated again only when the day number changes or a language
                // change set the flag. For example, day 3 passes "3" as the CurrentDay parameter,
                // and a null translation becomes an empty string.
                int currentDay = Model.GetCurrentDay();
                if (_CurrentDay != currentDay || ForceRefreshDayLabel)
                {
                    ForceRefreshDayLabel = false;

                    _CurrentDay = currentDay;
                    _CachedDayString = LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.TIMEMANAGEMENT_Counter_Day, new Dictionary<string, string> { { "CurrentDay", _CurrentDay.ToString() } }, true, null) ?? "";
                }

                return _CachedDayString;
            }
        }
        
        private bool ForceRefreshDayLabel = false;
        /// <summary>
        /// Runs on localization changes; the flag makes the next DayString read translate again
        /// even though the day is unchanged.
        /// </summary>
        private void RefreshDayLabel()
        {
            ForceRefreshDayLabel = true;
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// PhaseString and PhaseTime share this builder instead of allocating a new one on each
        /// read.
        /// </summary>
        private StringBuilder _PhaseStringBuilder = new StringBuilder();
        /// <summary>
        /// PhaseString and PhaseName share _PhaseKey and _CachedPhaseString, so the phase name is
        /// translated only when the chosen key differs from the last one.
        /// </summary>
        private string _CachedPhaseString = "";
        private string _PhaseKey = "";
        [MVVMBiding]
        public string PhaseString
        {
            get
            {
                int dayTickAmount = Defaults.Data.BaseTicksPerCycle;

                // Tick zero is shown as midnight with no phase name.
                if (Model.CurrentTick == 0)
                    return "00:00";
                
                // Shifts the tick's place in the cycle by CycleDelayedStartFactor of a cycle,
                // wraps it once, and scales it to minutes of a 24-hour day; Mathf.InverseLerp
                // clamps to 0..1. With 100 ticks per cycle and a factor of 0.25, tick 135 gives 35
                // + 25 = 60, which becomes 0.6 × 1440 = 864 minutes, or 14:15. Tick 190 gives 115,
                // which wraps to 15, or 216 minutes (3:30).
                float minutes = (Model.CurrentTick % dayTickAmount + dayTickAmount * Defaults.Data.CycleDelayedStartFactor);
                if (minutes > dayTickAmount)
                    minutes -= dayTickAmount;
                minutes = Mathf.InverseLerp(0, dayTickAmount, minutes);
                
                minutes *= 24 * 60;

                // Floored
                int minuteQuarter = (int)(minutes % 60) / 15;
                string minuteString = (minuteQuarter < 4 ? minuteQuarter * 15 : 0).ToString("00");

                string phaseNameTranslationKey;
                // Any phase other than the work and leisure names, including null, is labeled as
                // rest.
                if (ScheduleManager.Phase == "Phase_Work")
                    phaseNameTranslationKey = LocalizationStaticKeys.TIMEMANAGEMENT_Phase_Work;
                else if (ScheduleManager.Phase == "Phase_Leisure")
                    phaseNameTranslationKey = LocalizationStaticKeys.TIMEMANAGEMENT_Phase_Leisure;
                else
                    phaseNameTranslationKey = LocalizationStaticKeys.TIMEMANAGEMENT_Phase_Rest;

                string localizedPhaseString = "";
                if (_PhaseKey.IsNullOrEmpty() || _PhaseKey != phaseNameTranslationKey)
                {
                    _PhaseKey = phaseNameTranslationKey;
                    localizedPhaseString = LocalizationExtensionMethods.GetTranslationFromId(phaseNameTranslationKey, null, true, null);
                    _CachedPhaseString = localizedPhaseString;
                }
                else
                {
                    localizedPhaseString = _CachedPhaseString;
                }

                _PhaseStringBuilder.Clear();
                _PhaseStringBuilder.Append(localizedPhaseString);
                _PhaseStringBuilder.Append(" ");
                // A clamped full day of 1440 minutes would give hour 24, which is shown as 0.
                _PhaseStringBuilder.Append(((int)minutes / 60) < 24 ? (int)minutes / 60 : 0);
                _PhaseStringBuilder.Append(":");
                _PhaseStringBuilder.Append(minuteString);
                return _PhaseStringBuilder.ToString();
            }
        }
        [MVVMBiding]
        public string PhaseTime
        {
            get
            {
                // The 12-hour format is used when the preference was never stored; otherwise the
                // stored value decides.
                bool useAmPmFormat = !VMUserPrefsManager.HasKey<bool>(PCUserPrefsKeys.AmPmTimeFormat) || VMUserPrefsManager.GetValue(PCUserPrefsKeys.AmPmTimeFormat);

                if (Model.CurrentTick == 0)
                {
                    if (useAmPmFormat)
                        return LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.TIMEMANAGEMENT_Time_AM, new Dictionary<string, string> { { "CurrentTime", "12:00" } }, true, null);
                    return "00:00";
                }
              
                PCTimeManager.GetHoursAndMinutsCorespondWihTick(Model.CurrentTick, out int hours, out int minutes);
                
                string minuteString = minutes.ToString("00");

                // Any hour of 12 or more counts as PM.
                bool isPm = hours / 12 > 0;

                if (useAmPmFormat)
                {
                    // In 12-hour form, 13 becomes 1 and 0 becomes 12, so 13:05 is shown as 1:05 in
                    // the PM template. Hours are not zero-padded in either format.
                    hours = hours % 12;
                    hours = hours == 0 ? 12 : hours;
                }

                _PhaseStringBuilder.Clear();
                _PhaseStringBuilder.Append(hours);
                _PhaseStringBuilder.Append(":");
                _PhaseStringBuilder.Append(minuteString);

                if (useAmPmFormat)
                {
                    if (!isPm)
                        return LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.TIMEMANAGEMENT_Time_AM, new Dictionary<string, string> { { "CurrentTime", _PhaseStringBuilder.ToString() } }, true, null);
                    return LocalizationExtensionMethods.GetTranslationFromId(LocalizationStaticKeys.TIMEMANAGEMENT_Time_PM, new Dictionary<string, string> { { "CurrentTime", _PhaseStringBuilder.ToString() } }, true, null);
                }

                return _PhaseStringBuilder.ToString();
            }
        }
        [MVVMBiding]
        public string PhaseName
        {
            get
            {
                string phaseNameTranslationKey;
                if (ScheduleManager.Phase == "Phase_Work")
                    phaseNameTranslationKey = LocalizationStaticKeys.TIMEMANAGEMENT_Phase_Work;
                else if (ScheduleManager.Phase == "Phase_Leisure")
                    phaseNameTranslationKey = LocalizationStaticKeys.TIMEMANAGEMENT_Phase_Leisure;
                else
                    phaseNameTranslationKey = LocalizationStaticKeys.TIMEMANAGEMENT_Phase_Rest;

                string localizedPhaseString = "";
                // Uses the same key cache as PhaseString, so switching between the two getters
                // within one phase does not translate again.
                if (_PhaseKey.IsNullOrEmpty() || _PhaseKey != phaseNameTranslationKey)
                {
                    _PhaseKey = phaseNameTranslationKey;
                    localizedPhaseString = LocalizationExtensionMethods.GetTranslationFromId(phaseNameTranslationKey, null, true, null);
                    _CachedPhaseString = localizedPhaseString;
                }
                else
                {
                    localizedPhaseString = _CachedPhaseString;
                }
                
                return localizedPhaseString;
            }
        }
        
        [MVVMBiding]
        public string PhaseDescription
        {
            get
            {
                // Description keys follow the same fallback, with any unmatched phase treated as
                // rest. A missing translation returns an empty string.
                string key = "";
                if (ScheduleManager.Phase == "Phase_Work")
                    key = LocalizationStaticKeys.TIMEMANAGEMENT_Work_Description;
                else if (ScheduleManager.Phase == "Phase_Leisure")
                    key = LocalizationStaticKeys.TIMEMANAGEMENT_Leisure_Description;
                else
                    key = LocalizationStaticKeys.TIMEMANAGEMENT_Rest_Description;

                key = LocalizationManager.GetTermTranslation(key);
                if (key == null)
                    return "";

                return key;
            }
        }
        
        /// <summary>
        /// The three phase segments below divide this rect's width.
        /// </summary>
        [SerializeField] private RectTransform SliderRectTransform;

        [MVVMBiding]
        public float DayGraphicWidth
        {
            get
            {
                if (SliderRectTransform != null)
                {
                    // Segment width is the first phase's Item2 share of BaseTicksPerCycle times
                    // the slider width. For example, Item2 of 50 with 100 ticks and a 400-wide
                    // slider gives 200. The float cast keeps the division from truncating.
                    float percentage = (float)Defaults.Data.Phases[0].Item2 / Defaults.Data.BaseTicksPerCycle;
                    return SliderRectTransform.rect.width * percentage; 
                }

                return 0;
            }
        }
        
        [MVVMBiding]
        public float LeisureGraphicWidth
        {
            get
            {
                if (SliderRectTransform != null)
                {
                    // Same share calculation for the second entry of Phases.
                    float percentage = (float)Defaults.Data.Phases[1].Item2 / Defaults.Data.BaseTicksPerCycle;
                    return SliderRectTransform.rect.width * percentage; 
                }

                return 0;
            }
        }
        
        [MVVMBiding]
        public float RestGraphicWidth
        {
            get
            {
                if (SliderRectTransform != null)
                {
                    // Same calculation for the third entry, so Phases needs at least three
                    // entries.
                    float percentage = (float)Defaults.Data.Phases[2].Item2 / Defaults.Data.BaseTicksPerCycle;
                    return SliderRectTransform.rect.width * percentage; 
                }

                return 0;
            }
        }

        /// <summary>
        /// Fraction of the current cycle elapsed, using the raw tick without the delayed start
        /// shift that PhaseString applies. Tick 130 with 100 ticks per cycle gives 0.3.
        /// </summary>
        [MVVMBiding]
        public float SliderValue => (TimeManager.GetState().CurrentTick % (float)Defaults.Data.BaseTicksPerCycle) / Defaults.Data.BaseTicksPerCycle;

        [MVVMBiding]
        public Color WorkPhaseColor
        {
            get
            {
                // The segment whose Phases entry's Item1 matches the current phase gets the
                // lighter grey, and the other segments get the darker tint.
                if (ScheduleManager.Phase == Defaults.Data.Phases[0].Item1)
                    return new Color(0.8980393f, 0.9019608f, 0.9019608f);
                return new Color(0.6078432f, 0.6117647f, 0.572549f);
            }
        }

        [MVVMBiding]
        public Color LeisurePhaseColor
        {
            get
            {
                if (ScheduleManager.Phase == Defaults.Data.Phases[1].Item1)
                    return new Color(0.8980393f, 0.9019608f, 0.9019608f);
                return new Color(0.6078432f, 0.6117647f, 0.572549f);
            }
        }

        [MVVMBiding]
        public Color RestPhaseColor
        {
            get
            {
                if (ScheduleManager.Phase == Defaults.Data.Phases[2].Item1)
                    return new Color(0.8980393f, 0.9019608f, 0.9019608f);
                return new Color(0.6078432f, 0.6117647f, 0.572549f);
            }
        }
        
        public void SkipPhase()
        {
            Model.SkipPhase();
        }

        private void OnDestroy()
        {
            // Each detach is guarded so teardown does not touch a manager or state that is already
            // gone.
            if (ScheduleManager)
            {
                ScheduleManager.EventPhase -= CheckPhase;
            }

            // OnLocalizeEvent is static, so removing the handler stops it from calling back into
            // this destroyed view model.
            LocalizationManager.OnLocalizeEvent -= RefreshDayLabel;

            if (Model && Model.GetState())
                Model.RemoveStateTimeMilestoneProgressUpdatedListener(RefreshTime);
        }
    }
}
