/*
 * Exposes the unlocked resources, excluding the "Human" category and the tech tree currency, as a
 * dictionary for binding. On enable it takes the injected resource manager as its model. Once the
 * game is ready, immediately or through EventGameReadyToPlay, it subscribes to the unlock event of
 * every resource still locked. The view refreshes as each one unlocks. Each handler removes itself
 * after firing, and OnDisable removes the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using VM.MVVM;
using System.Linq;
using VM;
using PC.Helpers;

namespace PC.ViewModels
{
    public class PCUnlockedResourceManagerViewModel : MVVMGenericDefaultViewModel<PCResourceManager>
    {
        [Zenject.Inject]
        private PCResourceManager ResourceManager;

        [Zenject.Inject]
        private IGameManager GameManager;

        [Zenject.Inject]
        private PCDefaults Defaults;

        private void OnEnable()
        {
            Initialize(ResourceManager);
        }

        private void Initialize(PCResourceManager model)
        {
            Set(model);
            // If the game is not ready yet, binding waits for EventGameReadyToPlay. OnDestroy
            // removes that subscription.
            if (!GameManager.IsGameReadyToPlay())
            {
                GameManager.EventGameReadyToPlay += OnGameReadyToPlay;
                return;
            }

            OnGameReadyToPlay();
        }

        public override void Set(PCResourceManager model)
        {
            this.Model = model;
        }

        private void OnDestroy()
        {
            GameManager.EventGameReadyToPlay -= OnGameReadyToPlay;
        }

        private void BindUnlocks()
        {
            if (!this.Model)
            {
                return;
            }

            // Only resources that are locked when this runs are watched; resources that are
            // already unlocked need no event.
            foreach (var res in Model.RuntimeStateList.Where(res => res.IsLocked()))
            {
                res.EventNonSerializedResourceUnlocked += Refresh;
            }
        }

        private void UnbindUnlocks()
        {
            if (!this.Model)
            {
                return;
            }

            foreach (var res in Model.RuntimeStateList.Where(res => res.IsLocked()))
            {
                res.EventNonSerializedResourceUnlocked -= Refresh;
            }
        }

        private void OnGameReadyToPlay()
        {
            GameManager.RemoveOnGameReadyToPlayListenerIfWasInvoked(OnGameReadyToPlay);
            BindUnlocks();
            InvokeEventModelViewChanged();
        }

        private void Refresh(PCResource resource)
        {
            // Unsubscribing inside the handler makes each resource's unlock notify only once.
            resource.EventNonSerializedResourceUnlocked -= Refresh;
            InvokeEventModelViewChanged();
        }

        [VM.MVVM.MVVMBidingAttribute]
        public Dictionary<PCResource, int> NonCitizenUnlockedResources
        {
            get
            {
                // The getter reads the injected ResourceManager rather than Model. It builds a new
                // dictionary with every value 0 on each read.
                return ResourceManager.RuntimeStateList.Where(resource => resource.Category && ((VMAsset)resource.Category.GetData()).GetId() != "Human" && !resource.IsLocked() && resource.GetId() != Defaults.TechTreeCurrencyID).ToDictionary(resource => resource, resource => 0);
            }
        }

        private void OnDisable()
        {
            UnbindUnlocks();
        }
    }
}
