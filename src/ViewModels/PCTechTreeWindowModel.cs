/*
 * Holds the tech tree window's shared state: the list of main category view models and which one,
 * if any, is active. The active category is an enum whose values 1 to 6 map to list indices 0 to
 * 5, with None for no category. Changing the mode raises a window-mode event only when the value
 * actually changes. Carousel, scroll and link events tell listeners how the change came about.
 * Lookups by category asset use the list position of the first view model holding that asset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PC.TechTree;
using Zenject;

namespace PC.ViewModels
{
    public class PCTechTreeWindowModel
    {
        public event Action EventWindowModeChanged;
        public event Action<int> EventSetCategoryCarouselIndexInstant;
        public event Action<int> EventSetCategoryCarouselIndexSmooth;
        
        public event Action<ECategoryActiveMode> EventWindowModeChangedFromMainScreen;
        public event Action<int> EventScrollCategoryProvideDirection;
        public event Action EventWindowModeChangedFromLink;

        public void InvokeEventWindowModeChangedFromMainScreen(ECategoryActiveMode category)
        {
            EventWindowModeChangedFromMainScreen?.Invoke(category);
        }
        
        public List<PCTechTreeMainCategoryViewModel> CategoriesViewModelList = new List<PCTechTreeMainCategoryViewModel>();

        /// <summary>
        /// Backing field, changed only through TrySetActiveCategoryMode so that the change event
        /// stays in step with the value.
        /// </summary>
        private ECategoryActiveMode _ActiveCategoryMode;

        public ECategoryActiveMode ActiveCategoryMode
        {
            get
            {
                return _ActiveCategoryMode;
            }
            set
            {
                TrySetActiveCategoryMode(value);
                // Converts the mode to a list index. Category1 gives 0, and None gives -1, which
                // is skipped. The instant carousel event fires even when the mode was already set.
                var categoryIndex = (int) value - 1;
                if (categoryIndex >= 0)
                {
                    EventSetCategoryCarouselIndexInstant?.Invoke(categoryIndex);
                }
            }
        }
        
        private void TrySetActiveCategoryMode(ECategoryActiveMode mode)
        {
            if (_ActiveCategoryMode == mode) 
                return;
            
            _ActiveCategoryMode = mode;
            EventWindowModeChanged?.Invoke();
        }

        public bool IsCategoryActive(PCTechTreeCategoryAsset categoryAsset)
        {
            // If no view model holds the asset, FirstOrDefault yields null and IndexOf returns -1.
            var categoryIndex = CategoriesViewModelList.IndexOf(CategoriesViewModelList.FirstOrDefault(c => c.CategoryAsset == categoryAsset));
            // An asset that is not in the list counts as active.
            if (categoryIndex < 0)
                return true;

            return ActiveCategoryMode == (ECategoryActiveMode) (categoryIndex + 1);
        }

        public void ActivateCategoryForAsset(PCTechTreeCategoryAsset categoryAsset, bool setCategoryNameCarouselPositionSmooth = false)
        {
            var categoryIndex = CategoriesViewModelList.IndexOf(CategoriesViewModelList.FirstOrDefault(c => c.CategoryAsset == categoryAsset));
            if (categoryIndex < 0) 
                return;

            var categoriesDiffenceBetweenCurrentAndNewOne = 0;
            
            // Signed step from the current mode to the target. For example, Category2 to index 4
            // gives (4 + 1) - 2 = 3. From None, the step is simply index + 1.
            categoriesDiffenceBetweenCurrentAndNewOne = (categoryIndex + 1) - (int)ActiveCategoryMode;

            // The plain path goes through the property setter, which raises the instant carousel
            // event. The smooth path bypasses the setter so that only the smooth carousel event
            // fires.
            if (setCategoryNameCarouselPositionSmooth == false)
            {
                ActiveCategoryMode = (ECategoryActiveMode)(categoryIndex + 1);
            }
            else
            {
                TrySetActiveCategoryMode((ECategoryActiveMode)(categoryIndex + 1));
                EventSetCategoryCarouselIndexSmooth?.Invoke(categoryIndex);
            }
            
            if (setCategoryNameCarouselPositionSmooth == false)
            {
                EventWindowModeChangedFromLink?.Invoke();
            }
            else
            {
                EventScrollCategoryProvideDirection?.Invoke(categoriesDiffenceBetweenCurrentAndNewOne);
            }
        }
        
        public bool IsAnyCategoryActive => _ActiveCategoryMode != ECategoryActiveMode.None;
        public bool NoCategoryActive => _ActiveCategoryMode == ECategoryActiveMode.None;
        public bool Category1Active => _ActiveCategoryMode == ECategoryActiveMode.Category1;
        public bool Category2Active => _ActiveCategoryMode == ECategoryActiveMode.Category2;
        public bool Category3Active => _ActiveCategoryMode == ECategoryActiveMode.Category3;
        public bool Category4Active => _ActiveCategoryMode == ECategoryActiveMode.Category4;
        public bool Category5Active => _ActiveCategoryMode == ECategoryActiveMode.Category5;
        public bool Category6Active => _ActiveCategoryMode == ECategoryActiveMode.Category6;
        

        /// <summary>
        /// None must stay 0 and CategoryN must equal N, because the code converts between modes and
        /// list indices by adding or subtracting 1.
        /// </summary>
        public enum ECategoryActiveMode
        {
            None,
            Category1,
            Category2,
            Category3,
            Category4,
            Category5,
            Category6
        }
    }
}
