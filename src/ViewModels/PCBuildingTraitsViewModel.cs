/*
 * Exposes the traits related to a building: those affecting it, those active on it, those it
 * activates elsewhere and those that change its construction cost. After Set it listens to the
 * traits manager's active-traits event. Whenever a trait turns on or off, it raises the view
 * change event so every list is re-read.
 */
using PC.Extensions;
using System.Collections.Generic;
using PC.TechTree;
using PC.Traits;
using SerializedDBClientSide.Attributes;
using UnityEngine;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	public class PCBuildingTraitsViewModel : MVVMGenericDefaultViewModel<PCTraitsBuildingEffectHandler>
	{
		[Inject] private PCTraitsManager TraitsManager;

		public override void Set(PCTraitsBuildingEffectHandler model)
		{
			base.Set(model);
			BindToModel(model);
		}

		private void BindToModel(PCTraitsBuildingEffectHandler model)
		{
			if (model == null)
				return;

			// Removing the handler before adding it keeps a single subscription when Set is called
			// again.
			UnbindFromModel();

			TraitsManager.GetState().EventActiveTraitsChanged += OnActiveTraitsChangedEvent;
		}

		private void UnbindFromModel()
		{
			if (Model == null)
				return;

			TraitsManager.GetState().EventActiveTraitsChanged -= OnActiveTraitsChangedEvent;
		}

		private void OnDisable()
		{
			UnbindFromModel();
		}
		
		private void OnActiveTraitsChangedEvent(PCTraitInstance trait, bool isActive)
		{
			InvokeEventModelViewChanged();
		}
		
		[MVVMBiding] public string Header => LocalizationStaticKeys.BUILDINGPANEL_AffectedByTraitsPrefix.GetTranslationFromId();
		
		[MVVMBiding] public List<PCTraitInstance> Traits => TraitsManager.GetTraitsAffectingBuildingWithId(Model.Building.GetId(), false);

		[MVVMBiding] public List<PCTraitInstance> ActiveTraits => Model == null ? new List<PCTraitInstance>() : Model.InfluencedByTraits(true);

		[MVVMBiding] public List<PCTraitInstance> TraitsThatActivates
		{
			get
			{
				if (Model == null
				    || !TraitsManager.GetState().TraitsActivatedByBuilding.TryGetValue(Model.Building.GetAssetID(), out List<PCTraitInstance> traits))
				{
					return new List<PCTraitInstance>();
				}

				// Keeps only traits that are visible, have their conditions met and target
				// something other than a building. A building id with no entry gives an empty
				// list.
				return traits.FindAll(t => !t.IsHidden && t.ConditionsFulfilled && t.EntityType != PCDataTraitsTuple.EEntityType.BUILDING);
			}
		}

		[MVVMBiding]
		public List<PCTraitInstance> ModifyConstructionCostActiveTraits
		{
			get
			{
				if (Model == null)
					return new List<PCTraitInstance>();

				return Model.GetAffectingTraitsByFunctionalType(PCDataTraitsTuple.EFunctionalType.ModifyConstructionCost);
			}
		}
	}
}
