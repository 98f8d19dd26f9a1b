/*
 * Exposes a tribe's emblem and translated name and description for a tooltip.
 */
using PC.Citizens;
using PC.Citizens.Needs;
using PC.Extensions;
using PC.Laws;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels.Tribes
{
    public class PCSimplifiedCitizenTribeViewModel : MVVMGenericDefaultViewModel<PCCitizenTribe>
    {
        /// <summary>
        /// These read Model without a null check, so a tribe must be set first.
        /// </summary>
        [MVVMBiding] public Sprite Emblem => Model.EmblemIcon;
        [MVVMBiding] public string TribeTooltipHeader => Model.GetNameKey().GetTranslationFromId();
        [MVVMBiding] public string TribeTooltipDescription => Model.GetDescriptionKey().GetTranslationFromId();
    }
}
