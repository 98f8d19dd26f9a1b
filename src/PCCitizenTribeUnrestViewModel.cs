/*
 * Shows a tribe's unrest value as bindable text by interpolating the model's UnrestValue;
 * RelationUnrestInfo binds to an empty string.
 */
using PC.Citizens;
using PC.Traits;
using UnityEngine;
using UnityEngine.UI;
using VM.MVVM;
using Zenject;

namespace PC
{
    [MVVMBiding]
    public class PCCitizenTribeUnrestViewModel : MVVMGenericDefaultViewModel<PCCitizenTribeUnrest>
    {
        [Inject] PCTraitsManager TraitsManager;

        [MVVMBiding]
        public string UnrestString => $"{Model.UnrestValue}";

        [MVVMBiding]
        public string RelationUnrestInfo => "";
    }
}
