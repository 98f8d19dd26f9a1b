/*
 * Presents one lock of a derelict module to the UI: its icon, skill level and tooltip texts as
 * bindings, and a button press turned into one of two events. When the lock's tech tree perk is a
 * PCTechTreePerkUnlock, the first building that perk unlocks affects the icon, and once the perk
 * is unlocked it also selects the building event over the tech event. A lock without a perk shows
 * its own icon and ignores the button.
 */
using UnityEngine;
using VM.MVVM;
using MVVM.Collections;
using PC.TechTree;
using Zenject;
using UnityEngine.Events;
using PC.Extensions;
using PC.Conditions;

namespace PC.ViewModels
{
    public class PCDerelictModuleLockViewModel : MVVMGenericDefaultViewModel<PCDerelictModuleLock>
    {

        [SerializeField] private UnityEvent<PCTechTreePerk> EventUnlockedButtonDownOnTech;
        [SerializeField] private UnityEvent<IStructureDetailsProvider> EventUnlockedButtonDownOnBuilding;

        [SerializeField] private Sprite DefaultTechTreeIcon = null;
        [SerializeField] private Sprite DefaultBuildingIcon = null;


        /// <summary>
        /// Null when the lock has no perk or the perk is not an unlock perk; if the perk unlocks
        /// several buildings, only the first is used.
        /// </summary>
        private PCBuilding BuildingToUnlock
        {
            get
            {
                if (!Model.TechTreePerk)
                    return null;

                if (Model.TechTreePerk is PCTechTreePerkUnlock techTreePerkUnlock)
                {
                    return techTreePerkUnlock.GetFirstFromPosiblyManyBuildingToUnlock();
                }

                return null;
            }
        }

        /// <summary>
        /// Resolves exactly as BuildingToUnlock does.
        /// </summary>
        private PCBuilding RoadToUnlock
        {
            get
            {
                if (!Model.TechTreePerk)
                    return null;

                if (Model.TechTreePerk is PCTechTreePerkUnlock techTreePerkUnlock)
                {
                    return techTreePerkUnlock.GetFirstFromPosiblyManyBuildingToUnlock();
                }

                return null;
            }
        }


        [MVVMBiding]
        public Sprite LockIcon
        {
            // Check order matters: a quest perk, or a perk with no building, keeps the lock's own
            // icon before the locked test runs. Example: an unlocked non-quest perk with a
            // building yields DefaultBuildingIcon, and the same perk while locked yields
            // DefaultTechTreeIcon.
            get
            {
                if (Model.TechTreePerk)
                {
                    if (Model.TechTreePerk.IsQuestPerk || !BuildingToUnlock)
                    {
                        return Model.LockIcon;
                    }
                }

                if (Model.TechTreePerk && Model.TechTreePerk.IsLocked())
                {
                    return DefaultTechTreeIcon;
                }

                if (BuildingToUnlock)
                {
                    return DefaultBuildingIcon;
                }

                return Model.LockIcon;
            }
        }

        [MVVMBiding]
        public string LockLevelString => Model.SkillLockLevel.ToString();

        /// <summary>
        /// Tech and key locks are built with level -1, so this is false for them and true for any
        /// level of 0 or more.
        /// </summary>
        [MVVMBiding]
        public bool HasSkillLevel => Model.SkillLockLevel > -1;

        [MVVMBiding]
        public string TooltipContent => Model.TooltipContent;

        [MVVMBiding]
        public string TooltipContentDescription => Model.TooltipContentDescription;

        [MVVMBiding]
        public bool IsTechLock => Model.IsTechLock;


        public void OnUnlockedByButton()
        {
            if (!Model.TechTreePerk)
                return;

            // A locked perk, or one without a building, routes to the tech event.
            if (BuildingToUnlock && !Model.TechTreePerk.IsLocked())
            {
                EventUnlockedButtonDownOnBuilding?.Invoke(BuildingToUnlock);
            }
            else
            {
                EventUnlockedButtonDownOnTech?.Invoke(Model.TechTreePerk);
            }
        }
    }
}
