/*
 * Exposes a derelict-building controller's scavenge progress to bindings and refreshes bound views
 * each time the controller reports progress.
 */
namespace PC.ViewModels
{
  using Buildings;
  using Extensions;
  using UnityEngine;
  using VM.MVVM;

  /// <summary>
  /// ViewModel used to display scavenge progress. Used by the Derelict Buildings resource gathering module.
  /// </summary>
  public class PCScavengingProgressViewModel : MVVMGenericDefaultViewModel<PCBuildingDerelictModulesController>
  {
    [MVVMBiding]
    public float ScavengingProgress
    {
      get
      {
        if (!Model)
          return 0;

        // Zero or negative progress shows as 0; larger values pass through unclamped.
        if (Model.ScavengeProgressPercent <= 0)
          return 0;

        return Model.ScavengeProgressPercent;
      }
    }

    public void Refresh()
    {
      this.InvokeEventModelViewChanged();
    }

    public override void Set(PCBuildingDerelictModulesController model)
    {
      if (model != null)
      {
        model.EventNonSerializedScavengeProgressUpdated += Refresh;
      }
      base.Set(model);
    }

    private void OnDisable()
    {
      // Detaching and clearing Model together means a re-enabled view reads 0 until Set runs
      // again.
      if (Model != null)
      {
        Model.EventNonSerializedScavengeProgressUpdated -= Refresh;
        Model = null;
      }
    }
  }
}
