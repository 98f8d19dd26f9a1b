/*
 * Drives a derelict's scavenge button: whether it can be pressed and, when it cannot, a tooltip
 * listing each blocking reason. From Set until OnDisable, the view model listens to the logistic
 * manager's action-count change event. It re-raises its own change event through Refresh, so bound
 * values are recomputed whenever logistic capacity changes.
 */
using VM.MVVM;
using Zenject;
using PC;
using PC.Extensions;
using PC.Logistics;

namespace PC.ViewModels
{
public class PCDerelictScavengeActionViewModel : MVVMGenericDefaultViewModel<PC.Buildings.PCBuildingDerelictModulesController>
{
	[Inject]
	private PC.Logistics.PCLogisticManager LogisticManager;

	public override void Set(PC.Buildings.PCBuildingDerelictModulesController derelictModulesController)
	{
		// Removing before adding keeps a single subscription when Set is called repeatedly.
		// Delegates built from the same instance method compare equal, so the removal finds the
		// earlier one.
		this.LogisticManager.GetState().NonSerializedLogisticActionsCountChangedEvent -= new System.Action(this.Refresh);
		this.LogisticManager.GetState().NonSerializedLogisticActionsCountChangedEvent += new System.Action(this.Refresh);
		base.Set(derelictModulesController);
	}

	private void OnDisable()
	{
		// Drops the subscription so a disabled view stops refreshing on logistic count changes.
		this.LogisticManager.GetState().NonSerializedLogisticActionsCountChangedEvent -= new System.Action(this.Refresh);
	}

	public void Refresh()
	{
		base.InvokeEventModelViewChanged();
	}

	[VM.MVVM.MVVMBiding]
	public bool IsDuringScavenging
	{
		get
		{
			return this.Model != null && this.Model.RelatedBuildingInstance != null && this.Model.RelatedBuildingInstance.DerelictModulesController.IsAnyModuleDuringScavenging();
		}
	}

	[VM.MVVM.MVVMBiding]
	public bool IsScavengeButtonInteractable
	{
		get
		{
			bool result = false;
			if (this.Model != null)
			{
				// There are two routes to enabled. One is a scavengeable derelict with at least
				// one resource selected. The other is a usable key, a reachable model and a center
				// tile outside closed terrain. Either route is blocked while any module is being
				// scavenged.
				result = ((this.Model.RelatedBuildingInstance.DerelictModulesController.CanBeScavenged(false, false) && this.Model.HasAnyResourceSelectedForScavenge()) || (this.Model.RelatedBuildingInstance.DerelictModulesController.CanUseAnyKey && this.Model.IsReachable(null) && !this.Model.RelatedBuildingInstance.GetStructureInstance().CenterTile.IsInClosedTerrain())) && !this.IsDuringScavenging;
			}
			return result;
		}
	}

	[VM.MVVM.MVVMBiding]
	public bool ShowScavengeTooltip
	{
		get
		{
			return !this.IsScavengeButtonInteractable;
		}
	}

	[VM.MVVM.MVVMBiding]
	public string ScavengeButtonTooltipText
	{
		get
		{
			// Reasons are appended in a fixed order, separated by a blank line. Example: an
			// unreachable derelict with no scavenger boat and nothing selected gives the boat
			// message, "\n\n", then the no-selection message.
			string text = "";
			// The four specific reachability reasons are checked only when the model is
			// unreachable overall.
			if (this.Model && !this.Model.IsReachable(null))
			{
				if (this.Model && !this.Model.CheckShallowWaterReachability())
				{
					text += LocalizationStaticKeys.BUILDINGPANEL_Derelict_CantBeScavenged_NoScavegerBoat.GetTranslationFromId();
				}
				if (this.Model && !this.Model.CheckLogisticReachability(null))
				{
					if (!text.IsNullOrEmpty())
					{
						text += "\n\n";
					}
					text += LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Scavenge_AreaNotReachable.GetTranslationFromId();
				}
				if (this.Model && !this.Model.CheckHighRegionReachability())
				{
					if (!text.IsNullOrEmpty())
					{
						text += "\n\n";
					}
					text += LocalizationStaticKeys.BUILDINGPANEL_Derelict_CantBeScavenged_NoClimbingEquipment.GetTranslationFromId();
				}
				if (this.Model && !this.Model.CheckUnderWaterReachability())
				{
					if (!text.IsNullOrEmpty())
					{
						text += "\n\n";
					}
					text += LocalizationStaticKeys.BUILDINGPANEL_Derelict_CantBeScavenged_NoDivingEquipment.GetTranslationFromId();
				}
			}
			if (this.Model && !this.Model.HasAnyResourceSelectedForScavenge())
			{
				if (!text.IsNullOrEmpty())
				{
					text += "\n\n";
				}
				text += LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Derelict_CantBeScavenged_NoSelectedResources.GetTranslationFromId();
			}
			// The logistic action limit is checked even without a model, so this reason can appear
			// alone.
			if (!this.LogisticManager.GetState().CanStartNewLogisticAction)
			{
				if (!text.IsNullOrEmpty())
				{
					text += "\n\n";
				}
				text += LocalizationStaticKeys.NOTIFICATIONS_ScavengeExploreApproachLimitReached.GetTranslationFromId();
			}
			return text;
		}
	}
}
}
