/*
 * Hides the separator on the element that is its parent's last child. The check runs on enable and
 * on each Set, so Set must be called again after siblings are added, removed or reordered.
 */
using MVVM.Extensions;
using UnityEngine;
using UnityEngine.UI;
using VM;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCSiblingIndexViewModel : MVVMViewModel
    {
        private bool IsLastSiblingInCollection;

        [MVVMBidingAttribute]
        public bool ShowSeparator
        {
            get
            {
                return !IsLastSiblingInCollection;
            }
        }

        private void OnEnable()
        {
            Set();
        }

        public void Set()
        {
            IsLastSiblingInCollection = IsLastSibling(transform);
            InvokeEventModelViewChanged();
        }

        private static bool IsLastSibling(Transform t)
        {
            // A transform with no parent counts as last, so it shows no separator.
            if (!t || !t.parent)
            {
                return true;
            }

            return t.GetSiblingIndex() == t.parent.childCount - 1;
        }

        protected override bool IsModelNotNull()
        {
            return true;
        }
    }
}
