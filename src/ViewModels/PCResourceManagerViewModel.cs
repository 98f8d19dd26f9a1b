using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using PC;
using Sirenix.Utilities;
using TMPro;
using Tutorial;
using UnityEngine;
using UnityEngine.Serialization;
using VM.MVVM;
using Zenject;
using Debug = UnityEngine.Debug;

namespace PC.ViewModels
{
    using EResourceCategories = PCDataGameResourcesTuple.EResourceCategories;
    using EResourceSubCategories = PCDataGameResourcesTuple.EResourceSubCategories;


#if UNITY_EDITOR
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "InconsistentNaming")]
#endif
    public class PCResourceManagerViewModel : MVVMGenericDefaultViewModel<PCResourceManager>
    {
        [SerializeField] private int NumberOfResourcesInOneRow = 12;
        private bool SetResourcesCountAfterGameInitialized;
        [Inject] private IGameManager GameManager;
        [Inject] private PCDefaults Defaults;
        [Inject] private PCBuildingManager BuildingManager;

        [SerializeField] private float Spacing = 20f;
        [SerializeField] private float ResourceElementWidthBase = 70f;
        [SerializeField] private float ResourceElementTextWidthOneCharacter = 18;
        private float ContainerWidth;
        private float CurrentResourcesWidthOnTopBar;
        [SerializeField] private TextMeshProUGUI ResourceTextComponentForWidthSimulation;
        private bool IsInitialized;

        [MVVMBiding]
        public bool AnyHiddenResources => !HiddenRowResources.IsNullOrEmpty();

        [MVVMBiding] public Dictionary<PCResource, int> TopRowResources { get; set; }
        [MVVMBiding] public Dictionary<PCResource, int> HiddenRowResources { get; set; }
        [MVVMBiding] public Dictionary<PCResource, int> MainResourcesForDynamicContainer { get; set; }
        [MVVMBiding] public Dictionary<PCResource, int> OtherResourcesForDynamicContainer { get; set; }
        [MVVMBiding] public Dictionary<PCResource, int> ResourcesForBackpackContainer { get; set; }
        [MVVMBiding] public Dictionary<PCResource, int> OtherResourcesForBackpackContainer { get; set; }
        private bool _ShowBackpackResourcesButton;
        [MVVMBiding] public bool ShowBackpackResourcesButton => _ShowBackpackResourcesButton;
        private bool _ShowOtherResourcesButton;
        [MVVMBiding] public bool ShowOtherResourcesButton => _ShowOtherResourcesButton;
        private bool _ShowStandardsAndKeyResourcesSeparator;
        [MVVMBiding] public bool ShowStandardsAndKeyResourcesSeparator => _ShowStandardsAndKeyResourcesSeparator;
        private bool _ShowKeyResourcesContainer;
        [MVVMBiding] public bool ShowKeyResourcesContainer => _ShowKeyResourcesContainer;

        private Dictionary<PCResource, int> AllResourcesNoKeys =>
            Model.RuntimeStateList.Where(resource =>
                resource.Asset && !resource.IsLocked() && resource.Asset.ShowInResourceSummaryView &&
                resource != TechTreeResource &&
                resource.Asset.Data.ResourceCategory != "Key").ToDictionary(resource => resource,
                resource => (int) EResourceDisplayType.CurrentResourceState);

        private Dictionary<PCResource, int> AllKeyTypeResources => Model.RuntimeStateList
            .Where(resource => resource.Asset && !resource.IsLocked() && resource.Asset.ShowInResourceSummaryView &&
                               resource.Asset.Data.ResourceCategory == "Key").ToDictionary(resource => resource,
                resource => (int) EResourceDisplayType.CurrentResourceState);

        [MVVMBiding]
        public Dictionary<PCResource, int> BasicResources => Model.RuntimeStateList
            .Where(resource => resource.Asset && resource.Asset.Data.ShowOnBar && !resource.IsLocked() &&
                               resource.Asset.ShowInResourceSummaryView &&
                               resource != TechTreeResource).ToDictionary(resource => resource,
                resource => (int) EResourceDisplayType.CurrentResourceState);

        [MVVMBiding]
        public Dictionary<PCResource, int> HiddenResources => Model.RuntimeStateList
            .Where(resource => resource.Asset && !resource.Asset.Data.ShowOnBar && !resource.IsLocked() &&
                               resource.Asset.ShowInResourceSummaryView &&
                               resource != TechTreeResource).ToDictionary(resource => resource,
                resource => (int) EResourceDisplayType.CurrentResourceState);

        [MVVMBiding] public List<PCResourceUiCategoryAsset> CategoryAssets => Model.ResourceCategoriesAssets.GetCategoriesAssets();


        [Inject]
        private void Initialize(PCResourceManager model)
        {
            Set(model);
            if (!GameManager.IsGameReadyToPlay())
            {
                GameManager.EventGameReadyToPlay += OnGameReadyToPlay;
            }
            else
            {
                OnGameReadyToPlay();
            }

            if(BuildingManager)
            {
                BuildingManager.GetState().EventBuildingInstanceCreated += OnBuildingInstanceCreatedOrDisposed;
                BuildingManager.GetState().BuildingInstanceDisposedEvent += OnBuildingInstanceCreatedOrDisposed;
            }

        }

        public override void Set(PCResourceManager model)
        {
            Model = model;
            MainResourcesForDynamicContainer ??= new();
            OtherResourcesForDynamicContainer ??= new();
            ResourcesForBackpackContainer ??= new();
            OtherResourcesForBackpackContainer ??= new();
        }

        private void OnDestroy()
        {
            GameManager.EventGameReadyToPlay -= OnGameReadyToPlay;
            if (PCGameController.gameReloadingOrQuitting)
            {
                return;
            }
            if(BuildingManager)
            {
                BuildingManager.GetState().EventBuildingInstanceCreated -= OnBuildingInstanceCreatedOrDisposed;
                BuildingManager.GetState().BuildingInstanceDisposedEvent -= OnBuildingInstanceCreatedOrDisposed;
            }
        }

        private void BindUnlocks()
        {
            foreach (var resource in Model.RuntimeStateList.Where(res => res.IsLocked()))
            {
                resource.EventNonSerializedResourceUnlocked += Refresh;
            }
        }

        private void OnGameReadyToPlay()
        {
            GameManager.RemoveOnGameReadyToPlayListenerIfWasInvoked(OnGameReadyToPlay);
            BindUnlocks();
            IsInitialized = true;
            if (SetResourcesCountAfterGameInitialized)
            {
                AdjustResourcesListBasedOnContainerWidth(ContainerWidth);
                SetResourcesCountAfterGameInitialized = false;
            }
            else
            {
                InvokeEventModelViewChanged();
            }
        }

        private void Refresh()
        {
            InvokeEventModelViewChanged();
        }

        private void UnlockNextStandardResource()
        {
            var resource = Model.RuntimeStateList
                .Where(resource =>
                    resource.Asset && resource.IsLocked() && resource.Asset.ShowInResourceSummaryView &&
                    resource != TechTreeResource &&
                    resource.Asset.Data.ResourceCategory != "Key").FirstOrDefault();
            if (resource)
            {
                resource.SetResourceValue(10);
                resource.Unlock();
            }
        }

        private void UnlockNextKeyResource()
        {
            var resource = Model.RuntimeStateList
                .Where(resource =>
                    resource.Asset && resource.IsLocked() && resource.Asset.ShowInResourceSummaryView &&
                    resource.Asset.Data.ResourceCategory == "Key").FirstOrDefault();
            if (resource)
            {
                resource.SetResourceValue(5);
                resource.Unlock();
            }
        }

        private void Refresh(PCResource resource)
        {
            AdjustResourcesList(ContainerWidth);
            InvokeEventModelViewChanged();
        }

        private void MoveHiddenResourcesToTopRowIfPossible()
        {
            TopRowResources = BasicResources;
            HiddenRowResources = HiddenResources;
            // there's more room for more resources
            if (BasicResources.Count < NumberOfResourcesInOneRow)
            {
                var resourcesToMove = new Dictionary<PCResource, int>();
                // while there's still room in the top row, we pick hidden resources to move there
                foreach (var resource in HiddenResources)
                {
                    if (BasicResources.Count + resourcesToMove.Count >= NumberOfResourcesInOneRow)
                    {
                        break;
                    }

                    resourcesToMove[resource.Key] = resource.Value;
                }

                // we remove the resources that we moved from one dictionary (not at the same time that we added, that would throw an exception)
                foreach (var resource in resourcesToMove)
                {
                    TopRowResources[resource.Key] = resource.Value;
                    HiddenRowResources.Remove(resource.Key);
                }
            }
        }

        private void OnBuildingInstanceCreatedOrDisposed(PCBuildingInstance buildingInstance)
        {
            if (buildingInstance.Building.IsWarehouse() || buildingInstance.Building.IsScavengeCamp())
            {
                InvokeEventModelViewChanged();
            }
        }

        private PCResource TechTreeResource => Model.GetResource(Defaults.TechTreeCurrencyID);

        [MVVMBiding]
        public KeyValuePair<PCResource, int> GetTechTreeCurrencyResource =>
            new KeyValuePair<PCResource, int>(TechTreeResource, (int) EResourceDisplayType.CurrentResourceState);


        public enum EResourceDisplayType : int
        {
            CurrentResourceState = -3
        }

        private bool AdjustResourcesList(float width)
        {
            CurrentResourcesWidthOnTopBar = 0f;
            var tempDict =
                AssignOtherResourcesAndGetMainResourcesForTopBar(OtherResourcesForDynamicContainer,
                    AllResourcesNoKeys, width);
            bool listChanged = tempDict.Count != MainResourcesForDynamicContainer.Count ||
                               tempDict.Except(MainResourcesForDynamicContainer).Any();
            MainResourcesForDynamicContainer = tempDict;
            tempDict =
                AssignOtherResourcesAndGetMainResourcesForTopBar(OtherResourcesForBackpackContainer,
                    AllKeyTypeResources, width);
            listChanged = listChanged || tempDict.Count != ResourcesForBackpackContainer.Count ||
                          tempDict.Except(ResourcesForBackpackContainer).Any();
            ResourcesForBackpackContainer = tempDict;
            _ShowBackpackResourcesButton = !OtherResourcesForBackpackContainer.IsNullOrEmpty();
            _ShowOtherResourcesButton = !OtherResourcesForDynamicContainer.IsNullOrEmpty();
            _ShowStandardsAndKeyResourcesSeparator = !OtherResourcesForBackpackContainer.IsNullOrEmpty() ||
                                                     !ResourcesForBackpackContainer.IsNullOrEmpty();
            _ShowKeyResourcesContainer = !ResourcesForBackpackContainer.IsNullOrEmpty();
            
            return listChanged;
        }

        private Dictionary<PCResource, int> AssignOtherResourcesAndGetMainResourcesForTopBar(
            Dictionary<PCResource, int> dictionaryForOtherResources,
            Dictionary<PCResource, int> resourcesToDisplayPool, float maxWidthForMainResourcesOnTopBar)
        {
            dictionaryForOtherResources.Clear();
            bool resourceWillFitOnMainContainer = false;
            var resourcesForTopBar = new Dictionary<PCResource, int>();
            foreach (var resource in resourcesToDisplayPool)
            {
                CurrentResourcesWidthOnTopBar +=
                    ResourceElementWidthBase + GetTextWidthFromNumber(resource.Key.GetResourceValue());
                if (resourceWillFitOnMainContainer || CurrentResourcesWidthOnTopBar > maxWidthForMainResourcesOnTopBar)
                {
                    resourceWillFitOnMainContainer = true;
                    dictionaryForOtherResources[resource.Key] = resource.Value;
                }
                else
                {
                    resourcesForTopBar[resource.Key] = resource.Value;
                    CurrentResourcesWidthOnTopBar += Spacing;
                }
            }

            return resourcesForTopBar;
        }

        float GetTextWidthFromNumber(int n)
        {
            if (ResourceTextComponentForWidthSimulation != null)
            {
                var tempText = ResourceTextComponentForWidthSimulation.text;
                ResourceTextComponentForWidthSimulation.text = n.ToShortenedString();
                var textWidth = ResourceTextComponentForWidthSimulation.preferredWidth;
                ResourceTextComponentForWidthSimulation.text = tempText;
                return textWidth;
            }

            // only for testing purposes (when editing text in editor).
            return (n == 0 ? 1 : (n > 0 ? 1 : 2) + (int) Math.Log10(Math.Abs((double) n))) *
                ResourceElementTextWidthOneCharacter;
        }

        public void AdjustResourcesListBasedOnContainerWidth(float width)
        {
            ContainerWidth = width;
            if (!IsInitialized)
            {
                SetResourcesCountAfterGameInitialized = true;
                return;
            }

            MainResourcesForDynamicContainer ??= new Dictionary<PCResource, int>();
            OtherResourcesForDynamicContainer ??= new Dictionary<PCResource, int>();
            ResourcesForBackpackContainer ??= new Dictionary<PCResource, int>();
            OtherResourcesForBackpackContainer ??= new Dictionary<PCResource, int>();
            if (AdjustResourcesList(ContainerWidth))
            {
                InvokeEventModelViewChanged();
            }
        }
    }
}
