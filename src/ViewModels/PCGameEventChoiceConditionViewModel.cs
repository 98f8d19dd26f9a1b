/*
 * Renders a game-event choice's condition as text by asking the paired condition description for
 * its log about that event, or empty when there is no description.
 */
using System.Collections.Generic;
using PC.Conditions;
using PC.GameEvents;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCGameEventChoiceConditionViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCGameEventInstance, PCConditionDescription>>
    {
        PCGameEventInstance GameEvent => Model.Key;
        PCConditionDescription ConditionDescription => Model.Value;
        
        [MVVMBiding]
        public string ConditionText => Model.Value != null ? ConditionDescription.GetLog(GameEvent) : "";

    }
}
