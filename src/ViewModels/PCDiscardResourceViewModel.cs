/*
 * Exposes one resource and discard-model pair to UI bindings: icon, held and picked counts, the
 * remaining amount, and whether the plus and minus buttons apply. Button handlers change the
 * model's discard amount. The model's change event is then forwarded as a view refresh through the
 * subscription made in Set.
 */
using System.Collections.Generic;
using PC.Conditions;
using PC.Extensions;
using VM.MVVM;
using UnityEngine;

namespace PC.ViewModels
{
    public class PCDiscardResourceViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCResource, PCDiscardResourceModel>>
    {
        [MVVMBiding]
        public PCResource Resource
        {
            get
            {
                if (!Model.Key)
                    return null;
                return Model.Key;
            }
        }

        [MVVMBiding]
        public string Value => Model.Value.ResourceValue.ToString();

        [MVVMBiding]
        public string DifferenceValueString => $"({DifferenceValue})";
        
        [MVVMBiding]
        public string DiscardValue => Model.Value.DiscardValue.ToString();
        
        [MVVMBiding]
        public int DifferenceValue => Mathf.Max(0, Model.Value.DifferenceValue);
        
        [MVVMBiding]
        public Sprite ResourceIcon => Model.Key.Icon;

        [MVVMBiding]
        public bool CanAddToDiscardPile => Model.Value.ResourceValue > Model.Value.DiscardValue;

        [MVVMBiding]
        public bool CanSubtractFromDiscardPile => Model.Value.DiscardValue > 0;
        
        /// <summary>
        /// Detaches from the previous model before replacing it, so an old model no longer
        /// refreshes this view.
        /// </summary>
        public override void Set(KeyValuePair<PCResource, PCDiscardResourceModel> model)
        {
            if (this.Model.Value != null)
            {
                this.Model.Value.EventDiscardValueChanged -= this.InvokeEventModelViewChanged;
            }
            
            base.Set(model);
            
            if (this.Model.Value != null)
            {
                // Removing first keeps a single subscription even if the same model is set twice.
                this.Model.Value.EventDiscardValueChanged -= this.InvokeEventModelViewChanged;
                this.Model.Value.EventDiscardValueChanged += this.InvokeEventModelViewChanged;
            }
        }

        public void AddToDiscardPile()
        {
            Model.Value.DiscardValue++;
        }

        public void SubtractFromDiscardPile()
        {
            Model.Value.DiscardValue--;
        }

        public void SetAllResourcesToDiscard()
        {
            // Bypasses the model's pick-all cache, so the value that toggling pick-all off would
            // restore is not updated here.
            Model.Value.DiscardValue = Model.Value.ResourceValue;
        }

        public void SetNoResourcesToDiscard()
        {
            Model.Value.DiscardValue = 0;
        }
    }
}
