/*
 * Builds the resource set shown in the world-space deposit tooltip for a structure, a building or
 * a selected tile. UpdateResourceSet takes a gathering group's deposits when the building's active
 * function has one and stops there; otherwise it adds a production module's deposits in range, and
 * a non-null structure then refills the set from its own heaps or, when those are empty, from
 * deposits in range of its tile, reusing the last tile result by tile index. Every deposit or heap
 * it reads is subscribed for one change, which triggers a rebuild while the object is active. Set
 * creates the set, so bindings need Set first.
 */
namespace PC.ViewModels
{
  using System.Collections;
  using System.Linq;
  using PC.Buildings;
  using PC.Extensions;
  using PC.TerrainGrid;
  using UnityEngine;
  using VM;
  using VM.MVVM;
  using Zenject;

  /// <summary>
  /// Also know as: Resources to Extract. ViewModel that shows up in the deposites tooltip on the world space that shows info about deposital structures.
  /// </summary>
  public class PCResourcesToExtractViewModel : MVVMGenericDefaultViewModel<IStructureDetailsProvider>
  {
    [MVVMBiding]
    public PCResourceSet ResourceSet { get; set; }

    [Inject]
    private PCBuildingManager BuildingManager;
    [Inject]
    private PCResourceDepositManager ResourceDepositManager;
    [Inject]
    private PCTerrainGridSelectionManager TerrainGridSelectionManager;
    [Inject]
    PCClusterManager ClusterManager;
    [Inject]
    PCResourceSet.Factory ResourceSetFactory;
    [Inject]
    PCTerrainGridManager TerrainGridManager;
    [Inject]
    VM.VMSerializableScriptableObject.VMGenericFactory GenericFactory;
    [Inject]
    PCResourceDepositSpawnersManager SpawnersManager;
    [Inject]
    PCResourceDepositManager DepositManager;

    PCWorldObjectGridCoords SelectedObjectCoords_Temp;

    PCResourceSet CachedResourceSetsToExtract;
    /// <summary>
    /// -1 serves as the no-cached-tile marker; writing it forces the tile lookup in
    /// UpdateResourceSet to rebuild instead of reusing the cached set.
    /// </summary>
    private int CachedDataTileX = -1;
    private int CachedDataTileY = -1;

    public override void Set(IStructureDetailsProvider model)
    {
        // Runs before Model is replaced, so BuildingInstance still points at the old model's
        // building and its handlers are the ones removed.
        UnbindBuildingInstance();

        Model = model;
        if (model == null)
            return;

        if(!ResourceSet)
            ResourceSet = ResourceSetFactory.Create();

        // Forces the tile branch to recompute, since a new model on the same tile as the last one
        // would otherwise reuse a set built for the previous model.
        CachedDataTileX = -1;
        UpdateResourceSet();

        SelectedObjectCoords_Temp = VMScriptableObjectsPoolingManager.Instance.Create<PCWorldObjectGridCoords>(TerrainGridManager.GetState());
        SelectedObjectCoords_Temp.name = "SelectedObjectCoords_Temp";

        InvokeEventModelViewChanged();

        BindBuildingInstance();
    }

    private void OnDisable()
    {
        UnbindBuildingInstance();
        StopCoroutine(onPeriodicRefresh());

        DestroyImmediate(ResourceSet);
        ResourceSet = null;
        // ResourceSet and the cache are usually the same object; once it is destroyed above,
        // Unity's overloaded null test reads false here, so it is not destroyed twice.
        if(CachedResourceSetsToExtract)
            DestroyImmediate(CachedResourceSetsToExtract);

        Model = null;
    }

    private void BindBuildingInstance()
    {
        // Without a building the tooltip follows the terrain selection: each new selection
        // rebuilds the set and notifies the view.
        if (BuildingInstance == null)
        {
            TerrainGridSelectionManager.OnNewSelection += RequestRefresh;
            return;
        }

        if (!ResourcesSetsToExtract)
            return;

        // Only a resource-gathering active function gets a heap-state handler that rebuilds the
        // set; other functions rely on the per-deposit subscriptions made in UpdateResourceSet.
        var gathering_module = BuildingInstance.ActiveFunction as PCBuildingFunctionResourceGathering;
        if (gathering_module == null)
            return;

        gathering_module.GatheringGroupHandler.OnHeapStateChanged += UpdateResourceSet;
    }

    private void UnbindBuildingInstance()
    {
        // Detached whether or not a building exists, because Bind attached it whenever the
        // previous model had no building.
        TerrainGridSelectionManager.OnNewSelection -= RequestRefresh;

        if (BuildingInstance == null)
            return;

        var gathering_module = BuildingInstance.ActiveFunction as PCBuildingFunctionResourceGathering;
        if (gathering_module == null)
            return;

        gathering_module.GatheringGroupHandler.OnHeapStateChanged -= UpdateResourceSet;
    }

    private IEnumerator onPeriodicRefresh()
    {
        while (true)
        {
            RequestRefresh();
            yield return new WaitForSeconds(1f);
        }
    }

    private void RequestRefresh()
    {
        UpdateResourceSet();
        InvokeEventModelViewChanged();
    }

    [MVVMBiding]
    public PCStructureInstance StructureInstance => Model?.ProvideStructureInstance;
    /// <summary>
    /// Binds structure's context building instance or null if there is no building
    /// </summary>
    [MVVMBiding]
    public PCBuildingInstance BuildingInstance => Model?.ProvideBuildingInstance;
    /// <summary>
    /// Binds structure's context building or null if there is no building
    /// </summary>
    [MVVMBiding]
    public PCBuilding Building => Model?.ProvideBuilding;

    [MVVMBiding]
    public string NoResourcesAtDepositesTxt => LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Building_Deposites_NoResources.GetTranslationFromId();
    [MVVMBiding]
    public string NoResourcesAtDepositesTxtKey => LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Building_Deposites_NoResources;

    [MVVMBiding]
    public bool AnyResourcesSetsToExtract => ResourceSet.ValueByResource.Count() > 0;

    /// <summary>
    /// This and ShowResourcesNeedTimeToRespawnWarning split the same case, deposits needed but an
    /// empty set, and AnySpawnersInRange decides which of the two shows.
    /// </summary>
    [MVVMBiding]
    public bool ShowResourcesToExtractWarning => this.AnyDepositsNeeded && !AnyResourcesSetsToExtract && !AnySpawnersInRange;

    [MVVMBiding]
    public string ResourcesNeedTimeToRespawnWarning => LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Building_Deposites_NeedTimeToRefresh.GetTranslationFromId();
    [MVVMBiding]
    public string ResourceNeedTimeToRespawnWarningKey => LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Building_Deposites_NeedTimeToRefresh;

    [MVVMBiding]
    public bool ShowResourcesNeedTimeToRespawnWarning => this.AnyDepositsNeeded && !AnyResourcesSetsToExtract && AnySpawnersInRange;

    /// <summary>
    /// Only the first function's building mode is read; without a building no deposits are needed
    /// and both warnings stay off.
    /// </summary>
    bool AnyDepositsNeeded => this.Building ? this.Building.Functions.First().RelatedBuildingMode.Asset.Data.FunctionDepositList.Length != 0 : false;

    bool AnySpawnersInRange
    {
        get
        {
            // The forgiveness shrinks the combined reach: a spawner with range 5 and a building
            // with active range 4 give a test range of 5 + 4 - 3 = 6 from the building coordinates
            // to the spawner tile.
            int forgiveness_range = 3;
            // The structure's own tile and coordinates are preferred; the last terrain selection
            // stands in when there is no structure or it lacks them.
            var tile = this.StructureInstance != null && StructureInstance.CenterTile != null ? StructureInstance.CenterTile : TerrainGridSelectionManager.LastSelectedTile();
            var grid_coords = this.StructureInstance != null && StructureInstance.GridCoords != null ? StructureInstance.GridCoords : TerrainGridSelectionManager.LastSelectedGridCoords();
            if (tile != null && grid_coords != null)
            {
                var cluster = ClusterManager.GetClusterWithTileInRange(tile);
                var deposit_spawners = SpawnersManager.GetState().Spawners;
                // Building is not null-checked here; both warnings evaluate AnyDepositsNeeded
                // first, which is false without a building, so && keeps this getter from running
                // in that case.
                var building_range = this.Building.GetRange(cluster);
                // Each deposit type the building's function can use is matched against spawners
                // that yield at least one shared resource; the first spawner in reach ends the
                // search with true.
                foreach (var deposit in DepositManager.GetFilteredDeposits(this.Building.GetFunction().RelatedBuildingMode.Asset.Data.FunctionDepositList))
                {
                    var resources_in_deposit = deposit.DepositResourcesList;
                    foreach (var spawner in deposit_spawners)
                        if (spawner.ProvideData.ResourceDepositToSpawn.DepositResourcesList.HasAnyResourceCommonWith(resources_in_deposit))
                            foreach (var tile_in_range in spawner.ProvideTilesInRange)
                                if (PCWorldObjectController.IsInRange(spawner.ProvideData.Range + building_range.ActiveRange - forgiveness_range, grid_coords, spawner.PositionTile))
                                    return true;
                }
            }
            return false;
        }
    }

    [MVVMBiding]
    public PCResourceSet ResourcesSetsToExtract => ResourceSet;

    void UpdateResourceSet()
    {
        PCBuildingRange.RangeData defaultRange = default;

        // With no building, both building branches are skipped and only the structure lookup below
        // can change the set.
        if (BuildingInstance == null)
        {

        }
        else if (BuildingInstance.ActiveFunction is PCBuildingFunctionResourceGathering && ((PCBuildingFunctionResourceGathering)BuildingInstance.ActiveFunction).GatheringGroupHandler.DepositGroup != null)
        {
            // The gathering group's deposits fully define the set: it is cleared, each deposit's
            // collection is added at factor 1 and the deposit is watched for its next value
            // change.
            ResourceSet.ClearSet();

            var resource_module = (PCBuildingFunctionResourceGathering)BuildingInstance.ActiveFunction;

            foreach (var i in resource_module.GatheringGroupHandler.DepositGroup.DepositInstances)
            {
                ResourceSet.AddFromAnother(i.ResourceDepositsCollection, 1f, false);
                this.RebindDepositToAutoRefresh(i);
            }

            // Returning here also skips the cache step at the end, so CachedResourceSetsToExtract
            // keeps its earlier value.
            return;
        }
        // This branch does not return, so a non-null structure below may clear and refill the set
        // built here.
        if (BuildingInstance != null && BuildingInstance.ActiveFunction is IPCBuildingFunctionModuleResourceProductionProvider && ((IPCBuildingFunctionModuleResourceProductionProvider)BuildingInstance.ActiveFunction).GetResourceProductionModule().DepositsInRange != null)
        {
            ResourceSet.ClearSet();
            foreach (var module in ((IPCBuildingFunctionModuleResourceProductionProvider)BuildingInstance.ActiveFunction).GetResourceProductionModule().DepositsInRange.Values)
            {
                ResourceSet.AddFromAnother(module.ResourceDepositsCollection, 1f, false);
                RebindDepositToAutoRefresh(module);
            }
        }

        if (StructureInstance != null)
        {
            // Stored heaps take precedence over deposits in range: the set mirrors each heap's
            // resource and amount.
            if (!StructureInstance.GetHeapManager().IsEmpty())
            {
                var heap_manager = this.StructureInstance.GetHeapManager();
                ResourceSet.ClearSet();

                foreach (var res in heap_manager.Heaps)
                    ResourceSet.AddResource(res.Resource, res.HeapAmount, 1f);

                RebindHeapManagerToAutoRefresh(heap_manager);
            }
            else
            {
                var tile = this.StructureInstance != null && PCTerrainGridTile.Exist(StructureInstance.CenterTile) ? StructureInstance.CenterTile : TerrainGridSelectionManager.LastSelectedTile();
                var grid_coords = this.StructureInstance != null && StructureInstance.GridCoords != null ? StructureInstance.GridCoords : TerrainGridSelectionManager.LastSelectedGridCoords();

                // With coordinates but no tile, the tile is read from the coordinates' center
                // position.
                if (tile == null && grid_coords != null)
                {
                    tile = PCTerrainGridController.Instance.UnsafeGetTile(grid_coords.CenterTileGridPosition);
                }

                if (tile != null && grid_coords != null && this.Building != null)
                {
                    // Cache hit: the same tile as the last build with a live cached set reuses
                    // that set without clearing or querying deposits. E.g. hovering tile (12, 7)
                    // twice rebuilds only once, unless Set or an auto-refresh reset
                    // CachedDataTileX to -1 in between.
                    if (tile.GlobalIndex_X == CachedDataTileX && tile.GlobalIndex_Y == CachedDataTileY && CachedResourceSetsToExtract != null)
                    {
                        ResourceSet = CachedResourceSetsToExtract;
                    }
                    else
                    {
                        if (ResourceSet)
                        {
                            ResourceSet.ClearSet();
                        }
                        else
                        {
                            ResourceSet = ResourceSetFactory.Create();
                        }

                        CachedDataTileX = tile.GlobalIndex_X;
                        CachedDataTileY = tile.GlobalIndex_Y;

                        foreach (var structure in PCResourceDepositInstance.GetDepositsInRange(Building, BuildingManager, ResourceDepositManager, ClusterManager.GetClusterWithTileInRange(tile), grid_coords, ref defaultRange))
                        {
                            var res = structure.GetResourceDepositInstance();
                            if (res != null)
                            {
                                ResourceSet.AddFromAnother(res.ResourceDepositsCollection, 1f, false);
                                RebindDepositToAutoRefresh(res);
                            }
                        }
                    }
                }
            }
        }

        // When ResourceSet is now a different object, the old cached set is destroyed so the
        // replaced set is not left alive, and the cache then follows the current set.
        if (CachedResourceSetsToExtract && CachedResourceSetsToExtract != ResourceSet)
        {
            DestroyImmediate(CachedResourceSetsToExtract);
        }

        CachedResourceSetsToExtract = ResourceSet;
    }

    private void RebindHeapManagerToAutoRefresh(PCResourceHeapManager heapManager)
    {
        // Remove-then-add keeps one subscription per heap manager, since each rebuild calls this
        // again for the same heaps.
        heapManager.EventAnyHeapResourceChanged -= OnAnyHeapResourceChanged;
        heapManager.EventAnyHeapResourceChanged += OnAnyHeapResourceChanged;
    }

    private void OnAnyHeapResourceChanged(PCResourceHeapManager heapManager)
    {
        if (!heapManager)
            return;

        // The handler detaches itself, making the subscription one-shot; the rebuild in
        // TryAutoRefresh resubscribes whatever heaps and deposits it reads.
        heapManager.EventAnyHeapResourceChanged -= OnAnyHeapResourceChanged;

        TryAutoRefresh();
    }

    private void RebindDepositToAutoRefresh(PCResourceDepositInstance deposit)
    {
        deposit.EventNonSerializedDepositResourceValueChanged -= OnDepositResourceValueChanged;
        deposit.EventNonSerializedDepositResourceValueChanged += OnDepositResourceValueChanged;
    }

    private void OnDepositResourceValueChanged(PCResourceDepositInstance deposit)
    {
        if (!deposit)
            return;

        deposit.EventNonSerializedDepositResourceValueChanged -= OnDepositResourceValueChanged;

        TryAutoRefresh();
    }

    private void TryAutoRefresh()
    {
        // Only an object active in the hierarchy rebuilds; an inactive one has already dropped the
        // subscription, so later changes go untracked until the set is rebuilt by another path.
        if (gameObject && gameObject.activeInHierarchy)
        {
            // Clearing the cached tile forces deposits in range to be queried again even on the
            // same tile.
            CachedDataTileX = -1;
            UpdateResourceSet();
        }
    }
  }
}
