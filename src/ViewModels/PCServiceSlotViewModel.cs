/*
 * Shows one service slot as a citizen paired with a flag telling whether the slot is in use. Set
 * binds to the citizen's health need, so need value changes and time-milestone progress refresh
 * the view; Unbind, run for the previous citizen and in OnDisable, drops both listeners.
 */
namespace PC.ViewModels
{
  using Citizens;
  using PC.Citizens.Needs;
  using Extensions;
  using UnityEngine;
  using UnityEngine.UI;
  using VM.MVVM;
  using VM.VMScriptableObjects;
  using I2.Loc;

  public class PCServiceSlotViewModel : MVVMGenericDefaultViewModel<System.Collections.Generic.KeyValuePair<PCCitizen, bool>>
  {
    PCCitizenNeedInstance HealthNeed = null;
    [Zenject.Inject]
    private PCTimeManager TimeManager;

    [SerializeField]
    Image CitizenHealingBar;

    public override void Set(System.Collections.Generic.KeyValuePair<PCCitizen, bool> model)
    {
        // The first Set sees a default pair whose key is null, so nothing is unbound.
        if (Model.Key != null)
            Unbind();

        if (model.Key != null)
        {
            HealthNeed = model.Key.NeedManager.GetHealthNeed();
            Bind();
        }

        base.Set(model);
    }

    private void OnDisable()
    {
        Unbind();
    }

    private void Unbind()
    {
        // Listeners exist only while a health need is held, so a second Unbind after OnDisable
        // does nothing.
        if (HealthNeed)
        {
            TimeManager.RemoveStateTimeMilestoneProgressUpdatedListener(RefreshTime);
            HealthNeed.ValueChanged -= Refresh;
            HealthNeed = null;
        }
    }

    private void Bind()
    {
        TimeManager.AddStateTimeMilestoneProgressUpdatedListener(RefreshTime);
        HealthNeed.ValueChanged -= Refresh;
        HealthNeed.ValueChanged += Refresh;
    }

    void Refresh(PCCitizenNeedInstance needInstance)
    {
      InvokeEventModelViewChanged();
    }

    void RefreshTime(int obj)
    {
        //This prevents us updating the UI more than needed
        if (!this.TimeManager.GetState().IsUpdating || (this.TimeManager.GetState().IsUpdating && this.TimeManager.WillBeAnotherTickInThisFrame == false))
        {
          InvokeEventModelViewChanged();
        }
    }

    [MVVMBiding]
    public bool CitizenIsHealingInHospital => CitizenUsingSlot && Model.Key.CitizenDiseaseManager.IsCurrentlyCuringInHospital();

    [MVVMBiding]
    public bool CitizenUsingSlot => Model.Value;

    [MVVMBiding]
    public PCCitizen Citizen => Model.Key;

    /// <summary>
    /// Inverts the need into a 0-to-1 fraction: a need value of 25 gives (25 - 100) * -1 / 100 =
    /// 0.75, and 100 gives 0; without a need it is 0.
    /// </summary>
    [MVVMBiding]
    public float HealthNeedValue => HealthNeed ? ((HealthNeed.Value - 100) * -1f / 100f) : 0;

    [MVVMBiding]
    public float HealthNeedBarValue
    {
      get
      {
        float cur_values_percentage = 0;
        if (HealthNeed)
        {
          // The bar shows the finalization progress of the owner's current need activity, or 0
          // when that command is not a need activity or has no finalization event.
          var health_control = HealthNeed.Owner.NeedManager.CurrentExecutionCommand as PCCitizenNeedActivityExecutionData;
          if (health_control != null && health_control.GetActivityFinalizationEvent)
          {
            cur_values_percentage = health_control.GetActivityFinalizationEvent.Percent;
          }
        }
        return cur_values_percentage;
      }
    }
    
    [MVVMBiding]
    public Color ServiceSlotColor
    {
      get
      {
        if (CitizenUsingSlot)
        {
          return new Color(1, 1, 1, 1);
        }
        // White while a citizen uses the slot, grey with full alpha otherwise.
        return new Color(138f / 255f, 140f / 255f, 143f / 255f);
      }
    }

    public static string HealingFulfillmentId = "HospitalFulfillment";
    public static string IsolationFulfillmentId = "IsolationFulfillment";
  }
}
