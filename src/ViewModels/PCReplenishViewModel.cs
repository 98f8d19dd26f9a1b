/*
 * Passes the empty-state changes of a replenish controller's related deposit instance on to a
 * UnityEvent set in the Inspector, so scene objects can react without holding the controller. Set
 * moves the subscription from the old model's deposit to the new one, and OnEnable and OnDisable
 * add and drop it as the component is enabled and disabled.
 */
namespace PC.ViewModels
{
  using UnityEngine;
  using UnityEngine.Events;
  using VM.MVVM;

  /// <summary>
  /// ViewModel of a resource deposit replenish controller. Raises an event when the related deposit instance changes its empty state.
  /// </summary>
  public class PCReplenishViewModel : MVVMGenericDefaultViewModel<PCResourceDepositInstanceReplenishController>
  {
    [SerializeField]
    private UnityEvent EventDepositEmptyStateChanged;

    public override void Set (PCResourceDepositInstanceReplenishController model)
    {
        if(Model)
            Model.RelatedDepositInstance.EventNonSerializedHeapEmptyStateChanged -= OnDepositEmptyStateChanged;

        base.Set (model);

        if(!Model)
            return;

        // Removing before adding keeps a single subscription however Set and OnEnable interleave
        // for the same deposit.
        Model.RelatedDepositInstance.EventNonSerializedHeapEmptyStateChanged -= OnDepositEmptyStateChanged;
        Model.RelatedDepositInstance.EventNonSerializedHeapEmptyStateChanged += OnDepositEmptyStateChanged;
    }

    private void OnDepositEmptyStateChanged(PCResourceDepositInstance depositInstance)
    {
      // The deposit argument is dropped; listeners only learn that some change happened.
      this.EventDepositEmptyStateChanged.Invoke ();
    }

    private void OnEnable()
    {
        if (Model)
        {
            Model.RelatedDepositInstance.EventNonSerializedHeapEmptyStateChanged -= OnDepositEmptyStateChanged;
            Model.RelatedDepositInstance.EventNonSerializedHeapEmptyStateChanged += OnDepositEmptyStateChanged;
        }
    }

    private void OnDisable()
    {
        if (Model)
        {
            Model.RelatedDepositInstance.EventNonSerializedHeapEmptyStateChanged -= OnDepositEmptyStateChanged;
        }
    }
  }
}
