/*
 * Supplies bindable display values for one tribe paired with one fulfillment. The key of the pair
 * gives the tribe's colour and emblem, and the value gives the fulfillment's plain and translated
 * names. The tribe's preference type for that fulfillment selects a colour and an icon from the
 * injected needs data manager's visual definition.
 */
using PC.Citizens;
using UnityEngine;
using VM.MVVM;
using PC.Commands;
using UnityEngine.UI;
using Zenject;
using PC;
using PC.Extensions;
using System.Collections.Generic;
using PC.Citizens.Needs;

namespace PC.ViewModels
{
    public class PCTribeFulfillmentViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCCitizenTribe, PCCitizenFulfillmentInstance>>
    {
        [Inject]
        private PCCitizenNeedsDataManager CitizenNeedsDataManager;
        [MVVMBidingAttribute] 
        public Color TribeColor => Model.Key.MainColor;
        [MVVMBidingAttribute] 
        public Color FulfillmentPreferenceColor => CitizenNeedsDataManager.CitizenNeedsVisualDefinition.ColorByFulfillmentPreferenceType[Model.Key.GetTribeFulfillmentPreferenceType(Model.Value)];
        [MVVMBidingAttribute] 
        public Sprite FulfillmentPreferenceIcon => CitizenNeedsDataManager.CitizenNeedsVisualDefinition.IconByFulfillmentPreferenceType[Model.Key.GetTribeFulfillmentPreferenceType(Model.Value)];
        [MVVMBidingAttribute] 
        public string FulfillmentName => Model.Value.DataAsset.Data.Name;
        [MVVMBidingAttribute] 
        public string LocalizedFulfillmentName => Model.Value.DataAsset.Data.NameKey.GetTranslationFromId();

        [MVVMBidingAttribute] 
        public Sprite TribeIcon => Model.Key.EmblemIcon;
        
        
    }
}
