/*
 * Exposes one tribe model to bound UI through computed properties: drink, food and disease issue
 * indicators, unrest as a fraction, as text and as a color, leisure counts, traits split into a
 * shown list and an overflow list, current statuses, and leisure preferences. Each getter
 * recomputes its value from Model and the injected managers on every read, so nothing is cached
 * between reads. Refresh raises the model-changed event so bindings read every property again.
 * CanBeExiled decides whether exile is offered, and OnBanishClanButtonClick hands exile to the
 * model.
 */
using System;
using Zenject;
using VM.MVVM;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using PC.Citizens;
using PC.Citizens.Needs;
using PC.Extensions;
using PC.Traits;
using PC.ViewModels;
using UnityEngine;

namespace PC
{
	[MVVMBiding]
	public class PCTribeSummaryViewModel : MVVMGenericDefaultViewModel<PCCitizenTribe>
	{
		[Inject]
		private PCCitizenNeedsDataManager NeedsDataManager;

		[Inject]
		private PCUICommonVisualDefinition VisualDefinition;

		[Inject]
		private PCCitizenManager CitizenManager;

		/// <summary>
		/// Cap on leader traits placed in TribeAndLaderTraits; leader traits past this count go to
		/// TribeAndLaderTraitsMore.
		/// </summary>
		[SerializeField]
		private int _LeaderTraitsShown = 3;

		/// <summary>
		/// Same cap for the tribe's own traits, applied separately from the leader cap.
		/// </summary>
		[SerializeField]
		private int _TribeTraitsShown = 3;

		/// <summary>
		/// Returns the instance itself so a binding can pass this whole view model on as a value.
		/// </summary>
		[MVVMBiding]
		public PCTribeSummaryViewModel TribeViewModel => this;

		/// <summary>
		/// Total citizen count, with false passed to GetTotalCitizensCount; the leisure counts
		/// below subtract from it.
		/// </summary>
		private int PopulationValue => Model.TribeCitizensManager.GetTotalCitizensCount(false);

		/// <summary>
		/// Each indicator getter builds a new IssueIndicatorModel on every read, pairing this tribe
		/// with a fixed prefix id.
		/// </summary>
		[MVVMBiding]
		public IssueIndicatorModel ThirstIndicatorModel => new IssueIndicatorModel
		{
			TribeModel = Model,
			IssuePrefixId = "Drink"
		};

		[MVVMBiding]
		public IssueIndicatorModel HungerIndicatorModel => new IssueIndicatorModel
		{
			TribeModel = Model,
			IssuePrefixId = "Food"
		};

		[MVVMBiding]
		public IssueIndicatorModel HealthIndicatorModel => new IssueIndicatorModel
		{
			TribeModel = Model,
			IssuePrefixId = "Disease"
		};

		/// <summary>
		/// Scales raw unrest by 0.01, so an unrest of 45 binds as 0.45; the same raw value shows as
		/// "45/100" in UnrestValueStringWithCap.
		/// </summary>
		[MVVMBiding]
		public float UnrestValue => 0.01f * Model.TribeUnrest.UnrestValue;

		[MVVMBiding]
		public string UnrestValueString => $"{Model.TribeUnrest.UnrestValue}";

		[MVVMBiding]
		public string UnrestValueStringWithCap => new StringBuilder().Append(Model.TribeUnrest.UnrestValue).Append("/100").ToString();

		[MVVMBiding]
		public string UnrestValueDescriptiveLabel => Model.TribeUnrest.GetCurrentUnrestValueDescriptiveLabel();

		/// <summary>
		/// Hue falls as unrest rises: unrest 0 gives 60/360, unrest 100 gives (60 - 50)/360 =
		/// 10/360. Saturation and value stay fixed.
		/// </summary>
		[MVVMBiding]
		public Color UnrestColor => Color.HSVToRGB((60f - Model.TribeUnrest.UnrestValue / 2f) / 360f, 0.86f, 0.83f);

		/// <summary>
		/// Builds one colored "name: value" line per entry of LastUnrestCalculationResults, each
		/// ending in a newline. The text ends with a newline, and it is empty when there are no
		/// results.
		/// </summary>
		[MVVMBiding]
		public string StatusesAffectingUnrest
		{
			get
			{
				string text = "";
				foreach (KeyValuePair<PCCitizenStatusInstance, float> item in Model.TribeUnrest.LastUnrestCalculationResults)
				{
					// A positive contribution raises unrest and takes the negative color; zero or
					// negative values take the positive color.
					string text2 = ColorUtility.ToHtmlStringRGBA((item.Value > 0f) ? VisualDefinition.NegativeColor : VisualDefinition.PositiveColor);
					PCCitizenStatusInstance key = item.Key;
					string localizedName = item.Key.LocalizedName;
					// For relationship statuses the name is rebuilt from NameKey, with the tribes
					// at that relation level passed in as the "Tribes" parameter.
					if (key.IsRelationshipStatus)
					{
						List<PCCitizenTribe> tribesWithRelationLvl = Model.GetTribesWithRelationLvl(CitizenManager.TribeRelationManager.GetRelationLevelByStatus(key));
						string str = "";
						for (int num = 0; num < tribesWithRelationLvl.Count(); num++)
						{
							// The separator goes before every name except the first, giving "A, B,
							// C".
							if (num > 0)
							{
								str += ", ";
							}
							str += tribesWithRelationLvl[num].GetName();
						}
						string nameKey = key.NameKey;
						Dictionary<string, string> parameters = new Dictionary<string, string>
						{
							{ "Tribes", str }
						};
						// A null translation becomes an empty name, so the line still renders as
						// ": value".
						localizedName = nameKey.GetTranslationFromId(parameters, true, null) ?? "";
					}
					// Math.Round rounds midpoints to even by default, so 2.5 shows as 2 and 3.5 as
					// 4.
					text += $"<color=#{text2}>{localizedName}: {Math.Round(item.Value)}</color>";
					text += Environment.NewLine;
				}
				return text;
			}
		}

		/// <summary>
		/// Population 10 with 7 leisure-fulfilled citizens gives 3.
		/// </summary>
		private int LeisureNotFulfilledCitizenCount => PopulationValue - Model.CitizenCountWithFulfilledLeisureNeed;

		[MVVMBiding]
		public string LeisureFulfilledCitizensString => Model.CitizenCountWithFulfilledLeisureNeed.ToString();

		/// <summary>
		/// Shows "-" instead of 0.
		/// </summary>
		[MVVMBiding]
		public string LeisureNotFulfilledCitizensString => GetValueOrNoneIndicator(LeisureNotFulfilledCitizenCount);

		[MVVMBiding]
		public bool AllCitizensLeisureFulfilled => LeisureNotFulfilledCitizenCount == 0;

		/// <summary>
		/// Keeps only traits without a parent that are activated and not hidden from the summary.
		/// Each access rebuilds the list, so the trait getters below query the model several times
		/// per read.
		/// </summary>
		private List<PCTraitInstance> _TribeLeaderTraits => (from t in Model.TribeLeader.GetTraits()
			where !t.HasParent() && t.IsActivated && !t.HideInTribeSummary
			select t).ToList();

		private List<PCTraitInstance> _TribeTraits => (from t in Model.GetOwnTraits()
			where !t.HasParent() && t.IsActivated && !t.HideInTribeSummary
			select t).ToList();

		[MVVMBiding]
		public bool CanBeExiled
		{
			get
			{
				// Exile needs three things: the tribe was not exiled, at least two active
				// non-exiled tribes exist, and IsTribeFromFactoryWhileFactoryQuest is false.
				if (!Model.WasExiled && 2 <= CitizenManager.GetState().GetActiveNotExiledTribes().Count)
				{
					return !Model.IsTribeFromFactoryWhileFactoryQuest();
				}
				return false;
			}
		}

		/// <summary>
		/// Traits with either functional type, with true passed to the lookup as the code stands.
		/// </summary>
		[MVVMBiding]
		public List<PCTraitInstance> ModifyStatusUnrestEffectTraits => Model.TribeTraitsManager.GetAffectingTraitsByFunctionalTypes(new List<PCDataTraitsTuple.EFunctionalType>
		{
			PCDataTraitsTuple.EFunctionalType.ModifyStatusUnrestEffect,
			PCDataTraitsTuple.EFunctionalType.ModifyRationTuning
		}, true);

		/// <summary>
		/// Leader traits come first, then tribe traits, each cut to its cap. With 5 leader traits
		/// and a cap of 3, items 0 to 2 go here.
		/// </summary>
		[MVVMBiding]
		public List<PCTraitInstance> TribeAndLaderTraits
		{
			get
			{
				List<PCTraitInstance> list = new List<PCTraitInstance>();
				if (_TribeLeaderTraits.Count > _LeaderTraitsShown)
				{
					list.AddRange(_TribeLeaderTraits.GetRange(0, _LeaderTraitsShown));
				}
				else
				{
					list.AddRange(_TribeLeaderTraits);
				}
				if (_TribeTraits.Count > _TribeTraitsShown)
				{
					list.AddRange(_TribeTraits.GetRange(0, _TribeTraitsShown));
				}
				else
				{
					list.AddRange(_TribeTraits);
				}
				return list;
			}
		}

		/// <summary>
		/// Complement of TribeAndLaderTraits: with 5 leader traits and a cap of 3, GetRange(3, 2)
		/// adds the last two. It stays empty when neither list exceeds its cap.
		/// </summary>
		[MVVMBiding]
		public List<PCTraitInstance> TribeAndLaderTraitsMore
		{
			get
			{
				List<PCTraitInstance> list = new List<PCTraitInstance>();
				if (_TribeLeaderTraits.Count > _LeaderTraitsShown)
				{
					list.AddRange(_TribeLeaderTraits.GetRange(_LeaderTraitsShown, _TribeLeaderTraits.Count - _LeaderTraitsShown));
				}
				if (_TribeTraits.Count > _TribeTraitsShown)
				{
					list.AddRange(_TribeTraits.GetRange(_TribeTraitsShown, _TribeTraits.Count - _TribeTraitsShown));
				}
				return list;
			}
		}

		[MVVMBiding]
		public List<PCCitizenStatusInstanceModel> EventStatuses => EventStatusesOverall;

		/// <summary>
		/// Reading this rebuilds all of EventStatusesOverall just to test for an empty result.
		/// </summary>
		[MVVMBiding]
		public bool AnyCurrentMatters => EventStatuses.Count > 0;

		[MVVMBiding]
		public Dictionary<PCCitizenFulfillmentInstance, PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType> PreferenceTypeByFulfillment
		{
			get
			{
				Dictionary<PCCitizenFulfillmentInstance, PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType> dictionary = new Dictionary<PCCitizenFulfillmentInstance, PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType>();
				// Without a model the binding gets an empty dictionary instead of an exception.
				if (Model == null)
				{
					return dictionary;
				}
				// Where is evaluated lazily during the loop, so ContainsKey sees entries added in
				// earlier iterations. A fulfillment that the category lookup returns twice is
				// added only once, and Add cannot throw on a duplicate.
				foreach (PCCitizenFulfillmentInstance item in NeedsDataManager.GetActivityFulfillmentsByCategory(PCDataActivitiesFulfillmentsTuple.ECategory.Leisure).Where((PCCitizenFulfillmentInstance fulfillment) => !dictionary.ContainsKey(fulfillment)))
				{
					dictionary.Add(item, Model.GetTribeFulfillmentPreferenceType(item));
				}
				return dictionary;
			}
		}

		/// <summary>
		/// Filters PreferenceTypeByFulfillment to Disliked entries, rebuilding the full dictionary
		/// on each read.
		/// </summary>
		[MVVMBiding]
		public Dictionary<PCCitizenFulfillmentInstance, PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType> DislikedFulfillmentList => PreferenceTypeByFulfillment.Where((KeyValuePair<PCCitizenFulfillmentInstance, PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType> item) => item.Value == PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType.Disliked).ToDictionary((KeyValuePair<PCCitizenFulfillmentInstance, PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType> k) => k.Key, (KeyValuePair<PCCitizenFulfillmentInstance, PCCitizenNeedsDataManager.ETribeFulfillmentPreferenceType> v) => v.Value);

		[MVVMBiding]
		public bool AnyDislikedFulfillment => !DislikedFulfillmentList.IsNullOrEmpty();

		[MVVMBiding]
		public bool HasMultipleTribes => CitizenManager.GetActiveTribes().Count > 1;

		/// <summary>
		/// Builds status models in a fixed order: status keys of the tribe's citizens in the Event,
		/// then Survival, then Trait category, then one model per non-empty active tribe-status
		/// list. Models whose status is in the Hidden tier are then dropped.
		/// </summary>
		public List<PCCitizenStatusInstanceModel> EventStatusesOverall
		{
			get
			{
				// The three lookups differ only in category type; each gathers the key sets of
				// StatusesCount from every value returned.
				List<Dictionary<PCCitizenStatusInstance, int>.KeyCollection> list = (from instance in NeedsDataManager.GetState().GetStatusesInCategoryCountByType(Model.Citizens, PCDataCitizenStatusesCategoriesTuple.EType.Event).Values
					select instance.StatusesCount.Keys).ToList();
				List<Dictionary<PCCitizenStatusInstance, int>.KeyCollection> list2 = (from instance in NeedsDataManager.GetState().GetStatusesInCategoryCountByType(Model.Citizens, PCDataCitizenStatusesCategoriesTuple.EType.Survival).Values
					select instance.StatusesCount.Keys).ToList();
				List<Dictionary<PCCitizenStatusInstance, int>.KeyCollection> list3 = (from instance in NeedsDataManager.GetState().GetStatusesInCategoryCountByType(Model.Citizens, PCDataCitizenStatusesCategoriesTuple.EType.Trait).Values
					select instance.StatusesCount.Keys).ToList();
				List<PCCitizenStatusInstance> list4 = new List<PCCitizenStatusInstance>();
				foreach (Dictionary<PCCitizenStatusInstance, int>.KeyCollection item in list)
				{
					list4.AddRange(item);
				}
				foreach (Dictionary<PCCitizenStatusInstance, int>.KeyCollection item2 in list2)
				{
					list4.AddRange(item2);
				}
				foreach (Dictionary<PCCitizenStatusInstance, int>.KeyCollection item3 in list3)
				{
					list4.AddRange(item3);
				}
				List<List<PCCitizenTribeStatusInstance>> list5 = new List<List<PCCitizenTribeStatusInstance>>();
				foreach (KeyValuePair<string, List<PCCitizenTribeStatusInstance>> provideActiveTribeStatus in Model.TribeStatusManager.ProvideActiveTribeStatuses)
				{
					// Empty lists are skipped because the model built below reads
					// tribeInstance[0].
					if (!provideActiveTribeStatus.Value.IsNullOrEmpty())
					{
						list5.Add(provideActiveTribeStatus.Value);
					}
				}
				List<PCCitizenStatusInstanceModel> modelInstances = new List<PCCitizenStatusInstanceModel>();
				list4.ForEach(delegate(PCCitizenStatusInstance instance)
				{
					modelInstances.Add(new PCCitizenStatusInstanceModel
					{
						TribeModel = Model,
						CitizenStatusInstance = instance
					});
				});
				list5.ForEach(delegate(List<PCCitizenTribeStatusInstance> tribeInstance)
				{
					// A tribe-status group is represented by its first entry's StatusInstance,
					// with the whole list carried alongside it.
					modelInstances.Add(new PCCitizenStatusInstanceModel
					{
						TribeModel = Model,
						CitizenStatusInstance = tribeInstance[0].StatusInstance,
						CitizenTribeStatusInstance = tribeInstance
					});
				});
				// Runs after both kinds are added, so hidden tribe statuses are removed as well as
				// citizen statuses.
				modelInstances.RemoveAll((PCCitizenStatusInstanceModel i) => i.CitizenStatusInstance.Data.ProblemTier == PCDataCitizenStatusesTuple.EProblemTier.Hidden);
				return modelInstances;
			}
		}

		/// <summary>
		/// Returns the number as text, negatives included; only zero becomes "-".
		/// </summary>
		private string GetValueOrNoneIndicator(int value)
		{
			if (value != 0)
			{
				return value.ToString();
			}
			return "-";
		}

		public void Refresh()
		{
			InvokeEventModelViewChanged();
		}

		/// <summary>
		/// The model prepares the exile; this handler does not check CanBeExiled itself.
		/// </summary>
		public void OnBanishClanButtonClick()
		{
			Model.PrepareTribeToExile();
		}
	}
}
