/*
 * Holds the state of one toolbar building: up to three level archetypes, unlock and selection
 * flags, and which archetype is currently shown. Unlock methods and the event helpers raise plain
 * Action events that a viewmodel subscribes to. The model itself never reads those subscribers.
 */
using PC.TechTree;
using System;
using UnityEngine;

namespace PC.ViewModels
{
	/// <summary>
	/// Helper viewmodel class to manage BUILDINGS toolbar list 
	/// </summary>
	public class PCBuldingToolbarItemModel
	{
		public Action ForceToggleBuildingEvent;
		public Action BuildingUnlockedEvent;
		public Action EventRefreshModel;

		/// <summary>
		/// Raised on every write to IsNewItem, even when the value does not change.
		/// </summary>
		public Action<bool> BuildingIsNewItemChangedEvent;
		public Action<int> ForceToggleBuildingLevelEvent;

		#region model members
		public bool IsActiveInCategory;
		public bool IsSmallIcon;
		public bool ShowHighlightFromHyperlink;

		bool _IsNewItem;

		public bool IsUnlocked;

		public bool IsUnlockedLvl2;
		public bool IsUnlockedLvl3;

		public bool IsSelectedLvl1 = true;
		public bool IsSelectedLvl2;
		public bool IsSelectedLvl3;

		/// <summary>
		/// The archetype the item currently represents; the level unlocks and level selection point
		/// it at one of the three level slots.
		/// </summary>
		public IBuildableArchetype StructureInstanceDefault;
		public IBuildableArchetype StructureInstanceLvl1;
		public IBuildableArchetype StructureInstanceLvl2;
		public IBuildableArchetype StructureInstanceLvl3;

		public bool IsNewItem
		{
			get => _IsNewItem;
			set
			{
				_IsNewItem = value;
				BuildingIsNewItemChangedEvent?.Invoke(value);
			}
		}
		#endregion

		/// <summary>
		/// Does nothing if already unlocked, so repeated calls raise no events; IsNewItem's event
		/// fires before BuildingUnlockedEvent.
		/// </summary>
		public void Unlock(IPerkLock handler = null)
		{
			if (IsUnlocked)
				return;

			IsUnlocked = true;
			IsNewItem = true;
			BuildingUnlockedEvent?.Invoke();
		}

		public void UnlockLvl2(IPerkLock handler = null)
		{
			if (IsUnlockedLvl2)
				return;

			IsUnlockedLvl2 = true;
			IsNewItem = true;

			// Unlocking a level also selects it, so whichever of UnlockLvl2 and UnlockLvl3 runs
			// last decides the shown level.
			StructureInstanceDefault = StructureInstanceLvl2;

			IsSelectedLvl1 = false;
			IsSelectedLvl2 = true;
			IsSelectedLvl3 = false;

			BuildingUnlockedEvent?.Invoke();
		}

		public void UnlockLvl3(IPerkLock handler = null)
		{
			if (IsUnlockedLvl3)
				return;

			IsUnlockedLvl3 = true;
			IsNewItem = true;

			StructureInstanceDefault = StructureInstanceLvl3;

			IsSelectedLvl1 = false;
			IsSelectedLvl2 = false;
			IsSelectedLvl3 = true;

			BuildingUnlockedEvent?.Invoke();
		}

		/// <summary>
		/// Compares references against the three level slots only; a null argument returns true
		/// when any level slot is null.
		/// </summary>
		public bool ContainsArchetype(IBuildableArchetype archetype)
		{
			if (archetype == StructureInstanceLvl1 || archetype == StructureInstanceLvl2 || archetype == StructureInstanceLvl3)
			{
				return true;
			}
			return false;
		}

		public void InvokeForceToggleBuilding()
		{
			ForceToggleBuildingEvent?.Invoke();
		}

		public void InvokeEventRefreshModel()
		{
			EventRefreshModel?.Invoke();
		}

		/// <summary>
		/// Maps the archetype to its level and raises that number, checking levels 1, 2, 3 in
		/// order; a null or unmatched archetype raises nothing.
		/// </summary>
		public void InvokeForceToggleOnSpecificBuildingLevel(IBuildableArchetype archetype)
		{
			if (archetype == null)
			{
				return;
			}

			if (archetype == StructureInstanceLvl1)
			{
				ForceToggleBuildingLevelEvent?.Invoke(1);
			}
			else if (archetype == StructureInstanceLvl2)
			{
				ForceToggleBuildingLevelEvent?.Invoke(2);
			}
			else
			{
				if (archetype == StructureInstanceLvl3)
				{
					ForceToggleBuildingLevelEvent?.Invoke(3);
				}
			}
		}
	}
}
