/*
 * Holds one storage's pending logistics tasks, grouped for a view into construction commands,
 * scavenge requests, explore and event requests, and stockpile resource transfers. Callers add and
 * remove entries through paired Assign and Remove methods, and listeners redraw on
 * EventModelChanged, which every property setter and most mutations raise. Road or foundation
 * content is clustered into groups of neighbouring structure instances, and groups are merged when
 * a new piece touches several of them. Deposit groups are subscribed on first use, so that when
 * one is disposed its entry is dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Buildings;
using PC.Logistics;
using Sirenix.Utilities;
using UnityEngine;

namespace PC.ViewModels
{
  /// <summary>
  /// Appending a request to a list that already exists under a dictionary key returns without
  /// raising EventModelChanged. Only a new key, a removed key, or a change to the explore, event or
  /// construction lists raises it.
  /// </summary>
  public class PCStorageTasksModel
  {
    // ------------------------------- Field & Props -------------------------------

    public event Action EventModelChanged;

    public PCLogisticRequestReceiver RequestReceiver;

    /// <summary>
    /// The getters hand out the live collections, so code that edits them directly can call this to
    /// notify listeners afterwards.
    /// </summary>
    public void InvokeEventModelChanged()
    {
        EventModelChanged?.Invoke();
    }

    /// <summary>
    /// The setter raises EventModelChanged even when the new value equals the current one.
    /// </summary>
    public EActiveTaskGroup ActiveTaskGroup
    {
      get => _ActiveTaskGroup;
      set
      {
        _ActiveTaskGroup = value;
        EventModelChanged?.Invoke();
      }
    }

    public enum EActiveTaskGroup
    {
      ConstructionGroup,
      VentureGroup,
      StockpileGroup
    }

    public PCStructureInstance StorageInstance;

    public Dictionary<PCBuildingDerelictModulesController, List<PCLogisticRequest>>
      DerelictScavengeRequestsDictionary
    {
      get => _DerelictScavengeRequestsDictionary;
      set
      {
        _DerelictScavengeRequestsDictionary = value;
        EventModelChanged?.Invoke();
      }
    }

    public Dictionary<IDepositGroup, List<PCLogisticRequest>> DepositScavengeRequestsDictionary
    {
      get => _DepositScavengeRequestsDictionary;
      set
      {
        _DepositScavengeRequestsDictionary = value;
        EventModelChanged?.Invoke();
      }
    }

    public List<PCLogisticRequestExplore> LogisticExploreRequests
    {
      get => _LogisticExploreRequests;
      set
      {
        _LogisticExploreRequests = value;
        EventModelChanged?.Invoke();
      }
    }
    
    public List<PCLogisticRequestEvent> LogisticEventRequests
    {
      get => _LogisticEventRequests;
      set
      {
        _LogisticEventRequests = value;
        EventModelChanged?.Invoke();
      }
    }

    public Dictionary<PCResourceStructureInstanceManager, List<PCLogisticRequest>>
      StockpileResourceTransferDictionary
    {
      get => _StockpileResourceTransferDictionary;
      set
      {
        _StockpileResourceTransferDictionary = value;
        EventModelChanged?.Invoke();
      }
    }

    public List<PCConstructionTaskModel> ConstructionCommandStructureInstances
    {
      get => _ConstructionCommandStructureInstances;
      set
      {
        _ConstructionCommandStructureInstances = value;
        EventModelChanged?.Invoke();
      }
    }

    /// <summary>
    /// The view opens on the stockpile tab until ActiveTaskGroup is set.
    /// </summary>
    private EActiveTaskGroup _ActiveTaskGroup = EActiveTaskGroup.StockpileGroup;


    private Dictionary<PCBuildingDerelictModulesController, List<PCLogisticRequest>>
      _DerelictScavengeRequestsDictionary = new Dictionary<PCBuildingDerelictModulesController, List<PCLogisticRequest>>();

    private Dictionary<IDepositGroup, List<PCLogisticRequest>> _DepositScavengeRequestsDictionary =
      new Dictionary<IDepositGroup, List<PCLogisticRequest>>();

    private List<PCLogisticRequestExplore> _LogisticExploreRequests = new List<PCLogisticRequestExplore>();
    private List<PCLogisticRequestEvent> _LogisticEventRequests = new List<PCLogisticRequestEvent>();

    private Dictionary<PCResourceStructureInstanceManager, List<PCLogisticRequest>>
      _StockpileResourceTransferDictionary = new Dictionary<PCResourceStructureInstanceManager, List<PCLogisticRequest>>();

    private List<PCConstructionTaskModel> _ConstructionCommandStructureInstances = new List<PCConstructionTaskModel>();

    #region Road

    /// <summary>
    /// The duplicate check looks only inside StructureContentGroup sets. Content held by a
    /// single-instance model through StructureContent is not matched here.
    /// </summary>
    public void AssignRoadConstructionCommandToModel(PCStructureContent structureContent)
    {
      if (ConstructionCommandStructureInstances.FindIndex(e =>
            !e.StructureContentGroup.IsNullOrEmpty() && e.StructureContentGroup.Contains(structureContent)) >= 0) return;

      AssignGroupCommandToModel(structureContent);
    }

    private void AssignGroupCommandToModel(PCStructureContent structureContent)
    {
      // The task type is chosen from the runtime type: a production cycle command becomes
      // ConstructionCommand and anything else becomes FoundationConstruction. Groups of different
      // types are never merged.
      var taskType = structureContent is PCConstructionProductionCycleCommand
        ? PCConstructionTaskModel.ITaskType.ConstructionCommand
        : PCConstructionTaskModel.ITaskType.FoundationConstruction;
      AddRoadStructureToGroup(structureContent, taskType);
      EventModelChanged?.Invoke();
    }

    /// <summary>
    /// The content is removed from the first group that contains it, and the group is dropped once
    /// empty. StructureContentGroupCountInitial is not decremented, so it keeps the number of
    /// pieces ever added.
    /// </summary>
    public void RemoveRoadConstructionCommandFromModel(PCStructureContent structureContent)
    {
      var index =
        ConstructionCommandStructureInstances.FindIndex(e =>
          !e.StructureContentGroup.IsNullOrEmpty() && e.StructureContentGroup.Contains(structureContent));
      if (index < 0) return;

      ConstructionCommandStructureInstances[index].StructureContentGroup.Remove(structureContent);

      if (!ConstructionCommandStructureInstances[index].StructureContentGroup.Any())
        ConstructionCommandStructureInstances.RemoveAt(index);

      EventModelChanged?.Invoke();
    }

    private void AddRoadStructureToGroup(PCStructureContent structureContent, PCConstructionTaskModel.ITaskType taskType)
    {
      // Only non-empty groups with the same task type can absorb the new content.
      var structureContentRequestModels = ConstructionCommandStructureInstances
        .Where(c => !c.StructureContentGroup.IsNullOrEmpty() && c.TaskType == taskType).ToList();
      var groupCounts = structureContentRequestModels.Count();

      if (groupCounts <= 0)
      {
        CreateNewGroupModel(structureContent, taskType);
        return;
      }

      var structureInstancesToMerge = new List<PCConstructionTaskModel>();
      var structureInstance = structureContent.GetStructureInstance();

      // This flag makes the new piece count once toward the initial total even when it joins
      // several groups. For example, with neighbours A (count 3) and B (count 2), A becomes 4,
      // then merging B gives 4 + 2 = 6.
      var isIncrementGroupAct = false;
      for (var i = 0; i < groupCounts; i++)
      {
        // A group is joined only if the new piece's structure instance neighbours that group's
        // instances.
        if (!structureInstance.IsNeighbour(structureContentRequestModels[i].StructureInstanceGroup)) continue;
        structureContentRequestModels[i].StructureContentGroup.Add(structureContent);
        if (!isIncrementGroupAct)
        {
          structureContentRequestModels[i].StructureContentGroupCountInitial += 1;
          isIncrementGroupAct = true;
        }

        structureInstancesToMerge.Add(structureContentRequestModels[i]);
      }

      // When no existing group is adjacent, the piece starts its own group.
      if (structureInstancesToMerge.Count == 0)
      {
        CreateNewGroupModel(structureContent, taskType);
        return;
      }

      if (structureInstancesToMerge.Count > 1)
      {
        // Every extra matched group is folded into the first and removed from the list. The new
        // piece was already added to each of them, so when the sets are HashSets, as
        // CreateNewGroupModel makes them, it ends up in the merged set once.
        for (var i = 1; i < structureInstancesToMerge.Count; i++)
        {
          ConstructionCommandStructureInstances.Remove(structureInstancesToMerge[i]);
          structureInstancesToMerge[0].StructureContentGroup.AddRange(structureInstancesToMerge[i].StructureContentGroup);
          structureInstancesToMerge[0].StructureContentGroupCountInitial +=
            structureInstancesToMerge[i].StructureContentGroupCountInitial;
        }
      }
    }

    /// <summary>
    /// A new group starts with its initial count at 1, matching its single member.
    /// </summary>
    private void CreateNewGroupModel(PCStructureContent structureContent, PCConstructionTaskModel.ITaskType taskType)
    {
      var newModel = new PCConstructionTaskModel()
      {
        StructureContentGroup = new HashSet<PCStructureContent>(){structureContent},
        StructureContentGroupCountInitial = 1,
        TaskType = taskType
      };
      ConstructionCommandStructureInstances.Add(newModel);
    }

    #endregion

    #region Normal

    /// <summary>
    /// There is one model per structure instance. The duplicate check compares instances, so a
    /// second content for the same instance is ignored.
    /// </summary>
    public void AssignConstructionCommandToModel(PCStructureContent structureContent)
    {
      var structureInstance = structureContent.GetStructureInstance();
      if (ConstructionCommandStructureInstances.FindIndex(e => e.StructureInstance == structureInstance) >= 0) return;

      AssignCommandToModel(structureContent);
    }

    private void AssignCommandToModel(PCStructureContent structureContent)
    {
      var newModel = new PCConstructionTaskModel()
      {
        StructureContent = structureContent
      };
      ConstructionCommandStructureInstances.Add(newModel);
      EventModelChanged?.Invoke();
    }

    public void RemoveConstructionCommandFromModel(PCStructureContent structureContent)
    {
      // Removal matches by content, while assignment checks by structure instance.
      var index = ConstructionCommandStructureInstances.FindIndex(e => e.StructureContent == structureContent);
      if (index < 0) return;

      ConstructionCommandStructureInstances.RemoveAt(index);
      EventModelChanged?.Invoke();
    }

    #endregion

    /// <summary>
    /// The handler unsubscribes first so that it runs once per group. The derelict entry is found
    /// by matching the group's first covered building. That entry is removed only when its list is
    /// empty; otherwise the deposit-group key is removed if it is present.
    /// </summary>
    private void HandleDisposeDepositGroup(PCDepositGroup depositGroup)
    {
      depositGroup.EventGroupDisposed -= HandleDisposeDepositGroup;

      var derelictController = DerelictScavengeRequestsDictionary.Keys.FirstOrDefault(d =>
        d.RelatedBuildingInstance == depositGroup.CoveredBuildings.FirstOrDefault());
      // This uses Unity's object truthiness, so a destroyed controller counts as absent.
      if (derelictController)
      {
        if (!DerelictScavengeRequestsDictionary[derelictController].IsNullOrEmpty()) return;

        DerelictScavengeRequestsDictionary.Remove(derelictController);
        EventModelChanged?.Invoke();
      }
      else
      {
        if (DepositScavengeRequestsDictionary.Keys.Contains(depositGroup) == false) return;
        DepositScavengeRequestsDictionary.Remove(depositGroup);
        EventModelChanged?.Invoke();
      }
    }

    public void AssignExploreRequestsToModel(PCLogisticRequestExplore exploreRequest)
    {
      // Reference equality keeps the same request from being listed twice.
      if (LogisticExploreRequests.FindIndex(e => e == exploreRequest) >= 0) return;
      LogisticExploreRequests.Add(exploreRequest);
      EventModelChanged?.Invoke();
    }

    public void RemoveExploreRequestsFromModel(PCLogisticRequestExplore exploreRequest)
    {
      var index = LogisticExploreRequests.FindIndex(e => e == exploreRequest);
      if (index < 0) return;
      LogisticExploreRequests.RemoveAt(index);
      EventModelChanged?.Invoke();
    }
    
    public void AssignEventRequestsToModel(PCLogisticRequestEvent eventRequest)
    {
      // Uses the same duplicate guard as the explore list.
      if (LogisticEventRequests.FindIndex(e => e == eventRequest) >= 0) return;
      LogisticEventRequests.Add(eventRequest);
      EventModelChanged?.Invoke();
    }

    public void RemoveEventRequestsFromModel(PCLogisticRequestEvent eventRequest)
    {
      var index = LogisticEventRequests.FindIndex(e => e == eventRequest);
      if (index < 0) return;
      LogisticEventRequests.RemoveAt(index);
      EventModelChanged?.Invoke();
    }

    /// <summary>
    /// A derelict provider takes precedence over a deposit instance. A request with neither is
    /// ignored.
    /// </summary>
    public void AssignScavengeRequestsToModel(PCLogisticRequestScavenge request)
    {
      //check for -> Derelics
      var derelictController = request.GetProviderDerelictModulesController();
      if (derelictController)
      {
        if (DerelictScavengeRequestsDictionary.ContainsKey(derelictController))
        {
          if (DerelictScavengeRequestsDictionary[derelictController].Contains(request) == false)
            DerelictScavengeRequestsDictionary[derelictController].Add(request);
          return;
        }

        // The first request for a controller creates its list and hooks the scavenging group's
        // disposal.
        DerelictScavengeRequestsDictionary.Add(derelictController, new List<PCLogisticRequest>() {request});

        var depositGroup = derelictController.ScavengingGroup;
        if (depositGroup)
        {
          // Unsubscribing before subscribing keeps the handler from being attached twice if the
          // key is re-added later.
          depositGroup.EventGroupDisposed -= HandleDisposeDepositGroup;
          depositGroup.EventGroupDisposed += HandleDisposeDepositGroup;
        }

        EventModelChanged?.Invoke();

        return;
      }

      var depositInstance = request.GetDepositInstance();
      // The deposit path keys by the deposit's related group rather than by the instance, so
      // requests on several deposits of one group share a list.
      if (depositInstance)
      {
        var depositInstanceGroup = depositInstance.GetRelatedDepositGroup();
        if (depositInstanceGroup != null)
        {
          if (DepositScavengeRequestsDictionary.ContainsKey(depositInstanceGroup))
          {
            if (DepositScavengeRequestsDictionary[depositInstanceGroup].Contains(request) == false)
              DepositScavengeRequestsDictionary[depositInstanceGroup].Add(request);
            return;
          }

          DepositScavengeRequestsDictionary.Add(depositInstanceGroup, new List<PCLogisticRequest>() {request});

          // Subscribes the disposal handler on the first request for this group, so the key can be
          // dropped when the group is disposed.
          depositInstanceGroup.EventGroupDisposed -= HandleDisposeDepositGroup;
          depositInstanceGroup.EventGroupDisposed += HandleDisposeDepositGroup;
          EventModelChanged?.Invoke();
        }
      }
    }

    /// <summary>
    /// This requires that the request was assigned earlier: the indexers throw KeyNotFoundException
    /// for a key that is not present.
    /// </summary>
    public void RemoveScavengeRequestsFromModel(PCLogisticRequestScavenge request)
    {
      var derelictController = request.GetProviderDerelictModulesController();
      if (derelictController)
      {
        DerelictScavengeRequestsDictionary[derelictController].Remove(request);
        // A derelict entry is removed here only when its list is empty and its scavenging group no
        // longer exists. Otherwise the entry stays until HandleDisposeDepositGroup runs.
        if (DerelictScavengeRequestsDictionary[derelictController].IsNullOrEmpty() &&
            !derelictController.ScavengingGroup)
        {
          DerelictScavengeRequestsDictionary.Remove(derelictController);
          EventModelChanged?.Invoke();
        }
      }
      else
      {
        // The deposit path only removes the request from the list. It neither drops an empty key
        // nor raises EventModelChanged, leaving cleanup to the disposal handler.
        var depositInstance = request.GetDepositInstance();
        if (depositInstance)
        {
          var depositElementGroup = depositInstance.GetRelatedDepositGroup();
          if (depositElementGroup != null)
            DepositScavengeRequestsDictionary[depositElementGroup].Remove(request);
        }
      }
    }

    /// <summary>
    /// Only providers that are PCResourceStructureInstanceManager are tracked; other providers make
    /// this a no-op.
    /// </summary>
    public void AssignStockpileResourceToModel(PCLogisticRequestResource request)
    {
      var resourceStructureInstance = request.GetProvider() as PCResourceStructureInstanceManager;
      if (resourceStructureInstance)
      {
        if (StockpileResourceTransferDictionary.ContainsKey(resourceStructureInstance))
        {
          if (!StockpileResourceTransferDictionary[resourceStructureInstance].Contains(request))
            StockpileResourceTransferDictionary[resourceStructureInstance].Add(request);
          return;
        }

        StockpileResourceTransferDictionary.Add(resourceStructureInstance, new List<PCLogisticRequest>() {request});
        EventModelChanged?.Invoke();
      }
    }

    /// <summary>
    /// The provider key is dropped, and listeners are notified, only when its last request is
    /// removed.
    /// </summary>
    public void RemoveStockpileResourceFromModel(PCLogisticRequestResource request)
    {
      var resourceStructureInstance = request.GetProvider() as PCResourceStructureInstanceManager;
      if (resourceStructureInstance)
      {
        StockpileResourceTransferDictionary[resourceStructureInstance].Remove(request);
        if (!StockpileResourceTransferDictionary[resourceStructureInstance].IsNullOrEmpty()) return;
        StockpileResourceTransferDictionary.Remove(resourceStructureInstance);
        EventModelChanged?.Invoke();
      }
    }
  }
}
