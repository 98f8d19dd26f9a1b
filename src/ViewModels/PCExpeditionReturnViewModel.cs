/*
 * Shows the outcome of a returned expedition: bound properties read the model's travellers,
 * collected resources, tokens and return type, and turn them into localized texts, counts and
 * flags. Set must run first. It subscribes Refresh to the tokens controller's executed event so
 * that bound views re-read after tokens run, and it loads the actor sprite. OnDisable drops that
 * subscription, clears the model and releases the sprite. Most text properties branch on the
 * return type, and the new-district case gets its own header, district label and people count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Extensions;
using PC.General;
using PC.Immigration;
using PC.Logistics;
using PC.Tokens;
using UnityEngine;
using VM;
using VM.MVVM;
using VMResourcesOutputs;
using Zenject;

namespace PC.ViewModels
{
	public class PCExpeditionReturnViewModel : MVVMGenericDefaultViewModel<PCExpeditionReturnModel>
	{
		#region Injection

		[Inject]
		private PCClusterManager ClusterManager;

		#endregion
		#region Fields

		[SerializeField]
		private VMResourceObject ActorGraphicResourceObject;

		#endregion

		#region Properties

		[MVVMBiding]
		public List<(PCCitizenTribe tribe, List<PCCitizen> travellers)> ReturnedTravellers => Model.TravellersModel;

		[MVVMBiding]
		public PCResourceSet CollectedStandardResourceSet => Model.StandardResourceSet;

		/// <summary>
		/// Relocation is offered only when people came back and more than one cluster exists. For
		/// example, one returned tribe with a single cluster gives false.
		/// </summary>
		[MVVMBiding]
		public bool ShowRelocateButton => HasAnyHumanResources && ClusterManager.GetClusters().Count() > 1;

		/// <summary>
		/// Counts tribe groups, not people, so a group whose travellers list is empty still makes
		/// this true.
		/// </summary>
		[MVVMBiding]
		public bool HasAnyHumanResources => ReturnedTravellers.Any();

		[MVVMBiding]
		public bool HasAnyStandardResources => CollectedStandardResourceSet.ValueByResource.Any();

		[MVVMBiding]
		public string ExpeditionHeader
		{
			get
			{
				switch (Model.ExpeditionReturnType)
				{
					case PCExpeditionReturnModel.EExpeditionReturnType.WorkersToStorageAndNewDistrict:
						return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_TurnedIntoStorage.GetTranslationFromId();
					default:
						return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_Header.GetTranslationFromId();
				}
			}
		}

		[MVVMBiding]
		public string DistrictNameLabel
		{
			get
			{
				switch (Model.ExpeditionReturnType)
				{
					// The two plain storage modes and any unlisted type get an empty label, so a
					// label appears only when a district was created.
					case PCExpeditionReturnModel.EExpeditionReturnType.WorkersSentHome:
					case PCExpeditionReturnModel.EExpeditionReturnType.WorkersToStorage:
						return "";
					case PCExpeditionReturnModel.EExpeditionReturnType.WorkersToStorageAndNewDistrict:
						//Name of District
						return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_DistrictCreated.GetTranslationFromId() + " " + Model.DestinationDistrict.GetClusterName();
					default:
						return "";
				}
			}
		}

		[MVVMBiding]
		public string HumanResourcesOutcomeDescription
		{
			get
			{
				switch (Model.ExpeditionReturnType)
				{
					case PCExpeditionReturnModel.EExpeditionReturnType.WorkersToStorageAndNewDistrict:
						// In new-district mode the shown count adds the workers to the found
						// travellers. Two tribes of 3 travellers plus 4 workers show 10, wrapped
						// in bold tags.
						return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_PeopleNewDistrict.GetTranslationFromId(new Dictionary<string, string>()
							{
								{"NewPeopleCount","<b>" + (GetFoundPeopleCount() + Model.WorkersModel.Count) + "</b>"}
							});
					default:
						// Outside new-district mode, an empty travellers list reports that nothing
						// was found instead of showing a zero count.
						if (!HasAnyHumanResources)
						{
							return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_FailedToFind.GetTranslationFromId();
						}
						else
						{
							return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_PeopleFound.GetTranslationFromId(new Dictionary<string, string>()
							{
								{"NewPeopleCount","<b>" + GetFoundPeopleCount() + "</b>"}
							});
						}
				}
			}
		}

		[MVVMBiding]
		public string StandardResourcesOutcomeDescription
		{
			get
			{
				switch (Model.ExpeditionReturnType)
				{
					case PCExpeditionReturnModel.EExpeditionReturnType.WorkersToStorageAndNewDistrict:
						// Both modes use the same not-found text; only the found text differs
						// between new-district and the other modes.
						if (!HasAnyStandardResources)
						{
							return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_ResourcesNotFound.GetTranslationFromId();
						}
						else
						{
							return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_ResourcesNewDistrict.GetTranslationFromId();
						}
					default:
						if (!HasAnyStandardResources)
						{
							return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_ResourcesNotFound.GetTranslationFromId();
						}
						else
						{
							return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_ResourcesFound.GetTranslationFromId();
						}
				}
			}
		}

		[MVVMBiding]
		public List<PCToken> AllCollectedTokens => Model.TokensController.GetTokens().ToList();

		[MVVMBiding]
		public string AllTokensString => "" + AllCollectedTokens.Count;

		/// <summary>
		/// Joins the human and resource outcome texts with a single space.
		/// </summary>
		[MVVMBiding]
		public string OutcomeString => HumanResourcesOutcomeDescription + " " + StandardResourcesOutcomeDescription;

		[MVVMBiding]
		public string DestinationDistrictString
		{
			get
			{
				var formats = new Dictionary<string, string>() { { "District", Model.DestinationDistrict.GetClusterName() } };
				return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_DestinationDistrictLabel.GetTranslationFromId(formats);
			}
		}

		[MVVMBiding]
		public bool IsUpgradeToStorageAndNewDistrictMode => Model.ExpeditionReturnType == PCExpeditionReturnModel.EExpeditionReturnType.WorkersToStorageAndNewDistrict;

		[MVVMBiding]
		public string KeepInDistrictButtonText
		{
			get
			{
				var formats = new Dictionary<string, string>() { { "District", Model.DestinationDistrict.GetClusterName() } };
				// With no travellers, Button3 text is used and the district formats are ignored.
				// Otherwise Button1 fills in the destination district name.
				if (!HasAnyHumanResources)
				{
					return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_Button3.GetTranslationFromId();
				}
				else
				{
					return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_Button1.GetTranslationFromId(formats);
				}
			}
		}

		[MVVMBiding]
		public string RelocateButtonText
		{
			get
			{
				return LocalizationStaticKeys.EXPEDITIONPANEL_Expedition_Button2.GetTranslationFromId();
			}
		}

		[MVVMBiding]
		public bool AnySpecialToken
		{
			get
			{
				if (!AllCollectedTokens.IsNullOrEmpty())
				{
					// True when any collected token carries either of the two special IDs.
					if (AllCollectedTokens.Any(t => t.Asset.Data.ID == "TokenFeverSpecial" || t.Asset.Data.ID == "TokenFeverSpecial2"))
					{
						return true;
					}
				}

				return false;
			}
		}

		[MVVMBiding]
		public List<KeyValuePair<PCToken, bool>> CuredTokensAndExecution
		{
			get
			{
				// Entries whose execution value is false count as cured here; entries with true go
				// to ExecutedTokensAndExecution.
				var curedTokens = Model.TokensController.TokenExecutionState.Where(t => !t.Value).ToList();
				var allCuredTokens = new List<KeyValuePair<PCToken, bool>>();

				if (!curedTokens.IsNullOrEmpty())
				{
					foreach (var cur in curedTokens)
					{
						allCuredTokens.Add(cur);
					}

					// With a special token present, one kind of entry is dropped. TokenCough is
					// removed if TokenFeverSpecial was collected; otherwise only
					// TokenFeverSpecial2 can be present, and TokenFever is removed.
					if (AnySpecialToken)
					{
						var hasFeverSpecial = AllCollectedTokens.Any(t => t.Asset.Data.ID == "TokenFeverSpecial");
						if (hasFeverSpecial)
						{
							allCuredTokens.RemoveAll(t => t.Key.Asset.Data.ID == "TokenCough");
						}
						else
						{
							allCuredTokens.RemoveAll(t => t.Key.Asset.Data.ID == "TokenFever");
						}
					}
				}


				return allCuredTokens;
			}
		}

		[MVVMBiding]
		public List<KeyValuePair<PCToken, bool>> ExecutedTokensAndExecution => Model.TokensController.TokenExecutionState.Where(t => t.Value).ToList();


		[MVVMBiding]
		public bool AnyTokens => !CuredTokensAndExecution.IsNullOrEmpty() || !ExecutedTokensAndExecution.IsNullOrEmpty();

		[MVVMBiding]
		public Sprite ActorGraphic { get; set; }

		public PCTokensController TokensController => Model.TokensController;

		#endregion
		#region Public methods

		public override void Set(PCExpeditionReturnModel model)
		{
			// BindToModel clears the currently held model before base.Set receives the new one. A
			// null model returns early and leaves the old one in place.
			BindToModel(model);

			base.Set(model);
			// Removing the handler before adding it keeps repeated Set calls from subscribing
			// Refresh more than once.
			Model.TokensController.EventNonSerializedTokensExecuted -= Refresh;
			Model.TokensController.EventNonSerializedTokensExecuted += Refresh;

			// The sprite is loaded with this view model as the holder, and OnDisable releases it
			// with the same holder.
			if (ActorGraphicResourceObject != null)
			{
				ActorGraphicResourceObject.LoadItem<Sprite>(this);
				ActorGraphic = ActorGraphicResourceObject.GetLoadedObject<Sprite>();
			}
		}
		#endregion
		#region Private methods

		private void BindToModel(PCExpeditionReturnModel model)
		{
			if (model == null)
			{
				return;
			}

			UnbindFromModel();
		}

		/// <summary>
		/// Raised after tokens execute so that bound views re-read the token lists and flags.
		/// </summary>
		private void Refresh()
		{
			InvokeEventModelViewChanged();
		}

		private void UnbindFromModel()
		{
			if (Model == null)
			{
				return;
			}

			Model = null;
		}

		private void OnDisable()
		{
			// Model may already be cleared by an earlier disable, so it is checked before use.
			if (Model != null)
			{
				Model.TokensController.EventNonSerializedTokensExecuted -= Refresh;
			}
			UnbindFromModel();
			// Mirrors the load in Set and is skipped when no resource object is assigned.
			ActorGraphicResourceObject?.ReleaseItem(this);
		}

		/// <summary>
		/// Sums travellers across all tribe groups; an empty list gives 0.
		/// </summary>
		private int GetFoundPeopleCount()
		{
			int count = 0;
			if (ReturnedTravellers.Any())
			{
				foreach (var but in ReturnedTravellers)
				{
					count = count + but.travellers.Count;
				}
			}

			return count;
		}

		#endregion
	}
}
