/*
 * Supplies the label shown above a structure: whether it has a resource deposit, whether it is
 * being built or torn down, and whether its deposit or a derelict's resources have reached their
 * storage limits. Set swaps the model. When the structure has a deposit, Set subscribes to the
 * ValueChanged event of each resource in it, so any change raises the view change event again.
 * These subscriptions are tracked in ResourcesInDeposit and dropped on the next Set and on
 * disable.
 */
using System.Collections.Generic;
using System.Linq;
using PC.TerrainGrid;
using VM.MVVM;
using UnityEngine;
using Zenject;


namespace PC.ViewModels
{
	public class PCBuildingTopLabelInformationViewModel : MVVMGenericDefaultViewModel<IStructureDetailsProvider>
	{
		/// <summary>
		/// Holds the resources currently subscribed to, so handlers from a previous structure are
		/// removed before new ones are added.
		/// </summary>
		private List<PCResource> ResourcesInDeposit = new List<PCResource>();
		[Inject] private PCResourceManager ResourceManager;

		public override void Set(IStructureDetailsProvider model)
		{
			// Unbinding comes before the null check, so a null model still releases the old
			// subscriptions.
			UnbindFromResourcesInDeposit();
			Model = model;
			if (model == null)
				return;

			InvokeEventModelViewChanged();

			if (StructureInstance && StructureInstance.GetResourceDepositInstance() &&
			    StructureInstance.GetResourceDepositInstance().ResourceDepositsCollection)
			{
				ResourcesInDeposit = StructureInstance.GetResourceDepositInstance().ResourceDepositsCollection
					.ValueByResource
					.Keys
					.ToList();
				BindToResourcesInDeposit();
			}
		}
		
		/// <summary>
		/// The model counts as present only when it is itself a structure instance, not just any
		/// details provider.
		/// </summary>
		protected override bool IsModelNotNull()
			=> Model is PCStructureInstance;
		

		[MVVMBiding]
		public PCStructureInstance StructureInstance
			=> Model?.ProvideStructureInstance;

		private void OnResourceValueChanged(PCResource resource)
		{
			InvokeEventModelViewChanged();
		}

		[MVVMBiding]
		public bool HasResourceDeposit
		{
			get
			{
				if (StructureInstance.GetResourceDepositInstance() != null)
				{
					// An undiscovered deposit counts only when some resource value is zero or
					// more; a discovered deposit always counts.
					if (StructureInstance.Visibility == PCTerrainGridTileVisibilityController.Visibility.Undiscovered)
					{
						return StructureInstance.GetResourceDepositInstance().ResourceDepositsCollection
							.ValueByResource
							.Any(r => r.Value >= 0);
					}
					return true;
				}
				return false;
			}
		}

		[MVVMBiding]
		public bool IsDuringConstructionOrDeconstruction
		{
			get
			{
				if (!StructureInstance)
					return false;
				

				PCConstructionProductionCycleCommand constructionCommand =
					StructureInstance.GetStructureContent() as PCConstructionProductionCycleCommand;
				
				PCDeconstructionProductionCycleCommand deconstructionCommand =
					StructureInstance.GetStructureContent() as PCDeconstructionProductionCycleCommand;

				// Scavenge camp construction or deconstruction never counts, and neither does a
				// finished deconstruction or one whose structure no longer has a building
				// instance.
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
						return false;
					
					if (deconstructionCommand.GetConstructionArchetype is PCBuilding archetype)
					{
						if (archetype.IsScavengeCamp())
							return false;
						
						if (StructureInstance.BuildingInstance == null)
							return false;
					}
				}

				return (constructionCommand != null || deconstructionCommand != null);
			}
		}

		[MVVMBiding]
		public bool IsConstructionOrDerelictDepositFull
		{
			get
			{
				if (HasResourceDeposit && IsDuringConstructionOrDeconstruction)
				{
					PCConstructionCommand constructionCommand =
						StructureInstance.GetStructureContent() as PCConstructionCommand;
					

					// Full when any resource in the deposits to clear is at or above its limit,
					// for example a value of 100 with a limit of 100.
					if (constructionCommand is object)
					{
						return constructionCommand
							.DepositsToClear
							.SelectMany(deposit => deposit.Resources)
							.Any(resource => resource.Resource.GetResourceValue() >= resource.Resource.ResourceLimit);
					}
				}

				PCBuildingInstance buildingInstance = StructureInstance.BuildingInstance;
				// For a discovered derelict, full when the stored amount of any deposit resource
				// has reached that resource's limit.
				if (buildingInstance &&
				    buildingInstance.Building.IsDerelict &&
				    buildingInstance.GetStructureInstance().Visibility != PCTerrainGridTileVisibilityController.Visibility.Undiscovered &&
				    StructureInstance.GetResourceDepositInstance() &&
				    StructureInstance.GetResourceDepositInstance().ResourceDepositsCollection)
				{
					foreach (PCResource resource in StructureInstance.GetResourceDepositInstance().ResourceDepositsCollection.ValueByResource.Keys)
					{
						if (ResourceManager.GetResourceAmount(resource.GetId()) >= resource.ResourceLimit)
						{
							return true;
						}
					}
				}
				return false;
			}
		}


		private void OnDisable()
		{
			UnbindFromResourcesInDeposit();
		}

		private void UnbindFromResourcesInDeposit()
		{
			foreach (PCResource resource in ResourcesInDeposit)
			{
				resource.ValueChanged -= OnResourceValueChanged;
			}
			ResourcesInDeposit.Clear();
		}

		private void BindToResourcesInDeposit()
		{
			foreach (PCResource resource in ResourcesInDeposit)
			{
				resource.ValueChanged += OnResourceValueChanged;
			}
		}
	}
}
