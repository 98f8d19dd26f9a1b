/*
 * Supplies bindable values for a fulfillment paired with a preference type that the caller has
 * already resolved, so no tribe is queried here. The preference type indexes the colour and icon
 * maps of the injected needs data manager's visual definition. The fulfillment's data asset
 * provides the icon, names and dislike text.
 */
using System.Collections.Generic;
using PC.Citizens;
using UnityEngine;
using VM.MVVM;
using PC.Commands;
using UnityEngine.UI;
using Zenject;
using PC;
using PC.Citizens.Needs;
using PC.Conditions.View;
using PC.Extensions;
using PC.ViewModels.Citizens.Need;
using Sirenix.OdinInspector;

using static PC.Citizens.Needs.PCCitizenNeedsDataManager;

namespace PC.ViewModels
{
    public class PCTribeLeisureFulfillmentViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCCitizenFulfillmentInstance, ETribeFulfillmentPreferenceType>>
    {
        [Inject]
        private PCCitizenNeedsDataManager NeedsDataManager;
        
        [MVVMBidingAttribute] 
        public Color FulfillmentPreferenceColor => NeedsDataManager.CitizenNeedsVisualDefinition.ColorByFulfillmentPreferenceType[Model.Value];
        [MVVMBidingAttribute] 
        public Sprite FulfillmentPreferenceIcon => NeedsDataManager.CitizenNeedsVisualDefinition.IconByFulfillmentPreferenceType[Model.Value];
        [MVVMBidingAttribute]
        public Sprite FulfillmentIcon => Model.Key.DataAsset.GetIcon;
        [MVVMBidingAttribute]
        public string FulfillmentName => Model.Key.DataAsset.Data.Name;

        /// <summary>
        /// This is private and not marked for binding, so views cannot bind to it.
        /// </summary>
        PCDataActivitiesFulfillmentsTuple Data => Model.Key.Data;
        [MVVMBidingAttribute]
        public string LocalizedFulfillmentName => Model.Key.DataAsset.Data.NameKey.GetTranslationFromId();
        /// <summary>
        /// The dislike text key is translated for every preference type, not only for disliked
        /// fulfillments.
        /// </summary>
        [MVVMBidingAttribute]
        public string DislikeFluffDescription => Model.Key.DataAsset.Data.DislikeFluff.GetTranslationFromId();
    }
}
