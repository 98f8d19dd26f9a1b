/*
 * View models that turn game objects into values for UI bindings, plus two plain data holders.
 * Each view model derives from a generic default view model over its model type. Its [MVVMBiding]
 * properties are computed from the current Model each time they are read, and
 * InvokeEventModelViewChanged tells bound views to read them again. The production-progress,
 * stop-production, structure-states and preferred-tribe view models subscribe to game events when
 * a model is set or the component is enabled. They unsubscribe when the model is replaced or in
 * OnDisable, so the handlers added by one step are the ones removed by the other. The token,
 * skill-slot, controls and description view models only project data from their model.
 */
using PC;
using PC.PCInput;
using UnityEngine;
using UnityEngine.UI;
using VM.UI;
using PC.Citizens;
using PC.Almanach.Bookmarks;
using TMPro;
using System;
using PC.PCResources.Legacy;
using System.ComponentModel;
using UnityEngine.Events;
using System.Collections.Generic;
using VM;
using System.Linq;
using VM.MVVM;
using Zenject;
using PC.Extensions;
using System.Xml.Serialization;
using DG.Tweening.Core;
using PC.PCPerks;
using PC.Traits;
using PC.StructureBlueprints;
using DG.Tweening;
using PC.Tokens;
using PC.Localization.DataModel;
using PC.TerrainGrid;
using PC.Logistics;
using PC.Buildings;
using VM.VMScriptableObjectInstallers;
#region Source_PCBuildingInstanceViewModel
/// <summary>
/// Lists the activated building-service-capacity traits, narrowed by the selection pipeline to
/// those affecting the current building's id.
/// </summary>
public class PCBuildingInstanceViewModel : MVVMGenericDefaultViewModel<PCBuildingInstance>
{
	[Inject]
	PCTraitsManager TraitsManager;

	TraitInstanceSelectionPipeline TraitsSelector;

	public PCBuildingInstance BuildingInstance { get; private set; }

	public override void Set(PCBuildingInstance model)
	{
		BuildingInstance = model;
		// Created once on the first Set, with its building filter registered once, and reused
		// for later models.
		if (TraitsSelector == null)
		{
			TraitsSelector = new TraitInstanceSelectionPipeline();
			TraitsSelector.Register(new TraitAffectingBuildingWithIDFilter());
		}
		base.Set(model);
	}

	[MVVMBiding]
	public List<PCTraitInstance> ActiveModifyBuildingServiceCapacityTraits
	{
		get
		{
			// Only an access-point function yields traits; in that case a null result from Process
			// becomes an empty list, so the binding never receives null.
			if (BuildingInstance && BuildingInstance.ActiveFunction is PCBuildingFunctionAccessPoint)
			{
				return TraitsSelector.Process(TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.BuildingServiceCapacity), BuildingInstance.Building.GetId())?.ToList() ?? new List<PCTraitInstance>();
			}

			return new List<PCTraitInstance>(); //otherwise we dont have anythign.
		}
	}
}
#endregion

#region Source_PCBuildingNeedFullfillmentData
/// <summary>
/// Icon, name and description are set only by the constructor and are read-only afterwards.
/// </summary>
public class PCBuildingNeedFullfillmentData
{
	public Sprite Icon { get; private set; }
	public string Name { get; private set; }
	public string Description { get; private set; }

	public PCBuildingNeedFullfillmentData(Sprite icon, string name, string description)
	{
		Icon = icon;
		Name = name;
		Description = description;
	}
}
#endregion


#region Source_PCPreferredTribeViewModel
/// <summary>
/// Backs one tribe toggle: reports the selection through EventPreferredTribeSelected and refreshes
/// when free-citizen counts, the cluster or the workforce change.
/// </summary>
public class PCPreferredTribeViewModel : MVVMGenericDefaultViewModel<PCCitizenTribe>
{
	[Inject]
	PCCitizenManager CitizenManager;

	[SerializeField] VMMultiGraphicToggle PreferredClanToggle;
	public UnityEvent<PCCitizenTribe> EventPreferredTribeSelected;

	PCCluster _ClusterOfWorkforce;

	/// <summary>
	/// The setter notifies the view because AnyIdleTribeMembers, and through it
	/// CanSetAsPreferredClan and TooltipDescription, depend on this cluster.
	/// </summary>
	public PCCluster ClusterOfWorkforce
	{
		get => _ClusterOfWorkforce;
		set
		{
			_ClusterOfWorkforce = value;
			InvokeEventModelViewChanged();
		}
	}

	PCCitizenWorkforce _Workforce;

	/// <summary>
	/// The setter notifies the view because CanSetAsPreferredClan scans this workforce's slots.
	/// </summary>
	public PCCitizenWorkforce Workforce
	{
		get => _Workforce;
		set
		{
			_Workforce = value;
			InvokeEventModelViewChanged();
		}
	}

	[MVVMBiding]
	public Sprite TribeIcon => Model.EmblemIcon;

	[MVVMBiding]
	public PCCitizenTribe TribeModel => Model;

	[MVVMBiding]
	public bool AnyIdleTribeMembers => Model.TribeCitizensManager.GetIdleCitizens().Count(c => c.ClusterCitizenManager && c.ClusterCitizenManager.Cluster == ClusterOfWorkforce) > 0;

	[MVVMBiding]
	public bool TribeCanBeLeveledUp => TribeModel.TribeExperience.ExperienceValue < TribeModel.TribeExperience.MaxExperienceValue;

	[MVVMBiding]
	public bool CanSetAsPreferredClan
	{
		get
		{
			var anyIdle = TribeCanBeLeveledUp && AnyIdleTribeMembers;
			if (!Workforce) return anyIdle;
			foreach (var slot in Workforce.WorkforceSkillsSlots)
			{
				foreach (var citizen in slot.AssignedCitizens)
				{
					if (citizen.Tribe == Model)
					{
						return true;
					}
				}
			}
			return anyIdle;
		}
	}

	[MVVMBiding]
	public string TooltipDescription
	{
		get
		{
			// The tooltip depends only on idle members, not on whether the tribe can still level.
			return AnyIdleTribeMembers ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Preferred_ChooseTribeTooltip.GetTranslationFromId() : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_Preferred_ChooseTribeNoIdleCitizensTooltip.GetTranslationFromId();
		}
	}

	[MVVMBiding]
	public string TribeName => Model.GetName();

	public void OnTribeToggle(bool toggle)
	{
		// Unchecking sends null, so a listener receives no tribe instead of this one.
		EventPreferredTribeSelected?.Invoke(toggle ? Model : null);
	}

	public override void Set(PCCitizenTribe model)
	{
		// Null or the same tribe is ignored, so base.Set runs only when the tribe really changes.
		if (model == null || Model == model) return;

		base.Set(model);
	}

	void OnEnable()
	{			
		CitizenManager.GetState().EventFreeCitizenCountChanged += RefreshViewModelAndToggleState;
	}

	void OnDisable()
	{
		CitizenManager.GetState().EventFreeCitizenCountChanged -= RefreshViewModelAndToggleState;
		// Clearing Model lets a later Set with the same tribe pass the equality check in Set after
		// the view is re-enabled.
		Model = null;
	}

	void RefreshViewModelAndToggleState()
	{
		InvokeEventModelViewChanged();
	}
}
#endregion

#region Source_PCProductionChainProgressViewModel
/// <summary>
/// Drives a production progress display from a production provider's submodule events.
/// </summary>
public class PCProductionChainProgressViewModel : MVVMGenericDefaultViewModel<IPCBuildingFunctionModuleProductionProvider>
{
	[SerializeField] float YSpeed;
	
	[SerializeField] bool HasPrductionCycle = false;

	/// <summary>
	/// Bypasses base.Set: BindToProduction assigns Model itself. The view is notified even when the
	/// model was null or unchanged.
	/// </summary>
	public override void Set(IPCBuildingFunctionModuleProductionProvider model)
	{
		BindToProduction(model);
		InvokeEventModelViewChanged();
	}

	void BindToProduction(IPCBuildingFunctionModuleProductionProvider model)
	{
		// A null model keeps the current binding, and the same model returns early so its handlers
		// are not added a second time.
		if (model == null) return;

		if (Model != model)
		{
			UnbindFromProduction();
		}
		else
		{
			return;
		}

		Model = model;
		// UnbindFromProduction removes exactly these six handlers plus the workforce handler, so
		// both lists must be changed together.
		Model.GetProductionSubmodule().EventStartingProductionCycle += Refresh;
		Model.GetProductionSubmodule().EventProductionProgressUpdated += Refresh;
		Model.GetProductionSubmodule().EventFinishedProductionCycle += Refresh;
		Model.GetProductionSubmodule().EventNeededSuppliesArePrepared += Refresh;
		Model.GetProductionSubmodule().EventNeededSuppliesAreUnprepared += Refresh;
		Model.GetProductionSubmodule().EventProvidedMaterialsStatusChanged += Refresh;

		if (Model is PCBuildingFunctionResourceProduction resourceProduction)
		{
			// Only the first workforce of a resource production is watched for value changes.
			var first_workforce = resourceProduction.Workforces.First();
			if (first_workforce != null) first_workforce.EventWorkforceValueChanged += Refresh;
		}
		// Cached once per binding; a production cycle that appears later is seen only after
		// rebinding to a different model.
		HasPrductionCycle = Model.GetProductionSubmodule().ProductionCycle;
	}

	void Refresh()
	{
		InvokeEventModelViewChanged();
	}

	/// <summary>
	/// These overloads exist to match the parameterised event signatures, and both forward to the
	/// parameterless refresh.
	/// </summary>
	void Refresh(PCBuildingFunctionModuleProductionSubmodule _ )
	{
		Refresh();
	}
	void Refresh(PCCitizenWorkforce _)
	{
		Refresh();
	}

	void UnbindFromProduction()
	{
		if (Model == null) return;

		Model.GetProductionSubmodule().EventStartingProductionCycle -= Refresh;
		Model.GetProductionSubmodule().EventProductionProgressUpdated -= Refresh;
		Model.GetProductionSubmodule().EventFinishedProductionCycle -= Refresh;
		Model.GetProductionSubmodule().EventNeededSuppliesArePrepared -= Refresh;
		Model.GetProductionSubmodule().EventNeededSuppliesAreUnprepared -= Refresh;
		Model.GetProductionSubmodule().EventProvidedMaterialsStatusChanged -= Refresh;
		if (Model is PCBuildingFunctionResourceProduction resourceProduction)
		{
			var first_workforce = resourceProduction.Workforces.First();
			if (first_workforce != null) first_workforce.EventWorkforceValueChanged -= Refresh;
		}

		// Clearing Model lets the next BindToProduction see a change and subscribe afresh.
		Model = null;
	}

	[MVVMBiding] public float Progress
	{
		get
		{
			if (HasPrductionCycle)
			{
				if (Model is PCBuildingFunctionElectricityGenerator)
				{
					var cyc = Model.GetProductionSubmodule().ProductionCycle;
					return (cyc && cyc.IsRunning()) ? Mathf.Abs(Model.GetProductionSubmodule().GetProductionProgress() - 1f) : 0f;
				}
				return Model.GetProductionSubmodule().GetProductionProgress();
			}

			if (Model is PCBuildingFunctionElectricityGenerator electricityModule && electricityModule.ElectricityService && electricityModule.ElectricityService.ProvidedEnergy > 0)
			{
				return 1f;
			}
			else
			{
				return 0f;
			}
		}
	}

	[MVVMBiding]
	public string ProgressString => $"{(int) (Progress * 100f)}%";
}
#endregion


#region Source_PCSkillSlotViewModel
/// <summary>
/// The key is the skill, and a missing skill means an unskilled slot; the value is the slot
/// capacity shown as text.
/// </summary>
public class PCSkillSlotViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCCitizenSkill, int>>
{
	[Inject]
	PCUICommonVisualDefinition CommonVisualDefinition;

	[MVVMBiding]
	public Sprite SkillIcon => Model.Key ? Model.Key.Asset.GetIcon : CommonVisualDefinition.CitizenIcon;
	[MVVMBiding]
	public string SkillSlotCapacityString => Model.Value.ToString();

	[MVVMBiding]
	public string TooltipHeader
	{
		get
		{
			// The SkillName argument is filled only for a skilled slot; the unskilled keys are
			// translated without arguments.
			Dictionary<string, string> LocalizationArguments = new Dictionary<string, string>();
			if (Model.Key)
			{
				LocalizationArguments.Add("SkillName", Model.Key.Asset.GetLocalizedName());
			}
			return Model.Key ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_SkilledWorkerSlot_Name.GetTranslationFromId(LocalizationArguments) : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_UnskilledWorkerSlot_Name.GetTranslationFromId();
		}
	}
	[MVVMBiding]
	public string TooltipDescription
	{
		get
		{
			Dictionary<string, string> LocalizationArguments = new Dictionary<string, string>();
			if (Model.Key)
			{
				LocalizationArguments.Add("SkillName", Model.Key.Asset.GetLocalizedName());
			}
			return Model.Key ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_SkilledWorkerSlot_Description.GetTranslationFromId(LocalizationArguments) : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_UnskilledWorkerSlot_Description.GetTranslationFromId();
		}

	}
}
#endregion

#region Source_PCStopProductionViewModel
/// <summary>
/// The key holds the building and the value the workforce, and only the workforce is read here.
/// </summary>
public class PCStopProductionViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCBuildingInstance, PCCitizenWorkforce>>
{

	[MVVMBiding]
	public bool IsWorkStopped => Model.Value != null && Model.Value.IsWorkStopped;

	public override void Set(KeyValuePair<PCBuildingInstance, PCCitizenWorkforce> model)
	{
		// Each Set moves the handler from the previous workforce to the new one; OnDisable
		// unsubscribes.
		if (Model.Value != null)
		{
			Model.Value.EventWorkforceValueChanged -= OnWorkforceValueChanged;
		}

		base.Set(model);

		if (Model.Value != null)
		{
			Model.Value.EventWorkforceValueChanged += OnWorkforceValueChanged;
		}

	}

	/// <summary>
	/// Unsubscribes but keeps Model, so a later Set removes the handler from the same workforce
	/// before subscribing again.
	/// </summary>
	void OnDisable()
	{
		if (Model.Value != null)
		{
			Model.Value.EventWorkforceValueChanged -= OnWorkforceValueChanged;
		}
	}

	public void OnStopWorkToggle(bool toggle)
	{
		// Checking stops work and unchecking starts it; the view refreshes only when the workforce
		// raises its value-changed event.
		if (toggle)
		{
			Model.Value.StopWork();
		}
		else
		{
			Model.Value.StartWork();
		}
	}

	void OnWorkforceValueChanged(PCCitizenWorkforce workforce)
	{
		InvokeEventModelViewChanged();
	}



}
#endregion


#region Source_PCStructureBaseInformationViewModel
public class PCStructureBaseInformationViewModel : MVVMGenericDefaultViewModel<IStructureDetailsProvider>
{
	IStructureDetailsProvider StructureDetailsProvider;

	[SerializeField] public GameObject Description;
	[SerializeField] public GameObject AffectedBy;

	public override void Set(IStructureDetailsProvider model)
	{
		StructureDetailsProvider = model;
		base.Set(model);

	}

	/// <summary>
	/// Each accessor yields null when there is no model.
	/// </summary>
	PCBuildingInstance BuildingInstance => Model?.ProvideBuildingInstance;
	PCStructureInstance StructureInstance => Model?.ProvideStructureInstance;
	PCBuilding Building => Model?.ProvideBuilding;
	PCLogisticRoad Road => Model?.ProvideRoad;

	public string StructureDescription
	{
		get
		{
			if (BuildingInstance)
			{
				return BuildingInstance.GetDescriptionKey().GetTranslationFromId();
			}

			if (StructureInstance)
			{
				return StructureInstance.GetDescriptionFromKey();
			}

			if (Building)
			{
				return Building.GetDescription();
			}

			if (Road)
			{
				return Road.GetDescriptionKey().GetTranslationFromId();
			}

			return ""; //no-description

		}
	}

	/// <summary>
	/// Builds the full description on every call.
	/// </summary>
	public bool HasDescription => !StructureDescription.IsNullOrEmpty();

	public bool InfluencedByTraits
	{
		get
		{
			return BuildingInstance && BuildingInstance.BuildingInstanceTraitsManager && BuildingInstance.BuildingInstanceTraitsManager.InfluencedByTraits().Any();
		}

	}

	public void HandleBaseInformationToggle(bool toggle)
	{
		// Does nothing unless both panels are assigned. A panel without content is left in its
		// current state rather than switched off.
		if (!Description || !AffectedBy) return;

		if (HasDescription) Description.SetActive(toggle);
		if (InfluencedByTraits) AffectedBy.SetActive(toggle);


	}

	public void FocusOnStructure()
	{
		// Without a structure instance nothing is focused; otherwise the camera focuses at once
		// with a pulse.
		if (!StructureInstance) return;

		PCTerrainGridController.Instance.RequestFocusOnStructureInstance(StructureInstance, pulse: true, delayed: false);
	}

}


#endregion

#region Source_PCStructureStatesManagerViewModel

/// <summary>
/// Plain bundle whose receiver list starts empty, so callers can add to it without a null check.
/// </summary>
public class PCRelatedStorageWorkforceModel
{
	public PCStructureInstance StructureInstance;
	public PCDepositGroup DepositGroup;
	public List<PCLogisticRequestReceiver> ReceiversList = new List<PCLogisticRequestReceiver>();
}
public class PCStructureStatesManagerViewModel : MVVMGenericDefaultViewModel<PCStructureStatesManager>
{
	[Inject] PCStructureStatesDataManager StatesDataManager;
	public override void Set(PCStructureStatesManager model)
	{
		// Handlers come off the previous model before base.Set replaces it.
		UnbindFromEvents();

		base.Set(model);
		if (Model != null)
		{
			// Removing before adding keeps one subscription per event even if Set is called twice
			// for the same model.
			Model.StateAdded -= OnStatesChanged;
			Model.StateRemoved -= OnStatesChanged;
			Model.StateAdded += OnStatesChanged;
			Model.StateRemoved += OnStatesChanged;
		}
	}

	[MVVMBiding]
	public string BuildingWarningText
	{
		get
		{
			// Joins state names one per line with no trailing newline, so states A and B give
			// "A\nB".
			if (Model == null) return ""; //empty

			var str = "";
			foreach (var state in Model.CurrentStates)
			{
				if (!str.IsNullOrEmpty()) str += "\n";

				str += StatesDataManager.TryGetStateName(state);
			}
			return str;
		}
	}

	void OnStatesChanged(PCStructureStatesManager _, PCStructureStateData.StructureState __)
	{
		InvokeEventModelViewChanged();
	}

	void OnDisable()
	{
		UnbindFromEvents();
		// Clearing Model after unbinding means a later Set has no handlers to remove from this
		// model.
		Model = null;
	}

	void UnbindFromEvents()
	{
		if (Model != null)
		{
			Model.StateAdded -= OnStatesChanged;
			Model.StateRemoved -= OnStatesChanged;
		}
	}
}
#endregion



#region Source_PCTokenViewModel
public class PCTokenViewModel : MVVMGenericDefaultViewModel<PCToken>
{
	/// <summary>
	/// The tooltip fills the TokenName and EffectExecutionChance placeholders of the token's
	/// description.
	/// </summary>
	[MVVMBiding] public Sprite Icon => Model.Asset.Icon;

	[MVVMBiding] public string TokenNameKey => Model.Asset.Data.NameKey;
	[MVVMBiding] public string TokenLocalizedName => TokenNameKey.GetTranslationFromId();

	[MVVMBiding] public string TooltipDescription => Model.Asset.Data.DescriptionKey.GetTranslationFromId(new Dictionary<string, string> { { "TokenName", TokenNameKey.GetTranslationFromId() }, { "EffectExecutionChance", Model.Asset.Data.EffectExecutionChance.ToString() } });
}
#endregion


#region Source_PCTokenWithChanceViewModel
/// <summary>
/// The model is a KeyValuePair, a struct that is never null, so the null check looks at the token
/// key instead.
/// </summary>
public class PCTokenWithChanceViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCToken, int>>
{
	protected override bool IsModelNotNull()
	{
		return Model.Key != null;
	}


	[MVVMBiding] public string TokenNameKey => Model.Key.Asset.Data.NameKey;
	[MVVMBiding] public string TokenLocalizedName => TokenNameKey.GetTranslationFromId();

	[MVVMBiding] public Sprite TokenIcon => Model.Key.Asset.Icon;
	/// <summary>
	/// The value is shown as a percentage, so 30 gives "30%". The tooltip still uses the asset's
	/// EffectExecutionChance, not this value.
	/// </summary>
	[MVVMBiding] public string InfectionChanceText => $"{Model.Value}%";

	[MVVMBiding] public string TooltipDescription => Model.Key.Asset.Data.DescriptionKey.GetTranslationFromId(new Dictionary<string, string> { { "TokenName", TokenNameKey.GetTranslationFromId() }, { "EffectExecutionChance", Model.Key.Asset.Data.EffectExecutionChance.ToString() } });


}
#endregion

#region Source_PCControlsCategoryViewModel
public class PCControlsCategoryViewModel : MVVMGenericDefaultViewModel<List<PCInputActionBindingHelper>>
{
	[MVVMBiding]
	public List<PCInputActionBindingHelper> InputActions => (Model != null && !Model.IsNullOrEmpty()) ? Model : new List<PCInputActionBindingHelper>();

	[MVVMBiding]
	public string CategoryName => (!Model.IsNullOrEmpty()) ? Model[0].UICategory switch
	{
		InputUICategory.Time => LocalizationStaticKeys.PAUSEMENUVIEW_InputCategory_Time.GetTranslationFromId(),
		InputUICategory.Camera => LocalizationStaticKeys.PAUSEMENUVIEW_InputCategory_Camera.GetTranslationFromId(),
		InputUICategory.Menu => LocalizationStaticKeys.PAUSEMENUVIEW_InputCategory_Menu.GetTranslationFromId(),
		InputUICategory.Other => LocalizationStaticKeys.PAUSEMENUVIEW_InputCategory_Other.GetTranslationFromId(),
		_ => "" //default
	} : "";
}
#endregion
