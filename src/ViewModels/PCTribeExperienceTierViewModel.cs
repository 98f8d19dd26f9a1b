/*
 * Exposes one experience tier's values to UI bindings and refreshes the view whenever that tier
 * raises its committed event. Disabling unsubscribes, so the handler stays attached only to the
 * current tier while the view is active.
 */
using PC.Citizens;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCTribeExperienceTierViewModel : MVVMGenericDefaultViewModel<PCCitizenTribeExperienceTier>
    {
        public override void Set(PCCitizenTribeExperienceTier model)
        {
            // Must run before base.Set, while Model still refers to the previous tier, so that its
            // handler is removed.
            ClearCallbacks();
            base.Set(model);
            Model.EventCommitted += OnTierCommitted;
        }

        private void OnTierCommitted(PCCitizenTribeExperienceTier _1, string _2)
        {
            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public int TierValue => Model.Tier;

        [MVVMBiding]
        public bool IsAchieved => Model.IsAchieved;

        [MVVMBiding]
        public bool IsCommitted => Model.IsCommitted;

        [MVVMBiding]
        public string[] HighNeedIds => Model.HighNeedIds;

        [MVVMBiding]
        public string[] TraitIds => Model.TraitIds;
        
        private void OnDisable()
        {
            ClearCallbacks();
        }

        private void ClearCallbacks()
        {
            if (Model != null)
            {
                Model.EventCommitted -= OnTierCommitted;
            }
        }
    }
}
