/*
 * Exposes a hyperlink asset and its data ID for binding. When injection runs, an assigned
 * DefaultHyperlinkAsset becomes the model, so the view shows it without any outside call to Set.
 */
using PC.Hyperlinks;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    [MVVMBiding]
    public class PCHyperlinkAssetViewModel : MVVMGenericDefaultViewModel<PCHyperlinkAsset>
    {
        public PCHyperlinkAsset DefaultHyperlinkAsset;

        [Inject]
        private void Initialize()
        {
            if (DefaultHyperlinkAsset)
            {
                Set(DefaultHyperlinkAsset);
            }
        }

        [MVVMBiding]
        public PCHyperlinkAsset GetHyperlinkAsset => Model;

        [MVVMBiding]
        public string HyperlinkID => Model.Data.ID;
    }
}
