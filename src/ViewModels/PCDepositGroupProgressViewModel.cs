/*
 * Reports how much of a deposit group has been scavenged by comparing the summed current amounts
 * of its resources with the group's initial total. Set unsubscribes from the previous group's
 * deposits, stores the new model and subscribes to each deposit's value-change and removal events.
 * Any value change raises a view refresh, and a removed deposit drops only its own handlers.
 */
using PC.Buildings;
using System.Collections.Generic;
using UnityEngine;
using VM;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCDepositGroupProgressViewModel : MVVMGenericDefaultViewModel<IDepositGroup>
    {
        private IReadOnlyCollection<PCResourceDepositInstance> DepositInstances => Model.DepositInstances;

        private void Refresh(PCResource resource, int __)
        {
            InvokeEventModelViewChanged();
        }  

        /// <summary>
        /// Fraction taken so far: with 30 left of an initial 120, |30/120 - 1| gives 0.75.
        /// </summary>
        [MVVMBiding]
        public float DepositScavengePercentage => Mathf.Abs((float)GetCurrentResourcesCount() / GetResourcesInitialValue() - 1f);

        public override void Set(IDepositGroup model)
        {
            UnbindFromEvents();
            base.Set(model);
            BindToEvents();
        }

        /// <summary>
        /// Adds GetAmount over every resource in the group, so an empty group sums to 0.
        /// </summary>
        private int GetCurrentResourcesCount()
        {
            var sum = 0;

            foreach (var item in Model.Resources)
            {
                sum += item.GetAmount();
            }

            return sum;
        }

        private int GetResourcesInitialValue()
        {
            // Only a concrete PCDepositGroup carries an initial total; any other group yields -1.
            if (Model is PCDepositGroup depositGroup)
            {
                return depositGroup.InitialValueOfResources;
            }

            return -1;
        }

        /// <summary>
        /// Unbinding before clearing Model matters, because UnbindFromEvents needs the model to
        /// reach its deposits.
        /// </summary>
        private void OnDisable()
        {
            UnbindFromEvents();
            Model = null;
        }

        private void BindToEvents()
        {
            if (Model is null)
            {
                return;
            }

            foreach (var deposit in DepositInstances)
            {
                deposit.EventResourceValueChanged += Refresh;
                deposit.EventNonSerializedDepositRemoved += OnDepositRemoved;
            }
        }

        private void UnbindFromEvents()
        {
            if (Model is null)
            {
                return;
            }

            foreach (var deposit in DepositInstances)
            {
                deposit.EventNonSerializedDepositRemoved -= OnDepositRemoved;
                deposit.EventResourceValueChanged -= Refresh;
            }
        }

        /// <summary>
        /// Detaches just this deposit; the others in the group stay bound.
        /// </summary>
        private void OnDepositRemoved(PCResourceDepositInstance depositInstance)
        {
            depositInstance.EventNonSerializedDepositRemoved -= OnDepositRemoved;
            depositInstance.EventResourceValueChanged -= Refresh;
        }
    }
}
