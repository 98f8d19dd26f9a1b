/*
 * Passes a law-tree category's localization key, color and background image from its data straight
 * to the view.
 */
using PC.Laws;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCLawTreeCategoryViewModel : MVVMGenericDefaultViewModel<PCLawManager.CategoryData>
    {
        [MVVMBiding] public string NameKey => Model.LocalizationKey;
        [MVVMBiding] public Color Color => Model.Color;
        [MVVMBiding] public Sprite BackgroundImage => Model.BackgroundImage;
    }
}
