/*
 * Exposes a tribe and its citizen list to bound UI as the tribe, the list, the citizen count as
 * text and the tribe's main color.
 */
using System.Collections.Generic;
using UnityEngine;
using VM.MVVM;
using PC.Citizens;

namespace PC.ViewModels
{
    public class PCCitizenTravelerTribeViewModel : MVVMGenericDefaultViewModel<(PCCitizenTribe tribe, List<PCCitizen> citizens)>
    {
        [MVVMBiding] 
        public PCCitizenTribe Tribe
        {
            get { return Model.tribe; }
        }
        
        [MVVMBiding] 
        public string CitizenCountString
        {
            get { return Model.citizens.Count.ToString(); }
        }
        
        [MVVMBiding]
        public List<PCCitizen> Citizens
        {
            get { return Model.citizens; }
        }

        [MVVMBiding]
        public Color TribeColor
        {
            // Reads through Tribe, so it depends on Model.tribe being set.
            get { return Tribe.MainColor; }
        }
    }
}
