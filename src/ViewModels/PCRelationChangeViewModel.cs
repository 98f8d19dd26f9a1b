/*
 * Shows the predicted change, after a cluster transfer, in the relation between the tribe of the
 * linked tribe view model and the model tribe. The change appears as a signed string with one
 * decimal plus positive, negative and zero flags. Set subscribes to that relation's
 * prediction-changed event and drops the previous subscription, and new values arrive through
 * Refresh. The tribe's own slot shows "-" with zero change. OnEnable resets the view to the
 * tribe's own slot.
 */
using PC.Citizens;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCRelationChangeViewModel : MVVMGenericDefaultViewModel<PCCitizenTribe>
    {
        [SerializeField]
        private PCCitizenTribeViewModel TribeViewModel;

        private float RelationValueChange { get; set; }
        private bool IsSameTribe;

        [MVVMBiding]
        public string UnrestValueChangeString
        {
            get
            {
                // Examples: 1.5 gives "+1.5", -0.4 gives "-0.4" because the minus comes from the
                // number itself, and 0 gives "0.0".
                string positiveSiginLabel = RelationValueChange > 0 ? "+" : "";
                return IsSameTribe ? "-" : positiveSiginLabel + RelationValueChange.ToString("0.0");
            }
        }

        [MVVMBiding]
        public bool IsPositiveNumber => RelationValueChange > 0;

        [MVVMBiding]
        public bool IsNegativeNumber => RelationValueChange < 0;

        [MVVMBiding]
        public bool NoChangeDetected => RelationValueChange == 0;

        /// <summary>
        /// The old subscription is removed only when the previous model was a different tribe,
        /// because only different tribes ever subscribe.
        /// </summary>
        public override void Set(PCCitizenTribe model)
        {
            if (Model && Model != TribeViewModel.Tribe)
            {
                TribeViewModel.Tribe.GetRelations()[Model].EventNonSerializedRelationPredictionAfterClusterTransferChanged -= Refresh;
            }

            if (TribeViewModel.Tribe == model)
            {
                RelationValueChange = 0;
                IsSameTribe = true;
                base.Set(model);
            }
            else
            {
                PCCitizenTribeRelation relation = TribeViewModel.Tribe.GetRelations()[model];
                RelationValueChange = relation.CalculatePredictionChangeAfterClusterTransfer();
                relation.EventNonSerializedRelationPredictionAfterClusterTransferChanged += Refresh;
                IsSameTribe = false;
                base.Set(model);
            }
        }

        private void Refresh(float change)
        {
            RelationValueChange = change;
            InvokeEventModelViewChanged();
        }

        private void OnEnable()
        {
            // Setting IsSameTribe first keeps the same-tribe display for the own tribe passed to
            // Set.
            IsSameTribe = true;
            Set(TribeViewModel.Tribe);
        }
    }
}
