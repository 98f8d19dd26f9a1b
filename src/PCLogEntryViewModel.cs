/*
 * Colors one game-event log entry from its log type. EntryColor maps Negative and Positive to
 * their colors and every other type to NeutralColor. The bound TextColor switches to
 * SuccessOrFailTextColor for negative entries only.
 */
using PC.GameEvents;
using UnityEngine;
using VM.MVVM;

namespace PC
{
    [MVVMBiding]
    public class PCLogEntryViewModel : MVVMGenericDefaultViewModel<PCGameEventsLogEntry>
    {
        [SerializeField]
        Color NegativeColor = new Color(0.8862745f, 0.4627451f, 0.3647059f);
        [SerializeField]
        Color PositiveColor = new Color(0.4392157f, 0.7137255f, 0.01176471f);
        [SerializeField]
        Color NeutralColor = new Color(0.9058824f, 0.8431373f, 0.7137255f);
        [SerializeField] Color DefaultTextColor = new Color(0f,0f,0f,255f);
        [SerializeField] Color SuccessOrFailTextColor =  new Color(255f,255f,255f,255f);
        
        /// <summary>
        /// This property carries no MVVMBiding attribute, unlike TextColor.
        /// </summary>
        public Color EntryColor
        {
            get
            {
                if (Model.LogType == PCGameEventsLogEntry.ELogType.Negative)
                {
                    return NegativeColor;
                }

                if (Model.LogType == PCGameEventsLogEntry.ELogType.Positive)
                {
                    return PositiveColor;
                }

                return NeutralColor;
            }
        }

        /// <summary>
        /// Negative entries use SuccessOrFailTextColor; Positive and Neutral entries both use
        /// DefaultTextColor.
        /// </summary>
        [MVVMBiding]
        public Color TextColor => Model.LogType == PCGameEventsLogEntry.ELogType.Negative ? SuccessOrFailTextColor : DefaultTextColor;
    }
}
