/*
 * Drives the UI for one expedition slot. It keeps a local draft of the expedition, made of
 * expeditors counted per tribe, a number of ration days and whether storage materials are
 * included, and it turns that draft into resource sets and localized strings for binding. Set
 * binds to the slot model in a fixed order: it unsubscribes the old model, subscribes to the new
 * model and its resources, runs base.Set, seeds the defaults and then rebuilds the ration sets.
 * The draft reaches the model only when the related moving instance raises EventExecutingMove.
 * After that the view model detaches and clears Model.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using PC.Extensions;
using PC.Quests;
using PC.TechTree;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels {
    public class PCFunctionExpeditionSlotViewModel : MVVMGenericDefaultViewModel<PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot> {
        [MVVMBiding]
        public Dictionary<PCCitizenTribe, int> ProvideCachedExpeditors => CachedExpeditors;
        /// <summary>
        /// Both availability flags read quest state on every access, so they follow transmission
        /// progress without any subscription.
        /// </summary>
        [MVVMBiding] public bool ExpeditionAvailable => QuestManager.GetState().AnyTransmissionDone;
        [MVVMBiding] public bool ExpeditionNotAvailable => !QuestManager.GetState().AnyTransmissionDone;
        /// <summary>
        /// Setting true also opens the expedition setup through ExpeditionViewModel at once.
        /// Setting false only stores the flag.
        /// </summary>
        [MVVMBiding] public bool StartExpeditionSetupOnShow {
            get => _StartExpeditionSetupOnShow;
            set {
                _StartExpeditionSetupOnShow = value;
                if(_StartExpeditionSetupOnShow) StartExpeditionSetup();
            }
        }
        /// <summary>
        /// Raised only by SetFromEvent, after Set has finished. A direct call to Set does not raise
        /// it.
        /// </summary>
        public UnityEvent EventSetFromModel;
        [Inject] private PCResourceManager ResourceManager;
        [Inject] private PCResourceSet.Factory ResourceSetFactory;
        [Inject] private PCBuildingManager BuildingManager;
        [Inject] private PCDefaults Defaults;
        /// <summary>
        /// Sibling view model that StartExpeditionSetup hands the current slot model to.
        /// </summary>
        [SerializeField] private PCFunctionExpeditionViewModel ExpeditionViewModel;
        [Inject] private PCQuestManager QuestManager;
        [Inject] private PCTechTreeManager TechTreeManager;
        [Inject] private PCCitizenManager CitizenManager;
        
        public void SetFromEvent(PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot model) {
            Set(model);
            EventSetFromModel?.Invoke();
        }

        /// <summary>
        /// BindToModel runs before base.Set, so the UnbindFromModel call inside it still sees the
        /// previously held Model and its handler.
        /// </summary>
        public override void Set(PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot model) {
            BindToModel(model);
            if(model.RelatedExpeditionBuildingMovingInstance) {
                // Removing before adding keeps a single subscription when Set is called again for
                // the same slot.
                model.RelatedExpeditionBuildingMovingInstance.EventExecutingMove -= StartExpeditionAndFinishSetup;
                model.RelatedExpeditionBuildingMovingInstance.EventExecutingMove += StartExpeditionAndFinishSetup;
            }
            base.Set(model);
            // Zero means the draft was never initialised. The first Set seeds the minimum days,
            // and later Sets keep whatever the player chose.
            if(CachedRations == 0)
                CachedRations = Defaults.Data.SCMinimumDays;
            // Trims the expeditor draft to citizens still available and clears RationsResourceSet,
            // so the refill below recomputes it for the new model.
            ResetViewModelExpeditionRelatedValues();
            // Filled once and never cleared in this class. Each day-ration resource gets the same
            // amount, for example 3 minimum days × 2 minimum expeditors = 6.
            if(MinimumExpeditionRationsResourceSet.IsEmpty()) {
                foreach(KeyValuePair<PCResource, int> kvp in ResourceManager.GetState().DayRation.ValueByResource)
                    MinimumExpeditionRationsResourceSet.AddResource(kvp.Key,  Defaults.Data.SCMinimumDays * Defaults.Data.SCMinimumExpeditors);
            }
            if(RationsResourceSet.IsEmpty()) {
                foreach(KeyValuePair<PCResource, int> kvp in ResourceManager.GetState().DayRation.ValueByResource)
                    RationsResourceSet.AddResource(kvp.Key,  Mathf.Max(1, CachedExpeditors.Values.Sum()) * kvp.Value * CachedRations);
                if(_StorageMaterialsIncluded)
                    RationsResourceSet.AddFromAnother(ExpeditionHandler.ExpeditionBuildingArchetype.GetValuesByResourcesNeedForUpgrade());
            }
        }
        /// <summary>
        /// Handler for the moving instance starting its move. It writes the draft into the model,
        /// then detaches, unbinds and nulls Model, so a repeated call hits the guard. The
        /// unsubscribe and UnbindFromModel both need Model, so they must run before it is cleared.
        /// </summary>
        private void StartExpeditionAndFinishSetup() {
            if(!Model)
                return;
            Model.SetupExpeditionRequirements(CachedExpeditors, CachedRations, _StorageMaterialsIncluded);
            InvokeEventModelViewChanged();
            Model.RelatedExpeditionBuildingMovingInstance.EventExecutingMove -= StartExpeditionAndFinishSetup;
            UnbindFromModel();
            Model = null;
        }
        
        private void ResetViewModelExpeditionRelatedValues() {
            // A fresh checker is made on each Set, so it holds no state from the previous slot.
            AvailableCitizensForExpeditionsChecker = new AvailableCitizensForExpeditionsChecker();
            VerifyCachedExpeditors();
            RationsResourceSet.ClearSet();
        }

        /// <summary>
        /// Rebuilds the expeditor draft from the three slots, walking from the last slot to the
        /// first. The dictionary being built is handed to the checker, so slots already kept count
        /// against later ones. A slot whose tribe fails the check is emptied.
        /// </summary>
        private void VerifyCachedExpeditors() {
            var listToCheck = new Dictionary<PCCitizenTribe, int>();
            AvailableCitizensForExpeditionsChecker.ExpeditionHandler = ExpeditionHandler;
            for(int i = _ExpeditorsCitizens.Length-1; i>=0;i--) {
                var tribe = _ExpeditorsCitizens[i].CitizenTribeModel;
                if(tribe) {
                    AvailableCitizensForExpeditionsChecker.Tribe = tribe;
                    AvailableCitizensForExpeditionsChecker.CachedExpeditorsFromExpeditionSetup = listToCheck;
                    if(AvailableCitizensForExpeditionsChecker.HasIdleCitizenInAdditionToCachedExpeditors)
                        AddTribeToDictionary(listToCheck, tribe);
                    else _ExpeditorsCitizens[i].CitizenTribeModel = null;
                }
            }
            // Replaces the draft wholesale, so tribes that appear in no slot drop out of
            // CachedExpeditors.
            CachedExpeditors = listToCheck;
        }
        /// <summary>
        /// Null is ignored. Subscribes to preparation progress, scavenge camp state and
        /// ValueChanged on every day-ration and upgrade-material resource, so stock changes redraw
        /// the view. Every subscription here must be mirrored in UnbindFromModel.
        /// </summary>
        private void BindToModel(PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot model) {
            if(model == null) return;
            UnbindFromModel();
            model.EventPreparationProgressed += InvokeEventModelViewChanged;
            model.EventScavengeCampStateChanged += Refresh;
            foreach(KeyValuePair<PCResource, int> kvp in ResourceManager.GetState().DayRation.ValueByResource) 
                kvp.Key.ValueChanged += Refresh;
            foreach(KeyValuePair<PCResource, int> kvp in model.ExpeditionHandler.ExpeditionBuildingArchetype.GetValuesByResourcesNeedForUpgrade()) 
                kvp.Key.ValueChanged += Refresh;
        }

        private void Refresh() {
            InvokeEventModelViewChanged();
        }
        /// <summary>
        /// Nothing in this class observes the storage toggle, so anything that changes inputs of
        /// RecalculateRations must call this to rebuild the cost.
        /// </summary>
        public void RefreshAndRecalculateMaterials()
        {
            RecalculateRations();
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Overload matching the ValueChanged signature. The resource argument is ignored.
        /// </summary>
        private void Refresh(PCResource a) {
            Refresh();
        }

        /// <summary>
        /// No-op without a Model. Called from BindToModel, from the move handler and from
        /// OnDisable.
        /// </summary>
        private void UnbindFromModel() {
            if(Model == null) return;
            Model.EventPreparationProgressed -= InvokeEventModelViewChanged;
            Model.EventScavengeCampStateChanged -= Refresh;
            foreach(KeyValuePair<PCResource, int> kvp in ResourceManager.GetState().DayRation.ValueByResource) 
                kvp.Key.ValueChanged -= Refresh;
            foreach(KeyValuePair<PCResource, int> kvp in ExpeditionHandler.ExpeditionBuildingArchetype.GetValuesByResourcesNeedForUpgrade()) 
                kvp.Key.ValueChanged -= Refresh;
        }

        private void OnEventResourceValueChanged((PCResource, int) _) {
            RecalculateRations();
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Needs a bound Model and the serialized ExpeditionViewModel.
        /// </summary>
        public void StartExpeditionSetup() => ExpeditionViewModel.CreateExpeditionInSlot(Model);
        public void ShowOnMap() => Model.Focus();

        /// <summary>
        /// Rebuilds the cost from scratch as max(1, expeditors) × per-day amount × days for each
        /// resource, plus the upgrade materials when included. For example, 0 expeditors × 2 water
        /// per day × 3 days is treated as 1 × 2 × 3 = 6.
        /// </summary>
        private void RecalculateRations() {
            RationsResourceSet.ClearSet();
            var set = ResourceManager.GetState().DayRation;
            int multiplier = CachedExpeditors.Values.Sum();
            foreach(KeyValuePair<PCResource, int> kvp in set.ValueByResource) {
                int finalMultiplier = multiplier == 0 ? 1 : multiplier;
                RationsResourceSet.AddResource(kvp.Key.GetId(),  finalMultiplier * kvp.Value * CachedRations);
            }
            if(_StorageMaterialsIncluded)
                RationsResourceSet.AddFromAnother(ExpeditionHandler.ExpeditionBuildingArchetype.GetValuesByResourcesNeedForUpgrade());
        }
        /// <summary>
        /// The set ends up as RecalculateRations computes it from the new CachedRations. Limits are
        /// exposed through CanAddDayRation and CanRemoveDayRation rather than enforced here.
        /// </summary>
        public void AddDayRation() {
            int absoluteMultiplier = CachedExpeditors.Count == 0 ? 1 : CachedExpeditors.Count;
            ChangeRation(absoluteMultiplier);
            CachedRations++;
            RecalculateRations();
            InvokeEventModelViewChanged();
        }

        public void RemoveDayRation() {
            int absoluteMultiplier = CachedExpeditors.Count == 0 ? 1 : CachedExpeditors.Count;
            ChangeRation(-absoluteMultiplier);
            CachedRations--;
            RecalculateRations();
            InvokeEventModelViewChanged();
        }
        
        /// <summary>
        /// A negative factor subtracts the per-day amounts from RationsResourceSet.
        /// </summary>
        private void ChangeRation(int changeFactor) {
            foreach(KeyValuePair<PCResource, int> kvp in ResourceManager.GetState().DayRation.ValueByResource) 
                RationsResourceSet.AddResource(kvp.Key.GetId(), changeFactor * kvp.Value);
        }
        /// <summary>
        /// The stored index is used by the next AddCitizenToTribe call.
        /// </summary>
        public void SetExpeditorSlotIndex(int index) => ExpeditorSlotToSet = index;

        /// <summary>
        /// With exactly one active tribe, an expeditor is added directly if any citizen is idle,
        /// and nothing happens otherwise. With no CitizenManager, or any other tribe count, the
        /// clan picker is shown and the expeditor list is hidden.
        /// </summary>
        public void CheckActiveTribeAmountsAndAddExpeditor() {
            if(CitizenManager && CitizenManager.GetState().GetActiveTribes().Count == 1) {
                if(CitizenManager.GetIdleCitizenCount() >= 1)
                    AddCitizenToTribe(CitizenManager.GetState().GetActiveTribes().FirstOrDefault());
            }
            else {
                ClansToChooseCollection.SetActive(true);
                ExpeditorsCollections.SetActive(false);
            }
        }
        /// <summary>
        /// The tribe count is incremented even when ExpeditorSlotToSet is outside the three slots,
        /// in which case no slot is filled.
        /// </summary>
        public void AddCitizenToTribe(PCCitizenTribe tribe) {
            AddTribeToDictionary(CachedExpeditors, tribe);
            AddExpeditorOnProperIndex(tribe, ExpeditorSlotToSet);
            RecalculateRations();
            InvokeEventModelViewChanged();
        }
        private void AddTribeToDictionary(Dictionary<PCCitizenTribe, int> tribeDictionary, PCCitizenTribe tribe) {
            if(tribeDictionary.ContainsKey(tribe)) 
                tribeDictionary[tribe]++;
            else 
                tribeDictionary.Add(tribe, 1);
        }
        /// <summary>
        /// Indexes at or past the slot count are ignored. The tribe count is decremented before the
        /// slot is emptied.
        /// </summary>
        public void RemoveCitizenOnIndex(int index) {
            if(index >= _ExpeditorsCitizens.Length)
                return;
            RemoveCitizenFromTribe(_ExpeditorsCitizens[index].CitizenTribeModel);
            _ExpeditorsCitizens[index].CitizenTribeModel = null;
        }
        /// <summary>
        /// Removing the key at the last expeditor keeps zero entries out of CachedExpeditors,
        /// Tribes and the ration multipliers.
        /// </summary>
        public void RemoveCitizenFromTribe(PCCitizenTribe tribe) {
            if(!CachedExpeditors.ContainsKey(tribe))
                return;
            if(CachedExpeditors[tribe] > 1)
                CachedExpeditors[tribe]--;
            else
                CachedExpeditors.Remove(tribe);
            RecalculateRations();
            InvokeEventModelViewChanged();
        }
        public void FinishExpeditionSetup() {
            Model.SetExpeditionDestination();
        }
        [MVVMBiding] public PCBuildingFunctionModuleExpeditionHandlerExpeditionSlot ExpeditionSlot => Model;
        [MVVMBiding] public bool CanShowOnMap => Model.CanFocus;
        [MVVMBiding] public bool CanCreateExpedition => !CanShowOnMap;
        [MVVMBiding] public bool HasExpedition => Model.RelatedExpeditionBuildingMovingInstance != null;
        /// <summary>
        /// Expands the counts into one entry per expeditor. Insert(0) reverses the dictionary's
        /// order: {A:2, B:1} yields [B, A, A].
        /// </summary>
        [MVVMBiding]
        public List<PCCitizenTribe> Tribes {
            get {
                List<PCCitizenTribe> listTribes = new List<PCCitizenTribe>();
                foreach(var kvp in CachedExpeditors) {
                    for(int i = 0; i < kvp.Value; i++)
                        listTribes.Insert(0, kvp.Key);
                }
                return listTribes;
            }
        }
        /// <summary>
        /// Returns a new list on each read. Its elements are the same slot objects as in the array.
        /// </summary>
        [MVVMBiding] public List<PCCitizenSimpleModel> ExpeditorsCitizens => _ExpeditorsCitizens.ToList();
        /// <summary>
        /// Replaces the slot object instead of mutating it, and keeps CitizenVisualIndex equal to
        /// the slot index.
        /// </summary>
        private void AddExpeditorOnProperIndex(PCCitizenTribe tribe, int indexOnList) {
            if(indexOnList >= _ExpeditorsCitizens.Length)
                return;
            var newModel = new PCCitizenSimpleModel {CitizenTribeModel = tribe, CitizenVisualIndex = indexOnList };
            _ExpeditorsCitizens[indexOnList] = newModel;
        }
        [MVVMBiding]
        public PCResourceSet RationsResourceSet {
            // Created lazily through the factory on first read. OnDestroy destroys it.
            get => _RationsResourceSet ?? (_RationsResourceSet = ResourceSetFactory.Create());
            set => _RationsResourceSet = value;
        }
        [MVVMBiding]
        public PCResourceSet MinimumExpeditionRationsResourceSet {
            get => _MinimumExpeditionRationsResourceSet ?? (_MinimumExpeditionRationsResourceSet = ResourceSetFactory.Create());
            set => _MinimumExpeditionRationsResourceSet = value;
        }
        [MVVMBiding] public PCResourceSupplyManager SupplyManager => Model.SupplyManager;
        [MVVMBiding] public float PreparationProgress => Model.PreparationProgress;
        /// <summary>
        /// For example, a progress of 0.456 gives Math.Round(45.6) = 46, shown as "46%". An exact
        /// .5 rounds to the even neighbour.
        /// </summary>
        [MVVMBiding] public string PreparationProgressString => $"{System.Math.Round(PreparationProgress * 100)}%";
        /// <summary>
        /// True only strictly between 0 and 1, and only once the model has its initial data.
        /// </summary>
        [MVVMBiding] public bool IsPreparationInProgress => Model.PreparationProgress > 0 &&  Model.HasInitialData && Model.PreparationProgress < 1;
        /// <summary>
        /// The expedition counts as departed once its moving instance sits at a logistic point
        /// other than the slot's.
        /// </summary>
        [MVVMBiding] public bool ExpeditionDeparted => HasExpedition && Model.RelatedExpeditionBuildingMovingInstance.LogisticPoint != Model.LogisticPoint;
        /// <summary>
        /// Compares total expeditors, not distinct tribes, with the primary workforce slot count.
        /// </summary>
        [MVVMBiding] public bool CanAddExpeditor => CachedExpeditors.Values.Sum() < Model.GetPrimaryWorkforce().GetWorkforceSlots();
        [MVVMBiding] public bool CanAddDayRation => CachedRations < Model.MaxRations;
        /// <summary>
        /// Days cannot drop below the default minimum, which is also the value Set seeds.
        /// </summary>
        [MVVMBiding] public bool CanRemoveDayRation => CachedRations > Defaults.Data.SCMinimumDays;
        [MVVMBiding] public bool CanStartExpedition => Model.CanSetupExpedition(CachedExpeditors, CachedRations, _StorageMaterialsIncluded);
        [MVVMBiding] public bool CannotStartExpedition => !CanStartExpedition;
        [SerializeField] VM.UI.VMMultiGraphicToggle IncludeStorageMaterialsToggle;
        /// <summary>
        /// False when no toggle is assigned.
        /// </summary>
        private bool _StorageMaterialsIncluded => IncludeStorageMaterialsToggle && IncludeStorageMaterialsToggle.isOn;
        [MVVMBiding] 
        public string FoodRationsString {
            get {
                // Shows the moving instance's remaining ration days, or "0" when no expedition
                // exists.
                var dict = new Dictionary<string, string> {{"Days", Model.RelatedExpeditionBuildingMovingInstance ? Model.RelatedExpeditionBuildingMovingInstance.DayRations.ToString() : "0"}};
                return LocalizationStaticKeys.RADIOPANEL_Rations_Remaining.GetTranslationFromId(dict);
            }
        }
        [MVVMBiding] 
        public string FoodRationsSimulatedString {
            get {
                // Same localization key as FoodRationsString, but fed the draft's day count.
                var dict = new Dictionary<string, string> {{"Days", CachedRations.ToString()}};
                return LocalizationStaticKeys.RADIOPANEL_Rations_Remaining.GetTranslationFromId(dict);
            }
        }
        
        [MVVMBiding] public PCBuildingFunctionModuleExpeditionHandler ExpeditionHandler => Model.ExpeditionHandler;

        [MVVMBiding] 
        public string MinimumExpeditionRequirementsString {
            get {
                var builder = new System.Text.StringBuilder();
                builder.Append(LocalizationStaticKeys.RADIOPANEL_MinimumLabel.GetTranslationFromId());
                builder.Append(": <size=36><sprite name=\"IconCitizens\">");
                builder.Append(ExpeditionHandler.MinCitizensInExpedition);
                builder.Append($" ");
                foreach(KeyValuePair<PCResource, int> value in MinimumExpeditionRationsResourceSet.ValueByResource) {
                    builder.Append(value.Key.Asset.TextIcon);
                    builder.Append(" ");
                    builder.Append(value.Value);
                    builder.Append($" ");
                }
                builder.Append("</size>");
                return builder.ToString();
            }
        }
        
        [MVVMBiding] 
        public string ExpeditionCostString {
            get {
                var builder = new System.Text.StringBuilder();
                builder.Append(LocalizationStaticKeys.BUILDINGPANEL_ScavCamp_Cost.GetTranslationFromId());
                builder.Append(": ");
                // Lists every resource of the current draft cost, materials included when toggled
                // on.
                foreach(KeyValuePair<PCResource, int> value in RationsResourceSet.ValueByResource) {
                    builder.Append(value.Key.Asset.TextIcon);
                    builder.Append(" ");
                    builder.Append(value.Value);
                    builder.Append("  ");
                }
                builder.Append("</size>");
                return builder.ToString();
            }
        }
        [MVVMBiding] 
        public string ExpeditionSetupRequirementsString {
            // Empty when an expedition is available, otherwise the transmission-not-performed
            // message.
            get {
                var check = "";
                if(!ExpeditionAvailable)
                    check += LocalizationStaticKeys.RADIOPANEL_Expedition_TransmissionNotPerformed.GetTranslationFromId();
                return check;
            }
        }

        /// <summary>
        /// Chooses the idle or the no-idle message from the idle citizen count at read time.
        /// </summary>
        [MVVMBiding] 
        public string MainExpeditionButtonTooltipDescription
            => $"" +
               $"{(CitizenManager.GetIdleCitizenCount() > 0 ? LocalizationStaticKeys.RADIOPANEL_Expedition_IdlePeopleAvailable.GetTranslationFromId() :
                   LocalizationStaticKeys.RADIOPANEL_Expedition_NoIdlePeopleAvailable.GetTranslationFromId())}";
        [MVVMBiding] 
        public string ExpeditionRequirementsString {
            get {
                var check = "";
                // Placeholder values shared by every warning text, which pick only the ones they
                // need.
                var dict = new Dictionary<string, string>();
                var valid = true;
                int expeditorsAmount = CachedExpeditors.Sum(t => t.Value);
                int rationsRequired =  expeditorsAmount * CachedRations;
                dict.Add("RationWarningAmount", Defaults.Data.RationWarningAmount.ToString());
                dict.Add("MinCitizensInExpedition", ExpeditionHandler.MinCitizensInExpedition.ToString());
                dict.Add("MaxCitizensInExpedition", ExpeditionHandler.MaxCitizensInExpedition.ToString());
                dict.Add("MaxRations", Model.MaxRations.ToString());
                dict.Add("RequiredRations", rationsRequired.ToString());
                foreach(var kvp in CachedExpeditors) {
                    // Counts only idle citizens of that tribe whose cluster matches the cluster of
                    // the expedition building.
                    if(kvp.Key.TribeCitizensManager.GetIdleCitizens(true).Count(c => c.ClusterCitizenManager && c.ClusterCitizenManager.Cluster == ExpeditionHandler.RootFunction.BuildingInstance.ClusterInfo.Cluster) < kvp.Value) {
                        valid = false;
                        check += LocalizationStaticKeys.RADIOPANEL_Expedition_NotEnoughIdleCitizensToStart.GetTranslationFromId(dict);
                    }
                }
                if(CachedRations < Defaults.Data.RationWarningAmount) {
                    valid = false;
                    check += LocalizationStaticKeys.RADIOPANEL_ExpeditionWarning_MinimumDays.GetTranslationFromId(dict);
                }
                if(expeditorsAmount < ExpeditionHandler.MinCitizensInExpedition) {
                    if(!valid)
                        check += System.Environment.NewLine;
                    valid = false;
                    check += LocalizationStaticKeys.RADIOPANEL_ExpeditionWarning_MinimumCitizens.GetTranslationFromId(dict);
                }
                if(expeditorsAmount > ExpeditionHandler.MaxCitizensInExpedition) {
                    if(!valid)
                        check += System.Environment.NewLine;
                    valid = false;
                    check += LocalizationStaticKeys.RADIOPANEL_ExpeditionWarning_MaximumCitizens.GetTranslationFromId(dict);
                }
                if(rationsRequired > Model.MaxRations) {
                    if(!valid)
                        check += System.Environment.NewLine;
                    valid = false;
                    check += LocalizationStaticKeys.RADIOPANEL_ExpeditionWarning_RationsAmount.GetTranslationFromId(dict);
                }
                // Checks the full draft cost, upgrade materials included, against current stock.
                if(!ResourceManager.HaveResources(RationsResourceSet)) {
                    if(!valid)
                        check += System.Environment.NewLine;
                    valid = false;
                    check += LocalizationStaticKeys.RADIOPANEL_ExpeditionWarning_NotEnoughResources.GetTranslationFromId(dict);
                }
                return check;
            }
        }
        
        /// <summary>
        /// For example, 2 expeditors with 3 workforce slots gives "2/3".
        /// </summary>
        [MVVMBiding] public string ExpeditorsCountString => $"{CachedExpeditors.Values.Sum()}/{Model.GetPrimaryWorkforce().GetWorkforceSlots()}";
        [MVVMBiding] 
        public string ExpeditorsSetupDescriptionString {
            get {
                // Uses the description of an existing scavenger camp building when there is one,
                // and falls back to the static localized text otherwise.
                if (BuildingManager.TryGetBuilding(BuildingManager.ScavengerCamp.Data.ID, out var scavengerCamp))
                    return scavengerCamp.GetDescription();
                return LocalizationStaticKeys.BUILDINGSDESCRIPTIONS_ScavengerCamp_Description.GetTranslationFromId();
            }
        }
        [MVVMBiding]
        public bool CanTakeResourcesForUpgrade => !TechTreeManager.GetState().ScavengerCampToWarehouse.IsLocked();
        [MVVMBiding]
        public bool CannotTakeResourcesForUpgrade => !CanTakeResourcesForUpgrade;
        [MVVMBiding]
        public string TakeResourcesForUpgradeTooltipHeader => CannotTakeResourcesForUpgrade
            ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_PathfinderStorageTechnologyNeededHeader.GetTranslationFromId()
            : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_TakeConstructionMaterialsHeader.GetTranslationFromId();
        [MVVMBiding]
        public string TakeResourcesForUpgradeTooltipDescription => CannotTakeResourcesForUpgrade
            ? LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_PathfinderStorageTechnologyNeededDescription.GetTranslationFromId()
            : LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_TakeConstructionMaterialsDescription.GetTranslationFromId();
        [MVVMBiding]
        public KeyValuePair<Hyperlinks.PCHyperlinkAsset, string> DistrictMakerTechTreePerkHyperlink {
            get {
                if(!CannotTakeResourcesForUpgrade)
                    return new KeyValuePair<Hyperlinks.PCHyperlinkAsset, string>();
                var perk = TechTreeManager.GetState().ScavengerCampToWarehouse;
                return !perk ? new KeyValuePair<Hyperlinks.PCHyperlinkAsset, string>() : perk.GetHyperlinkData();
            }
        }

        #region DontTouchThis
        [SerializeField] private GameObject ClansToChooseCollection;
        [SerializeField] private GameObject ExpeditorsCollections;
        /// <summary>
        /// The player's draft party as tribe → count. It survives Set calls but is trimmed by
        /// VerifyCachedExpeditors.
        /// </summary>
        private Dictionary<PCCitizenTribe, int> CachedExpeditors = new();
        private PCResourceSet _RationsResourceSet;
        private PCResourceSet _MinimumExpeditionRationsResourceSet;
        /// <summary>
        /// Three fixed slots. Every slot index is bounds-checked against this length.
        /// </summary>
        private PCCitizenSimpleModel[] _ExpeditorsCitizens = {
            new() {CitizenVisualIndex = 0},
            new() {CitizenVisualIndex = 1},
            new() {CitizenVisualIndex = 2},
        };
        private int CachedRations;
        private bool _StartExpeditionSetupOnShow;
        /// <summary>
        /// Replaced on every Set by ResetViewModelExpeditionRelatedValues.
        /// </summary>
        private AvailableCitizensForExpeditionsChecker AvailableCitizensForExpeditionsChecker;
        private int ExpeditorSlotToSet;
        /// <summary>
        /// Drops the model and resource subscriptions when the object is disabled. A later Set
        /// binds them again.
        /// </summary>
        private void OnDisable() => UnbindFromModel();
        private void OnDestroy() {
            // Only sets that were actually created are destroyed.
            if(_RationsResourceSet) DestroyImmediate(_RationsResourceSet);
            if(_MinimumExpeditionRationsResourceSet) DestroyImmediate(_MinimumExpeditionRationsResourceSet);
        }
        #endregion
    }
}
