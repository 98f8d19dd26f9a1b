/*
 * Exposes one high need of a tribe to bound UI: whether the tribe has unlocked it, how many of the
 * tribe's matching need instances are above their first status threshold, and that share as a
 * rounded percentage plus localized strings. Model is the need asset, and Tribe must be set before
 * the fulfillment members are read, because they walk Tribe.Citizens directly. NeedActive gates
 * most outputs: when it is false the entry is dimmed, the percentage reads zero and the text turns
 * into a warning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using DG.Tweening;
using Object = UnityEngine.Object;
using PC.Extensions;
using UnityEngine;
using UnityEngine.UI;
using VM;
using VM.MVVM;
using Zenject;

namespace PC
{
    [MVVMBiding]
    public class PCCitizenHighNeedViewModel : MVVMGenericDefaultViewModel<Citizens.Needs.PCCitizenNeedAsset>
    {
        [Inject]
        private Traits.PCTraitsManager TraitsManager;

        public Citizens.PCCitizenTribe Tribe { get; set; }

        [MVVMBiding]
        public float VisibilityValue
        {
            get
            {
                // A locked need is drawn at 0.2 opacity instead of being hidden, so it stays
                // visible but dimmed.
                if (!NeedActive) return 0.2f;
                return 1f;
            }
        }

        [MVVMBiding]
        public Sprite Icon => Model.GetIcon;

        [MVVMBiding]
        public string NeedName => Model.Data.Name;

        /// <summary>
        /// Counts, across every citizen of Tribe, the need instances whose ID equals the model's ID
        /// and whose Value is strictly greater than the first threshold; a value equal to the
        /// threshold does not count.
        /// </summary>
        public int NeedFulfillmentCount
        {
            get
            {
                int counter=0;
                // Where keeps citizens holding this need, and SelectMany flattens their matching
                // instances, so a citizen with two instances of the same ID contributes both.
                IEnumerable<Citizens.Needs.PCCitizenNeedInstance> weHave = Tribe.Citizens
                    .Where(citizen => citizen.NeedManager.Needs.Any((need1 => need1.Data.ID == Model.Data.ID)))
                    .SelectMany(citizen => citizen.NeedManager.Needs.Where(need => need.Data.ID == Model.Data.ID));

                if (weHave != null)
                {
                    foreach (var need in weHave)
                    {
                        if (need == null) continue;

                        // StatusesThreshold must hold at least one entry, since index 0 is read
                        // for every instance.
                        if (need.Value > need.Data.StatusesThreshold[0].Item1)
                        {
                            ++counter;
                        }
                    }

                }

                return counter;
            }
        }

        /// <summary>
        /// Fraction of matching instances above the first threshold, in the range 0 to 1; for
        /// example, 5 matching instances with 3 above the threshold give 3 / 5 = 0.6.
        /// </summary>
        public float NeedFulfillmentValue
        {
            get
            {
                int allValidNeeds=0;
                // counter is a float so the division below is floating point; with two ints, 3 / 5
                // would be 0.
                float counter=0;
                IEnumerable<Citizens.Needs.PCCitizenNeedInstance> weHave = Tribe.Citizens
                    .Where(citizen => citizen.NeedManager.Needs.Any((need1 => need1.Data.ID == Model.Data.ID)))
                    .SelectMany(citizen => citizen.NeedManager.Needs.Where(need => need.Data.ID == Model.Data.ID));

                if (weHave != null)
                {
                    foreach (var need in weHave)
                    {
                        // Null entries are skipped before allValidNeeds is incremented, so they
                        // count in neither the numerator nor the denominator.
                        if (need == null) continue;

                        if (need.Value > need.Data.StatusesThreshold[0].Item1)
                        {
                            ++counter;
                        }
                        
                        ++allValidNeeds;
                    }

                }

                float fulfillmentFraction = 0;
                
                // With no matching instances the result stays 0 instead of dividing by zero.
                if(allValidNeeds!=0)
                {
                    fulfillmentFraction = counter / allValidNeeds;
                }
                
                return fulfillmentFraction;
            }
        }
        
        [MVVMBiding]
        public bool NeedActive 
        { 
            get
            {
                // Either reference being missing makes the need read as inactive.
                if (Model && Tribe)
                {
                    return Tribe.UnlockedHighNeedsIds.Contains(Model.Data.ID);
                }

                return false;
            }
        }
        
        [MVVMBiding]
        public float NeedFulfillmentPercentage
        {
            get
            {
                if (NeedActive == false) return 0;

                // Rounds to two places, so 0.666… becomes 0.67, which the "P0" format later shows
                // as a whole-number percentage.
                return (float)Math.Round(NeedFulfillmentValue, 2);
            }
        }

        [MVVMBiding]
        public string NeedFulfillmentString
        {
            get
            {
                // Any null reference while building the text, such as an unset Model or Tribe,
                // yields an empty string instead of an exception in the binding.
                try
                {
                    const string sub2 = "";
                    Dictionary<string, string> parameters = new Dictionary<string, string>()
                    {
                        {"NeedFulfillmentCount", NeedFulfillmentCount.ToString()},
                        {"NeedName", Model.Data.Name},
                    };
                    // The parameter dictionary is built in both branches, but only the active text
                    // uses it; the locked text takes no parameters.
                    return NeedActive
                        ? LocalizationStaticKeys.CITIZEN_Citizen_HaveAccessToNeedFulfillment.GetTranslationFromId(parameters) + sub2
                        : LocalizationStaticKeys.CITIZEN_Citizen_Warning_InsufficientTribeLevel.GetTranslationFromId();
                }
                catch (NullReferenceException)
                {
                    return "";
                }
            }
        }
        
        [MVVMBiding]
        public string NewHighNeedString
        {
            get
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>()
                {
                    {"NeedName", Model.Data.Name},
                };
                // The header embeds the need name through the "NeedName" parameter.
                return LocalizationStaticKeys.CITIZEN_Citizen_HighNeedHeader.GetTranslationFromId(parameters);
            }
        }
        
        [MVVMBiding]
        public string NeedFulfillmentPercentageString
        {
            get
            {
                // A locked need shows "-" instead of "0 %".
                if (NeedActive == false) return "-";
                return NeedFulfillmentPercentage.ToString("P0");
            }
        }
    }
}
