using System.Collections.Generic;
using UnityEngine;
using VM.MVVM;
using PC.Citizens;

namespace PC.ViewModels
{
    /// <summary>
    /// Shows one tribe with an integer value, such as a per-tribe count.
    /// </summary>
    public class PCTribeToIntViewModel : MVVMGenericDefaultViewModel<KeyValuePair<PCCitizenTribe, int>>
    {
        [MVVMBiding]
        public PCCitizenTribe Tribe => Model.Key;

        [MVVMBiding]
        public Sprite TribeIcon => Tribe.EmblemIcon;

        [MVVMBiding]
        public string TribeName => Tribe.GetName();

        [MVVMBiding]
        public int IntValue => Model.Value;

        [MVVMBiding]
        public string IntValueString => IntValue.ToString();

        /// <summary>
        /// The plus sign is always added, so a negative value reads as "+-3".
        /// </summary>
        [MVVMBiding]
        public string IntValueStringWithAddSymbol => "+" + IntValue.ToString();
    }
}
