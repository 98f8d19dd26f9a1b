/*
 * Fills a details panel about how one tribe relates to another. Binding to a two-tribe model
 * subscribes to its change event, and every Set or model change reruns SetParameters, which copies
 * the relation's level, recent change, projection, contact labels and matching traits into
 * bindable properties before raising the view-changed notification. The relation shown is the
 * entry for Tribe2 in Tribe1's relation table, so both tribes must be set before a refresh.
 * Separation makes AnyTraitsInCollection false even when traits match.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Conditions;
using PC.Extensions;
using PC.Traits;
using UnityEngine;
using VM;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels
{
	public class PCTribeRelationsDetailsViewModel : MVVMGenericDefaultViewModel<PCTribeToTribeModel>
	{
		/// <summary>
		/// Static, so toggling it affects every panel at once; when true, the contact and ideology
		/// labels append their raw values in parentheses.
		/// </summary>
		public static bool DisplayDebugValues;
		
		[Inject]
		protected PCDefaults       Defaults;
		
		[Inject, SerializeField] private VMColorLibrary      ColorLibrary;
		[Inject]                 private PCTraitsManager     TraitsManager;
		[Inject]                 private PCCitizenTribeRelationManager TribeRelationManager;
		[SerializeField]         private List<Color>         RelationColors;

		/// <summary>
		/// Indexes Tribe1's relations by Tribe2 on every read, so the model needs both tribes set
		/// and Tribe2 present in that table.
		/// </summary>
		public PCCitizenTribeRelation RelationModel => Model.Tribe1.GetRelations()[Model.Tribe2];
		public PCTribeToTribeModel    ProvideModel => Model;



		[MVVMBiding] public string       TribeName                => Model.Tribe2.GetName();
		[MVVMBiding] public string       TribeIdeologyString                => Model.Tribe2.TribeIdeologyManager.IdeologyCombination.GetIdeologiesCombinedNameKey(Model.Tribe2.TribeIdeologyManager.HasRadicalIdeologyCombination)
			.GetTranslationFromId();
		[MVVMBiding] public Color        TribeColor               => Model.Tribe2.MainColor;
		[MVVMBiding] public Sprite       TribeLogo                => Model.Tribe2.EmblemIcon;
		[MVVMBiding] public Sprite       MainIdeologyLogo         => MainIdeologyInstance.GetIcon();
		[MVVMBiding] public Sprite       SecondaryIdeologyLogo    => SecondaryIdeologyInstance.GetIcon();
		
		/// <summary>
		/// Together with SecondaryIdeologyInstance, this swaps the manager's main and secondary
		/// ideologies when their display flags don't match their roles, so each panel gets the
		/// ideology whose flag fits it.
		/// </summary>
		[MVVMBiding]
		public PCCitizenIdeologyInstance MainIdeologyInstance
		{
			get
			{
				var instance = Model.Tribe2.TribeIdeologyManager.GetMainIdeology();
				// I want always show first ideology panel that should be displayed as main
				if (instance.ShouldBeDisplayedAsMain)
				{
					return instance;
				}

				return Model.Tribe2.TribeIdeologyManager.GetSecondaryIdeology();
			}
		}
		
		[MVVMBiding]
		public PCCitizenIdeologyInstance SecondaryIdeologyInstance
		{
			get
			{
				var instance = Model.Tribe2.TribeIdeologyManager.GetSecondaryIdeology();
				// I want always show second ideology panel that should be displayed as secondary
				if (!instance.ShouldBeDisplayedAsMain)
				{
					return instance;
				}

				return Model.Tribe2.TribeIdeologyManager.GetMainIdeology();
			}
		}
		
		[MVVMBiding] public string CurrentRelationsValue         { get; set; }
		[MVVMBiding] public string CurrentRelationsLabel         { get; set; }
		[MVVMBiding] public Sprite CurrentRelationsSprite        { get; set; }
		[MVVMBiding] public string SocialEncounters              { get; set; }
		[MVVMBiding] public string IdeologyDifference            { get; set; }
		[MVVMBiding] public string ContactInDistrictsLabel       { get; set; }
		[MVVMBiding] public string ClansSeparatedLabel           => LocalizationStaticKeys.TRIBEWINDOWVIEW_ClansSeparated_Label.GetTranslationFromId();
		[MVVMBiding] public string AnticipatedChange             { get; set; }
		[MVVMBiding] public string LastChange                    { get; set; }
		[MVVMBiding] public string ProjectedChangeLabel          => LocalizationStaticKeys.TRIBEWINDOWVIEW_ProjectedChange_Label.GetTranslationFromId() + ":";
		[MVVMBiding] public bool   ProjectedRelationChangeIncresing       { get; set; }
		[MVVMBiding] public bool   ProjectedRelationChangeDecreasing      { get; set; }
		[MVVMBiding] public List<PCTraitInstance> TraitsCollection        { get; set; }
		/// <summary>
		/// Depends on TraitsCollection, which only SetParameters fills.
		/// </summary>
		[MVVMBiding] public bool   AnyTraitsInCollection         => TraitsCollection.Any() && !IsSeparation;
		/// <summary>
		/// Recomputes district contact on each read rather than using a stored value.
		/// </summary>
		[MVVMBiding] public bool IsSeparation => RelationModel.IsSeparation(RelationModel.CalculateContactInDistricts());
		[MVVMBiding] public bool IsNotSeparation => !IsSeparation;
		
		
		/// <summary>
		/// Binds first so later model changes also refresh, then refreshes at once even when the
		/// same model was already bound.
		/// </summary>
		public override void Set(PCTribeToTribeModel model)
		{
			BindToModel(model);
			SetAllDetailsAndRefresh();
		}
		
		/// <summary>
		/// A null model leaves the current binding untouched, and an equal model is not subscribed
		/// again, which keeps the handler from being attached twice.
		/// </summary>
		private void BindToModel(PCTribeToTribeModel model)
		{
			if (model == null)
			{
				return;
			}

			if (Model != null && Model.Equals(model))
			{
				return;
			}
			
			// Detaches from the previous model first so its changes no longer refresh this panel.
			UnbindFromModel();
			Model       =  model;
			Model.ModelPropertiesChanged += SetAllDetailsAndRefresh;
		}
		
		/// <summary>
		/// Also the ModelPropertiesChanged handler, so assigning Tribe1 and then Tribe2 runs it
		/// twice.
		/// </summary>
		public void SetAllDetailsAndRefresh()
		{
			SetParameters();
			InvokeEventModelViewChanged();
		}
		
		private void UnbindFromModel()
		{
			if (Model == null)
			{
				return;
			}

			Model.ModelPropertiesChanged -= SetAllDetailsAndRefresh;
			Model                        =  null;
		}

		private void OnDisable()
		{
			UnbindFromModel();
			Model       = null;
		}

		private void SetParameters()
		{
			// Inactive panels skip the update, so their bound values stay as they were until a Set
			// or model change arrives while active.
			if (!gameObject.activeInHierarchy)
				return;

			// Relation
			var value = Mathf.RoundToInt(RelationModel.GetValue());
			// The level comes from the rounded value while the shown number is truncated by the
			// cast: 47.6 picks the level for 48 but displays 47.
			var brackets = RelationModel.GetRelationsBrackets();
			var level = RelationModel.GetRelationLevel(value, brackets);
			CurrentRelationsValue = Defaults.Data.RelationLabelsKeys[level].GetTranslationFromId() + " " + (int)RelationModel.GetValue();
			CurrentRelationsLabel = LocalizationStaticKeys.TRIBEWINDOWVIEW_Relation_Label.GetTranslationFromId() + " " + Defaults.Data.RelationLabelsKeys[level].GetTranslationFromId();
			// One level indexes label keys and sprites alike, so both lists need an entry for
			// every level the brackets can produce.
			CurrentRelationsSprite = Defaults.CurrentRelationsSprites[level];

			// Data
			SocialEncounters = GetLeisureContactLabel(RelationModel.LastSocialEncounters);
			IdeologyDifference = GetIdeologyLabel(RelationModel.LastIdeologyDifference);

			var lastChange = RelationModel.GetLastChange();
			// Rounds to two decimals, e.g. 1.236 becomes 1.24 (123.6 rounds to 124, then divided
			// by 100); the sign flags below use this rounded value, so changes below 0.005 in size
			// count as no change.
			lastChange = (float)System.Math.Round(lastChange * 100f) / 100f;
			LastChange = GetLastChangeLabel(lastChange);
			ProjectedRelationChangeIncresing = lastChange > 0f;
			ProjectedRelationChangeDecreasing = lastChange < 0f;
			
			// The projection adds the change to the rounded current value, e.g. 48 + 1.24 gives
			// 49.24, and that level picks the anticipated label.
			var projectedValue = value + lastChange;
			var projectedLevel = RelationModel.GetRelationLevel(projectedValue, brackets);
			AnticipatedChange = string.Format("{0} ({1})", Defaults.Data.RelationLabelsKeys[projectedLevel].GetTranslationFromId(), projectedValue);
			
			// Lists
			ContactInDistrictsLabel = GetDistrictContactLabel(RelationModel.LastContact);

			TraitsCollection = Traits();
		}
		
		/// <summary>
		/// Gathers four groups of visible traits whose conditions hold: ideology traits that list
		/// both tribes, relation-change and bracket traits that list either tribe, and speed traits
		/// with no tribe or one of the two. Any group the manager returns as null is skipped.
		/// </summary>
		private List<PCTraitInstance> Traits()
		{
			// All tribes related trait
			var activatedTraits = TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyChangeOfRelationBasedOnIdeology)
				?.Where(t => !t.IsHidden && t.ConditionsFulfilled && t is PCTraitInstanceModifyRelationIdeologyChange ic && ic.AffectedTribes.Contains(RelationModel.Tribe1) && ic.AffectedTribes.Contains(RelationModel.Tribe2))
				.ToList();
				
			// My tribe related trait
			var activatedMyTribeTraits = TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyChangeOfRelation)
				?.Where(t => !t.IsHidden && t.ConditionsFulfilled && t is PCTraitInstanceModifyRelationChange ic && (ic.AffectedTribes.Contains(RelationModel.Tribe1) || ic.AffectedTribes.Contains(RelationModel.Tribe2)))
				.ToList();
				
			var activatedBracketsTraits = TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyRelationsChangeByBracket)
				?.Where(t => !t.IsHidden && t.ConditionsFulfilled && t is PCTraitInstanceModifyRelationsChangeByBrackets ic && (ic.AffectedTribes.Contains(RelationModel.Tribe1) || ic.AffectedTribes.Contains(RelationModel.Tribe2)))
				.ToList();

			// All relation change
				var activatedAllTraits = TraitsManager.GetActivatedTraitsByType(PCDataTraitsTuple.EFunctionalType.ModifyingRelationsChange)
				?.Where(t => !t.IsHidden && t.ConditionsFulfilled && t is PCTraitInstanceModifyRelationChangeSpeed tch && (!tch.GetTribe() || tch.GetTribe() == RelationModel.Tribe1 || tch.GetTribe() == RelationModel.Tribe2))
				.ToList();

			// The result keeps group order: ideology, relation change, bracket, speed.
			var traits = new List<PCTraitInstance>();
			if (activatedTraits != null)
				traits.AddRange(activatedTraits);

			if (activatedMyTribeTraits != null)
				traits.AddRange(activatedMyTribeTraits);
			
			if (activatedBracketsTraits != null)
				traits.AddRange(activatedBracketsTraits);

			if (activatedAllTraits != null)
				traits.AddRange(activatedAllTraits);
			
			return traits;
		}

		/// <summary>
		/// Adds "+" only for positive values, since negatives already carry a minus. The
		/// one-decimal format shows 1.24 as 1.2, followed by the days until the next relation
		/// update.
		/// </summary>
		private string GetLastChangeLabel(float lastChange)
		{
			var text = "";
			if (lastChange > 0f)
			{
				text += "+";
			}
			return text + string.Format("{0} {1:0.0} ({2})", RelationTMPIcon, lastChange, LocalizationStaticKeys.TIMEMANAGEMENT_TimeInDays.GetTranslationFromId(new Dictionary<string, string>
				{
					{
						"Days", this.TribeRelationManager.GetDaysToNextRelationUpdate().ToString()
					}
				}));
		}

		private string GetLeisureContactLabel(float contact)
		{
			// Normalizes contact by the configured maximum, clamped below at zero but not above,
			// e.g. 3 with a maximum of 6 gives 0.5 for the bracket lookup.
			var maxRange = Mathf.Max(0, contact / Defaults.Data.SocialEncountersMax);
			var label    = RelationModel.GetRelationContactLabel(maxRange, Defaults.Data.SocialEncountersBrackets);
			// Zero counts as positive here, so it shows as " +0.0".
			var sign     = contact >= 0 ? " +" : " ";
			var valueOnly = sign + contact.ToString("0.0");
			var valueWithIcon = RelationTMPIcon + valueOnly;

			if (!DisplayDebugValues)
			{
				return label + " " + valueWithIcon;
			}
			return string.Format(" {0} {1} ({2})", label, valueWithIcon, maxRange);
		}

		private string GetDistrictContactLabel(float contact)
		{
			var relation = RelationModel.GetRelationContactLabel(contact, Defaults.Data.ContactInDistrictsBrackets);
			// Shows the base change with the ideology trait modifier taken out.
			var baseChange = RelationModel.LastBaseChange - RelationModel.TraitRelationIdeologyChangeModificator;
			var sign   = baseChange >= 0 ? " +" : " ";
			var valueOnly = sign + baseChange.ToString("0.0");
			var value = RelationTMPIcon + valueOnly;
			return DisplayDebugValues
				? $"{relation} {value} ({contact})"
				: $"{relation} {value}";
		}

		private string GetIdeologyLabel(int ideologyId)
		{
			// ideologyId indexes the label list directly, so it must be within that list's range.
			var label   = Defaults.Data.RelationIdeologyDifferenceLabelsKeys[ideologyId].GetTranslationFromId();
			return DisplayDebugValues ? $"{label} ({ideologyId})" : label;
		}

		/// <summary>
		/// TextMeshPro rich-text sprite tag placed before each relation number.
		/// </summary>
		private string RelationTMPIcon => "<sprite name=\"IconRelations\">";
	}
}
