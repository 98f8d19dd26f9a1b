/*
 * Exposes a deposit group to a gathering panel: its resource set, logistic priority, active
 * gathering-speed traits, storage-limit text and worker counts, with UI actions to delete the
 * group, toggle gathered resources and show or hide detail panels. Set moves the worker-count
 * subscription to the new group and subscribes to trait activation changes, which refresh the view
 * only while the object is active and the trait modifies gathering speed.
 */
namespace PC.ViewModels
{
  using System.Collections.Generic;
  using Buildings;
  using Extensions;
  using Logistics;
  using Traits;
  using UnityEngine;
  using VM.MVVM;

  public class PCScavengeViewModel : MVVMGenericDefaultViewModel<IDepositGroup>
  {
    [SerializeField]
    private GameObject Description;
    [SerializeField]
    private GameObject AffectedBy;

    [MVVMBiding]
    public PCResourceSet ResourceSet => Model?.ResourceSet;

    [MVVMBiding]
    public PCLogisticPriority Priority => Model?.LogisticPriority;
    /// <summary>
    /// The level compared with 4 here also picks the reduce-priority text in PriorityDescription;
    /// any other level shows the boost text.
    /// </summary>
    [MVVMBiding]
    public bool IsVeryHighPriority => this.Priority && this.Priority.GetPriority(false) == 4;

    [MVVMBiding]
    public List<PCTraitInstance> Traits => this.TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.RESOURCE_GATHERING_SPEED_MODIFIER, true);
    [MVVMBiding]
    public bool IsAffectedByTraits => this.Traits.Count > 0;

    /// <summary>
    /// A PCDepositGroup may be deleted when it allows it or holds no resources; any other
    /// IDepositGroup gives false.
    /// </summary>
    [MVVMBiding]
    public bool CanDepositGroupBeDeleted => Model is PCDepositGroup ? ((PCDepositGroup)Model).CanBeDeleted() || ((PCDepositGroup)Model).ResourceSet.ValueByResource.IsNullOrEmpty() : false;

    [MVVMBiding]
    public PCDepositGroup DepositGroupBind => DepositGroup as PCDepositGroup;

    [MVVMBiding]
    public string PriorityDescription => this.Priority.GetPriority(false) != 4 ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Boost_Priority_Description.GetTranslationFromId() : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Reduce_Priority_Description.GetTranslationFromId();


    [MVVMBiding]
    public PCRelatedStorageWorkforceModel RelatedStorageWorkforceModel { get; set; }

    // Storage fulfillment
    [MVVMBiding]
    public string ResourceLimitReachedText
    {
      get
      {
        string text = "";
        if (ResourceSet.ValueByResource.HaveSomeResources())
        {
          foreach (PCResource resource in ResourceSet.GetResourcesArray())
          {
            // A resource is full when its value reaches its limit; its text icon fills the
            // "Resource" parameter of the localized notification.
            if (resource.GetResourceValue() >= resource.ResourceLimit)
            {
              Dictionary<string, string> textParams = new();

              string varTxtIcon = resource.Asset.TextIcon;

              textParams.Add("Resource", varTxtIcon);


              text += LocalizationStaticKeys.NOTIFICATIONS_StorageLimitReached_Notification.GetTranslationFromId(textParams);
            }
            if (!text.IsNullOrEmpty())
            {
              text += "\n";
            }
          }
        }
        return text;
      }
    }
    // Workforces slider
    [MVVMBiding]
    public string CurrentWorkersCountString
    {
      get
      {
        return Model.CurrentWorkersCount.ToString();
      }
    }

    [MVVMBiding]
    public string WorkforcesInDepositsInGroupCountString
    {
      get
      {
        int workforces_amount = 0;
        // Sums the primary workforce slots of every deposit's building, skipping buildings without
        // one; buildings with 4 and 6 slots give "/10".
        foreach (var deposit in Model.DepositInstances)
        {
          var deposit_building = deposit.GetBuildingInstance();
          var workforce = deposit_building.GetPrimaryWorkforce();

          if (workforce)
            workforces_amount = workforces_amount + workforce.GetWorkforceSlots();
        }

        return "/" + workforces_amount.ToString();
      }
    }

    [Zenject.Inject]
    private PCTraitsManager TraitsManager;

    public IDepositGroup DepositGroup => Model;

    public void Refresh()
    {
      this.InvokeEventModelViewChanged();
    }

    /// <summary>
    /// The group argument is ignored; both overloads only notify the view.
    /// </summary>
    public void Refresh(PCDepositGroup depositGroup)
    {
      this.InvokeEventModelViewChanged();
    }

    public override void Set(IDepositGroup model)
    {
      if (Model != null)
      {
        Model.EventCurrentWorkersCountChanged -= Refresh;
      }
      // A null model only detaches the old group's worker handler; Model keeps the old group and
      // no notification is sent.
      if (model == null)
      {
        return;
      }
      this.Model = model;
      // Any earlier trait subscription is dropped first so only one stays until OnDestroy.
      this.TraitsManager.GetState().EventActiveTraitsChanged -= this.OnActiveTraitsChanged;
      this.TraitsManager.GetState().EventActiveTraitsChanged += this.OnActiveTraitsChanged;
      Model.EventCurrentWorkersCountChanged += Refresh;
      base.Set(Model);
      // Rebuilt on every Set so the workforce binding follows the new group; no structure instance
      // is attached.
      RelatedStorageWorkforceModel = new PCRelatedStorageWorkforceModel
      {
        StructureInstance = null,
        DepositGroup = DepositGroupBind
      };
    }

    public void OnGroupDeleteClicked()
    {
      Model?.Dispose();
    }

    public void OnHideBaseInformationToggle(bool toggle)
    {
      if (this.Description != null)
      {
        this.Description.SetActive(toggle);
      }
      // The traits panel is toggled only when some trait affects gathering speed.
      if (this.IsAffectedByTraits && this.AffectedBy != null)
      {
        this.AffectedBy.SetActive(toggle);
      }
    }

    private void OnActiveTraitsChanged(PCTraitInstance trait, bool activation)
    {
      // activeSelf checks this object's own flag, so an object hidden only through a parent still
      // refreshes.
      if (!base.gameObject.activeSelf || trait.FunctionalType != PCDataTraitsTuple.EFunctionalType.RESOURCE_GATHERING_SPEED_MODIFIER)
      {
        return;
      }
      base.InvokeEventModelViewChanged();
    }

    private void OnDestroy()
    {
      this.TraitsManager.GetState().EventActiveTraitsChanged -= this.OnActiveTraitsChanged;
    }

    private void OnDisable()
    {
      if (Model != null)
      {
        // The trait handler is not dropped here, so trait changes still reach a disabled view,
        // where the activeSelf check filters them out.
        Model.EventCurrentWorkersCountChanged -= Refresh;
      }
    }

    public void OnResourceToggled(PCResource resource, bool toggle)
    {
      if (Model != null)
      {
        Model.SetResourceGathering(resource, toggle, false);
      }
    }
  }
}
