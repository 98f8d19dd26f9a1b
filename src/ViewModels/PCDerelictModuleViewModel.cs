/*
 * Drives the panel for one derelict building module: it lists the module's skill, tech and key
 * locks, its resources and token, and lets the player spend an access key to lift the key lock.
 * Set detaches handlers from the previous model and key resource, resolves the key named by the
 * module data, raises a view change, then subscribes to the new model's state changes and the
 * key's value changes, each of which raises another view change. Most bindings rebuild their data
 * on every read, and several consult the parent building's derelict modules controller for
 * reachability and pending events.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using MVVM.Collections;
using PC.Buildings;
using PC.Citizens;
using PC.Conditions;
using PC.ContentLock;
using PC.Extensions;
using PC.Tokens;
using PC.ViewModels;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;
using VM;
using VM.MVVM;
using Zenject;
using PC.Maps;
using Random = UnityEngine.Random;
using System.Linq;
using PC.Logistics;
using PC.TechTree;
using UnityEngine.Events;

namespace PC.ViewModels
{
    public class PCDerelictModuleViewModel : MVVMGenericDefaultViewModel<PCBuildingDerelictModule>
    {
        [Inject] private PCTechTreeManager TechTreeManager;
        [Inject] private PCCitizenManager CitizenManager;
        [Inject] private PCResourceManager ResourceManager;
        [Inject] private PCContentLockManager ContentLockManager;
        [Inject] private PCResourceSet.Factory ResourceSetFactory;

        public UnityEvent<PCTechTreePerk> EventUnlockedByButtonDown;
        /// <summary>
        /// Resolved in Set from the module data's RequiredKey; stays null when that key is empty,
        /// which keeps the unlock button disabled.
        /// </summary>
        private PCResource KeyResource;

        public override void Set(PCBuildingDerelictModule model)
        {
            // Must run before Model and KeyResource are replaced, since it removes handlers from
            // the current ones; otherwise the old model and key would keep calling Refresh.
            UnbindFromModel();
            Model = model;
            var keyResourceString = Model.DataInstance.Asset.Data.RequiredKey;
            KeyResource = keyResourceString.IsNullOrEmpty() ? null : ResourceManager.GetResource(keyResourceString);
            InvokeEventModelViewChanged();
            BindToModel(model);
        }

        private void BindToModel(PCBuildingDerelictModule model)
        {
            if (KeyResource)
            {
                KeyResource.ValueChanged += Refresh;
            }

            if (model == null)
                return;
            
            model.EventNonSerializedStateChanged += Refresh;
        }

        private void UnbindFromModel()
        {
            if (KeyResource)
            {
                KeyResource.ValueChanged -= Refresh;
            }

            if (Model == null)
                return;
            
            Model.EventNonSerializedStateChanged -= Refresh;
        }

        /// <summary>
        /// Both overloads only match the two event signatures and raise a view change.
        /// </summary>
        private void Refresh(PCBuildingDerelictModule a)
        {
            InvokeEventModelViewChanged();
        }

        private void Refresh(PCResource a)
        {
            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public List<PCDerelictModuleLock> Locks
        {
            get
            {
                // A new list is built on each read, so HasLocks, IsLockedByTech and the tooltip
                // texts each redo the lookups. Order is skill locks, then tech locks, then the key
                // lock.
                var resultList = new List<PCDerelictModuleLock>();

                foreach (var requiredSkillTuple in Model.DataInstance.Asset.Data.RequiredSkill)
                {
                    // Skill ids with no matching skill are skipped and produce no lock.
                    if (!CitizenManager.TryGetSkillById(requiredSkillTuple.Item1, out var skill) || skill == null)
                        continue;
                    resultList.Add(new PCDerelictModuleLock(skill.Asset.GetIcon, requiredSkillTuple.Item2, skill.Asset.GetLocalizedName(), skill.Asset.GetLocalizedDescription()));
                }

                foreach (var stringTech in Model.DataInstance.Asset.Data.RequiredTech)
                {
                    // Ids that resolve to no perk are skipped. Tech locks get level -1 and are
                    // flagged with their perk, which the lock view model uses for its icon and
                    // button.
                    var techTreePerk = TechTreeManager.GetPerkById(stringTech);
                    if (techTreePerk)
                    {
                        PCDerelictModuleLock techLock = new PCDerelictModuleLock(techTreePerk.Asset.GetIcon, -1, techTreePerk.GetNameOfUnlockedContent, techTreePerk.GetDescriptionOfUnlockedObjectOrReturnTechnicalDescription);
                        techLock.SetTechRelatedData(true, techTreePerk);
                        resultList.Add(techLock);
                    }
                }
                
                // The key lock is listed only while the data names a key and the module still
                // reports KeyLock.
                if (!Model.DataInstance.Asset.Data.RequiredKey.IsNullOrEmpty() && Model.KeyLock)
                {
                    var keyString = Model.DataInstance.Asset.Data.RequiredKey;
                    var resource = ResourceManager.GetResource(keyString);
                    var resourceNameTranslated = resource.GetNameKey.GetTranslationFromId();
                    var resourceTooltipTranslated = resource.Asset.Data.TooltipKey.GetTranslationFromId();
                    resultList.Add(new PCDerelictModuleLock(resource.Icon, -1, resourceNameTranslated, resourceTooltipTranslated));
                }

                return resultList;
            }
        }

        /// <summary>
        /// Null without a model or related structure instance; IsReachableAndNoEventInDerelict
        /// relies on IsNoEventInDerelict having tested it first.
        /// </summary>
        private PCBuildingInstance RelatedBuildingInstance => Model && Model.RelatedStructureInstance ? Model.RelatedStructureInstance.BuildingInstance : null;

        [MVVMBiding]
        public bool IsReachableAndNoEventInDerelict => IsNoEventInDerelict && RelatedBuildingInstance.DerelictModulesController.IsReachable();

        /// <summary>
        /// FirstOrDefault yields null when no module has an undone repeatable event, and the
        /// negated Unity truth test turns that into true.
        /// </summary>
        public bool IsNoEventInDerelict => Model != null && RelatedBuildingInstance && !RelatedBuildingInstance.DerelictModulesController.DerelictModules.FirstOrDefault(m => m.HasUndoneRepeatableEvent);

        /// <summary>
        /// Unlike UnlockButtonInteractable, visibility ignores key ownership and reachability, so
        /// the button can show while disabled.
        /// </summary>
        [MVVMBiding]
        public bool ShowUnlockButton => Model && Model.KeyLock && Model.IsStateConsideredSeen && IsNoEventInDerelict;

        [MVVMBiding]
        public bool UnlockButtonInteractable
        {
            get
            {
                if (!Model || !Model.KeyLock)
                    return false;
                var parentBuilding = RelatedBuildingInstance;
                // Blocks unlocking when the parent is unreachable or its structure's center tile
                // lies in closed terrain.
                if (!parentBuilding || !parentBuilding.DerelictModulesController.IsReachable() ||
                    ((PCStructureContent)parentBuilding).GetStructureInstance().CenterTile.IsInClosedTerrain())
                    return false;
                if (!KeyResource)
                    return false;
                // With 0 keys the button stays disabled; 1 or more enables it.
                return KeyResource.GetResourceValue() >= 1;
            }
        }

        public void UnlockModule()
        {
            if (!Model || !RelatedBuildingInstance || !RelatedBuildingInstance.DerelictModulesController)
                return;

            // While any module of the building is being scavenged, scavenging is cancelled before
            // the key is used and requested again afterward.
            if (RelatedBuildingInstance.DerelictModulesController.IsAnyModuleDuringScavenging())
            {
                RelatedBuildingInstance.DerelictModulesController.CancelScavenge();
                Model.UseAccessKey();
                RelatedBuildingInstance.DerelictModulesController.RequestScavenge();
            }
            else
            {
                // Without a running scavenge, the module's locked status is refreshed and the
                // controller is told of the key lock change directly.
                Model.UseAccessKey();
                Model.RefreshLockedStatus();
                RelatedBuildingInstance.DerelictModulesController.NotifyKeyLockChangedInModule();
            }
            InvokeEventModelViewChanged();
        }

        [MVVMBiding]
        public bool ShowResources => Model && (Model.CurrentState == PCBuildingDerelictModule.State.WaitingForScavenge || Model.CurrentState == PCBuildingDerelictModule.State.InProgress);

        [MVVMBiding]
        public string Description => Model?.GetDescription();

        [MVVMBiding]
        public string DescriptionKey => Model?.GetDescriptionKey();

        [MVVMBiding]
        public string TooltipDescription => Model?.DataInstance.Asset.Data.WarningTooltip;

        [MVVMBiding]
        public Sprite WarningTooltipIcon => Model?.DataInstance.Asset.WarningTooltipIcon;

        [MVVMBiding]
        public PCResourceSet Resources
        {
            get
            {
                // The set is created once and reused: each read clears it and refills it from the
                // module's resources plus the potential approach resource, checked as an actor
                // resource, when present.
                if (Model != null)
                {
                    if (_Resources == null)
                        _Resources = ResourceSetFactory.Create();

                    _Resources.ClearSet();
                    _Resources.AddFromAnother(Model.DataInstance.Resources);

                    if (Model.PotentialApproachResource != null)
                    {
                        _Resources.AddResource(Model.PotentialApproachResource, ResourceCheckType.ActorResource);
                    }

                    return _Resources;
                }

                return null;
            }
        }

        private PCResourceSet _Resources;

        [MVVMBiding]
        public bool IsLocked => Model != null && Model.IsLocked;

        [MVVMBiding]
        public bool IsUnlocked => !IsLocked;

        [MVVMBiding]
        public bool HasLocks => Locks.Any();

        /// <summary>
        /// The plain locks label shows only when there are locks, no locked tech perk and no unlock
        /// button to show instead.
        /// </summary>
        [MVVMBiding]
        public bool ShowLocksLabel => HasLocks && IsNotLockedByTech && !ShowUnlockButton;

        /// <summary>
        /// The chance is printed followed by a percent sign, e.g. 25 gives 25%.
        /// </summary>
        [MVVMBiding]
        public string InfectionChanceString => $"{InfectionChance}%";

        [MVVMBiding]
        public bool HasToken => Model.AvailableToken != null;

        [MVVMBiding]
        public KeyValuePair<PCToken, int> TokenWithChance => new KeyValuePair<PCToken, int>(Model.AvailableToken, Model.DataInstance.Asset.Data.TokenChance);

        [MVVMBiding]
        public PCBuildingDerelictModule DerelictModule => Model;


        [MVVMBiding]
        public bool IsLockedByTech
        {
            get
            {
                // Only the first tech lock is consulted; later tech locks do not change the
                // result.
                var techTreeLock = Locks.FirstOrDefault(l => l.IsTechLock);
                if (techTreeLock == null)
                    return false;
                return techTreeLock.TechTreePerk.IsLocked();
            }
        }

        [MVVMBiding]
        public bool IsNotLockedByTech => !IsLockedByTech;

        /// <summary>
        /// Null unless the first tech lock's perk is still locked.
        /// </summary>
        [MVVMBiding]
        public PCTechTreePerk LockPerk => !IsLockedByTech ? null : Locks.FirstOrDefault(l => l.IsTechLock).TechTreePerk;

        [MVVMBiding]
        public bool IsTechTreeUnlocked => !ContentLockManager.IsLockTypeActive(PCContentLockManagerState.EContentLockType.TechTree);

        [MVVMBiding]
        public string UnlockedByButtonTooltipTitle
        {
            get
            {
                // With one lock its own title is used, with several a shared localized heading,
                // and with none an empty string.
                if (Locks.IsNullOrEmpty())
                {
                    return "";
                }

                if (Locks.Count == 1)
                {
                    return Locks.FirstOrDefault().TooltipContent;
                }

                return LocalizationStaticKeys.BUILDINGPANEL_Derelict_Module_UnlockedBy.GetTranslationFromId();
            }
        }

        [MVVMBiding]
        public string UnlockedByButtonTooltipDescription
        {
            get
            {
                if (Locks.IsNullOrEmpty())
                {
                    return "";
                }

                if (Locks.Count == 1)
                {
                    return Locks.FirstOrDefault().TooltipContentDescription;
                }

                // Several locks are joined as title, dash, description, with a blank line between
                // entries, e.g. A - a, blank line, B - b.
                var result = "";
                foreach (var keyValuePair in Locks)
                {
                    if (!result.IsNullOrEmpty())
                    {
                        result += "\n\n";
                    }

                    result += keyValuePair.TooltipContent + " - " + keyValuePair.TooltipContentDescription;
                }

                return result;
            }
        }

        private double InfectionChance => Model.DataInstance.Asset.Data.ExplorationInfectionChance;

        public void OnUnlockedByButtonDown()
        {
            // Fires only while the first tech lock's perk is locked, passing that perk.
            if (!IsLockedByTech || LockPerk == null)
                return;

            EventUnlockedByButtonDown?.Invoke(LockPerk);
        }

        private void OnDisable()
        {
            // Destroying the cached set lets a later Resources read create a new one; unbinding
            // stops a disabled view from refreshing on model or key changes.
            if(_Resources)
                DestroyImmediate(_Resources);
            UnbindFromModel();
        }
    }
}
