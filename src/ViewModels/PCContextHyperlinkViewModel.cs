/*
 * Holds a hyperlink asset paired with a string id, such as a tribe id, and exposes the pair
 * unchanged for binding.
 */
using PC.Hyperlinks;
using System.Collections.Generic;
using VM.MVVM;

namespace PC.ViewModels
{
    [MVVMBiding]
    public class PCContextHyperlinkViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCHyperlinkAsset, string>>
    {
        [MVVMBiding]
        public KeyValuePair<PCHyperlinkAsset, string> Hyperlink => Model;
    }
}
