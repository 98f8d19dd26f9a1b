/*
 * Drives the resource-deposit panel: it shows a deposit's resources, whether it renews, whether a
 * nearby spawner can bring its resources back, and which tech perk or building locks it. Set moves
 * the resource-change and removal subscriptions to the new deposit and scans all spawners once to
 * cache the nearby-spawner flag. Most bindings are recomputed on each read. LockPerk feeds
 * IsLocked, Lock, BuildingToUnlockInTechPerk and the unlocked-by flags, and OnUnlockedByButton
 * forwards it through EventUnlockedButtonDown. When a construction command sits on the deposit's
 * tile, Resources aggregates every deposit that command clears into a reused set that is destroyed
 * with the view.
 */
using PC.Buildings;
using PC.ContentLock;
using PC.Conditions;
using PC.Popups;
using PC.TerrainGrid;
using PC.TechTree;
using Sirenix.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using VM;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
    public class PCDepositInstanceViewModel : MVVMGenericDefaultViewModel<PCResourceDepositInstance>
    {
        [Inject]
        private PCResourceSet.Factory ResourceSetFactory;
        [Inject]
        private PCResourceDepositSpawnersManager SpawnerManager;
        [Inject]
        private PCBuildingManager BuildingManager;
        [Inject]
        private PCTechTreeManager TechTreeManager;
        [Inject]
        private PCContentLockManager ContentLockManager;

        /// <summary>
        /// Created lazily by the Resources getter, reused on later reads and destroyed in
        /// OnDestroy.
        /// </summary>
        private PCResourceSet _Resources;
        /// <summary>
        /// Parallel to SpecialPerkForPerkLockDisplay: the resource at index i maps to the perk at
        /// the same index, so both lists must keep matching order.
        /// </summary>
        [SerializeField]
        private List<PCResourceAsset> SpecialResourceForPerkLockDisplay = new List<PCResourceAsset>();
        [SerializeField]
        private List<PCTechTreePerkAsset> SpecialPerkForPerkLockDisplay = new List<PCTechTreePerkAsset>();
        public UnityEvent EventDepositRemoved;
        public UnityEvent <PCTechTreePerk> EventUnlockedButtonDown;
        /// <summary>
        /// Cached by Set rather than recomputed per read.
        /// </summary>
        private bool _IsDepositFromSpawnerNearby = false;

        private PCStructureInstance _AssociatedConstructionInstance { get; set; }

        [MVVMBiding]
        public PCStructureInstance AssociatedConstructionInstance
        {
            get => _AssociatedConstructionInstance;
            set
            {
                _AssociatedConstructionInstance = value;
                InvokeEventModelViewChanged();
            }
        }

        /// <summary>
        /// A null model is ignored and the current deposit stays bound.
        /// </summary>
        public override void Set(PCResourceDepositInstance model)
        {
            if (model == null)
            {
                return;
            }

            // The previous deposit is unsubscribed first so it no longer refreshes or reports
            // removal through this view.
            if (Model != null)
            {
                Model.ResourceDepositsCollection.EventResourceValueChanged -= OnResourceChanged;
                Model.EventNonSerializedDepositRemoved -= OnDepositRemoved;
            }

            if (model != null)
            {
                model.ResourceDepositsCollection.EventResourceValueChanged += OnResourceChanged;
                model.EventNonSerializedDepositRemoved += OnDepositRemoved;
            }

            base.Set(model);

            _IsDepositFromSpawnerNearby = false;
            // The flag turns true when a deposit spawner's tile range covers this deposit's centre
            // tile and the spawner's deposit contains any of this deposit's resources. Both loops
            // stop at the first match.
            var allSpawners = SpawnerManager.GetState().Spawners;
            foreach (var spawner in allSpawners)
            {
                var deposit = model.ResourceDeposit;
                var resourceDepositSpawnerInstance = spawner as PCResourceDepositSpawnerInstance;
                if (resourceDepositSpawnerInstance)
                {
                    foreach (var resource in deposit.DepositResourcesList.ValueByResource.Keys)
                    {
                        if (resourceDepositSpawnerInstance.ProvideTilesInRange.Contains(model.GetStructureInstance().CenterTile))
                        {
                            if (resourceDepositSpawnerInstance.ProvideData.ResourceDepositToSpawn.DepositResourcesList.ContainsResource(resource))
                            {
                                _IsDepositFromSpawnerNearby = true;
                                break;
                            }
                        }
                    }
                }

                if (_IsDepositFromSpawnerNearby)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// When the deposit's centre tile holds a structure whose content is a construction
        /// command, the set is cleared and refilled with the resources of every deposit under the
        /// buildings that command clears. Clearing on each read keeps repeated reads from
        /// accumulating. Otherwise the deposit's own collection is returned.
        /// </summary>
        [MVVMBiding]
        public PCResourceSet Resources
        {
            get
            {
                var isStructurePresent = Model.GetStructureInstance().CenterTile.TryGetStructure(out var structure);
                var constructionCommand = isStructurePresent ? structure.GetStructureContent() as PCConstructionCommand : null;
                if (isStructurePresent && constructionCommand != null)
                {
                    if (_Resources == null)
                    {
                        _Resources = ResourceSetFactory.Create();
                    }
                    _Resources.ClearSet();
                    foreach (var depositGroup in constructionCommand.DepositsToClear)
                    {
                        foreach (var building in depositGroup.SelectedBuildings)
                        {
                            var deposit = building.GetStructureInstance().GetResourceDepositInstance();
                            if (deposit)
                            {
                                _Resources.AddFromAnother(deposit.ResourceDepositsCollection);
                            }
                        }
                    }
                    return _Resources;
                }
                else
                {
                    return Model.ResourceDepositsCollection;
                }
            }
        }

        [MVVMBiding]
        public PCStructureInstance StructureInstance => Model.GetStructureInstance();

        [MVVMBiding]
        public bool IsDepositRenewable => Model.IsReplenishable;

        [MVVMBiding]
        public bool IsDepositFromSpawnerNearby => _IsDepositFromSpawnerNearby;
        [MVVMBiding]
        public string DepositDescriptionKey
        { 
            get
            {
                if (IsDepositRenewable)
                {
                    return LocalizationStaticKeys.BUILDINGPANEL_Deposit_RenewableResource;
                }
                else
                {
                    if (IsDepositFromSpawnerNearby)
                    {
                        return LocalizationStaticKeys.BUILDINGPANEL_Deposit_ResourceAppearsOverTIme;
                    }
                    else
                    {
                        return LocalizationStaticKeys.BUILDINGPANEL_Deposit_NonRenewableResource;
                    }
                }
            }
        }

        /// <summary>
        /// Because the middle clause also requires LockPerk, this is true when the deposit itself
        /// is locked or any lock perk is found.
        /// </summary>
        [MVVMBiding]
        public bool IsLocked
        {
            get
            {
                return (Model.ResourceDeposit.IsLocked() || (IsFirstRequiredBuildingLocked && LockPerk != null) || LockPerk != null);
            }
        }

        /// <summary>
        /// True only when the associated construction's content is a production-cycle command;
        /// without one it is false.
        /// </summary>
        [MVVMBiding]
        public bool IsThisStructureConstructionSite => AssociatedConstructionInstance ? AssociatedConstructionInstance.GetStructureContent() as PCConstructionProductionCycleCommand : false;

        /// <summary>
        /// Reads the deposit's data; a non-empty range-building list means a building is required,
        /// and its first ID is looked up in the building manager.
        /// </summary>
        [MVVMBiding]
        public bool RequiresBuilding => !((VMAsset<PCDataResourceDepositsTuple>)Model.ResourceDeposit.Asset).Data.RangeBuildingList.IsNullOrEmpty();

        private string FirstRequiredBuildingId => RequiresBuilding ? ((VMAsset<PCDataResourceDepositsTuple>)Model.ResourceDeposit.Asset).Data.RangeBuildingList.FirstOrDefault() : "";
        private PCBuilding FirstRequiredBuilding => RequiresBuilding ? BuildingManager.GetState().BuildingById[FirstRequiredBuildingId] : null;
        [MVVMBiding]
        public bool IsFirstRequiredBuildingLocked => RequiresBuilding && FirstRequiredBuilding.IsPerkLocked();

        /// <summary>
        /// With a required building: a deposit holding exactly one resource listed as special takes
        /// its mapped perk first; if there is none, or that perk is already unlocked, it falls back
        /// to the first unlock perk whose first building is the required one. Without a required
        /// building it uses the first required tech ID when the tech tree knows it, otherwise null.
        /// </summary>
        [MVVMBiding]
        // If any object is locked by lockPerk strictly it will return this perk
        public PCTechTreePerk LockPerk
        {
            get
            {

                PCTechTreePerk perk = null;
                if (RequiresBuilding)
                {
                    if (Model && Model.ResourceDepositsCollection && Model.ResourceDepositsCollection.ValueByResource.Count == 1)
                    {
                        var resourceAsset = Model.ResourceDepositsCollection.ValueByResource.Keys.First().Asset;
                        if (SpecialResourceForPerkLockDisplay.Contains(resourceAsset))
                        {
                            perk = TechTreeManager.GetPerkById(SpecialPerkForPerkLockDisplay[SpecialResourceForPerkLockDisplay.IndexOf(resourceAsset)].Data.ID);
                        }
                    }

                    if (perk == null || !perk.IsLocked())
                    {
                        perk = TechTreeManager.GetPerkById(TechTreeManager.GetState().PerksById.Values.FirstOrDefault(perk => perk is PCTechTreePerkUnlock perkUnlock && perkUnlock.GetFirstFromPosiblyManyBuildingToUnlock() == FirstRequiredBuilding)?.GetId());
                    }
                }
                else
                {
                    perk = HasRequiredTech && TechTreeManager.GetState().PerksById.ContainsKey(RequiredTechId) ? TechTreeManager.GetState().PerksById[RequiredTechId] : null;
                }

                return perk;
            } 
        }

        /// <summary>
        /// Tied to the tech-tree introduction content lock being inactive.
        /// </summary>
        [MVVMBiding]
        public bool IsTechTreeUnlocked => !ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTreeIntroduction);

        /// <summary>
        /// Builds a new lock model on every read from the perk's icon, unlocked-content name and
        /// description, and marks it as tech-related to that perk.
        /// </summary>
        [MVVMBiding]
        // This variable is used for Lock Field in resource panel to display any lock (not want to create separate fields for such locks and use general Lock field)
        public PCDerelictModuleLock Lock
        {
            get
            {
                if (LockPerk == null)
                {
                    return null;
                }

                var newLockModel = new PCDerelictModuleLock(LockPerk.Asset.GetIcon, -1, LockPerk.GetNameOfUnlockedContent, LockPerk.GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription);
                newLockModel.SetTechRelatedData(true, LockPerk);
                return newLockModel;
            }
        }

        [MVVMBiding]
        // This building is used in "Unlocked By" button similar to wonder and ship repair item lock fields from derelict artefact
        public PCBuilding BuildingToUnlockInTechPerk
        {
            get
            {
                // Returns null when there is no lock perk or the lock perk is still locked.
                if (LockPerk == null || LockPerk.IsLocked())
                { 
                    return null; 
                }
                
                if (LockPerk is PCTechTreePerkUnlock perkUnlock)
                {
                     return perkUnlock.GetFirstFromPosiblyManyBuildingToUnlock();
                }
                return null;
            }
        }
        
        /// <summary>
        /// Shown when the perk is still locked, or when it is unlocked and unlocks a building.
        /// </summary>
        [MVVMBiding]
        //show button when perk is locked or unlock by perk contents a building
        public bool ShowUnlockedByButton => LockPerk != null && (LockPerk.IsLocked() || BuildingToUnlockInTechPerk);

        [MVVMBiding]
        // show "Unlocked by:" text when we dont display button for unlocked perk with building to unlock
        public bool ShowUnlockedByText => !ShowUnlockedByButton;

        //not displayed anywhere - just checks tech conditions
        private bool HasRequiredTech => !((VMAsset<PCDataResourceDepositsTuple>)Model.ResourceDeposit.Asset).Data.RequiredTech.IsNullOrEmpty();

        //not displayed anywhere - just checks tech conditions
        private string RequiredTechId => HasRequiredTech ? ((VMAsset<PCDataResourceDepositsTuple>)Model.ResourceDeposit.Asset).Data.RequiredTech.FirstOrDefault() : "";

        /// <summary>
        /// Any resource change on the deposit triggers a full view refresh.
        /// </summary>
        private void OnResourceChanged(PCResource resource, int valueChange)
        {
            InvokeEventModelViewChanged();
        }

        private void OnDepositRemoved(PCResourceDepositInstance depositInstance)
        {
            EventDepositRemoved.Invoke();
        }

        /// <summary>
        /// Removes the subscriptions but keeps Model, so a later Set unsubscribes from it again,
        /// and removing absent handlers does nothing.
        /// </summary>
        private void OnDisable()
        {
            if (Model)
            {
                Model.EventNonSerializedDepositRemoved -= OnDepositRemoved;
                Model.ResourceDepositsCollection.EventResourceValueChanged -= OnResourceChanged;
            }
        }

        /// <summary>
        /// Only the set created by the Resources getter is destroyed; the deposit's own collection
        /// is left alone.
        /// </summary>
        private void OnDestroy()
        {
            if (_Resources)
            {
                DestroyImmediate(_Resources);
            }
        }

        /// <summary>
        /// Passes the current LockPerk, which may be null, to listeners.
        /// </summary>
        public void OnUnlockedByButton()
        {
            EventUnlockedButtonDown?.Invoke(LockPerk);
        }
    }
}
