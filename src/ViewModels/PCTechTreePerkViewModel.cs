/*
 * Exposes one tech tree perk to bound UI: its name, descriptions, requirements, cost, colors,
 * icons and build-it buttons. Set swaps the seen-state subscription, snapshots the unlocked
 * indicator and caches the buildings a trait tied to the perk unlocks. Those trait buildings then
 * take priority over the perk's own building in the name and the building lookups. Most bindings
 * are computed on each read from the model and the injected managers, so they follow current game
 * state whenever the view re-reads them. The list-position setters and the three Set*StateVisuals
 * methods drive the radial node visuals. Set the position flags before SetUnlockedStateVisuals,
 * because it reads IsLastElementOnList.
 */
using System.Collections.Generic;
using UnityEngine;
using PC.TechTree;
using System.Linq;
using VM.MVVM;
using Zenject;
using PC.Traits;
using UnityEngine.Events;
using PC.Logistics;
using PC.Buildings;
using PC.Extensions;
using System.Text;
using PC.TerrainGrid;
using PC.Traits.ReflectionComposition;
using PC.Structures;
using PC.Laws;
using PC.Citizens;
using PC.ViewModels.Building;

namespace PC.ViewModels {
	/// <summary>
	/// Model is the perk passed to Set; nearly every binding reads it through Perk and expects it
	/// to be non-null.
	/// </summary>
	public class PCTechTreePerkViewModel : MVVMGenericDefaultViewModel<PCTechTreePerk> {
		#region Dependencies.
		[Inject] private PCCitizenManager CitizenManager = null;
		[Inject] private PCTechTreeManager TechTreeManager = null;
		[Inject] private PCBuildingManager BuildingManager = null;
		[Inject] private PCTraitsManager TraitsManager = null;
		/// <summary>
		/// Read only by ShowModesBuilding, to count the modes of the building to unlock.
		/// </summary>
		[Inject] private PCLawManager LawManager;
		/// <summary>
		/// Optional and lazy: its Value is dereferenced only in the focus branch of
		/// BuildItButtonHandler, and OnDestroy drops the reference.
		/// </summary>
		[InjectOptional] private LazyInject<PCTerrainGridController> GridController;
		#endregion

		#region Fields.
		/// <summary>
		/// For perks whose asset is listed here, NodeOrRoadDescription returns the technical
		/// description and skips the road, mode and trait text.
		/// </summary>
		[SerializeField] public List<PCTechTreePerkAsset> PerkAssetsToOverrideDescriptionWithPerkDescription = new List<PCTechTreePerkAsset>();
		/// <summary>
		/// Invoked by BuildItButtonHandler when at least one storage building exists and the perk
		/// is not the radio tower perk.
		/// </summary>
		[SerializeField] public UnityEvent EventBuildItClickedWithConstructionRequest;
		/// <summary>
		/// Invoked by BuildItButtonHandler in every other case, right before the grid is asked to
		/// focus InstanceToFocusOnUpgrade.
		/// </summary>
		[SerializeField] public UnityEvent EventBuildItClickedWithStructureInstanceFocusRequest;
		/// <summary>
		/// Resolved through the tech tree manager by ID; its road's construction materials fill
		/// ExceptionsConstructionResourcesNeed.
		/// </summary>
		[SerializeField] private PCTechTreePerkAsset PathPerkForExceptionCost = null;
		/// <summary>
		/// Last fallback for PerkBuildingImage when neither the unlocked building nor the perk
		/// asset has an icon.
		/// </summary>
		[SerializeField] private Sprite DefaultPerkIcon;

		/// <summary>
		/// These three position flags are only ever set to true by the SetIs* methods, and nothing
		/// in this class resets them.
		/// </summary>
		private bool IsLastElementOnList;
		private bool IsFirstElementOnList;
		private bool IsLastVisibleArrow;
		/// <summary>
		/// Shared buffer cleared at the start of each RequirementsText read, so every read builds
		/// its text from scratch.
		/// </summary>
		private StringBuilder StringBuilder = new StringBuilder();

		/// <summary>
		/// Filled by Set and reassigned only when a non-null model is passed; it is never null.
		/// </summary>
		private List<PCBuilding> TraitBuildingUnlocks = new List<PCBuilding>();

		#endregion
		#region Event handlers.

		/// <summary>
		/// Runs Set again with the same model, which resubscribes and recomputes the indicator and
		/// the trait buildings.
		/// </summary>
		public void Refresh() {
			Set(Model);
		}

		/// <summary>
		/// Handler for the perk's seen-state event; the argument is ignored and the view is just
		/// told to re-read its bindings.
		/// </summary>
		public void Refresh(bool seenState) {
			InvokeEventModelViewChanged();
		}

		/// <summary>
		/// Subscribes to the seen-state event on every call after unsubscribing from the previous
		/// model. OnDestroy removes the handler from the current Model.
		/// </summary>
		public override void Set(PCTechTreePerk model) {
			// Unsubscribe from the old model first, so repeated Set or Refresh calls on the same
			// perk leave exactly one handler attached.
			if (Model) {
				Model.EventNonSerializedPerkSeenStateChanged -= Refresh;
			}
			if (model) {
				model.EventNonSerializedPerkSeenStateChanged += Refresh;
				// A snapshot taken at Set time, unlike IsUnlocked, which is read live from the
				// perk.
				ShowUnlockedIndicator = !model.IsLocked();
				TraitBuildingUnlocks = GetTraitBuildingUnlocks(model);
			}
			// The caches are filled before base.Set, so bindings read after it see data for the
			// new model.
			base.Set(model);
		}

		/// <summary>
		/// Returns buildings only when the asset lists a Trait unlock entry and the traits holder
		/// maps this perk. Only the first trait mapped to the perk is used, and an empty list comes
		/// back otherwise. RequirementsList also calls it for parent perks.
		/// </summary>
		private List<PCBuilding> GetTraitBuildingUnlocks(PCTechTreePerk ttPerk) {
			List<PCBuilding> retBuildings = new List<PCBuilding>();
			if (ttPerk.Asset.Data.UnlockedIds.FirstOrDefault(id => id.Item1 == PCTechTreePerkUnlock.UnlockType.Trait.ToString()) != null &&
				TraitsManager.TraitsHolder.PerksTraits.ContainsKey(ttPerk)) {
				var trait = TraitsManager.TraitsHolder.PerksTraits[ttPerk].FirstOrDefault();
				retBuildings = TraitsManager.GatherUnlockedBuildingsFromTrait(trait);
			}
			return retBuildings;
		}

		#endregion


		#region View Bindings.

		[MVVMBiding] public PCTechTreePerk Perk => Model;

		[MVVMBiding]
		public float ScaleBasedOnLockedState => IsLocked ? 0.9f : 1f;

		/// <summary>
		/// A building unlocked through a trait overrides the perk's unlocked-content name with the
		/// building's translated name.
		/// </summary>
		[MVVMBiding]
		public string PerkName {
			get {
				var rfOverride = TraitBuildingUnlocks.FirstOrDefault();
				if (!rfOverride) {
					return Perk.GetNameOfUnlockedContent;
				}
				return rfOverride.GetNameKey().GetTranslationFromId();
			}
		}

		/// <summary>
		/// Checks in priority order: the override list, then the road description, then the mode
		/// text, then the technical description with trait parameters. That last step runs only
		/// when there is no building to unlock. A perk that unlocks a plain building gets an empty
		/// string, because ShowBuildingDescription shows its block instead.
		/// </summary>
		string NodeOrRoadDescriptionLiteral {
			get {
				string descriptionToSet = "";

				if (PerkAssetsToOverrideDescriptionWithPerkDescription.Contains(Perk.Asset)) {
					return Perk.GetTechnicalDescription();
				}

				if (RoadToUnlock != null) {
					descriptionToSet += RoadToUnlock.GetDescription();
				} else if (BuildingModesToUnlock.IsNullOrEmpty() == false) {
					var buildingMode = BuildingModesToUnlock.First();
					// A set, so a building matched by several modes is named only once.
					HashSet<string> buildingNames = new HashSet<string>();
					foreach (var mode in BuildingModesToUnlock) {
						// Scans every registered building for each unlocked mode and collects
						// those whose production modes contain that mode's ID.
						foreach (var building in BuildingManager.GetState().BuildingById.Values) {
							if (building.Asset.Data.ProductionModes.Contains(mode.GetId())) {
								buildingNames.Add(building.GetNameKey().GetTranslationFromId());
							}
						}
					}
					// BuildingNames covers the buildings of all modes, while ModeDescription takes
					// only the first mode's description.
					Dictionary<string, string> buildModeParams = new Dictionary<string, string>() {
						{"BuildingNames", BuildParamsString(buildingNames) },
						{"ModeDescription", BuildingModesToUnlock.First().Asset.Data.DescriptionKey.GetTranslationFromId() }
					};
					descriptionToSet += LocalizationStaticKeys.TRAITSMECHDESCRIPTIONS_GeneralKey_AddMode.GetTranslationFromId(buildModeParams);
				} else if (BuildingToUnlock == false) {
					Dictionary<string, string> trParams = new Dictionary<string, string>();
					// Uses the localized parameters of the perk's first trait; if the perk has no
					// trait, the parameters stay empty.
					if (TraitsManager.TraitsHolder.PerksTraits.TryGetValue(Perk, out var value)) {
						trParams = value.First().Trait.LocalizedParams;
					}
					descriptionToSet += Perk.GetTechnicalDescriptionKey().GetTranslationFromId(trParams);
				}

				return descriptionToSet;
			}
		}

		/// <summary>
		/// Joins non-empty names with ", " and skips null or empty ones, so ["A", "", "B"] gives
		/// "A, B" and no names give "". The order is the enumeration order of the input, which for
		/// the HashSet above is not insertion order.
		/// </summary>
		protected string BuildParamsString(IEnumerable<string> names) {
			StringBuilder stringBuilder = new StringBuilder();
			bool first = true;
			foreach (string name in names) {
				if (name.IsNullOrEmpty()) {
					continue;
				}
				if (!first) {
					stringBuilder.Append(", ");
				}
				stringBuilder.Append(name);
				first = false;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Exactly one of the building block and the node-or-road block is shown, depending on
		/// whether there is a building to unlock.
		/// </summary>
		[MVVMBiding]
		public bool ShowNodeOrRoadDescription => !ShowBuildingDescription;

		[MVVMBiding]
		public string NodeOrRoadDescription => NodeOrRoadDescriptionLiteral;

		[MVVMBiding]
		public string DescriptionFluff => Perk.GetDescriptionFluff();

		/// <summary>
		/// The "new" badge needs all three: the player has not seen the perk, it is purchasable,
		/// and it can be unlocked now.
		/// </summary>
		[MVVMBiding]
		public bool ShowNewItemNotification => !Perk.GetIsSeenByPlayer && Perk.IsPurchasable && Perk.CanUnlock();

		[MVVMBiding]
		public bool ShowBuildingDescription => BuildingToUnlock;

		[MVVMBiding]
		public bool HasCostConditionFulfilled => Perk.CostConditionFulfilled();

		[MVVMBiding]
		public bool NotEnoughResearchPoints => !Perk.CostConditionFulfilled();

		/// <summary>
		/// True whenever any unlock condition fails, whatever the locked state;
		/// UnlockBlockageReasonVisible adds the locked check.
		/// </summary>
		[MVVMBiding]
		public bool ShowBlockageTooltip => UnlockBlockageReasonLabel.IsNullOrEmpty() == false;

		[MVVMBiding]
		public bool ShowUnlockedIndicator { get; set; }

		/// <summary>
		/// Reports only the first failing condition, in the order parents, skills, cost. For
		/// parents it lists only the locked ones, so locked parents X and Y give "X, Y" inside the
		/// translated text. It returns "" when every condition holds.
		/// </summary>
		[MVVMBiding]
		public string UnlockBlockageReasonLabel {
			get {
				string res = "";

				if (!Perk.ParentPerksConditionFulfilled()) {
					Dictionary<string, string> parameters = new Dictionary<string, string>();
					string parentPerksInfo = "";
					int i = 0;

					foreach (var parentNode in Perk.ParentPerks) {
						if (parentNode.IsLocked()) {
							if (i > 0) {
								parentPerksInfo += ", ";
							}
							parentPerksInfo += parentNode.GetNameOfUnlockedContent;
							i++;
						}
					}

					parameters.Add("ParentPerks", parentPerksInfo);
					res = LocalizationStaticKeys.TECHTREE_Perk_NotUnlockedParents.GetTranslationFromId(parameters);
				} else if (!Perk.SkillsConditionFulfilled()) {
					res = LocalizationStaticKeys.TECHTREE_Perk_NotSufficientSkillLevel.GetTranslationFromId();
				} else if (!Perk.CostConditionFulfilled()) {
					res = LocalizationStaticKeys.TECHTREE_Perk_NotEnoughResearchPoints.GetTranslationFromId();
				} else {
					res = "";
				}

				return res;
			}
		}

		[MVVMBiding]
		public bool UnlockBlockageReasonVisible => IsLocked && !Perk.CanUnlock();

		[MVVMBiding] public bool IsLocked => Perk.IsLocked();
		[MVVMBiding] public bool IsUnlocked => !Perk.IsLocked();

		[MVVMBiding]
		public bool ShowUnlockButton => Perk.IsLocked() && Perk.IsPurchasable;

		[MVVMBiding]
		public bool CanPurchase => Perk.IsPurchasable && Perk.CanUnlock();

		[MVVMBiding]
		public bool IsUnavailableToUnlock => AvailableToUnlock == false;

		[MVVMBiding]
		public Sprite PerkIcon => Perk.Asset.GetIcon;

		[MVVMBiding]
		public Sprite PerkCategoryBackground {
			get {
				var category = TechTreeManager.TechTreeCategoriesSet.GetAssets().FirstOrDefault(
					asset => asset.Data.ID.Equals(Perk.Asset.Data.TreeCategory, System.StringComparison.CurrentCultureIgnoreCase));
				if (!category) {
					return null;
				}
				return category.Background;
			}
		}

		/// <summary>
		/// Relies on Unity object truthiness, so a missing or destroyed sprite counts as false.
		/// </summary>
		[MVVMBiding]
		public bool ShowCategoryBackground => PerkCategoryBackground;

		[MVVMBiding]
		public Sprite UnlockResourceIcon => UnlockResourceAsset ? UnlockResourceAsset.GetIcon : null;

		/// <summary>
		/// Nothing in this class assigns it; it stays null unless set from outside, which hides the
		/// resource icon.
		/// </summary>
		[MVVMBiding]
		public PCTechTreePerkAsset UnlockResourceAsset { get; set; }

		[MVVMBiding]
		public bool ShowUnlockResourceIcon => UnlockResourceAsset;

		[MVVMBiding]
		public bool PerkIconShown => Perk.IsHidden == false;

		/// <summary>
		/// First() needs at least one parent perk.
		/// </summary>
		[MVVMBiding] public PCTechTreePerk ParentPerk => Perk.ParentPerks.First();

		/// <summary>
		/// Shown while locked if the perk needs skills or lists parent perk IDs;
		/// RequirementsVisibleIgnoreLocked drops the locked check.
		/// </summary>
		[MVVMBiding]
		public bool RequirementsVisible => IsLocked && (Perk.GetSkillsNeed().Length != 0 || Perk.GetParentPerksIDs().IsNullOrEmpty() == false);

		[MVVMBiding]
		public bool RequirementsHeaderVisible => IsLocked && Perk.ParentPerks.IsNullOrEmpty() == false;

		[MVVMBiding]
		public bool RequirementsVisibleIgnoreLocked => Perk.GetSkillsNeed().Length != 0 || Perk.GetParentPerksIDs().IsNullOrEmpty() == false;

		/// <summary>
		/// Takes the building's Production function and falls back to its Upkeep function; returns
		/// null when there is no building or neither function exists.
		/// </summary>
		PCBuildingFunction GetProductionFunction() {
			if (!BuildingToUnlock) {
				return null;
			}
			var productionFunction = BuildingToUnlock.GetFunctionByType(PCDataBuildingsModesTuple.EFunctionType.Production);
			if (productionFunction == null) {
				productionFunction = BuildingToUnlock.GetFunctionByType(PCDataBuildingsModesTuple.EFunctionType.Upkeep);
			}
			return productionFunction;
		}

		[MVVMBiding]
		public bool AvailableToUnlock => (Perk.IsPurchasable || Perk.Asset.Data.TreeCategory.IsNullOrEmpty()) && Model.ParentPerksConditionFulfilled();

		[MVVMBiding]
		public bool ProductionChainVisible => GetProductionFunction() != null;

		[MVVMBiding]
		public bool ProductionChainMaterialVisible => ProductionChainMaterialIcon != null;

		/// <summary>
		/// Locked nodes use the category color when pressed; unlocked nodes use a fixed off-white.
		/// </summary>
		[MVVMBiding]
		public Color PressedColorBasedOnLockedState => IsLocked ? CategoryColor : new Color(1, 0.98823529411f, 0.9372549019f);

		[MVVMBiding]
		public Color CategoryColor {
			get {
				var category = TechTreeManager.TechTreeCategoriesSet.GetAssets().FirstOrDefault(
					asset => asset.Data.ID.Equals(Perk.Asset.Data.TreeCategory, System.StringComparison.CurrentCultureIgnoreCase));
				if (!category) {
					// A fixed green fallback when the perk's tree category matches no category
					// asset.
					return new Color(0.48627450980f, 0.60784313725f, 0.29803921568f);
				}
				return category.CategoryColor;
			}
		}

		[MVVMBiding]
		public Color CategoryColorWithLockedStateIncluded => AvailableToUnlock == false && IsLocked ? new Color(0.1254902f, 0.18431373f, 0.20392157f) : CategoryColor;

		[MVVMBiding]
		public Sprite ProductionChainMaterialIcon {
			get {
				var productionFunc = GetProductionFunction();
				if (productionFunc == null) {
					return null;
				}
				var iconsList = productionFunc.Resources.ValueByResource
					.Where(rsc => rsc.Value < 0)
					.Select(rsc => rsc.Key.Icon).ToList();
				if (iconsList.Count <= 0) {
					return null;
				}
				return iconsList[0];
			}
		}

		[MVVMBiding]
		public Sprite ProductionChainProductIcon {
			get {
				var productionFunc = GetProductionFunction();
				if (productionFunc == null) {
					return null;
				}

				var iconsList = productionFunc.Resources.ValueByResource
					.Where(rsc => rsc.Value > 0)
					.Select(rsc => rsc.Key.Icon).ToList();
				if (iconsList.Count <= 0) {
					return null;
				}
				return iconsList[0];
			}
		}

		[MVVMBiding]
		public List<PCEntryWithTechTreePerkModel> RequirementsList {
			get {
				var list = new List<PCEntryWithTechTreePerkModel>();
				if (Perk.ParentPerks.IsNullOrEmpty() == false) {
					foreach (var parentPerk in Perk.ParentPerks) {
						var parameters = new Dictionary<string, string>();
						if (parentPerk is PCTechTreePerkUnlock parentPerkUnlocking && parentPerkUnlocking.GetFirstFromPosiblyManyBuildingToUnlock() != null) {
							parameters.Add("PerkName", parentPerkUnlocking.GetFirstFromPosiblyManyBuildingToUnlock().Asset.Data.NameKey.GetTranslationFromId());
						} else {
							var rfOverride = GetTraitBuildingUnlocks(parentPerk).FirstOrDefault();
							parameters.Add("PerkName", rfOverride ? rfOverride.GetNameKey().GetTranslationFromId() : parentPerk.GetNameOfUnlockedContent);
						}

						PCEntryWithTechTreePerkModel entry = new PCEntryWithTechTreePerkModel {
							EntryTextContent = LocalizationStaticKeys.TECHTREE_Perk_Requirements_Perk.GetTranslationFromId(parameters),
							EntryTextType = parentPerk.IsLocked() 
								? PCEntryWithTypeModel.EntryType.Negative : 
								PCEntryWithTypeModel.EntryType.Positive,
							TechTreePerk = parentPerk
						};

						list.Add(entry);
					}
				}
				return list;
			}
		}


		[MVVMBiding]
		public string RequirementsText {
			get {
				StringBuilder.Clear();
				if (IsLocked) {
					if (Perk.GetSkillsNeed().Length != 0) {
						var sufficientSkillLevelRequirements = Perk.Asset.Data.SkillsNeeded
						.Where(skill => CitizenManager.HasTribeWithSufficientSkillLvl(skill.Item1, skill.Item2))
						.ToList();
						if (sufficientSkillLevelRequirements.Count > 0) {
							StringBuilder.AppendLine(SetTextColor(Perk.GetPerkSkillsConditionString(sufficientSkillLevelRequirements) ?? "", "green"));
						}
						if (Perk.SkillsConditionFulfilled() == false) {
							var insufficientSkillLevelRequirements = Perk.Asset.Data.SkillsNeeded
							.Where(skill => !CitizenManager.HasTribeWithSufficientSkillLvl(skill.Item1, skill.Item2))
							.ToList();
							if (insufficientSkillLevelRequirements.Count > 0) {
								StringBuilder.AppendLine(SetTextColor(Perk.GetPerkSkillsConditionString(insufficientSkillLevelRequirements) ?? "", "red"));
							}
						}
					}
					if (!Perk.ParentPerks.IsNullOrEmpty()) {
						foreach (var parentPerk in Perk.ParentPerks) {
							var parameters = new Dictionary<string, string>();
							parameters.Add("PerkName", parentPerk.GetNameOfUnlockedContent);
							StringBuilder.AppendLine(SetTextColor(LocalizationStaticKeys.TECHTREE_Perk_Requirements_Perk.GetTranslationFromId(parameters), parentPerk.IsLocked() ? "red" : "green"));
						}
					}
				}
				return StringBuilder.ToString();
			}
		}

		/// <summary>
		/// Wraps the text in a rich-text color tag; SetTextColor("Foo", "red") gives
		/// &lt;color="red"&gt;Foo&lt;/color&gt;.
		/// </summary>
		private string SetTextColor(string text, string color)
			=> "<color=\"" + color + "\">" + text + "</color>";

		[MVVMBiding]
		public IStructureDetailsProvider BuildableArchetypeToUnlock {
			get {
				if (Perk is PCTechTreePerkUnlock perkToUnlock) {
					var buildingFirstFromPosiblyMany = perkToUnlock.GetFirstFromPosiblyManyBuildingToUnlock();
					if (buildingFirstFromPosiblyMany) {	//	Read building from NodeUnlockPerk's settings
						return buildingFirstFromPosiblyMany;
					}
					var buildingFromTrait = TraitBuildingUnlocks.FirstOrDefault();
					if (buildingFromTrait) {	//	Read building from Trait Instance
						return buildingFromTrait;
					}
					var roadToUnlock = perkToUnlock.GetRoadToUnlock();
					if (roadToUnlock) {	//	Read road from NodeUnlockPerk's settings
						return roadToUnlock;
					}
				}
				return null;
			}
		}

		[MVVMBiding]
		public bool ShowModesBuilding {
			get {
				// The mode selector shows only when the building to unlock has more than one mode
				// name.
				return BuildingToUnlock && PCBuildingModesViewModel.GetModesNames(TechTreeManager, LawManager, BuildingToUnlock.Functions, true).Count > 1;
			}
		}

		[MVVMBiding]
		public bool ShowBuildableArchetypeComponents => BuildableArchetypeToUnlock != null;

		/// <summary>
		/// With at least one storage building, any perk except the radio tower asks for
		/// construction. With no storage building, or for the radio tower, the grid focuses
		/// InstanceToFocusOnUpgrade instead, which can be null.
		/// </summary>
		public void BuildItButtonHandler() {
			if (BuildingManager.GetState().CreatedStructures.StorageBuildingInstances.Count > 0 && Perk.Asset != TechTreeManager.RadioTowerPerk) {
				EventBuildItClickedWithConstructionRequest?.Invoke();
			} else {
				EventBuildItClickedWithStructureInstanceFocusRequest?.Invoke();
				GridController.Value.RequestFocusOnStructureInstance(InstanceToFocusOnUpgrade, true, false, true);
			}
		}

		/// <summary>
		/// For the radio tower, this is the first derelict that upgrades into the building to
		/// unlock. Otherwise it is the encampment, if its upgrade is that building, or else null.
		/// </summary>
		PCStructureInstance InstanceToFocusOnUpgrade {
			get {
				if (Perk.Asset == TechTreeManager.RadioTowerPerk && AnyRuinedRadioStructureInstance(out PCStructureInstance RuinedRadioInstance)) {
					return RuinedRadioInstance;
				}
				var building = BuildingManager.GetState().CreatedStructures.EncampmentInstance;
				if (building && BuildingToUnlock && BuildingToUnlock == building.GetUpgradeBuilding()) {
					return building.ProvideStructureInstance;
				}
				return null;
			}
		}

		/// <summary>
		/// Scans the derelicts in order and returns the first whose building upgrades into
		/// BuildingToUnlock, giving its structure instance through the out parameter.
		/// </summary>
		private bool AnyRuinedRadioStructureInstance(out PCStructureInstance RuinedRadioInstance) {
			RuinedRadioInstance = null;

			var Derelicts = BuildingManager.GetState().CreatedStructures.Derelicts;
			for (int i = 0; i < Derelicts.Count; i++) {
				var DerelictBuilding = Derelicts.ElementAt(i).Building;
				if (DerelictBuilding && DerelictBuilding.GetUpgradeBuilding() == BuildingToUnlock) {
					RuinedRadioInstance = Derelicts.ElementAt(i).GetStructureInstance();
					return true;
				}
			}

			return false;
		}

		[MVVMBiding]
		public string BuildItButtonContent {
			get {
				if (BuildingManager.GetState().CreatedStructures.StorageBuildingInstances.Count > 0) {
					if (Perk.Asset == TechTreeManager.RadioTowerPerk) {
						return LocalizationStaticKeys.BUILDINGPANEL_Building_UpgradeButtonName.GetTranslationFromId();
					}
					return LocalizationStaticKeys.TECHTREE_BuildItButtonLabel.GetTranslationFromId();
				}
				return LocalizationStaticKeys.BUILDINGPANEL_Building_UpgradeButtonName.GetTranslationFromId();
			}
		}

		[MVVMBiding]
		public bool ShowBuildThisButton {
			get {
				if (BuildableArchetypeToUnlock != null && IsUnlocked) {
					if (BuildingManager.GetState().CreatedStructures.StorageBuildingInstances.Count > 0) {
						if (RoadToUnlock) {
							return true;
						}

						if (BuildingToUnlock == false) {
							return false;
						}

						if (BuildingToUnlock.IsConstructable()) {
							return true;
						}

						if (Perk.Asset == TechTreeManager.RadioTowerPerk) {
							return AnyRuinedRadioStructureInstance(out PCStructureInstance RuinedRadioInstance);
						}
					} else {
						var building = BuildingManager.GetState().CreatedStructures.EncampmentInstance;
						return building && BuildingToUnlock && BuildingToUnlock == building.GetUpgradeBuilding();
					}
				}
				return false;
			}
		}

		[MVVMBiding]
		public PCBuilding BuildingToUnlock {
			get {
				var buildingFromTrait = TraitBuildingUnlocks.FirstOrDefault();
				if (buildingFromTrait) {
					return buildingFromTrait;
				}
				if (Perk is PCTechTreePerkUnlock perkToUnlock) {
					return perkToUnlock.GetFirstFromPosiblyManyBuildingToUnlock();
				}
				return null;
			}
		}

		/// <summary>
		/// Null for perks that are not unlock perks; NodeOrRoadDescription checks it with
		/// IsNullOrEmpty.
		/// </summary>
		public List<PCBuildingModeInstance> BuildingModesToUnlock {
			get {
				if (Perk is PCTechTreePerkUnlock perkToUnlock) {
					return perkToUnlock.GetBuildingModesToUnlock();
				}
				return null;
			}
		}

		[MVVMBiding]
		public PCLogisticRoad RoadToUnlock {
			get {
				if (Perk is PCTechTreePerkUnlock perkToUnlock) {
					return perkToUnlock.GetRoadToUnlock();
				}
				return null;
			}
		}

		[MVVMBiding]
		public bool IsBuildingToUnlockSocial => BuildingToUnlock != null && BuildingToUnlock.Asset.Data.SocialBuilding;

		[MVVMBiding]
		public Sprite PerkBuildingImage {
			get {
				var build = this.BuildingToUnlock;
				if (build && build.Asset.GetIcon && !Model.IsQuestPerk) {
					return build.Asset.GetIcon;
				} else if (Perk.Asset.GetIcon) {
					return Perk.Asset.GetIcon;
				}
				return DefaultPerkIcon;
			}
		}

		[MVVMBiding]
		public bool ShowStandardBuildingImage {
			get {
				return (Perk.Asset.Data.UnlockedIds.Any(id => id.Item1 == "Building" || id.Item1 == "Road") || TraitBuildingUnlocks.Any())
					&& Perk.Asset.Data.ID != "QuestRelay_Node"
					&& Perk.Asset.Data.ID != "QuestTurbine_Node"
					&& Perk.Asset.Data.ID != "QuestTransformer_Node";
			}
		}

		[MVVMBiding]
		public bool ShowModeImage => !ShowStandardBuildingImage;

		[MVVMBiding]
		public string CostText {
			get {
				if (!Perk.IsPurchasable || !Perk.IsLocked()) {
					return LocalizationStaticKeys.TECHTREE_Perk_Warning_UnlocksThroughScavenging.GetTranslationFromId();
				}
				return LocalizationStaticKeys.TECHTREE_Perk_UnlockCost.GetTranslationFromId() + " <size=\"50%\"><sprite name=\"IconResearchpoints\"></size> " + Perk.GetCost().ToString();
			}
		}

		[MVVMBiding]
		public string ButtonCostText {
			get {
				return " <size=\"40%\"><sprite name=\"IconResearchpoints\"></size> " + Perk.GetCost().ToString();
			}
		}

		[MVVMBiding]
		public string ButtonTextKey => LocalizationStaticKeys.TECHTREE_TechTreeButton_Unlock;

		[MVVMBiding]
		public Color CostTextColor {
			get {
				if (!HasCostConditionFulfilled) {
					return Color.red;
				}
				return Color.green;
			}
		}

		[MVVMBiding]
		public bool ShowExceptionsConstructionCosts => Perk == TechTreeManager.GetState().ShallowWaterRoad;

		[MVVMBiding]
		public PCResourceSet ExceptionsConstructionResourcesNeed {
			get {
				if (!ShowExceptionsConstructionCosts) {
					return null;
				}
				if (!PathPerkForExceptionCost) {
					return null;
				}
				if (TechTreeManager.GetPerkById(PathPerkForExceptionCost.Data.ID) is PCTechTreePerkUnlock perk) {
					// The resolved perk is expected to unlock a road, since its road is
					// dereferenced directly.
					return perk.GetRoadToUnlock().GetConstructionMaterials();
				}
				return null;
			}
		}

		#endregion
		#region Radial Node colors And visibility Handling

		#region Segments Colors

		/// <summary>
		/// Colors for each node state set in the inspector; the Set*StateVisuals methods copy only
		/// the dots colors into the bindings.
		/// </summary>
		[Header("Radial Pieces Normal Colors")]
		//Node button Color
		[SerializeField] public Color LockedStateColor = Color.grey;
		[SerializeField] public Color UnlockedStateColor = Color.blue;
		[SerializeField] public Color AvailableToUnlockStateColor = Color.green;

		//Node button Highlighted Color
		[Header("Radial Pieces Highlighted Colors")]
		[SerializeField] public Color LockedStateColorHighlight = Color.grey;
		[SerializeField] public Color UnlockedStateColorHighlight = Color.blue;
		[SerializeField] public Color AvailableToUnlockStateColorHighlight = Color.green;

		//Left and right dots color
		[Header("Radial Pieces Dots Colors")]
		[SerializeField] public Color LockedStateColorDots = Color.grey;
		[SerializeField] public Color UnlockedStateColorDots = Color.white;
		[SerializeField] public Color AvailableToUnlockStateColorDots = Color.white;

		#endregion

		#region Editor Props

		/// <summary>
		/// Turned on by OnRequiredTechPerkFocus and off by OnReturnedToPreviousTechPerk or
		/// OnDisable.
		/// </summary>
		[MVVMBiding] public bool ShowPreviousTechButton { get; private set; }

		[MVVMBiding] public Color NodeButtonColorBasedOnState { get; set; }

		[MVVMBiding] public Color LeftDotsColorBasedOnState { get; set; }

		[MVVMBiding] public Color RightDotsColorBasedOnState { get; set; }

		[MVVMBiding] public bool ShowNextNodeArrow { get; set; }

		/// <summary>
		/// Locked: both dots use the locked color and the arrow to the next node is hidden.
		/// </summary>
		public void SetLockedStateVisuals() {
			LeftDotsColorBasedOnState = LockedStateColorDots;
			RightDotsColorBasedOnState = LockedStateColorDots;
			ShowNextNodeArrow = false;
		}

		/// <summary>
		/// Available: the left dots show the available color, while the right dots keep the locked
		/// color and the arrow stays hidden.
		/// </summary>
		public void SetAvailableToUnlockStateVisuals() {
			LeftDotsColorBasedOnState = AvailableToUnlockStateColorDots;
			RightDotsColorBasedOnState = LockedStateColorDots;
			ShowNextNodeArrow = false;
		}

		/// <summary>
		/// Unlocked: both dots use the unlocked color, and the arrow shows unless this node is
		/// marked last in its list.
		/// </summary>
		public void SetUnlockedStateVisuals() {
			LeftDotsColorBasedOnState = UnlockedStateColorDots;
			RightDotsColorBasedOnState = UnlockedStateColorDots;
			ShowNextNodeArrow = IsLastElementOnList ? false : true;
		}

		[MVVMBiding]
		public bool ShowLeftSideNodeVisuals => !IsFirstElementOnList;

		[MVVMBiding]
		public bool ShowRightSideNodeVisuals => !IsLastElementOnList;

		[MVVMBiding]
		public bool IsLastArrowToChangeColor => IsLastVisibleArrow;

		/// <summary>
		/// One-way setters; call them before the Set*StateVisuals methods so the arrow and side
		/// visuals reflect the node's position.
		/// </summary>
		public void SetIsFirstElementOnList() => IsFirstElementOnList = true;

		public void SetIsLastElementOnList() => IsLastElementOnList = true;

		public void SetIsLastVisibleArrow() => IsLastVisibleArrow = true;

		#endregion

		#endregion


		#region Event handlers
		/// <summary>
		/// Passes fixed flags to the perk's TryUnlock; the perk decides whether the unlock goes
		/// through.
		/// </summary>
		public void TryUnlockPerk() {
			Perk.TryUnlock(true, false, false);
		}

		/// <summary>
		/// Detaches the seen-state handler so the perk no longer calls Refresh on a destroyed view
		/// model.
		/// </summary>
		private void OnDestroy() {
			if (Model) {
				Model.EventNonSerializedPerkSeenStateChanged -= Refresh;
			}
			GridController = null;
		}

		/// <summary>
		/// Notifies the view so the previous-tech button binding is re-read right away.
		/// </summary>
		public void OnRequiredTechPerkFocus() {
			ShowPreviousTechButton = true;
			InvokeEventModelViewChanged();
		}

		public void OnReturnedToPreviousTechPerk() {
			ShowPreviousTechButton = false;
			InvokeEventModelViewChanged();
		}

		/// <summary>
		/// Resets the flag without notifying, so the button stays hidden until the next refresh
		/// after the view is enabled again.
		/// </summary>
		private void OnDisable() {
			ShowPreviousTechButton = false;
		}

		#endregion
	}
}
