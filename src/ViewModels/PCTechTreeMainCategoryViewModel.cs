/*
 * Binds a tech tree category asset to one category tile: its name key, two sprites, a grid-edge
 * offset for the background, perk counts and a localized new-technologies label. Counts come from
 * PerksInCategory, which Set fills, only when empty, by copying the lists of other category view
 * models in the window that share the same category ID. Set, OnPerkClick and RefreshViewModel end
 * by raising the base model-changed event so bindings re-read; the margin and asset methods only
 * forward to serialized UnityEvents.
 */
using PC.TechTree;
using PC.Extensions;
using I2.Loc;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using VM.MVVM;
using UnityEngine.Events;
using Zenject;


namespace PC.ViewModels
{
    public class PCTechTreeMainCategoryViewModel : MVVMGenericDefaultViewModel<PCTechTreeCategoryAsset>
    {
        /// <summary>
        /// Members start at 1, so a raw value of 0 matches none and falls to the zero-offset
        /// default branch in both offset getters.
        /// </summary>
        public enum EPositionInGrid
        {
            First = 1,
            Middle = 2,
            Last = 3
        }

        public PCTechTreeCategoryAsset CategoryAsset => Model;
        /// <summary>
        /// With these defaults the first row gets +200 on Y and the last -200; the first column
        /// gets +80 on X and the last -80; middle positions get 0.
        /// </summary>
        [SerializeField]
        private float YOffsetForFirstRow = 200;
        [SerializeField]
        private float YOffsetForLastRow = -200;
        [SerializeField]
        private float XOffsetForFirstColumn = 80;
        [SerializeField]
        private float XOffsetForLastColumn = -80;
        /// <summary>
        /// Every count property below recomputes from this list on each read, so changes show after
        /// the next refresh event.
        /// </summary>
        public List<PCTechTreePerk> PerksInCategory = new();
        public EPositionInGrid RowInGrid = EPositionInGrid.Middle;
        public EPositionInGrid ColumnInGrid = EPositionInGrid.Middle;
        [Inject]
        private PCTechTreeManager TechTreeManager;
        [MVVMBidingAttribute]
        public string NameKey => Model.Data.NameKey;
        [MVVMBidingAttribute]
        public Sprite CategoryBackground => Model.Background;
        [MVVMBidingAttribute]
        public Sprite CategoryForeground => Model.Foreground;
        /// <summary>
        /// Example with defaults: RowInGrid First and ColumnInGrid Last give (-80, 200); Middle for
        /// both gives (0, 0).
        /// </summary>
        [MVVMBidingAttribute]
        public Vector2 BackgroundAnchoredPosition => new(GetColumnOffset(), GetRowOffset());

        [SerializeField]
        private UnityEvent EventSetActiveState;
        [SerializeField]
        private UnityEvent EventSetInactiveState;
        [SerializeField]
        private PCTechTreeWindowViewModel TechTreeWindowViewModel;
        [SerializeField]
        private UnityEvent<PCTechTreeCategoryAsset> EventProvideCategoryAsset;
        [SerializeField]
        private HorizontalLayoutGroup CategoryText;
        public GameObject TitleGameObjectForOnboarding;

        /// <summary>
        /// For a null model the field is cleared, the perk list is left unchanged and no change
        /// event is raised.
        /// </summary>
        public override void Set(PCTechTreeCategoryAsset model)
        {
            Model = model;

            if (model == null)
                return;

            FillPerkListIfEmpty();

            base.InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Without a TechTreeWindowViewModel assigned, the list stays as it is.
        /// </summary>
        public void FillPerkListIfEmpty()
        {
            // Copies perks from every other window category with the same ID; it
            // runs only while the list is empty, so a filled list is never re-copied.
            if (PerksInCategory.IsNullOrEmpty() && TechTreeWindowViewModel)
                foreach (PCTechTreeMainCategoryViewModel tempCategoryViewModel in TechTreeWindowViewModel.CategoriesViewModelsList)
                {
                    // Comparing by category ID lets several view models for the same category
                    // share perks; if more than one sibling matches, each list is appended in
                    // window order.
                    if (tempCategoryViewModel != this && tempCategoryViewModel.CategoryAsset.Data.ID == Model.Data.ID)
                        PerksInCategory.AddRange(tempCategoryViewModel.PerksInCategory);
                }

        }

        /// <summary>
        /// A click only re-raises the change event, so counts and labels reflect the perk's new
        /// state.
        /// </summary>
        public void OnPerkClick()
        {
            RefreshViewModel();
        }

        private float GetRowOffset()
        {
            return RowInGrid switch
            {
                EPositionInGrid.First => YOffsetForFirstRow,
                EPositionInGrid.Last => YOffsetForLastRow,
                EPositionInGrid.Middle => 0,
                _ => 0
            };
        }

        private float GetColumnOffset()
        {
            return ColumnInGrid switch
            {
                EPositionInGrid.First => XOffsetForFirstColumn,
                EPositionInGrid.Last => XOffsetForLastColumn,
                EPositionInGrid.Middle => 0,
                _ => 0
            };
        }

        /// <summary>
        /// Example: perk A unlocked, B locked but purchasable, unlockable and unseen, C the same
        /// but seen. That gives "1/3", NewAvailable 1 and the seen-by-player count 2.
        /// </summary>
        private int UnlockedTechTreePerksInCategoryCount => PerksInCategory.Count(p => !p.IsLocked());
        private int TechTreePerksInCategoryCount => PerksInCategory.Count();
        private int NewAvailableTechTreePerksInCategory => PerksInCategory.Count(p => !p.GetIsSeenByPlayer && p.IsPurchasable && p.CanUnlock());
        /// <summary>
        /// Despite its name, counts purchasable, unlockable perks whether seen or not, so it is
        /// never below NewAvailableTechTreePerksInCategory.
        /// </summary>
        private int NewAvailableTechTreePerksInCategorySeenByPlayer => PerksInCategory.Count(p => p.IsPurchasable && p.CanUnlock());
        [MVVMBidingAttribute]
        public string UnlockedToLockedString => $"{UnlockedTechTreePerksInCategoryCount}/{TechTreePerksInCategoryCount}";
        [MVVMBidingAttribute]
        public string NewAvailableTechTreePerksInCategoryString => $"{NewAvailableTechTreePerksInCategorySeenByPlayer}";
        [MVVMBidingAttribute]
        public bool ShowNewPerksAvailable => NewAvailableTechTreePerksInCategory > 0;
        [MVVMBidingAttribute]
        public bool ShowNewPerksAvailableAfterPlayerSawTechTree => NewAvailableTechTreePerksInCategorySeenByPlayer > 0;
        [MVVMBidingAttribute]
        public string NotificationStatusesForCategory
        {
            get
            {
                // A fresh dictionary per read; the "Value" key supplies the placeholder value to
                // the translation lookup.
                Dictionary<string, string> tempReplacementDictionary = new();
                string tempString = "";
                // Stays empty unless some available perk is still unseen; the label then shows the
                // unseen count, not the total shown by NewAvailableTechTreePerksInCategoryString.
                if (ShowNewPerksAvailable)
                {
                    tempReplacementDictionary.Add("Value", NewAvailableTechTreePerksInCategory.ToString());
                    tempString += LocalizationStaticKeys.TECHTREE_NewTechnologiesLabel.GetTranslationFromId(tempReplacementDictionary);
                }
                return tempString;
            }
        }

        public void RefreshViewModel()
        {
            base.InvokeEventModelViewChanged();
        }

        public void InvokeEventProvideCategoryAsset()
        {
            EventProvideCategoryAsset?.Invoke(CategoryAsset);
        }

        /// <summary>
        /// These two methods only raise the wired events; listeners do the visual switch.
        /// </summary>
        public void SetActiveMargins()
        {
            EventSetActiveState?.Invoke();
        }

        public void SetInactiveMargins()
        {
            EventSetInactiveState?.Invoke();
        }
    }
}
