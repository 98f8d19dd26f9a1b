/*
 * Turns an IStructureDetailsProvider into values for UI bindings: names, descriptions, warnings,
 * costs, function modules and many show/hide flags for a structure panel. The provider can yield a
 * placed structure, a building instance, a building archetype used as a blueprint, a road, a road
 * instance or a moving building, and most getters take the first of these that is present. Set
 * stores the provider and raises the change event, after which the bound views read the getters
 * again. Nearly every getter is computed on each read from Model and the injected game managers,
 * so values stay current without caching but may repeat costly lookups. Only a few fields hold
 * state of their own: the upgrade source, the expedition-setup flag, the stored construction needs
 * and the emergency-button hover flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Junkhive;
using Junkhive.Audio;
using PC.Buildings;
using UnityEngine;
using UnityEngine.Serialization;
using Zenject;
using DG.Tweening;
using PC.Logistics;
using VM.MVVM;
using PC.Citizens;
using I2.Loc;
using PC.Citizens.Needs;
using PC.Conditions;
using PC.Extensions;
using PC.TechTree;
using UnityEngine.Diagnostics;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VM;
using PC.ContentLock;
using PC.TerrainGrid;
using PC.Tokens;
using PC.Traits;
using Sirenix.Utilities;
using UnityEngine.Profiling;
using VM.MVVM.Views;

namespace PC.ViewModels
{
    /// <summary>
    /// Bound view model for the structure details panel. It holds no copy of game data: every bound
    /// property reads Model and the injected managers when asked. Callers change what it shows
    /// through Set, the upgrade properties, CurrentConstructionMaterialNeeds and
    /// StartExpeditionSetupOnShow, and then rely on the change event to redraw.
    /// </summary>
    public class PCStructureViewModel : MVVMGenericDefaultViewModel<IStructureDetailsProvider>
    {
	    /// <summary>
	    /// Injected by Zenject along with the managers below. The getters dereference these fields
	    /// directly, so bindings must not be read before injection has run. This field is public
	    /// and the rest are private.
	    /// </summary>
	    [Inject]
        public IUIController UIController;

        [Inject] 
		private PCResourceManager ResourceManager;
        
        [Inject] 
        private PCBuildingManager BuildingManager;

        [Inject]
        private PCLogisticManager LogisticManager;

        [Inject]
        private PCTechTreeManager TechTreeManager;

        [Inject] 
        private PCCitizenManager CitizenManager;

        [Inject]
        private PCContentLockManager ContentLockManager;

        [Inject] 
        private PCResourceDepositSpawnersManager SpawnerManager;

        [Inject] 
        private PCTraitsManager TraitsManager;

        [Inject] 
        private Laws.PCLawManager LawManager;
        
        /// <summary>
        /// Switches CriticalWarningText to its upgrade checks. Those checks also need
        /// BuildingToUpgradeFrom and BuildingInstanceToUpgradeFrom to be set before the text is
        /// read.
        /// </summary>
        [HideInInspector]
        public bool IsViewModelFromUpgradeButton; //is this a button the upgrade button

        /// <summary>
        /// When set, ConstructionResourcesNeed and
        /// ConstructionResourcesNeedWithBuildingsInstancePriority return the upgrade cost from this
        /// building to Building instead of a plain construction cost.
        /// </summary>
        public PCBuilding BuildingToUpgradeFrom { get; set; }

        /// <summary>
        /// Placed instance being upgraded. CriticalWarningText reads its storage range, its deposit
        /// collection and its own supply.
        /// </summary>
        public PCBuildingInstance BuildingInstanceToUpgradeFrom { get; set; }

        /// <summary>
        /// Binds a new provider. Model is assigned before the null check, so passing null clears
        /// the bound model and returns without raising an event.
        /// </summary>
        public override void Set(IStructureDetailsProvider model)
        {
            Model = model;

            if (model == null)
            {
                return;
            }

            // Raised before the closure hooks and the workforce model are set up. The
            // StartExpeditionSetupOnShow setter below raises the event a second time once
            // everything is in place.
            InvokeEventModelViewChanged();

            if (BuildingInstance)
            {
                // Removing each handler before adding it keeps one subscription per event on this
                // instance, even when Set is called repeatedly with the same building. Closing or
                // reopening the building then refreshes the panel.
                BuildingInstance.EventNonSerializedClosureDataCreated -= InvokeEventModelViewChanged;
                BuildingInstance.EventNonSerializedClosureDataCreated += InvokeEventModelViewChanged;
                BuildingInstance.EventNonSerializedClosureDataRemoved -= InvokeEventModelViewChanged;
                BuildingInstance.EventNonSerializedClosureDataRemoved += InvokeEventModelViewChanged;
            }

            // Rebuilt on every Set. It carries the current structure instance with no deposit
            // group, so the related storage and workforce view follows the newly bound structure.
            RelatedStorageWorkforceModel = new PCRelatedStorageWorkforceModel()
            {
                StructureInstance = StructureInstance,
                DepositGroup = null
            };

            // Resets the flag on every rebind. Because the property setter raises the change
            // event, this also counts as the final refresh of Set.
            StartExpeditionSetupOnShow = false;
        }

        /// <summary>
        /// Null means refresh what is already bound. A different provider goes through Set so that
        /// subscriptions and the workforce model are rebuilt, while the same provider only raises
        /// the change event.
        /// </summary>
        void Refresh(IStructureDetailsProvider provider)
        {
            if (provider == null)
            {
                provider = Model;
            }

            if (provider != Model)
            {
                Set(provider);
            }
            else
            {
                InvokeEventModelViewChanged();
            }
        }

        /// <summary>
        /// Name lookup by priority: placed structure, then building archetype, then road, and an
        /// empty string when none is available.
        /// </summary>
        [MVVMBiding] 
        public string StructureTitle
        {
            get
            {
                if (StructureInstance)
                {
                    return StructureInstance.GetName();
                }
                else if (Building)
                {
                    return Building.GetName();
                }
                else if (Road)
                {
                    return Road.GetName();
                }

                return "";
            }
        }

        /// <summary>
        /// Same priority as StructureTitle, but returns the localization key rather than the
        /// resolved name.
        /// </summary>
        [MVVMBiding]
        public string StructureNameKey
        {
            get
            {
                if (StructureInstance)
                {
                    return StructureInstance.GetNameKey();
                }
                else if (Building)
                {
                    return Building.GetNameKey();
                }
                else if (Road)
                {
                    return Road.GetNameKey();
                }

                return "";
            }
        }
        
        /// <summary>
        /// A building instance wins over its structure instance here, unlike the title, so
        /// instance-specific descriptions take precedence.
        /// </summary>
        [MVVMBiding] 
        public string StructureDescription
        {
            get
            {
                if (BuildingInstance)
                {
                    return BuildingInstance.GetDescription();
                }  
                else if (StructureInstance)
                {
                    return StructureInstance.GetDescription();
                }
                else if (Building)
                {
                    return Building.GetDescription();
                }
                else if (Road)
                {
                    return Road.GetDescription();
                }

                return "";
            }
        }
        
        /// <summary>
        /// Builds the translated panel text in layers. Derelict module text can replace everything
        /// else, then a base description is chosen by source, and then social debug lines and
        /// deposit notes are appended.
        /// </summary>
        [MVVMBiding] 
        public string LocalizedStructureDescription
        {
            get
            {
                string description = string.Empty;

                // For a derelict building, the first module whose three state texts all translate
                // to non-empty strings decides the whole result. Its current state selects one of
                // those texts, which is returned at once, so none of the later sections are added.
                if (BuildingInstance && BuildingInstance.Building.IsDerelict)
                {
                    foreach (PCBuildingDerelictModule module in BuildingInstance.DerelictModulesController.DerelictModules)
                    {
                        string initialStateDescriptionKey = module.DataInstance.Asset.Data.InitialStateDescriptionKey.GetTranslationFromId();
                        string seenStateDescriptionKey = module.DataInstance.Asset.Data.SeenStateDescriptionKey.GetTranslationFromId();
                        string scavengedStateDescriptionKey = module.DataInstance.Asset.Data.ScavengedStateDescriptionKey.GetTranslationFromId();

                        // A module that is missing any of the three translations is skipped and
                        // the loop moves on. The loop also continues if the module's state matches
                        // none of the three cases.
                        if (initialStateDescriptionKey.IsNullOrEmpty() == false && seenStateDescriptionKey.IsNullOrEmpty() == false && scavengedStateDescriptionKey.IsNullOrEmpty() == false)
                        {
                            switch (module.CurrentState)
                            {
                                case PCBuildingDerelictModule.State.Default:
                                    return initialStateDescriptionKey;
                                case PCBuildingDerelictModule.State.SeenByPlayer:
                                    return seenStateDescriptionKey;
                                case PCBuildingDerelictModule.State.Scavenged:
                                    return scavengedStateDescriptionKey;
                            }
                        }
                    }
                }

                // A placed building shows its translated description key. When it has any
                // functions, a blank line and the description of its active function are added.
                if (BuildingInstance)
                {
                    description += BuildingInstance.GetDescriptionKey().GetTranslationFromId();
                    if (Modes.IsNullOrEmpty() == false)
                    {
                        description = description + "" + ("\n\n" + BuildingInstance.ActiveFunction.Function.FunctionDescriptionKey.GetTranslationFromId());
                    }
                }
                else if (Building)
                {
                    // For a blueprint, the archetype's GetDescription result is used as is,
                    // without going through a translation key. The function note comes from
                    // DefaultFunctionOverride when it is set, otherwise from the first entry of
                    // Functions.
                    description += Building.GetDescription();
                    if (Building.GetUnlockedFunctions.IsNullOrEmpty() == false)
                    {
                        description = description + "" + (Building.DefaultFunctionOverride 
                                          ? ("\n\n" + Building.DefaultFunctionOverride.FunctionDescriptionKey.GetTranslationFromId()) 
                                          : ("\n\n" + Building.Functions[0].FunctionDescriptionKey.GetTranslationFromId()));
                    }

                    // Range-collecting blueprints get an extra note about renewable resources,
                    // unless the structure is under construction or deconstruction.
                    if (IsRangeCollectingBuilding && IsDuringConstructionOrDeconstruction == false)
                    {
                        description = description + "" + ("\n\n" + LocalizationStaticKeys.BUILDINGPANEL_Tooltip_UsingRenowableResource.GetTranslationFromId());
                    }
                }    
                else if (StructureInstance)
                {
                    description = StructureInstance.GetDescriptionFromKey();
                }
                else if (Road)
                {
                    description = Road.GetDescriptionKey().GetTranslationFromId();
                }

                // Debug only, shown when the tribe-relations debug flag is on. Social encounters
                // are keyed by the building archetype and the logistic position of the structure's
                // center tile, so this section reads StructureInstance.CenterTile.
                if (IsSocialBuilding && PCTribeRelationsDetailsViewModel.DisplayDebugValues)
                {
                    string debugInfo = "\n\nSocial encounters";
                    if (BuildingManager.GetState().SocialEncouters.TryGetValue((Building, StructureInstance.CenterTile.GetLogisticPosition()),
                            out Dictionary<PCCitizenTribe, HashSet<PCCitizen>> tribeToCitizenSet))
                    {
                        debugInfo += "\n";
                        foreach (KeyValuePair<PCCitizenTribe,HashSet<PCCitizen>> keyValuePair in tribeToCitizenSet)
                        {
                            // One line per tribe with the count of distinct citizens met there.
                            // For example, two tribes give "\n\nSocial encounters\n" followed by
                            // lines like "\nTribeA: 3".
                            debugInfo += "\n" + keyValuePair.Key.GetName() + ": " + keyValuePair.Value.Count().ToString();
                        }
                    }
                    else
                    {
                        debugInfo += "\n\nNone";
                    }

                    description += debugInfo;
                }

                // Scans every spawner to decide whether this deposit can reappear over time.
                if (HasResourceDeposit)
                {
                    bool isSpawner = false;
                    foreach (PCSpawnerInstance spawner in SpawnerManager.GetState().Spawners)
                    {
                        PCResourceDeposit depositClusterToSpawn = ResourceDeposit.ResourceDeposit;
                        if (spawner is PCResourceDepositSpawnerInstance resourceDepositSpawnerInstance)
                        {
                            foreach (PCResource spawnerResource in depositClusterToSpawn.DepositResourcesList.ValueByResource.Keys)
                            {
                                // A resource-deposit spawner counts when its provided tiles
                                // include this deposit's center tile and the deposit it spawns
                                // contains any resource of this deposit. The break only leaves the
                                // inner resource loop, so the outer scan goes on, but the flag
                                // stays true once set.
                                if (resourceDepositSpawnerInstance.ProvideTilesInRange.Contains(ResourceDeposit.GetStructureInstance().CenterTile)
                                    && resourceDepositSpawnerInstance.ProvideData.ResourceDepositToSpawn.DepositResourcesList.ContainsResource(spawnerResource))
                                {
                                    isSpawner = true;
                                    break;
                                }
                            }
                        }
                    }

                    // The renewable note is appended directly, with no separator added here. The
                    // spawn note below is preceded by a blank line, giving for example "Desc" +
                    // "\n\n" + spawn text.
                    if (ResourceDeposit.IsReplenishable)
                    {
                        string renewableResourceInfo = LocalizationStaticKeys.BUILDINGPANEL_Deposit_RenewableResource.GetTranslationFromId();
                        description += renewableResourceInfo;
                    }
                    
                    if (isSpawner)
                    {
                        string spawningResourceDepositInfo = LocalizationStaticKeys.BUILDINGPANEL_Deposit_ResourceAppearsOverTIme.GetTranslationFromId();
               

                        description = description + "\n\n" + spawningResourceDepositInfo;
                    }
                }

                return description;
            }
        }
        
        /// <summary>
        /// Replaced with a new instance on each Set. The setter itself raises no change event.
        /// </summary>
        [MVVMBiding]
        public PCRelatedStorageWorkforceModel RelatedStorageWorkforceModel { get; set; }

        /// <summary>
        /// Same source priority as StructureTitle. Returns null when nothing is bound, which
        /// HasIcon turns into false.
        /// </summary>
        [MVVMBiding] 
        public Sprite StructureIcon
        {
            get
            {
                if (!StructureInstance)
                {
                    if (!Building)
                    {
                        if (!Road)
                        {
                            return null;
                        }
                        return Road.GetIcon();
                    }
                    return Building.GetIcon();
                }

                return StructureInstance.GetIcon();
            }
        }
        
        [MVVMBiding]
        public bool HasIcon => StructureIcon != null;

        /// <summary>
        /// Returns a raw description key for building instances, structures and roads. For a
        /// building blueprint it returns GetDescription instead, the same value
        /// StructureDescription uses.
        /// </summary>
        [MVVMBiding]
        public string StructureDescriptionFromKey
        {
            get
            {
                if (BuildingInstance)
                {
                    return BuildingInstance.GetDescriptionKey();
                }
                else if (StructureInstance)
                {
                    return StructureInstance.GetDescriptionFromKey();
                }
                else if (Building)
                {
                    return Building.GetDescription();
                }
                else if (Road)
                {
                    return Road.GetDescriptionKey();
                }

                return "";
            }
        }

        /// <summary>
        /// Reads the description from the archetype rather than the instance. For a bare structure,
        /// that archetype comes from GetBuildableArchetype.
        /// </summary>
        [MVVMBiding] 
        public string DescriptionKey
        {
            get
            {
                if (BuildingInstance)
                {
                    return BuildingInstance.Building.GetDescription();
                }
                else if (StructureInstance)
                {
                    return StructureInstance.GetBuildableArchetype().GetDescription();
                }
                else if (Building)
                {
                    return Building.GetDescription();
                }
                else if (Road)
                {
                    return Road.GetDescriptionKey();
                }

                return "";
            }
        }

        /// <summary>
        /// True when the construction cost of the bound building or road asks for more of any
        /// resource than the global stockpile holds. For example, a cost of Scrap 5 with 3 Scrap
        /// stored gives true. Structures under construction or deconstruction are excluded.
        /// </summary>
        [MVVMBiding]
        public bool IsBuildingMissingResources =>
            !IsDuringConstructionOrDeconstruction && ConstructionResourcesNeed &&
            BuildingOrRoad.GetConstructionMaterials().ValueByResource.Any(res => res.Value > ResourceManager.GetResourceAmount(res.Key.GetId()));

        /// <summary>
        /// Upgrade-button warnings only. The checks run in a fixed order and the first match wins:
        /// no storage in range, then an unscavenged deposit group, then a lack of materials.
        /// </summary>
        [MVVMBiding] 
        public string CriticalWarningText
        {
            get
            {
                if (IsViewModelFromUpgradeButton)
                {
                    PCResourceSet materialsForNewBuilds = null;
                    if (materialsForNewBuilds == null)
                    {
                        materialsForNewBuilds = ConstructionResourcesNeed;
                    }

                    bool useGroupForResourceProduction = BuildingToUpgradeFrom.Data.UseGroupForDepositProduction;
                    // Null when the old building has no deposit instance, and in that case the
                    // group check below does not fire.
                    bool? haveAllResources = BuildingInstanceToUpgradeFrom.GetStructureInstance().GetResourceDepositInstance()
                        ?.ResourceDepositsCollection.IsEmptyOrHasEmptyResources();
                    // Fires only for buildings whose deposit production uses groups, and only when
                    // the deposit check returned false.
                    bool groupHasMissingResources = useGroupForResourceProduction &&
                                                    haveAllResources.HasValue && haveAllResources.Value == false;
                    
                    if (BuildingInstanceToUpgradeFrom.IsInRangeOfAnyStorageBuilding() == false)
                    {
                        return LocalizationStaticKeys.BUILDINGPANEL_Building_NeedStorageInProximityWarning
                            .GetTranslationFromId();
                    }
                    else if (groupHasMissingResources) 
                    {
                        return LocalizationStaticKeys.BUILDINGPANEL_Derelict_NeedsScavengeBeforeUpgrade
                            .GetTranslationFromId();
                    }
                    else
                    {
                        // A scavenger camp that is not an encampment checks the upgrade cost
                        // against its own supply. Every other building checks it against the
                        // global stockpile.
                        if (BuildingInstanceToUpgradeFrom.ActiveFunction is PCBuildingFunctionScavengerCamp &&
                            (BuildingInstanceToUpgradeFrom.ActiveFunction is PCBuildingFunctionEncampment) == false)
                        {
                            if(BuildingInstanceToUpgradeFrom.ProvideStructureInstance.StructureResourceManager.SupplyManager.ContainsResources(materialsForNewBuilds) == false) 
                            {
                                return LocalizationStaticKeys.BUILDINGPANEL_Building_NotEnoughResourcesForScavengerCampUpgrade.GetTranslationFromId();
                            }
                        }
                        else
                        {
                            // Any resource whose required amount exceeds the stored amount
                            // triggers the warning. For example, Steel 4 needed with 2 stored is
                            // enough.
                            if (materialsForNewBuilds.ValueByResource.Where(
                                    n => n.Value > ResourceManager.GetResourceAmount(n.Key.GetId())).Select(n => n.Key).ToList()
                                .Count > 0)
                            {
                                return LocalizationStaticKeys.BUILDINGPANEL_Building_NotEnoughResourcesForUpgrade.GetTranslationFromId();
                            }
                        }
                    }
                }

                return "";
            }
        }
        
        /// <summary>
        /// Null for blueprints and roads without a placed structure, which in turn hides the status
        /// text.
        /// </summary>
        [MVVMBiding] 
        public PCStructureStatesManager StructureStatesManager
        {
            get
            {
                if (!StructureInstance)
                {
                    return null;
                }
                
                return StructureInstance.StatesManager;
            }
        }
        
        [MVVMBiding]
        public bool ShowBuildingStatusesText => StructureStatesManager;

        /// <summary>
        /// Computes the full CriticalWarningText on each read.
        /// </summary>
        [MVVMBiding]
        public bool AnyCriticalWarning => CriticalWarningText.IsNullOrEmpty() == false;

        /// <summary>
        /// Tests the active function only. A building that has an encampment function that is not
        /// active does not count.
        /// </summary>
        [MVVMBiding] 
        public bool IsEncampmentBuilding => BuildingInstance && BuildingInstance.ActiveFunction is PCBuildingFunctionEncampment;

        /// <summary>
        /// True for an encampment, or for a building that has a locked, non-constructable upgrade
        /// for which a derelict unlock perk exists.
        /// </summary>
        [MVVMBiding]
        public bool IsEncampmentOrReclaim => IsEncampmentBuilding || HasLockedUpgradesAndIsReclaim;

        [MVVMBiding]
        public bool IsPierBuilding => BuildingInstance && BuildingInstance.ActiveFunction is PCBuildingFunctionPier;

        /// <summary>
        /// Null unless the building instance's active function is a pier.
        /// </summary>
        [MVVMBiding]
        public PCBuildingFunctionModulePierHandler FunctionModulePierHandler
        {
            get
            {
                if (BuildingInstance)
                {
                    if (BuildingInstance.ActiveFunction is PCBuildingFunctionPier pierFunction)
                    {
                        return pierFunction.PierHandlerModule;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Both flags need an encampment instance. They differ only in whether they look at the
        /// unlocked or the locked next-level building list.
        /// </summary>
        [MVVMBiding]
        public bool CanUpgradeEncampment => IsEncampmentBuilding && BuildingInstance
                                                                 && BuildingInstance.Building
                                                                     .GetUnlockedNextLevelBuildings().Any();

        [MVVMBiding]
        public bool CanUnlockEncampmentUpgrade => IsEncampmentBuilding && BuildingInstance
                                                                       && BuildingInstance.Building
                                                                           .GetLockedNextLevelBuildings().Any();
        
        /// <summary>
        /// Shown only for a road blueprint, meaning a road with no road instance. It lists every
        /// resource the road cost needs beyond the current stockpile.
        /// </summary>
        [MVVMBiding] 
        public string WarningText
        {
            get
            {
                if (Road && RoadInstance == null)
                {
                    PCResourceSet materialsForNewBuilds = null;
                    if (materialsForNewBuilds == null)
                    {
                        materialsForNewBuilds = ConstructionResourcesNeed;
                    }

                    List<PCResource> resources = materialsForNewBuilds.ValueByResource.Where(
                        n => n.Value > ResourceManager.GetResourceAmount(n.Key.GetId())).Select(n => n.Key).ToList();

                    if (resources.Count > 0)
                    {
                        string resourcesNeeded = "";
                        foreach (PCResource resource in resources)
                        {
                            // The first missing resource is written bare and each later one is
                            // preceded by a comma. For example, missing Scrap and Steel give
                            // "Scrap, Steel". Dictionary keys are unique, so only the first entry
                            // has index 0.
                            if (resources.IndexOf(resource) == 0) 
                            {
                                resourcesNeeded = resourcesNeeded + resource.GetName;
                            }
                            else
                            {
                                resourcesNeeded = resourcesNeeded + ", " + resource.GetName;
                            }
                        }

                        // The localized template receives the joined names as Materials and the
                        // road's name as RoadName.
                        Dictionary<string, string> variables = new Dictionary<string, string>();
                        variables.Add("Materials", resourcesNeeded);
                        variables.Add("RoadName", Road.GetName());
                        // - You need these materials: Scrap, Scrap, Steel, to build a Rustic Track
                        return LocalizationStaticKeys.BUILDINGPANEL_Road_WarningText.GetTranslationFromId(variables);
                    }
                }

                return "";
            }
        }

        /// <summary>
        /// Empty while the tech-tree link lock type is inactive. Otherwise the static key value is
        /// returned as is, without calling GetTranslationFromId.
        /// </summary>
        [MVVMBiding]
        public string TechTreeBlockedWarningText
        {
            get
            {
                if (ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.UnlockTechTreeLink) == false)
                {
                    return "";
                }
                
                return LocalizationStaticKeys.BUILDINGPANEL_Building_Upgrade_TechTreeLinkBlocked;
            }
        }

        /// <summary>
        /// Width then length of the first available source, for example "3x2". It gives "0x0" when
        /// nothing is bound.
        /// </summary>
        [MVVMBiding]
        public string StructureSizeLabel
        {
            get
            {
                int width   = 0;
                int length  = 0;

                if (StructureInstance)
                {
                    width   = StructureInstance.GetWidth();
                    length  = StructureInstance.GetLength();
                }
                else if (Building)
                {
                    width   = Building.GetWidth();
                    length  = Building.GetLength();
                }
                else if (Road)
                {
                    width   = Road.GetWidth();
                    length  = Road.GetLength();
                }

                return width + "x" + length;
            }
        }

        /// <summary>
        /// The provider accessors below form the basis of every other getter. Most of them use a
        /// null-conditional on Model and yield null when nothing is bound.
        /// </summary>
        [MVVMBiding]
        public PCStructureInstance StructureInstance => Model?.ProvideStructureInstance;
        
        [MVVMBiding] 
        public PCBuildingInstance BuildingInstance => Model?.ProvideBuildingInstance;
        
        [MVVMBiding] 
        public PCBuilding Building => Model?.ProvideBuilding;

        [MVVMBiding] 
        public PCLogisticRoad Road => Model?.ProvideRoad;

        /// <summary>
        /// The ?? operator tests for a null reference, not the implicit truth of the object, so a
        /// non-null Building is preferred over Road.
        /// </summary>
        [MVVMBiding]
        public IBuildableArchetype BuildingOrRoad => Building ?? (IBuildableArchetype)Road;

        /// <summary>
        /// Reads Model without a null check, so it needs a bound model. The same holds for
        /// ConstructionCycleProvider below.
        /// </summary>
        [MVVMBiding]
        public PCLogisticRoadInstance RoadInstance => Model.ProvideRoadInstance;

        [MVVMBiding]
        public IStructureDetailsProvider StructureDetailsProvider => Model;

        [MVVMBiding] 
        public PCMovingBuildingInstance MovingBuildingInstance => Model?.ProvideMovingBuildingInstance;

        [MVVMBiding]
        public IConstructionProductionCycleProvider ConstructionCycleProvider => Model.ProvideConstructionCycleProvider;

        /// <summary>
        /// Production-timer and range-collection buildings return their resource production
        /// function. Power generators return their generator function, and all other buildings
        /// return null.
        /// </summary>
        [MVVMBiding] 
        public IPCBuildingFunctionModuleProductionProvider ProductionFunction
        {
            get
            {
                if (IsProductionBuilding)
                {
                    return BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionResourceProduction>();
                } 
                else if(IsPowerGeneratorBuilding)
                {
                    return BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionElectricityGenerator>();
                }

                return null;
            }
        }
        
        /// <summary>
        /// Falls back to the experience-gathering function when there is no production function and
        /// the active function type is ExperienceGathering. ProductionFunction is computed twice on
        /// the first path.
        /// </summary>
        [MVVMBiding] 
        public IPCBuildingFunctionModuleProductionProvider ProductionOrExperienceGatheringFunction
        {
            get
            {
                if (ProductionFunction != null)
                {
                    return ProductionFunction;
                }
                else if (BuildingInstance && BuildingInstance.ActiveFunction.Function.Type == PCDataBuildingsModesTuple.EFunctionType.ExperienceGathering)
                {
                    return BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionExperienceGathering>();
                }

                return null;
            }
        }
         
        /// <summary>
        /// Null when no building instance is bound. Shelter is looked up through the interface,
        /// Shack through the concrete class.
        /// </summary>
        IPCBuildingFunctionModuleShelterCitizensHolderProvider Shelter => BuildingInstance != null ? BuildingInstance.GetFunctionInstanceByType<IPCBuildingFunctionModuleShelterCitizensHolderProvider>() : null;
        PCBuildingFunctionCitizenShack Shack => BuildingInstance != null ? BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionCitizenShack>() : null;

        /// <summary>
        /// A shelter's citizens holder wins over a shack's. Null means the building holds no
        /// citizens.
        /// </summary>
        [MVVMBiding]
        public PCBuildingFunctionModuleCitizensHolder CitizensHolder
        {
           get
           {
               if(Shelter != null)
               {
                   return Shelter.CitizensHolderModule;
               }
               else if(Shack)
               {
                   return Shack.CitizensHolderModule;
               }
  
               return null;
           }
        }
        
        /// <summary>
        /// Buildings with a scavenger camp function are excluded even when they own a citizens
        /// holder.
        /// </summary>
        [MVVMBiding]
        public bool IsCitizenHolderBuilt => CitizensHolder && (IsScavengerCampLikeBuilding == false);

        [MVVMBiding]
        public bool IsCitizenHolderNotBuilt => !IsCitizenHolderBuilt;
        
        /// <summary>
        /// The building's primary workforce, or null when no building instance is bound.
        /// </summary>
        PCCitizenWorkforce Workforce => BuildingInstance != null ? BuildingInstance.GetPrimaryWorkforce() : null;
        
         /// <summary>
         /// Pairs the building with its primary workforce, or gives (null, null) so the bound view
         /// always receives a pair.
         /// </summary>
         [MVVMBiding]
         public KeyValuePair<PCBuildingInstance, PCCitizenWorkforce> BuildingWorkforce
         {
            get
            {
                if (Workforce != null)
                {
                    return new KeyValuePair<PCBuildingInstance, PCCitizenWorkforce>(BuildingInstance, BuildingInstance.GetPrimaryWorkforce());
                }
                else
                {
                    return new KeyValuePair<PCBuildingInstance, PCCitizenWorkforce>(null, null);
                }
            }
         }

        [MVVMBiding]
        public PCResourceSupplyManager SupplyManager
        {
            get
            {
                if (StructureInstance != null)
                {
                    return StructureInstance.GetSupplyManager();
                }
                
                return null;
            }
        }
        
        [MVVMBiding]
        public PCResourceHeapManager HeapManager
        {
            get
            {
                if (StructureInstance != null)
                {
                    return StructureInstance.GetHeapManager();
                }
                
                return null;
            }
        }
        
        /// <summary>
        /// Finds the deposit to show: none for derelicts, otherwise the structure's own deposit.
        /// During construction it falls back to the first deposit found among the buildings that
        /// the construction command must clear.
        /// </summary>
        [MVVMBiding]
        public PCResourceDepositInstance ResourceDeposit
        {
            get
            {
                if (StructureInstance == null)
                {
                    return null;
                }

                if (IsDerelict)
                {
                    return null;
                }

                if (StructureInstance.GetResourceDepositInstance() != null)
                {
                    return StructureInstance.GetResourceDepositInstance();
                }
                
                // Only a construction command can carry deposits to clear. Groups and buildings
                // are checked in order, and buildings without a deposit are skipped.
                PCConstructionCommand constructionCommand = StructureInstance.GetStructureContent() as PCConstructionCommand;
                if (constructionCommand != null && constructionCommand.DepositsToClear != null && constructionCommand.DepositsToClear.Count > 0)
                {
                    foreach (PCDepositGroup depositToClear in constructionCommand.DepositsToClear)
                    {
                        foreach (PCBuildingInstance selectedBuilding in depositToClear.SelectedBuildings)
                        {
                            PCResourceDepositInstance depositToClearResourceDeposit = selectedBuilding.GetStructureInstance().GetResourceDepositInstance();
                            if (depositToClearResourceDeposit != null)
                            {
                                return depositToClearResourceDeposit;
                            }
                        }
                    }
                }
                
                return null;
            }
        }

        /// <summary>
        /// Upgrade cost when an upgrade source is set. For an unplaced building or road it is that
        /// archetype's cost. Otherwise it is the materials the UI controller reports for new
        /// builds, which is fetched first even when replaced.
        /// </summary>
        [MVVMBiding]
        public PCResourceSet ConstructionResourcesNeed
        {
            get
            {
                if (BuildingToUpgradeFrom)
                {
                    return BuildingToUpgradeFrom.GetResourcesNeedForUpgrade(Building);
                }
                else
                {
                    PCResourceSet materialsNeeded = UIController.GetMaterialsForNewBuilds();
                    if (Building != null && BuildingInstance == null)
                    {
                        materialsNeeded  = Building.GetConstructionMaterials();
                    }
                    else if (Road != null && RoadInstance == null)
                    {
                        materialsNeeded  = Road.GetConstructionMaterials();
                    }

                    return materialsNeeded;
                }
            }
        }
        
        /// <summary>
        /// Shows the stored construction needs when they contain entries. Otherwise it lists each
        /// required resource with 0, for example {Scrap: 5, Steel: 2} becomes {Scrap: 0, Steel: 0},
        /// so the view can still list every resource.
        /// </summary>
        [MVVMBiding]
        public IReadOnlyDictionary<PCResource, int> CurrentConstructionMaterialNeedsValueByResource
        {
            get
            {
                if (_CurrentConstructionMaterialNeeds && !_CurrentConstructionMaterialNeeds.ValueByResource.IsNullOrEmpty())
                {
                    return _CurrentConstructionMaterialNeeds.ValueByResource;
                }

                // Uses the implicit truth test of the resource set, so a missing set yields null
                // instead of a dictionary.
                if (ConstructionResourcesNeed == false)
                {
                    return null;
                }
                return ConstructionResourcesNeed.ValueByResource.ToDictionary(kv => kv.Key, kv => 0);
            }
        }
        
        PCResourceSet _CurrentConstructionMaterialNeeds;
        
        /// <summary>
        /// Plain storage. Setting it raises no change event, so the caller has to refresh the view
        /// model for the change to show.
        /// </summary>
        [MVVMBiding] 
        public PCResourceSet CurrentConstructionMaterialNeeds
        {
            get
            {
               return _CurrentConstructionMaterialNeeds;
            }
            set
            {
                _CurrentConstructionMaterialNeeds = value;
            }
        }
        
        /// <summary>
        /// Same choice as ConstructionResourcesNeed, but the UI controller is asked only when
        /// neither an upgrade source nor an unplaced archetype applies.
        /// </summary>
        [MVVMBiding]
        public PCResourceSet ConstructionResourcesNeedWithBuildingsInstancePriority
        {
            get
            {
                if (BuildingToUpgradeFrom)
                {
                    return BuildingToUpgradeFrom.GetResourcesNeedForUpgrade(Building);
                }
                else
                {
                    if (Building != null && BuildingInstance == null)
                    {
                        return Building.GetConstructionMaterials();
                    }
                    else if (Road != null && RoadInstance == null)
                    {
                        return Road.GetConstructionMaterials();
                    }

                    // here show resources for new structures only
                    return UIController.GetMaterialsForNewBuilds();
                }
            }
        }

        /// <summary>
        /// The building archetype paired with whether a placed instance exists, so the short-info
        /// view can tell a blueprint from a built building.
        /// </summary>
        [MVVMBiding]
        public KeyValuePair<PCBuilding, bool> ShortInfoModel => new KeyValuePair<PCBuilding, bool>(Building, BuildingInstance != null);

        /// <summary>
        /// Null unless the active function is a citizen-immigration function. The cast to the
        /// provider interface then returns that function's immigration handler.
        /// </summary>
        [MVVMBiding]
        public PCBuildingFunctionModuleImmigrationHandler RadioStation
        {
            get
            {
                if (IsRadioStation)
                {
                    return (BuildingInstance.ActiveFunction as IPCBuildingFunctionModuleImmigrationHandlerProvider)?.GetImmigrationHandlerModule();
                }

                return null;
            }
        }

        /// <summary>
        /// IsRadioStation means the active function is a PCBuildingFunctionCitizenImmigration, so
        /// the cast here and in RadioStationExpedition targets that same type.
        /// </summary>
        [MVVMBiding]
        public PCBuildingFunctionModuleTransmissionHandler RadioStationTransmission
        {
            get
            {
                if (IsRadioStation == false)
                {
                    return null;
                }

               return (BuildingInstance.ActiveFunction as PCBuildingFunctionCitizenImmigration).TransmissionHandlerModule;
            }
        }

        /// <summary>
        /// Every assignment raises the change event, even when the value does not change.
        /// </summary>
        [MVVMBiding]
        public bool StartExpeditionSetupOnShow
        {
            get => _StartExpeditionSetupOnShow;
            set
            {
                _StartExpeditionSetupOnShow = value;
                InvokeEventModelViewChanged();
            }
        }

        bool _StartExpeditionSetupOnShow;

        [MVVMBiding]
        public PCBuildingFunctionModuleExpeditionHandler RadioStationExpedition
        {
            get
            {
                if (IsRadioStation == false)
                {
                    return null;
                }
                return (BuildingInstance.ActiveFunction as PCBuildingFunctionCitizenImmigration).ExpeditionHandlerModule;
            }
        }
        
        /// <summary>
        /// Requires a police-point function type and a cluster. The active function is then cast to
        /// the police-point class to fetch its handler module.
        /// </summary>
        [MVVMBiding]
        public PCBuildingFunctionModulePolicePointHandler PolicePoint
        {
            get
            {
                if (IsPoliceBuilding)
                {
                    PCBuildingFunctionPolicePoint module = BuildingInstance.ActiveFunction as PCBuildingFunctionPolicePoint;
                    return module.GetPolicePointHandlerModule();
                }

                return null;
            }
        }

        /// <summary>
        /// Only derelicts that still count as derelict through IsDerelict expose their module
        /// controller.
        /// </summary>
        [MVVMBiding]
        public PCBuildingDerelictModulesController DerelictModulesController
        {
            get
            {
                if (IsDerelict == false)
                {
                    return null;
                }

                return BuildingInstance.DerelictModulesController;
            }
        }
        
        [MVVMBiding]
        public PCBuildingFunctionScavengerCamp ScavengerCamp
        {
            get
            {
                if (!BuildingInstance)
                {
                    return null;
                }

                return BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionScavengerCamp>();
            }
        }

        /// <summary>
        /// Reaches the crime manager through the building's cluster, and returns null when the
        /// building is in no cluster.
        /// </summary>
        [MVVMBiding]
        public PCClusterCrimeManager ClusterCrimeManager
        {
            get
            {
                if (!HasCluster)
                {
                    return null;
                }

                return Model.ProvideBuildingInstance.ClusterInfo.Cluster.ClusterCitizenManager.ClusterCrimeManager;
            }
        }

        /// <summary>
        /// Finds the first unlock perk, in the order of the dictionary's values, whose first
        /// unlockable building is the first locked next-level building. Only non-derelict buildings
        /// with locked upgrades get a value.
        /// </summary>
        [MVVMBiding]
        public PCTechTreePerk NextUnlockTargetPerk
        {
            get
            {
                if (!HasLockedUpgradesInTechTree)
                {
                    return null;
                }
                
                return TechTreeManager.GetState().PerksById.Values.FirstOrDefault(perk =>
                {
                    if (perk is PCTechTreePerkUnlock ptpu)
                    {
                        // This compares Building from the model with the perk's target.
                        // HasLockedUpgradesInTechTree checks the instance's building, so both are
                        // expected to be the same archetype.
                        return ptpu.GetFirstFromPosiblyManyBuildingToUnlock() ==
                               Building.GetLockedNextLevelBuildings().FirstOrDefault();
                    }

                    return false;
                });
            }
        }

        /// <summary>
        /// Derelict version of the lookup. It accepts a perk that unlocks any building in the
        /// locked next-level list, not just the first one.
        /// </summary>
        PCTechTreePerk NextDerelictUnlockTargetPerk
        {
            get
            {
                if (!HasDerelictLockedUpgradesInTechTree)
                {
                    return null;
                }
                
                // Perks that are not unlock perks are skipped, so the first unlock perk that
                // unlocks a locked next-level building is found wherever it sits.
                foreach (PCTechTreePerk perk in TechTreeManager.GetState().PerksById.Values)
                {
                    PCTechTreePerkUnlock perkUnlock = perk as PCTechTreePerkUnlock;
                    if (perkUnlock == null)
                    {
                        continue;
                    }
                    foreach (IPerkLock structureLock in perkUnlock.ProvideStructureToLocks)
                    {
                        PCBuilding building = structureLock as PCBuilding;
                        if (building != null && Building.GetLockedNextLevelBuildings().Contains(building))
                        {
                            return perk;
                        }
                    }
                }

                return null;
            }
        }

        [MVVMBiding] 
        public List<PCBuildingFunctionAbstract> Modes => BuildingInstance ? BuildingInstance.Functions : null;
        
        /// <summary>
        /// An empty list rather than null when no archetype is bound, so ShowModesBuilding can read
        /// Count safely.
        /// </summary>
        [MVVMBiding] 
        public List<PCBuildingFunction> ModesBuilding => !Building ? new List<PCBuildingFunction>() : Building.GetUnlockedFunctions;

        /// <summary>
        /// Blueprints offer a mode choice only when more than one function is unlocked.
        /// </summary>
        [MVVMBiding] 
        public bool ShowModesBuilding => BuildingInstance == null && ModesBuilding.Count > 1;
        
        /// <summary>
        /// Translated name of the first locked next-level building, or empty when there is no
        /// placed non-derelict instance with locked upgrades.
        /// </summary>
        [MVVMBiding]
        public string NextUnlockBuildingNameString
        {
            get
            {
                if (BuildingInstance && HasLockedUpgradesInTechTree)
                {
                    return Building.GetLockedNextLevelBuildings().First().GetNameKey().GetTranslationFromId();
                }
                
                return "";
            }
        }
        
        /// <summary>
        /// Fills the NextLevelBuilding variable and translates the upgrade header under the same
        /// condition, which is checked twice.
        /// </summary>
        [MVVMBiding]
        public string NextUnlockBuildingString
        {
            get
            {
                Dictionary<string, string> localizationVariables = new Dictionary<string, string>();
                if (BuildingInstance && HasLockedUpgradesInTechTree)
                {
                   localizationVariables.Add("NextLevelBuilding", Building.GetLockedNextLevelBuildings().First().GetLocalizedName());
                }

                if (BuildingInstance && HasLockedUpgradesInTechTree)
                {
                    return LocalizationStaticKeys.BUILDINGPANEL_Building_Upgrade_Header.GetTranslationFromId(localizationVariables);
                }
                return "";
            }
        }

        /// <summary>
        /// Uses the implicit truth test of the cluster, which is null for blueprints.
        /// </summary>
        bool HasCluster => ClusterOfThisStructure;

        [MVVMBiding]
        public PCCluster ClusterOfThisStructure
        {
            get
            {
                if (!BuildingInstance)
                {
                    return null;
                }
                
                return BuildingInstance.ClusterInfo.Cluster;
            }
        }
        
        /// <summary>
        /// Builds the full localized description on every read just to test whether it is empty.
        /// Scavenger camps never show it.
        /// </summary>
        [MVVMBiding] 
        public bool HasDescription => LocalizedStructureDescription.IsNullOrEmpty() == false && IsScavengerCamp == false;

        [MVVMBiding]
        public bool HasWarningText => WarningText.IsNullOrEmpty() == false;

       /// <summary>
       /// With &amp;&amp; binding tighter than ||, this is true for a placed citizens holder or for
       /// a blueprint with a shelter function. In both cases scavenger-camp-like buildings and
       /// structures under construction are excluded.
       /// </summary>
       [MVVMBiding]
        public bool IsCitizenHolder => IsDuringConstructionOrDeconstruction == false &&
                                       (CitizensHolder != null && IsScavengerCampLikeBuilding == false || Building != null && Building.GetFunctionByType(PCDataBuildingsModesTuple.EFunctionType.Shelter) && IsScavengerCampLikeBuilding == false);

        /// <summary>
        /// Capacity of the archetype's function when that function is a shelter, for example "6".
        /// Otherwise the result is empty.
        /// </summary>
        [MVVMBiding]
        public string ShelterCapacityString
        {
            get
            {
                if (Building == false || Building.GetFunction().Type != PCDataBuildingsModesTuple.EFunctionType.Shelter)
                {
                    return "";
                }
                else
                {
                    return (Building.GetFunction().Capacity).ToString();
                }
            }
        }

        /// <summary>
        /// True once any module of a live derelict has reached the Scavenged state.
        /// </summary>
        [MVVMBiding]
        public bool IsScavengedDerelict => IsDerelict && BuildingInstance.DerelictModulesController.IsStateReachedByAnyModule(PCBuildingDerelictModule.State.Scavenged);

        /// <summary>
        /// Workforce is shown only for clustered, non-radio, non-camp building instances that have
        /// at least one workforce slot and no scavenge function.
        /// </summary>
        [MVVMBiding]
        public bool HasWorkforce => IsRadioStation == false && IsScavengerCamp == false && BuildingInstance && Workforce
                                                                         && Workforce.GetWorkforceSlots() > 0 && BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionScavenge>() == null 
                                                                         && BuildingInstance.ClusterInfo.Cluster;
        
        /// <summary>
        /// A warehouse blueprint that is currently chosen for placement.
        /// </summary>
        [MVVMBiding]
        public bool IsWarehouseSelectedInBuildingMode => Building && IsInBuildingMode && Building.GetFunction().Type == PCDataBuildingsModesTuple.EFunctionType.Warehouse;

        /// <summary>
        /// Workforce slot count of a warehouse archetype as text. Any other archetype gives an
        /// empty string.
        /// </summary>
        [MVVMBiding]
        public string StorageWorkersCapacity
        {
            get
            {
                if (Building == false || (Building.GetFunction().Type != PCDataBuildingsModesTuple.EFunctionType.Warehouse))
                {
                    return "";
                }
                else
                {
                    return (Building.GetFunction().GetWorkforceSlots()).ToString();
                }
            }
        }
        
        /// <summary>
        /// IsScavengerCamp leaves out encampments, but this check leaves out any building with a
        /// scavenger camp function, so encampment workforces cannot be stopped either.
        /// </summary>
        [MVVMBiding]
        public bool CanStopWorkforce => HasWorkforce && IsScavengerCampLikeBuilding == false;

        [MVVMBiding]
        public bool HasMovingBuildingInstance => MovingBuildingInstance;

        /// <summary>
        /// Looser than HasWorkforce: the radio, camp and cluster checks are not applied.
        /// </summary>
        [MVVMBiding]
        public bool CitizenService => BuildingInstance != null && Workforce && Workforce.GetWorkforceSlots() > 0
                                      && BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionScavenge>() == null;

        [MVVMBiding] 
        public PCStructureContentUsageSlots CitizenServiceBinding => IsServiceBuildingInstance ? BuildingInstance.GetUsageSlots() : null;

        /// <summary>
        /// Size is shown only for blueprints: a road without an instance, or a building with no
        /// instance and not being moved.
        /// </summary>
        [MVVMBiding]
        public bool HasSizeLabel => IsDuringConstructionOrDeconstruction == false && ((Road && RoadInstance == null) 
                                                                     || (Building && BuildingInstance == null  && MovingBuildingInstance == null));

        /// <summary>
        /// The scavenge button needs a resource-pile instance whose deposit still holds resources
        /// and can form a new deposit group. The building must not be derelict, the deposit must
        /// not be locked, and the center tile must not be in closed terrain.
        /// </summary>
        [MVVMBiding]
        public bool HasResourcePileScavengeButton => IsResourcePile && ResourceDeposit && ResourceDeposit.ResourceDepositsCollection 
                                                                                      && ResourceDeposit.ResourceDepositsCollection.ValueByResource.Any()
                                                                                      && ResourceDeposit.CanCreateNewDepositGroup() 
                                                                                      && !BuildingInstance.Building.IsDerelict 
                                                                                      && !ResourceDeposit.ResourceDeposit.IsLocked()
                                                                                      && !BuildingInstance.GetStructureInstance().CenterTile.IsInClosedTerrain();

        [MVVMBiding]
        public bool ShouldCheckAndDisplayActionLimitsWarning => HasResourcePileScavengeButton || IsDerelict;

       /// <summary>
       /// A production or experience-gathering function counts only when the building also passes
       /// HasWorkforce.
       /// </summary>
       [MVVMBiding]
       public bool IsProductionBuildingInstance
       {
           get
           {
               if (BuildingInstance != null)
               {
                   return (BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionResourceProduction>()
                           || BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionExperienceGathering>())
                          && HasWorkforce;
               }

               return false;
           }
       }

       /// <summary>
       /// Extended shifts need the law that makes them available, a shown workforce and a building
       /// that is not an encampment.
       /// </summary>
       [MVVMBiding]
       public bool IsAvailableExtendedShift => LawManager.GetState().IsAvailableExtendedShift && HasWorkforce && !IsEncampmentBuilding;

       /// <summary>
       /// False when there is no primary workforce.
       /// </summary>
       [MVVMBiding]
       public bool IsEmergencyShiftEnabled => Workforce == null ? default : Workforce.IsEmergencyShiftEnabled;

       /// <summary>
       /// Blueprint-side test on the archetype's function type. It is disabled during construction
       /// and when the bound instance already counts as a production building.
       /// </summary>
       [MVVMBiding]
       public bool IsRangeCollectingBuilding => Building && !IsDuringConstructionOrDeconstruction && !IsProductionBuildingInstance && 
                                                (Building.GetFunction().Type == PCDataBuildingsModesTuple.EFunctionType.RangeBasedCollection 
                                                 || Building.GetFunction().Type == PCDataBuildingsModesTuple.EFunctionType.SourceCollection);

       [MVVMBiding]
       public bool ShowProductionChain => IsProductionBuildingInstance && !IsDuringConstructionOrDeconstruction;

       [MVVMBiding]
       public bool ShowDailyOutput => IsProductionBuildingInstance && !IsEncampmentBuilding;

       /// <summary>
       /// Needs a progress-action function and a cluster. ProgressAction returns that function only
       /// under the same condition.
       /// </summary>
       [MVVMBiding]
       public bool IsProgressActionBuilding
       {
           get
           {
               if (BuildingInstance != null
                   && BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionProgressAction>()
                   && BuildingInstance.ClusterInfo.Cluster)
               {
                   return true;
               }

               return false;
           }
       }

       [MVVMBiding]
       public PCBuildingFunctionProgressAction ProgressAction
       {
           get
           {
               if (!IsProgressActionBuilding)
               {
                   return null;
               }
               else
               {
                   return BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionProgressAction>();
               }
           }
       }

        /// <summary>
        /// Active function of type ProductionTimer or RangeBasedCollection. This selects the
        /// production function in ProductionFunction.
        /// </summary>
        [MVVMBiding]
        public bool IsProductionBuilding
            => BuildingInstance && BuildingInstance.ActiveFunction.Function.Type ==
                PCDataBuildingsModesTuple.EFunctionType.ProductionTimer 
               || BuildingInstance && BuildingInstance.ActiveFunction.Function.Type ==
                PCDataBuildingsModesTuple.EFunctionType.RangeBasedCollection;

        [MVVMBiding]
        public bool IsPowerGeneratorBuilding =>
            BuildingInstance &&
            BuildingInstance.ActiveFunction.Function.Type == PCDataBuildingsModesTuple.EFunctionType.PowerGeneration;

        /// <summary>
        /// Compares the service named by the active function's building mode with the exact string
        /// "Electricity".
        /// </summary>
        [MVVMBiding]
        public bool IsPowerUsageTypeBuilding =>
            BuildingInstance &&
            BuildingInstance.ActiveFunction.Function.RelatedBuildingMode.Data.FunctionServiceNeeded ==
            "Electricity";

        /// <summary>
        /// Besides a police-point active function and a cluster, this also requires the model to
        /// provide a Building.
        /// </summary>
        [MVVMBiding]
        public bool IsPoliceBuilding => Building != null &&
                                          (BuildingInstance &&
                                           BuildingInstance.ActiveFunction &&
                                           BuildingInstance.ActiveFunction.Function.Type == PCDataBuildingsModesTuple.EFunctionType.PolicePoint 
                                           && HasCluster);

        /// <summary>
        /// A service building is an instance that needs a service provider role or gives health
        /// care, and that is not a warehouse, scavenger-camp-like building or citizen holder.
        /// </summary>
        [MVVMBiding]
        public bool IsServiceBuildingInstance => BuildingInstance != null && IsWarehouse == false && IsScavengerCampLikeBuilding == false && IsCitizenHolder == false &&
                                                 (BuildingInstance.IsNeededServiceProviderBuilding() || BuildingInstance.IsHealthCareBuilding());

        /// <summary>
        /// Needs at least one supply entry, and is hidden during construction, for radio stations,
        /// scavenger-camp-like buildings and moving buildings.
        /// </summary>
        [MVVMBiding]
        public bool HasSupply => SupplyManager != null && IsDuringConstructionOrDeconstruction == false 
                               && IsRadioStation == false && SupplyManager.Supplies.Any() 
                               && IsScavengerCampLikeBuilding == false && !MovingBuildingInstance;

        [MVVMBiding]
        public bool HasHeap
        {
            get
            {
                // Deposits that belong to a building using group-based deposit production never
                // show heaps. The heap check below is skipped for them.
                if (ResourceDeposit && ResourceDeposit.GetBuildingInstance() && ResourceDeposit.GetBuildingInstance().Building.Data.UseGroupForDepositProduction)
                {
                    return false;
                }
                
                // Only heaps marked as production resources count. A structure whose heaps hold
                // only other resources shows none.
                return HeapManager != null && IsDuringConstructionOrDeconstruction == false && IsRadioStation == false
                                           && HeapManager.Heaps.Any(heap => heap.IsProductionResource) &&
                                           IsScavengerCampLikeBuilding == false &&
                                           MovingBuildingInstance == false;
            }
        }

        [MVVMBiding]
        public bool HasHeapAndSupply => HasHeap && HasSupply;

        [MVVMBiding]
        public bool ShowShortInfo => Building && MovingBuildingInstance == false;

        /// <summary>
        /// A deposit in a tile hidden by fog of war counts when any resource entry has a value of
        /// zero or more. A visible deposit counts just by existing.
        /// </summary>
        [MVVMBiding]
        public bool HasResourceDeposit
        {
            get
            {
                if (ResourceDeposit != null)
                {
                    if (this.StructureInstance.Visibility == PCTerrainGridTileVisibilityController.Visibility.HiddenInFogOfWar)
                    {
                        return ResourceDeposit.ResourceDepositsCollection.ValueByResource.Any(r => r.Value >= 0);
                    }

                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// True only when some locked next-level building is not constructable and a derelict
        /// unlock perk exists. That perk lookup needs a derelict building, so non-derelicts give
        /// false.
        /// </summary>
        [MVVMBiding]
        public bool HasLockedUpgradesAndIsReclaim
        {
            get
            {
                if (BuildingInstance)
                {
                    if (BuildingInstance.Building.GetLockedNextLevelBuildings().Any(b => !b.IsConstructable()))
                    {
                        return NextDerelictUnlockTargetPerk;
                    }
                }
                
                return false;
            }
        }
        
        /// <summary>
        /// Unlocked upgrades are offered to non-encampment buildings. A derelict building needs
        /// every module to have been seen by the player first.
        /// </summary>
        [MVVMBiding]
        public bool HasPossibleUpgrades => BuildingInstance 
                                           && BuildingInstance.Building.GetUnlockedNextLevelBuildings().Any()
                                           && IsEncampmentBuilding == false && (BuildingInstance.Building.IsDerelict == false || BuildingInstance.DerelictModulesController.IsStateReachedByAllModules(PCBuildingDerelictModule.State.SeenByPlayer));
        
        [MVVMBiding]
        public bool HasLockedUpgrades => BuildingInstance 
                                         && BuildingInstance.Building.GetLockedNextLevelBuildings().Any() 
                                         && BuildingInstance.Building.IsDerelict == false  && IsEncampmentBuilding == false;

        /// <summary>
        /// Unlike HasLockedUpgrades, this check does not exclude encampments. The derelict version
        /// below requires the derelict flag instead.
        /// </summary>
        [MVVMBiding] 
        public bool HasLockedUpgradesInTechTree => BuildingInstance 
                                                   && BuildingInstance.Building.GetLockedNextLevelBuildings().Any() 
                                                   && BuildingInstance.Building.IsDerelict == false;
        
        bool HasDerelictLockedUpgradesInTechTree => BuildingInstance 
                                                    && BuildingInstance.Building.GetLockedNextLevelBuildings().Any() 
                                                    && BuildingInstance.Building.IsDerelict;

        /// <summary>
        /// "-" stands in when there is no building instance or cluster to ask.
        /// </summary>
        [MVVMBiding] 
        public string DiseaseSpreadingChanceString
        {
            get
            {
				if(!BuildingInstance || BuildingInstance.ClusterInfo.Cluster == false)
				{
					return "-";
				}
				
                return BuildingInstance.ClusterInfo.Cluster.ClusterDiseaseManager.GetDiseaseSpreadingChanceLabel();
            }
        }

        [MVVMBiding]
        public bool IsHealthCareBuilding => BuildingInstance &&BuildingInstance.IsHealthCareBuilding();

        /// <summary>
        /// True while the bound building or road is the one chosen for placement, outside
        /// construction, and when no moving building is bound.
        /// </summary>
        [MVVMBiding]
        public bool IsInBuildingMode
        {
            get
            {
                if ((BuildingManager.ChosenBuildingToBuild && BuildingManager.ChosenBuildingToBuild == Model.ProvideBuilding)
                    || (LogisticManager.ChosenLogisticRoadToBuild && LogisticManager.ChosenLogisticRoadToBuild == Model.ProvideRoad))
                {
                    if (IsDuringConstructionOrDeconstruction == false)
                    {
                        return MovingBuildingInstance == null;
                    }
                }
                return false;
            }
        }
        
        /// <summary>
        /// Shows the cost panel only while placing something that is not a scavenger camp, and only
        /// when a cost set is available.
        /// </summary>
        [MVVMBiding]
        public bool AnyConstructionMaterialsNeeded => IsInBuildingMode && ConstructionResourcesNeed && IsScavengerCamp == false 
                                                      && ( BuildingManager.ChosenBuildingToBuild != false && BuildingManager.ChosenBuildingToBuild.IsScavengeCamp() == false) ;
        
        /// <summary>
        /// Navigation arrows are shown for constructable archetypes that are being viewed, not
        /// placed, and that are not camps, derelicts, deposits or structures under construction.
        /// </summary>
        [MVVMBiding]  
        public bool ShowBuildingsNavigationArrows => IsPlayerBuilding && !IsInBuildingMode && IsScavengerCamp == false 
                                                     && IsDerelict == false && !ResourceDeposit && !IsDuringConstructionOrDeconstruction;

        [MVVMBiding]
        public bool IsResourcePile => BuildingInstance && BuildingInstance.Building.Data.UseGroupForDepositProduction;

        [MVVMBiding]
        public bool IsRadioStation => BuildingInstance && BuildingInstance.ActiveFunction is PCBuildingFunctionCitizenImmigration;

        /// <summary>
        /// Tells whether the structure's content is a construction or deconstruction command, with
        /// some exceptions. Scavenger camp commands, finished deconstructions and deconstructions
        /// of a structure whose building instance is already gone do not count.
        /// </summary>
        [MVVMBiding] 
        public bool IsDuringConstructionOrDeconstruction
        {
            get
            {
                if (!StructureInstance)
                {
                    return false;
                }
                // Both casts are attempted, and at most one of them succeeds for a given content
                // object.
                PCConstructionProductionCycleCommand constructionCommand = StructureInstance.GetStructureContent() as PCConstructionProductionCycleCommand;
                PCDeconstructionProductionCycleCommand deconstructionCommand = StructureInstance.GetStructureContent() as PCDeconstructionProductionCycleCommand;
                
                if (constructionCommand)
                {
                    if (constructionCommand.GetConstructionArchetype is PCBuilding building && building.IsScavengeCamp())
                    {
                        return false;
                    }
                }

                if (deconstructionCommand)
                {
                    if (deconstructionCommand.IsDeconstructionFinished())
                    {
                        return false;
                    }
                    
                    if (deconstructionCommand.GetConstructionArchetype is PCBuilding building)
                    {
                        if (building.IsScavengeCamp())
                        {
                            return false;
                        }
                        else if(StructureInstance.BuildingInstance == null)
                        {
				            return false;
                        }
                    }
                }

                return constructionCommand || deconstructionCommand;
            }
        }

        /// <summary>
        /// True only while a moving building instance is actually in motion.
        /// </summary>
        [MVVMBiding]
        public bool CanBeMovedWhileMoving => MovingBuildingInstance && MovingBuildingInstance.IsMoving();

        /// <summary>
        /// Expects a bound moving building and passes the retargeting on to it.
        /// </summary>
        public void SetNewMovementTarget()
        {
            MovingBuildingInstance.SetNewTarget();
        }

        /// <summary>
        /// Checks sources in order. A building must not stand on deep water and must allow
        /// deconstruction, and a road needs the logistics regions to permit removing it. Ongoing
        /// work blocks deconstruction, scavenger camp commands are excluded, and finally only
        /// non-upgrade building constructions remain.
        /// </summary>
        [MVVMBiding]
        public bool CanBeDeconstructed
        {
            get
            {
                if (BuildingInstance)
                {
                    return BuildingInstance.GetStructureInstance() && !BuildingInstance.GetStructureInstance().CenterTile.IsDeepWater() && BuildingInstance.IsDeconstructable(false, true);
                } 
                else if (RoadInstance)
                {
                    return LogisticManager.GetState().RegionsController.CanRemoveConnector(RoadInstance);
                }
                else if (IsDuringConstructionOrDeconstruction)
                {
                    return false;
                }

                if (StructureInstance)
                {
                    PCConstructionProductionCycleCommand constructionCommand = StructureInstance.GetStructureContent() as PCConstructionProductionCycleCommand;
                    PCDeconstructionProductionCycleCommand deconstructionCommand = StructureInstance.GetStructureContent() as PCDeconstructionProductionCycleCommand;
                    if (constructionCommand)
                    {
                        if (constructionCommand.GetConstructionArchetype is PCBuilding building && building.IsScavengeCamp())
                        {
                            return false;
                        }
                    }

                    if (deconstructionCommand)
                    {
                        if (deconstructionCommand.GetConstructionArchetype is PCBuilding building && building.IsScavengeCamp())
                        {
                            return false;
                        }
                    }
                }
                
                // Reached for a structure whose content is a construction cycle. Cancelling is
                // allowed only for a building that is not being upgraded.
                return ConstructionCycleProvider != null && ConstructionCycleProvider.GetConstructionArchetype is PCBuilding 
                                                         && !ConstructionCycleProvider.IsUpgradeCommand;
            }
        }

        [MVVMBiding]
        public bool IsWarehouse
        {
            get
            {
                return BuildingInstance != null && BuildingInstance.ActiveFunction != null &&
                       BuildingInstance.ActiveFunction is PCBuildingFunctionResourceWarehouse;
            }
        }

        /// <summary>
        /// Counts the functions that are not locked. For example, three modes with one locked give
        /// 2, which is more than 1, so the mode header is shown.
        /// </summary>
        [MVVMBiding]
        public bool HasManyModes
        {
            get
            {
                if (Modes == null)
                {
                    return false;
                }

                int modeCount = 0;
               
                foreach (PCBuildingFunctionAbstract functionAbstract in Modes)
                {
                    if (!functionAbstract.Function.RelatedBuildingMode.IsLocked(functionAbstract))
                    {
                        modeCount++;
                    }
                }

                return modeCount > 1;
            }
        }

        [MVVMBiding]
        public bool ShowModesHeader => HasManyModes || ShowModesBuilding;
        
        /// <summary>
        /// The logistic priority of the structure's content, when that content provides one.
        /// Otherwise the result is null.
        /// </summary>
        [MVVMBiding]
        public PCLogisticPriority Priority
        {
            get
            {
                if (StructureInstance)
                {
                    if (StructureInstance.GetStructureContent() is IPCLogisticPriorityProvider logisticPriorityProvider)
                    {
                        return logisticPriorityProvider.LogisticPriority;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Exact match on priority level 4, so every other level gives false.
        /// </summary>
        [MVVMBiding]
        public bool IsVeryHighPriority => Priority && Priority.GetPriority() == 4;

        /// <summary>
        /// Construction and deconstruction commands with a priority always show it. A derelict
        /// shows it while it can be scavenged, every module has been seen and some module is not
        /// scavenged yet. Anything else shows it when it has heaps.
        /// </summary>
        [MVVMBiding]
        public bool HasPriority
        {
            get
            {
                if (Priority != null)
                {
                    if (StructureInstance != null)
                    {
                        if (StructureInstance.GetStructureContent() is PCConstructionCommand ||
                            StructureInstance.GetStructureContent() is PCDeconstructionCommand)
                        {
                            return true;
                        }

                        PCBuildingInstance buildingInstance = StructureInstance.GetStructureContent() as PCBuildingInstance;
                        
                        if (buildingInstance != null)
                        {
                            if (IsDerelict && buildingInstance.DerelictModulesController.CanBeScavenged() && buildingInstance.DerelictModulesController.IsStateReachedByAllModules(PCBuildingDerelictModule.State.SeenByPlayer))
                            {
                                if (buildingInstance.DerelictModulesController.DerelictModules.Any(m => m.CurrentState != PCBuildingDerelictModule.State.Scavenged))
                                {
                                    return true;
                                }
                            }
                        }
                    }

                    return HasHeap;
                }

                return false;
            }
        }

        /// <summary>
        /// A derelict archetype counts as derelict only while its deposit holds a positive amount
        /// or one of its modules has an undone repeatable event. Once both are gone, the
        /// derelict-specific views stop appearing.
        /// </summary>
        [MVVMBiding] 
        public bool IsDerelict => BuildingInstance != null && BuildingInstance.Building.IsDerelict && (IsDerelictHasResources || IsDerelictHasExtraEvent());

        /// <summary>
        /// Null-guards the whole chain from the structure to its modules, and returns true at the
        /// first module with an undone repeatable event.
        /// </summary>
        bool IsDerelictHasExtraEvent()
        {
            if (StructureInstance == null || StructureInstance.BuildingInstance == null ||
                StructureInstance.BuildingInstance.DerelictModulesController == null ||
                StructureInstance.BuildingInstance.DerelictModulesController.DerelictModules == null)
            {
                return false;
            }

            foreach (PCBuildingDerelictModule module in StructureInstance.BuildingInstance.DerelictModulesController
                         .DerelictModules)
            {
                if (module.HasUndoneRepeatableEvent == true)
                {
                    return true;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Reads the structure's deposit directly and reports whether any resource amount is above
        /// zero.
        /// </summary>
        bool IsDerelictHasResources
        {
            get
            {
                if (StructureInstance.GetResourceDepositInstance() != null)
                {
                    return StructureInstance.GetResourceDepositInstance().ResourceDepositsCollection.ValueByResource.Any(resource => resource.Value > 0);
                }

                return false;
            }
        }
        
       [MVVMBiding]
        public bool IsMovable => BuildingInstance != null && BuildingInstance.Building.IsMovable;

        public void RefreshModelView()
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Schedules a refresh with LeanTween after 0.1 seconds, which gives state changes made
        /// this frame time to settle before the bindings are read again.
        /// </summary>
        public void RefreshDelayed()
        {
            LeanTween.delayedCall(0.1f, RefreshModelView);
        }

        /// <summary>
        /// Differs from IsScavengerCampLikeBuilding by leaving out encampments. Many flags rely on
        /// this difference.
        /// </summary>
        [MVVMBiding] 
        public bool IsScavengerCamp => BuildingInstance && BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionScavengerCamp>()
                                       && IsEncampmentBuilding == false;

        /// <summary>
        /// Needs a non-encampment scavenger camp with an expedition slot whose token controller
        /// returns a non-empty token collection.
        /// </summary>
        [MVVMBiding]
        public bool HasTokens
        {
            get
            {
                if (!IsScavengerCamp)
                {
                    return false;
                }

                var campFunctionInstance = BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionScavengerCamp>();
                
                return campFunctionInstance.RelatedExpeditionSlot
                       && !campFunctionInstance.RelatedExpeditionSlot.TokensController.GetTokens().IsNullOrEmpty();
            }
        }        
        
        /// <summary>
        /// A new list copied from the camp's tokens. It is null for anything that is not a
        /// non-encampment camp.
        /// </summary>
        [MVVMBiding]
        public List<PCToken> Tokens
        {
            get
            {
                if (!IsScavengerCamp)
                {
                    return null;
                }

                return BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionScavengerCamp>()
                    .RelatedExpeditionSlot
                    .TokensController
                    .GetTokens()
                    .ToList();
            }
        }

        [MVVMBiding]
        public bool IsScavengerCampLikeBuilding => BuildingInstance &&
                                                  BuildingInstance.GetFunctionInstanceByType<PCBuildingFunctionScavengerCamp>();

        [MVVMBiding]
        public bool IsWarehouseOrEncampmentBuilding => BuildingInstance != null &&
                                                  BuildingInstance.IsWarehouseOrEncampmentBuilding();
        
		[MVVMBiding]
        public bool IsNotScavengerCampLikeBuilding => IsScavengerCampLikeBuilding == false;
        
        /// <summary>
        /// Blueprint tooltips appear exactly when no structure instance is bound.
        /// </summary>
        bool IsStructureInstanceAvailable => StructureInstance;

        [MVVMBiding]
        public bool ShowBlueprintTooltip => !IsStructureInstanceAvailable;

        [MVVMBiding]
        public bool ShowRoadConstructionCost => ShowBlueprintTooltip && Road;
        
        /// <summary>
        /// A deposit counts as replenishable only while the structure is not being deconstructed.
        /// </summary>
        [MVVMBiding]
        public bool IsReplenishable => StructureInstance && (StructureInstance.GetStructureContent() is PCDeconstructionCommand == false) && ResourceDeposit 
                                                           && ResourceDeposit.IsReplenishable;
        
        [MVVMBiding]
        public PCResourceDepositInstanceReplenishController ReplenishController =>
            IsReplenishable ? ResourceDeposit.ReplenishController : null;   

		[MVVMBiding]
        public bool HasExtendedShift => BuildingInstance && BuildingInstance.Building.Data.AllowsExtendedShifts;
		
	    /// <summary>
	    /// The pattern { Item2: _ } tests only that an entry exists and is not null, so any such
	    /// entry in the active function's need list makes this true.
	    /// </summary>
	    [MVVMBiding]
        public bool FullfillsNeeds => BuildingInstance && BuildingInstance.ActiveFunction && 
                                      BuildingInstance.ActiveFunction.Function.NeedFulfillment.Any(
                                          needTuple => needTuple is { Item2: _ });
	    
	    [MVVMBiding]
	    public PCCitizenFulfillmentInstance LeisureFulfillment => BuildingInstance 
			    ? BuildingInstance.GetBuildingLeisureFulfillment() 
			    : null;
	    
	    [MVVMBiding]
	    public bool HasLeisureFulfillment => LeisureFulfillment != null;
	    
	    [MVVMBiding]
	    public string LeisureFulfillmentName => HasLeisureFulfillment == false 
			    ? "" 
			    : LeisureFulfillment.Data.Name;
	    
		[MVVMBiding]
	    public string LeisureFulfilmentNameKey => HasLeisureFulfillment == false 
			    ? "" 
			    : LeisureFulfillment.Data.NameKey;
	    
	    /// <summary>
	    /// Pairs every active tribe with the same leisure fulfillment instance, and gives an empty
	    /// list when the building has none.
	    /// </summary>
	    [MVVMBiding]
	    public List<KeyValuePair<PCCitizenTribe, PCCitizenFulfillmentInstance>> ActiveTribeToLeisureFulfillment
	    {
		    get
		    {
			    List<KeyValuePair<PCCitizenTribe, PCCitizenFulfillmentInstance>> tribeToFulfillments = new();
			    
			    if (HasLeisureFulfillment)
			    {
				    tribeToFulfillments.AddRange(CitizenManager.GetActiveTribes().Select(activeTribe =>
					    new KeyValuePair<PCCitizenTribe, PCCitizenFulfillmentInstance>(activeTribe, LeisureFulfillment)));
			    }

			    return tribeToFulfillments;
		    }
	    }
        
        /// <summary>
        /// Trait handler of the placed instance when one is bound, otherwise the archetype's
        /// handler.
        /// </summary>
        [MVVMBiding]
        public PCTraitsBuildingEffectHandler BuildingTraitsHandler
        {
            get
            {
                if (BuildingInstance)
                {
                    return BuildingInstance.BuildingInstanceTraitsManager;
                }

                if (!Building)
                {
                    return null;
                }
                
                return Building.BuildingTraitsManager;
            }
        }
        
        /// <summary>
        /// Replenishable deposits only check for activated replenish-rate traits that name this
        /// building's id, and return at once. Buildings with a deposit are influenced by any
        /// activated construction-cost trait. Otherwise the answer comes from the filtered trait
        /// list.
        /// </summary>
        [MVVMBiding]
        public bool InfluencedByTraits
        {
            get
            {
                if (ResourceDeposit && ResourceDeposit.IsReplenishable)
                {
                    return TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.DepositReplenishRate, false).Any(t => t.StringValues.Contains(((PCBuilding)Building).GetId()));
                }

                if (Building && Building.ResourceDeposit)
                {
                    if (TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyConstructionCost, true).Any())
                    {
                        return true;
                    }
                }

                return GetBuildingActiveTraitsNoModifyConstructionCost().IsNullOrEmpty() == false;
            }
        }

        /// <summary>
        /// Gathers traits into a hash set, so a trait found by several lookups is listed once. For
        /// a building with a deposit this includes replenish-rate traits naming the building, when
        /// it can be replenished, and every activated construction-cost trait, followed by the
        /// handler's filtered traits.
        /// </summary>
        [MVVMBiding] 
        public List<PCTraitInstance> ActiveTraitsNoModifyConstructionCost
        {
            get
            {
                HashSet<PCTraitInstance> traits = new HashSet<PCTraitInstance>();
                if (Model != null && Building)
                {
                    PCResourceDeposit resourceDeposit = Building.ResourceDeposit;
                    if (resourceDeposit)
                    {
                        if (resourceDeposit.CanBeReplenished())
                        {
                            traits.AddRange(TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.DepositReplenishRate, true)
                                .Where(t => t.StringValues.Contains(Building.GetId())));
                        }

                        traits.AddRange(TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyConstructionCost, true));
                    }

                    List<PCTraitInstance> activeInstanceTraitsNoModifyConstructionCost = GetBuildingActiveTraitsNoModifyConstructionCost();
                    if (activeInstanceTraitsNoModifyConstructionCost.IsNullOrEmpty() == false)
                    {
                        traits.AddRange(activeInstanceTraitsNoModifyConstructionCost);
                    }
                }
                
                return traits.ToList();
            }
        }

        /// <summary>
        /// Keeps the handler's traits except construction-cost and replenish-rate instances.
        /// Deconstruction toggles are kept only when the archetype is deconstructable. Null when
        /// there is no handler.
        /// </summary>
        List<PCTraitInstance> GetBuildingActiveTraitsNoModifyConstructionCost()
        {
            PCTraitsBuildingEffectHandler handler = BuildingTraitsHandler;
            bool canDeconstruct = Building && Building.Data.Deconstructable;
            
            if (handler)
            {
                List<PCTraitInstance> list = handler.InfluencedByTraits(true).FindAll(t => t is not PCTraitInstanceModifyConstructionCost && t is not PCTraitInstanceModifyDepositReplenishRate 
                                                            && (t.FunctionalType != PCDataTraitsTuple.EFunctionalType.ToggleDeconstruction || canDeconstruct == true));
                return list;
            }

            return null;
        }
        
        /// <summary>
        /// Looks up the traits that this archetype's asset id activates. Hidden traits, unfulfilled
        /// traits and tribe-targeted traits are dropped, and deconstruction toggles need a
        /// deconstructable instance.
        /// </summary>
        [MVVMBiding] 
        public bool ActivatesAnyTrait
        {
            get
            {
                if (!Building || !TraitsManager || !TraitsManager.GetState().TraitsActivatedByBuilding.TryGetValue(Building.GetAssetID(), out var activatedTraits))
                {
                    return false;
                }

                activatedTraits = activatedTraits.Where(t => !t.IsHidden && t.ConditionsFulfilled && t.EntityType != PCDataTraitsTuple.EEntityType.CitizenTribe
                                                             && (t.FunctionalType != PCDataTraitsTuple.EFunctionalType.ToggleDeconstruction || (BuildingInstance && BuildingInstance.IsDeconstructable(true)))).ToList();

                return activatedTraits.IsNullOrEmpty() == false;
            }
        }

        /// <summary>
        /// Supply and heap views are left to production and power buildings' own panels.
        /// </summary>
        [MVVMBiding]
        public bool HasSupplyOrHasHeap => (HasSupply || HasHeap) && (IsProductionBuildingInstance || IsPowerGeneratorBuilding) == false;

        [MVVMBiding]
        public bool ShowSupplyHeapModule => HasSupplyOrHasHeap && IsScavengerCampInDeconstruction == false && IsAfterDeconstructingAndDuringExtractingLeftoverResources == false;

        /// <summary>
        /// True when the structure is deconstructing a building with a scavenger camp function
        /// whose active function is not an encampment.
        /// </summary>
        bool IsScavengerCampInDeconstruction
        {
            get
            {
                if (StructureInstance)
                {
                    PCDeconstructionCommand deconstructionCommand = StructureInstance.GetStructureContent() as PCDeconstructionCommand;
                    if (deconstructionCommand != null)
                    {
                        PCBuildingInstance instanceToDeconstruct = deconstructionCommand.GetInstanceToDeconstruct() as PCBuildingInstance;
                        if (instanceToDeconstruct != null && instanceToDeconstruct.GetFunctionInstanceByType<PCBuildingFunctionScavengerCamp>())
                        {
                            return !(instanceToDeconstruct.ActiveFunction is PCBuildingFunctionEncampment);
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// True when a deconstruction command has finished, or no longer has an instance to
        /// deconstruct, while the structure still has leftover resources being extracted.
        /// </summary>
        bool IsAfterDeconstructingAndDuringExtractingLeftoverResources
        {
            get
            {
                if (StructureInstance)
                {
                    PCDeconstructionCommand deconstructionCommand = StructureInstance.GetStructureContent() as PCDeconstructionCommand;
                    if (deconstructionCommand != null)
                    {
                        return deconstructionCommand.IsDeconstructionFinished() || deconstructionCommand.GetInstanceToDeconstruct() == null;
                    }
                }
                
                return false;
            }
        }

        /// <summary>
        /// True when the archetype's first function lists deposits. It is also true after
        /// deconstruction while the heap still holds resources.
        /// </summary>
        [MVVMBiding] 
        public bool AnyDepositsRequired
        {
            get
            {
                bool isProductionBuilding = false;
                if (Building != null && Building.Functions.First().RelatedBuildingMode.Data.FunctionDepositList.Length > 0)
                {
                    isProductionBuilding = true;
                }
                else if(IsAfterDeconstructingAndDuringExtractingLeftoverResources && HeapManager.IsEmpty() == false)
                {
                    isProductionBuilding = true;
                }
                
                return isProductionBuilding; 
            }
        }

        [MVVMBiding]
        public bool NoDepositRequired => AnyDepositsRequired == false;
        
        /// <summary>
        /// Base info appears for a description outside camps and radio stations, for trait
        /// influence, for tokens or for several selectable modes.
        /// </summary>
        [MVVMBiding]
        public bool AnyBaseInfo => (HasDescription && IsScavengerCamp == false && IsRadioStation == false)
                                   || InfluencedByTraits || HasTokens || HasManyModes;

        [MVVMBiding]
        public bool HasDeconstructionLock => DerelictModulesController && DerelictModulesController.HasAnyDeconstructionLock();
        
        [MVVMBiding]
        public bool IsSocialBuilding
        {
            get
            {
                return Building != null && Building.Data.SocialBuilding;
            }
        }
        
        [MVVMBiding]
        public bool IsClosed => BuildingInstance && BuildingInstance.ClosureData;
        
        [MVVMBiding]
        public PCBuildingClosureData ClosureData =>  !BuildingInstance ? null : BuildingInstance.ClosureData;
        
        /// <summary>
        /// A progress-action building that has no storage building in range.
        /// </summary>
        [MVVMBiding]
        public bool BuildingActionNotInCluster => BuildingInstance && ProgressAction && !BuildingInstance.IsInRangeOfAnyStorageBuilding();
            
        [MVVMBiding]
        public string BuildingClusterName => BuildingInstance == false || !BuildingInstance.ClusterInfo.Cluster ? "" : BuildingInstance.ClusterInfo.Cluster.GetClusterName();
             
        [MVVMBiding] 
        public bool HasElectricityOrPoliceLabel => IsPoliceBuilding || IsPowerUsageTypeBuilding;

        /// <summary>
        /// More than one instance across all levels of this building line.
        /// </summary>
        [MVVMBiding] 
        public bool PlayerHasManyBuildings => Building && Building.AllLevelsBuildingInstances.Count > 1;
        
        [MVVMBiding]
        public bool IsPlayerBuilding => Building && Building.Data.Constructable;

        [MVVMBiding]
        public string SetupBuildingCancelInfo => LocalizationStaticKeys.BUILDINGPANEL_BuildingModeInfo.GetTranslationFromId();
        
        /// <summary>
        /// Rooftop placement mode while placing a scavenger camp blueprint, as long as the climbing
        /// perk is still locked.
        /// </summary>
        [MVVMBiding]
        public bool RooftopBuildingMode => BuildingManager.ChosenBuildingToBuild && ShowBlueprintTooltip && BuildingManager.ChosenBuildingToBuild.IsScavengeCamp() &&
         TechTreeManager.GetState().ScavengerCampClimbingPerk.IsLocked();
        
        /// <summary>
        /// During construction, true when any resource of the deposits to clear has a global amount
        /// at or above its limit.
        /// </summary>
        [MVVMBiding]
        public bool IsConstructionDepositFull => HasResourceDeposit && IsDuringConstructionOrDeconstruction
                                                                    && StructureInstance.GetStructureContent() is PCConstructionCommand constructionCommand &&
            constructionCommand.DepositsToClear.SelectMany(deposit => deposit.Resources).Any(resource => resource.Resource.GetResourceValue() >= resource.Resource.ResourceLimit);

        /// <summary>
        /// The unexplored label is shown for a structure hidden in fog that has no construction
        /// command.
        /// </summary>
        [MVVMBiding]
        public bool ShowUnexploredLabel => StructureInstance != null &&
                                           StructureInstance.CenterTile.IsHiddenInFogOfWar &&
                                           StructureInstance.GetConstructingCommand() == null;

        /// <summary>
        /// Set once by DisableEmergencyButtonAnimationDot and never cleared here, so the dot stays
        /// hidden for the life of this view model.
        /// </summary>
        bool WasEmergencyButtonHoveredOver;
        
        /// <summary>
        /// The dot appears only while extended shifts are available, before the button has been
        /// hovered, and when the single active tribe has the id "Tribe_13_GoodNeighbours".
        /// </summary>
        [MVVMBiding]
        public bool ShowEmergencyShiftAnimationDot
        {
            get
            {
                if (IsAvailableExtendedShift && !WasEmergencyButtonHoveredOver)
                {
                    return CitizenManager.GetState().GetActiveTribes().Count == 1 &&
                           CitizenManager.GetState().GetActiveTribes().FirstOrDefault()?.Data.ID == "Tribe_13_GoodNeighbours";
                }
                return false;
            }
        }

        /// <summary>
        /// Records the hover and refreshes at once, so the dot binding is read again and hides.
        /// </summary>
        public void DisableEmergencyButtonAnimationDot()
        {
            WasEmergencyButtonHoveredOver = true;
            RefreshModelView();
        }
    }
}
