/*
 * Drives the logistic-action controls of a town or deposit panel. Each binding is computed from
 * the logistic manager state and the optional DepositInstance. Set re-subscribes to the manager's
 * action-count event and OnDisable unsubscribes, so views refresh whenever the count changes or a
 * new deposit is assigned.
 */
using System.Linq;
using PC.Conditions;
using PC.Extensions;
using PC.Logistics;
using VM.MVVM;
using UnityEngine;
using Zenject;

namespace PC.ViewModels
{
	/// <summary>
	/// This ViewModel manages the panel showing logistic actions is casy / town panels.
	/// </summary>
	public class PCLogisticActionsViewModel : MVVMViewModel
	{	
		[Inject] private PCLogisticManager LogisticManager;
		[Inject] private PC.TechTree.PCTechTreeManager TechTreeManager;
		private PCResourceDepositInstance _DepositInstance;

	// BINDINGS ==================

		[MVVMBidingAttribute] public bool IsLimitReached { get { return !IsActionAvailable; } }
		/// <summary>
		/// An action is available when the manager allows a new one and either no deposit is
		/// assigned (Unity's bool conversion treats a missing object as false) or the deposit is
		/// reachable. Once the limit is reached this is false whatever the deposit.
		/// </summary>
		[MVVMBidingAttribute] public bool IsActionAvailable { get { return LogisticManager.GetState().CanStartNewLogisticAction && ( ! DepositInstance  || DepositInstance.IsReachable()); } }
		[MVVMBidingAttribute] public int LogisticActions { get { return LogisticManager.GetState().CurrentLogisticActions; } }
		[MVVMBidingAttribute] 
		public string ScavengeTooltipString
		{
			// The tooltip adds one message for each failed reachability check, then the limit
			// message, with a blank line between messages. The generic scavenge description
			// appears only when nothing failed. For example, missing diving equipment plus a
			// reached limit gives two paragraphs.
			get
			{
				string returnString = "";
				if ( DepositInstance && !DepositInstance.IsReachable())
				{
					if ( ! DepositInstance.CheckShallowWaterReachability())
					{
						returnString += LocalizationStaticKeys.BUILDINGPANEL_Derelict_CantBeScavenged_NoScavegerBoat.GetTranslationFromId();
					}
					if ( ! DepositInstance.CheckLogisticReachability())
					{
						if ( ! returnString.IsNullOrEmpty()) returnString += "\n\n";
						returnString += LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Scavenge_AreaNotReachable.GetTranslationFromId();
					}
					if ( ! DepositInstance.CheckHighRegionReachability())
					{
						if ( ! returnString.IsNullOrEmpty()) returnString += "\n\n";
						returnString += LocalizationStaticKeys.BUILDINGPANEL_Derelict_CantBeScavenged_NoClimbingEquipment.GetTranslationFromId();
					}
					if ( ! DepositInstance.CheckUnderWaterReachability())
					{
						if ( ! returnString.IsNullOrEmpty()) returnString += "\n\n";
						returnString += LocalizationStaticKeys.BUILDINGPANEL_Derelict_CantBeScavenged_NoDivingEquipment.GetTranslationFromId();
					}
				}
				if ( ! LogisticManager.GetState().CanStartNewLogisticAction)
				{
					if ( ! returnString.IsNullOrEmpty()) returnString += "\n\n";
					returnString += LocalizationStaticKeys.NOTIFICATIONS_ScavengeExploreApproachLimitReached.GetTranslationFromId();
				}
				if ( returnString.IsNullOrEmpty())
				{
					returnString += LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_ScavengeButtonDescription.GetTranslationFromId();
				}

				return returnString;
			}
		}
		[MVVMBidingAttribute] public string NoActionsAvailableLabel { 
			get
			{
				// When an action is available the label is empty, so the view shows no warning.
				return IsActionAvailable ? "" : LocalizationStaticKeys.BUILDINGPANEL_BuildingWithAction_LimitWarning.GetTranslationFromId();
			}
		}
		[MVVMBidingAttribute] public PCResourceDepositInstance DepositInstance
		{
			get
			{
				return _DepositInstance;
			}
			set
			{
				// Assigning a deposit refreshes the view at once, because most bindings here
				// depend on it.
				_DepositInstance = value;
				InvokeEventModelViewChanged();
			}
		}

		[MVVMBidingAttribute] public bool ShowBottomText
		{
			get
			{
				bool thisDepositNotNull = DepositInstance != null;
				// The ?. guards a null RequiredTech, and "== false" turns that null into false.
				// The result is true only for an assigned deposit with at least one required tech.
				bool thisDepositHasNotNullOrEmptyTechRequirement = thisDepositNotNull && DepositInstance.ResourceDeposit.Asset.Data.RequiredTech?.IsNullOrEmpty() == false;
				return thisDepositNotNull && thisDepositHasNotNullOrEmptyTechRequirement;
			}
		}
		
		[MVVMBidingAttribute]
		public string BottomText
		{
			get
			{
				// Uses the same test as ShowBottomText. Only the first required tech is named in
				// the text.
				if ( DepositInstance && DepositInstance.ResourceDeposit.Asset.Data.RequiredTech?.IsNullOrEmpty() == false)
				{
					var tech = TechTreeManager.GetPerkById(DepositInstance.ResourceDeposit.Asset.Data.RequiredTech.FirstOrDefault());
					return LocalizationStaticKeys.BUILDINGPANEL_Building_ScavengeUseTech_Button.GetTranslationFromId(new()
					{ {"TechName", tech.GetName() } });
				}

				return "";
			}
		}
	// =============
		
		private void OnEnable()
		{
			Set();
		}

		private void OnDisable()
		{
			LogisticManager.GetState().NonSerializedLogisticActionsCountChangedEvent -= OnLogisticActionsCountChangedEvent;
		}

		public void Set()
		{
			// Removing the handler before adding it keeps a single subscription even when Set runs
			// several times.
			LogisticManager.GetState().NonSerializedLogisticActionsCountChangedEvent -= OnLogisticActionsCountChangedEvent;
			LogisticManager.GetState().NonSerializedLogisticActionsCountChangedEvent += OnLogisticActionsCountChangedEvent;
			InvokeEventModelViewChanged();
		}

		private void OnLogisticActionsCountChangedEvent()
		{
			InvokeEventModelViewChanged();
		}	
		
		protected override bool IsModelNotNull()
		{
			return true;
		}
	}
}
