/*
 * Exposes an ideology instance's icon, name and description for binding, together with the shared
 * general ideology description, which is translated from a static key on every read.
 */
using PC.Citizens;
using PC.Extensions;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCCitizenIdeologyViewModel
        : MVVMGenericDefaultViewModel<PCCitizenIdeologyInstance>
    {
        [MVVMBiding]
        public Sprite Icon => Model.GetIcon();

        [MVVMBiding]
        public string Name => Model.GetName();

        [MVVMBiding]
        public string Description => Model.GetDescription();

        [MVVMBiding]
        public string GeneralDescription =>
            LocalizationStaticKeys.IDEOLOGIES_GeneralDescription
                .GetTranslationFromId();
    }
}
