/*
 * Exposes a tech tree category asset to MVVM bindings, giving its name key and whether the
 * attached perk is still locked. While that perk is locked, the view model listens for its unlock
 * event, refreshes bindings once when it fires, and then stops listening. Set and OnDisable drop
 * the subscription before the model changes or the component turns off.
 */
using PC.TechTree;
using MVVM;
using VM.MVVM;
using PC.Extensions.ObjectAndComponents;
using UnityEngine.EventSystems;


namespace PC.ViewModels
{
    public class PCTechTreeVerticalCategoryViewModel : MVVMGenericDefaultViewModel<PCTechTreeCategoryAsset>
    {
        [MVVMBiding]
        public bool IsLocked
        {
            get 
            {
                return TechTreePerk && TechTreePerk.IsLocked();
            }
        }

        [MVVMBiding]
        public string NameKey
        {
            get
            {
                return Model.Data.NameKey;
            }
        }

        public PCTechTreePerk TechTreePerk { get; set; }

        public override void Set(PCTechTreeCategoryAsset model)
        {
            UnbindFromUnlockNode();
            base.Set(model);
            BindToUnlockNode();
        }

        private void OnDisable()
        {
            UnbindFromUnlockNode();
        }

        public void BindToUnlockNode()
        {
            // Unsubscribing first keeps repeated calls from adding the handler twice, because
            // removing a handler that was never added leaves a C# event unchanged.
            UnbindFromUnlockNode();

            if (TechTreePerk && TechTreePerk.IsLocked())
            {
                TechTreePerk.OnPerkUnlocked += OnPerkUnlocked;
            }
        }

        public void UnbindFromUnlockNode()
        {
            if (TechTreePerk && TechTreePerk.IsLocked())
            {
                TechTreePerk.OnPerkUnlocked -= OnPerkUnlocked;
            }
        }

        private void OnPerkUnlocked(PCTechTreePerk perk)
        {
            InvokeEventModelViewChanged();
            // The handler removes itself because later unbind calls skip an unlocked perk.
            TechTreePerk.OnPerkUnlocked -= OnPerkUnlocked;
        }
    }
}
