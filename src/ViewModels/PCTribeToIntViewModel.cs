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
        /// The plus sign is added unless the value is negative, which keeps its own sign: "-3".
        /// </summary>
        [MVVMBiding]
        public string IntValueStringWithAddSymbol => (IntValue < 0 ? "" : "+") + IntValue.ToString();
    }
}
