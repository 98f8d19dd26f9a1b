/*
 * Adapts the shared window model to MVVM bindings and to UnityEvents that scene objects can listen
 * to. Set stores the model, hooks each model event to a private relay that fires the matching
 * UnityEvent, and then refreshes the bindings. A real change of active category also refreshes
 * bindings, so the title, sprites, layout and per-category flags are all re-read from the model's
 * active mode. Navigation methods step the mode forward or back with wrap-around, or jump to a
 * category by asset or by mode. Disabling the component resets the mode to None.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.TechTree;
using MVVM;
using UnityEngine;
using VM.MVVM;
using PC.Extensions;
using PC.Network;
using UnityEngine.Events;
using PC.CloudUserData;
using Sirenix.OdinInspector;
using Zenject;

namespace PC.ViewModels
{
    public class PCTechTreeWindowViewModel : MVVMGenericDefaultViewModel<PCTechTreeWindowModel>
    {
        /// <summary>
        /// Supplies the currency resource through Zenject injection, so the currency properties
        /// work only after injection.
        /// </summary>
        [Inject] 
        private PCTechTreeManager TechTreeManager;

        /// <summary>
        /// Scene-side mirrors of the model's C# events, raised by the private relay methods at the
        /// end of the class.
        /// </summary>
        public UnityEvent EventWindowModeChanged;
        public UnityEvent<PCTechTreeWindowModel.ECategoryActiveMode> EventWindowModeChangedFromMainScreen;
        public UnityEvent EventWindowModeChangedFromLink;
        public UnityEvent<int> EventSetCategoryCarouselIndexInstant;
        public UnityEvent<int> EventSetCategoryCarouselIndexSmooth;
        public UnityEvent<int> EventScrollCategoryProvideDirection;
        public PCTechTreeWindowModel TechTreeWindowModel => Model;
        private PCResource TechTreeCurrency => TechTreeManager.TryGetTechTreeCurrencyResource();

        [MVVMBiding]
        public KeyValuePair<PCResource, int> GetTechTreeCurrencyResource
        {
            get
            {
                // Pairs the current tech tree currency with the fixed value -3 for the bound
                // currency display.
                return new KeyValuePair<PCResource, int>(TechTreeCurrency, -3);
            }
        }

        [MVVMBiding]
        public List<PCTechTreeCategoryAsset> CategoriesModelList
        {
            get
            {
                // Builds a new list on each read, in the same order as the category view models.
                return Model.CategoriesViewModelList.Select(c => c.CategoryAsset).ToList();
            }
        }

        [MVVMBiding]
        public string WindowTitleString
        {
            get
            {
                // CategoryN reads list entry N-1, so the list must hold at least N entries. None
                // falls back to the generic header key.
                switch (Model.ActiveCategoryMode)
                {
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category1:
                        return Model.CategoriesViewModelList[0].NameKey.GetTranslationFromId();
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category2:
                        return Model.CategoriesViewModelList[1].NameKey.GetTranslationFromId();
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category3:
                        return Model.CategoriesViewModelList[2].NameKey.GetTranslationFromId();
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category4:
                        return Model.CategoriesViewModelList[3].NameKey.GetTranslationFromId();
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category5:
                        return Model.CategoriesViewModelList[4].NameKey.GetTranslationFromId();
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category6:
                        return Model.CategoriesViewModelList[5].NameKey.GetTranslationFromId();
                    default:
                        return LocalizationStaticKeys.TOOLTIPDESCRIPTIONS_TechTreeViewHeader.GetTranslationFromId();
                }
            }
        }

        [MVVMBiding]
        public List<PCTechTreeMainCategoryViewModel> CategoriesViewModelsList => Model.CategoriesViewModelList;

        [MVVMBiding]
        public Sprite WindowActiveCategoryBackground
        {
            get
            {
                // Uses the same mode-to-index mapping as the title. With no active category there
                // is no sprite.
                switch (Model.ActiveCategoryMode)
                {
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category1:
                        return Model.CategoriesViewModelList[0].CategoryBackground;
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category2:
                        return Model.CategoriesViewModelList[1].CategoryBackground;
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category3:
                        return Model.CategoriesViewModelList[2].CategoryBackground;
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category4:
                        return Model.CategoriesViewModelList[3].CategoryBackground;
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category5:
                        return Model.CategoriesViewModelList[4].CategoryBackground;
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category6:
                        return Model.CategoriesViewModelList[5].CategoryBackground;
                    default:
                        return null;
                }
            }
        }

        [MVVMBiding]
        public Sprite WindowActiveCategoryForeground
        {
            get
            {
                switch (Model.ActiveCategoryMode)
                {
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category1:
                        return Model.CategoriesViewModelList[0].CategoryForeground;
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category2:
                        return Model.CategoriesViewModelList[1].CategoryForeground;
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category3:
                        return Model.CategoriesViewModelList[2].CategoryForeground;
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category4:
                        return Model.CategoriesViewModelList[3].CategoryForeground;
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category5:
                        return Model.CategoriesViewModelList[4].CategoryForeground;
                    case PCTechTreeWindowModel.ECategoryActiveMode.Category6:
                        return Model.CategoriesViewModelList[5].CategoryForeground;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// With a category open, the content anchors at the left middle and shifts 600 units right.
        /// Otherwise it is centered at the origin.
        /// </summary>
        [MVVMBiding]
        public Vector2 AnchorsDependingOnWindowStyle => IsAnyCategoryActive ? new Vector2(0, 0.5f) : new Vector2(0.5f, 0.5f);

        [MVVMBiding]
        public Vector2 PositionDependingOnWindowStyle => IsAnyCategoryActive ? new Vector2(600, 0) : new Vector2(0, 0);

        [MVVMBiding]
        public bool IsAnyCategoryActive => Model.IsAnyCategoryActive;

        [MVVMBiding]
        public bool NoCategoryActive => Model.NoCategoryActive;

        [MVVMBiding]
        public bool Category1Active => Model.Category1Active;

        [MVVMBiding]
        public bool Category2Active => Model.Category2Active;

        [MVVMBiding]
        public bool Category3Active => Model.Category3Active;
        [MVVMBiding]
        public bool Category4Active => Model.Category4Active;

        [MVVMBiding]
        public bool Category5Active => Model.Category5Active;
        [MVVMBiding]
        public bool Category6Active => Model.Category6Active;

        
        /// <summary>
        /// Assigns Model directly instead of calling the base Set. The final refresh makes bindings
        /// read the new model at once.
        /// </summary>
        public override void Set(PCTechTreeWindowModel model)
        {
            Model = model;
            
            model.EventWindowModeChanged += HandleWindowModeChanged;
            model.EventSetCategoryCarouselIndexInstant += InvokeEventSetCategoryCarouselIndexInstant;
            model.EventSetCategoryCarouselIndexSmooth += InvokeEventSetCategoryCarouselIndexSmooth;
            model.EventWindowModeChangedFromMainScreen += InvokeEventWindowModeChangedFromMainScreen;
            model.EventWindowModeChangedFromLink += InvokeEventWindowModeChangedFromLink;
            model.EventScrollCategoryProvideDirection += InvokeEventScrollCategoryProvideDirection;
            
            InvokeEventModelViewChanged();
        }

        public void RefreshViewModel()
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Fires the scene event first, then refreshes bindings so that every mode-dependent
        /// property is re-read.
        /// </summary>
        private void HandleWindowModeChanged()
        {
            EventWindowModeChanged?.Invoke();
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Goes through the setter. None maps to index -1, so no carousel event fires, and a
        /// window-mode change is raised only if a category was open.
        /// </summary>
        private void OnDisable()
        {
            Model.ActiveCategoryMode = PCTechTreeWindowModel.ECategoryActiveMode.None;
        }

        public void SetNextCategoryMode()
        {
            // The last category's mode equals the list count, so it wraps to Category1. With four
            // categories, Category4 goes to Category1. With an empty list, None equals 0 and also
            // becomes Category1.
            if (Model.ActiveCategoryMode == (PCTechTreeWindowModel.ECategoryActiveMode)Model.CategoriesViewModelList.Count)
            {
                Model.ActiveCategoryMode = PCTechTreeWindowModel.ECategoryActiveMode.Category1;
            }
            else
            {
                // This reads the mode, adds one and writes it back through the setter. For
                // example, None becomes Category1 and Category2 becomes Category3, each also
                // raising the instant carousel event.
                Model.ActiveCategoryMode += 1;
            }
        }

        public void SetPreviousCategoryMode()
        {
            if (Model.ActiveCategoryMode == PCTechTreeWindowModel.ECategoryActiveMode.Category1
                || Model.ActiveCategoryMode == PCTechTreeWindowModel.ECategoryActiveMode.None)
            {
                // Category1 and None wrap to the last category, the value equal to the list count.
                Model.ActiveCategoryMode = (PCTechTreeWindowModel.ECategoryActiveMode)Model.CategoriesViewModelList.Count;
            }
            else
            {
                // This steps back through the setter. For example, Category3 becomes Category2 and
                // the instant carousel moves to index 1.
                Model.ActiveCategoryMode -= 1;
            }
        }

        /// <summary>
        /// Uses the model's smooth path, which moves the carousel smoothly and reports the signed
        /// scroll step. An asset not in the list changes nothing.
        /// </summary>
        public void SetActiveCategoryMode(PCTechTreeCategoryAsset categoryAsset)
        {
            if (Model == null)
                return;
            Model.ActivateCategoryForAsset(categoryAsset, true);
        }

        /// <summary>
        /// Sets the mode through the setter, so the instant carousel event fires for any category
        /// except None. The model's main-screen event is raised only by its own invoke method.
        /// </summary>
        public void SetActiveCategoryFromMainScreen(PCTechTreeWindowModel.ECategoryActiveMode category)
        {
            if (Model == null)
                return;
            Model.ActiveCategoryMode = category;
        }

        /// <summary>
        /// Each relay forwards one model event to its UnityEvent. The null checks cover fields that
        /// were never assigned.
        /// </summary>
        private void InvokeEventSetCategoryCarouselIndexInstant(int index)
        {
            EventSetCategoryCarouselIndexInstant?.Invoke(index);
        }
        
        private void InvokeEventSetCategoryCarouselIndexSmooth(int index)
        {
            EventSetCategoryCarouselIndexSmooth?.Invoke(index);
        }

        private void InvokeEventWindowModeChangedFromMainScreen(PCTechTreeWindowModel.ECategoryActiveMode categoryMode)
        {
            EventWindowModeChangedFromMainScreen?.Invoke(categoryMode);
        }

        private void InvokeEventWindowModeChangedFromLink()
        {
            EventWindowModeChangedFromLink?.Invoke();
        }

        private void InvokeEventScrollCategoryProvideDirection(int direction)
        {
            EventScrollCategoryProvideDirection?.Invoke(direction);
        }
    }
}
