/*
 * Wraps a derelict encounter manager for views, exposing its visited derelict modules and
 * forwarding removal requests to it. Set rebinds event subscriptions only when a different manager
 * instance is passed, so setting the same one again just refreshes the views.
 */
using System.Collections.Generic;
using PC.Buildings;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
  public partial class PCDerelictEncounterManagerViewModel : MVVMGenericDefaultViewModel<PCBuildingDerelictEncounterManager>
  {
    public override void Set(PCBuildingDerelictEncounterManager model)
    {
      bool setForSameObject = ReferenceEquals(Model, model);
      if(!setForSameObject)
        UnbindFromEvents();

      Model = model;
            
      if(!setForSameObject)
        BindToEvents();
            
      InvokeEventModelViewChanged();
    }

    [VM.MVVM.MVVMBiding] 
    public bool ShowDerelictApproachModule => !Model.VisitedDerelicModules().IsNullOrEmpty();
    [VM.MVVM.MVVMBiding] 
    public List<PCBuildingDerelictModule> ActiveDerelictEncounters
    {
      get
      {
        List<PCBuildingDerelictModule> modules = new List<PCBuildingDerelictModule>();
        // Returns a new list filled from the manager's result, so views never hold the collection
        // the manager returned.
        modules.AddRange(Model.VisitedDerelicModules());
        
        return modules;
      }
    }

    public void RemoveDerelictCommand(PCBuildingDerelictModule derelictModule)
    {
      // Does nothing when no manager is set.
      if (!Model)
        return;

      Model.RemoveDerelict(derelictModule);
    }
  }
}
