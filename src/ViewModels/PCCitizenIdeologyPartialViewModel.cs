/*
 * Exposes one ideology's icon, localized name and localized description from its asset for
 * binding, each read again on every access.
 */
using PC.Citizens;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
	public class PCCitizenIdeologyPartialViewModel: MVVMGenericDefaultViewModel<PCCitizenIdeology>
	{
        [MVVMBiding]
        public Sprite Icon => Model.Asset.GetIcon;

        [MVVMBiding]
        public string Name => Model.Asset.GetLocalizedName();

        [MVVMBiding]
        public string Description => Model.Asset.GetLocalizedDescription();
    }
}
