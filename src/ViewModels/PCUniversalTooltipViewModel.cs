/*
 * Backs a general tooltip that can offer to throw away excess of a resource and can list the locks
 * blocking a derelict module's deconstruction. Callers assign ResourceToThrowAway,
 * DeconstructionLocks and UnrestValueStringWithCap directly and then call Set to notify views; the
 * model always counts as present. The lock properties take the redirect perk and tech tree
 * availability from the first lock only, and show a single lock's own texts or a combined list
 * when there are several.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using PC.Conditions;
using PC.Extensions;
using PC.Handlers;
using PC.TechTree;
using PC.UI;
using UnityEngine;
using UnityEngine.Rendering;
using Zenject;

namespace PC.ViewModels
{
    public class PCUniversalTooltipViewModel : VM.MVVM.MVVMViewModel
    {
        /// <summary>
        /// The button shows only when the resource is at or above its limit.
        /// </summary>
        [VM.MVVM.MVVMBiding] public bool ShowThrowResourcesButton => ResourceToThrowAway && ResourceToThrowAway.GetResourceValue() >= ResourceToThrowAway.ResourceLimit;

        [VM.MVVM.MVVMBiding] public string UnrestValueStringWithCap { get; set; }

        public PCResource ResourceToThrowAway { get; set; }
        [VM.MVVM.MVVMBiding] public List<PCDerelictModuleLock> DeconstructionLocks { get; set; }
        [VM.MVVM.MVVMBiding] public bool IsDeconstructionLocked => !DeconstructionLocks.IsNullOrEmpty();
        [VM.MVVM.MVVMBiding] public PCTechTreePerk PerkToRedirect => !DeconstructionLocks.IsNullOrEmpty() ? DeconstructionLocks[0].TechTreePerk : null;
        [VM.MVVM.MVVMBiding] public bool IsTechTreeUnlocked => !DeconstructionLocks.IsNullOrEmpty() && DeconstructionLocks[0].IsTechTreeAvailable;
        [VM.MVVM.MVVMBiding]
        public string UnlockedByButtonTooltipTitle
        {
            get
            {
                if (DeconstructionLocks.IsNullOrEmpty())
                    return "";
                
                // A single lock supplies its own title; several locks share one generic localized
                // title.
                if (DeconstructionLocks.Count == 1)
                    return DeconstructionLocks[0].TooltipContent;
                
                return LocalizationStaticKeys.BUILDINGPANEL_Derelict_Module_UnlockedBy.GetTranslationFromId();
            }
        }
        [VM.MVVM.MVVMBiding]
        public string UnlockedByButtonTooltipDescription
        {
            get
            {
                if (DeconstructionLocks.IsNullOrEmpty())
                    return "";
                
                if (DeconstructionLocks.Count == 1)
                    return DeconstructionLocks[0].TooltipContentDescription;

                StringBuilder allPerksWithDescription = new StringBuilder("");
                foreach (var deconstructionLock in DeconstructionLocks)
                {
                    // A blank line goes before every entry but the first, judged by whether
                    // anything has been written yet; each entry reads as title, dash, description.
                    if (!allPerksWithDescription.ToString().IsNullOrEmpty())
                        allPerksWithDescription.Append("\n\n");
                    allPerksWithDescription.Append(deconstructionLock.TooltipContent);
                    allPerksWithDescription.Append(" - ");
                    allPerksWithDescription.Append(deconstructionLock.TooltipContentDescription);
                }

                return allPerksWithDescription.ToString();
            }
        }
        
        [VM.MVVM.MVVMBiding] public Sprite ResourceToThrowIcon => ResourceToThrowAway ? ResourceToThrowAway.Icon : null;
        [VM.MVVM.MVVMBiding]
        public string ResourcesToThrowAmountString
        {
            get
            {
                StringBuilder builder = new StringBuilder("");

                if (ResourceToThrowAway)
                {
                    int value = ResourceToThrowAway.GetResourceValue();
                    int cap = ResourceToThrowAway.ResourceLimit;
                    // The shown amount is the excess over the cap plus a tenth of the cap, rounded
                    // up: value 110 with cap 100 gives 110 - 100 + 10 = 20, shown as "-20". With
                    // no resource the string is empty.
                    int amountToThrowAway = Mathf.CeilToInt((float)(value - cap + cap * 0.1));
                    
                    builder.Append("-");
                    builder.Append(amountToThrowAway);
                }

                return builder.ToString();
            }
        }
        public void ThrowAwayResource()
        {
            if (!ResourceToThrowAway)
                return;
            
            int value = ResourceToThrowAway.GetResourceValue();
            int reservedValue = ResourceToThrowAway.GetReservedValue();
            int cap = ResourceToThrowAway.ResourceLimit;
            // Starts from the same target as the shown amount, then limits it so the remaining
            // value never drops below the reserved value. Value 110, cap 100, reserved 100: the
            // target is 20, the remainder is max(90, 100) = 100, so only 10 is removed, which is
            // less than the "-20" shown.
            float amountToThrowAway = (float)(value - cap + cap * 0.1);
            amountToThrowAway = value - Math.Max(value - amountToThrowAway, reservedValue);
            // Rounded up before subtracting, so a fractional target removes one whole unit more.
            int roundUp = Mathf.CeilToInt(amountToThrowAway);

            ResourceToThrowAway.ChangeResourceValue(-roundUp);
            InvokeEventModelViewChanged();
        }

        public void Set()
        {
            InvokeEventModelViewChanged();
        }

        protected override bool IsModelNotNull()
        {
            return true;
        }
    }
}
