/*
 * Formats an integer unrest change for display as a signed string and a matching color.
 */
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCUnrestViewModel : MVVMGenericDefaultViewModel<int>
    {
        [SerializeField] private Color UnrestColorPositive = new Color (0.23137255f, 0.8313726f, 0.11372549f);
        [SerializeField] private Color UnrestColorNegative = new Color (0.8313726f, 0.23921569f, 0.11372549f);
        [SerializeField] private Color UnrestColorNeutral = new Color (0.9490196f, 0.9372549f, 0.9137255f);
        

        private int UnrestValueChange => Model;

        /// <summary>
        /// Positive values get an explicit plus sign, and negatives already carry a minus. For
        /// example, 3 gives "+3", -2 gives "-2" and 0 gives "0".
        /// </summary>
        [VM.MVVM.MVVMBidingAttribute]
        public string UnrestValueChangeString => $"{(UnrestValueChange > 0 ? "+" : "")}{UnrestValueChange}";

        /// <summary>
        /// A rise (&gt;0) uses UnrestColorNegative, a drop uses UnrestColorPositive, and zero uses
        /// the neutral color.
        /// </summary>
        [VM.MVVM.MVVMBidingAttribute]
        public Color UnrestColorBasedOnChange => UnrestValueChange > 0 ? UnrestColorNegative :
            UnrestValueChange == 0 ? UnrestColorNeutral : UnrestColorPositive; 

        [VM.MVVM.MVVMBidingAttribute]
        public Color UnrestColorPositiveBind => UnrestColorPositive;
        
        [VM.MVVM.MVVMBidingAttribute]
        public Color UnrestColorNegativeBind => UnrestColorNegative;
        
        [VM.MVVM.MVVMBidingAttribute]
        public Color UnrestColorNeutralBind => UnrestColorNeutral;
    }
}
