/*
 * Exposes a list of trait instances to bindings as ActiveTraits together with a description text
 * from the inspector; Set stores the list before passing it to the base view model.
 */
using System.Collections.Generic;
using UnityEngine;
using VM.MVVM;

namespace PC
{
    [MVVMBiding]
    public class PCTooltipContentDescriptiveTraitViewModel : MVVMGenericDefaultViewModel<List<PC.Traits.PCTraitInstance>>
    {
        [MVVMBiding]
        public List<PC.Traits.PCTraitInstance> ActiveTraits { get; set; }

        [SerializeField]
        string DescriptionLabel;

        [MVVMBiding]
        public string Description => DescriptionLabel;

        public override void Set(List<PC.Traits.PCTraitInstance> model)
        {
            ActiveTraits = model;
            base.Set(model);
        }

    }
}
