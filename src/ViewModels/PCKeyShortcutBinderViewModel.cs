/*
 * Shows the primary key of the bound input action as text, or an empty string when no binding
 * helper is set as the model.
 */
using PC.PCInput;
using VM;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    [MVVMBiding]
    public class PCKeyShortcutBinderViewModel : MVVMGenericDefaultViewModel<PCInputActionBindingHelper>
    {
        [MVVMBiding] 
        public string KeyShortcutLabel
        {
            get
            {
                if (Model == null)
                    return "";

                return Model.CurrentKeyCodePrimary.ToString();
            }
        }
    }
}
