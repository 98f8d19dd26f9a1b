/*
 * Binds a single output row by passing through the icon and the preformatted amount held in a
 * PCProductionOutputResourceModel, which PCProductionOutputDataViewModel fills once per product.
 */
using PC.Buildings;
using PC.Conditions;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCProductionOutputResourceViewModel :
        MVVMGenericDefaultViewModel<PCProductionOutputResourceModel>
    {
        [MVVMBiding]
        public Sprite ProductionDailySingleResourceIcon
        {
            get { return Model.ResourceIcon; }
        }
        
        [MVVMBiding]
        public string ProductionDailySingleResourceString
        {
            get { return Model.ProductionOutputString; }
        }
    }
    
    public class PCProductionOutputResourceModel
    {
        public Sprite ResourceIcon;

        /// <summary>
        /// Already formatted with one decimal place, so the view shows it as is.
        /// </summary>
        public string ProductionOutputString;
    }
}
