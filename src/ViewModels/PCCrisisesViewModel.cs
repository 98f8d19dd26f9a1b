/*
 * Turns the model's list of crisis flag strings into crisis assets through the events manager's
 * asset set, and exposes them beside the expected crises held in the events state. Refresh raises
 * the change event so bindings read both again.
 */
using PC.Extensions;
using PC.GameEvents;
using System.Collections.Generic;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCCrisisesViewModel
        : MVVMGenericDefaultViewModel<List<string>>
    {
        [Inject]
        private PCGameEventsManager EventsManager;

        public void Refresh()
        {
            base.InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public bool AnyActiveCrisises =>
             ActiveCrisises.Count > 0 || ExpectedCrisises.Count > 0;

        [MVVMBiding]
		public List<PCGameEventCrisesAsset> ActiveCrisises
		{
            get
			{
                // A new list is built on every read; an empty model yields an empty list, and
                // flags whose lookup gives no asset are skipped.
                List<PCGameEventCrisesAsset> activeCrisises = new List<PCGameEventCrisesAsset>();
                if (Model.IsNullOrEmpty()) return activeCrisises;

                Model.ForEach(flag =>
                {
                    var crisisAsset = EventsManager.CrisesAssetSet
                        .GetCategory(flag);
                    if (crisisAsset)
                        activeCrisises.Add(crisisAsset);
                });

                return activeCrisises;
            }
		}


        [MVVMBiding]
        public Dictionary<PCGameEventCrisesAsset, (int, int)> ExpectedCrisises => EventsManager.GetState().ExpectedCrisis;
    }
}
