/*
 * Holds a list of trait instances as its model and also exposes it as TraitsList, which Set
 * assigns before running the base Set.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using VM.MVVM;
using PC.Traits;

namespace PC
{
    public class PCTraitsViewModel : MVVMGenericDefaultViewModel<List<PCTraitInstance>>
    {
        public List<PCTraitInstance> TraitsList { get; private set; }

        public override void Set(List<PCTraitInstance> model)
        {
            TraitsList = model;
            base.Set(model);
        }
    }
}
