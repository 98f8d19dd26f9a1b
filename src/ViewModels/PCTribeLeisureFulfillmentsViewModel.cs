/*
 * Maps every leisure fulfillment to the tribe's preference for it, derives the disliked subset and
 * provides translated header text. Both dictionaries are built anew on each read from the injected
 * needs data manager's category query.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Citizens;
using UnityEngine;
using VM.MVVM;
using PC.Commands;
using UnityEngine.UI;
using Zenject;
using PC;
using PC.Citizens.Needs;
using PC.Extensions;

using static PC.Citizens.Needs.PCCitizenNeedsDataManager;

namespace PC.ViewModels
{
    public class PCTribeLeisureFulfillmentsViewModel : MVVMGenericDefaultViewModel<PCCitizenTribe>
    {
        [Inject]
        private PCCitizenNeedsDataManager NeedsDataManager;

        [MVVMBidingAttribute] public string Header => LocalizationStaticKeys.BUILDINGPANEL_LeisureModule_Label.GetTranslationFromId();
        [MVVMBidingAttribute] public string HeaderTooltipDescription => LocalizationStaticKeys.BUILDINGPANEL_LeisureModule_Description.GetTranslationFromId();
        
        [MVVMBidingAttribute] public Dictionary<PCCitizenFulfillmentInstance, ETribeFulfillmentPreferenceType> PreferenceTypeByFulfillment
        {
            get
            {
                var dict = new Dictionary<PCCitizenFulfillmentInstance, ETribeFulfillmentPreferenceType>();
                // With no tribe set, an empty dictionary is returned rather than null, so bound
                // views simply get no entries.
                if (Model == null) return dict;
                // The ContainsKey filter is evaluated lazily, element by element, as the loop adds
                // entries. A fulfillment listed twice by the query is therefore added once, and
                // Add never sees a duplicate key.
                foreach (var fulfillment in NeedsDataManager.GetActivityFulfillmentsByCategory(PCDataActivitiesFulfillmentsTuple.ECategory.Leisure).Where(fulfillment => dict.ContainsKey(fulfillment) == false))
                    dict.Add(fulfillment, Model.GetTribeFulfillmentPreferenceType(fulfillment));
                return dict;
            }
        }
        
        [MVVMBidingAttribute]
        public Dictionary<PCCitizenFulfillmentInstance, ETribeFulfillmentPreferenceType> DislikedFulfillmentList => 
            PreferenceTypeByFulfillment.Where(item => item.Value == ETribeFulfillmentPreferenceType.Dislike).ToDictionary(k => k.Key, v => v.Value);
    }
}
