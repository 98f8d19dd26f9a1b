/*
 * Binds a tribe ideology emblem to UI: a custom icon when one exists, otherwise the first
 * attribute sprite, plus a second attribute sprite when one is available.
 */
using PC.GameManagers;
using UnityEngine;
using VM.MVVM;

namespace PC
{
    public class PCCitizenTribeIdeologyEmblemViewModel : MVVMGenericDefaultViewModel<Citizens.PCCitizenTribeIdeologyEmblem>
    {
        [MVVMBiding]
        public Citizens.PCCitizenTribeIdeologyEmblem Emblem => Model;

        [MVVMBiding] 
        public bool IsOn => true;

        [MVVMBiding] 
        public bool IsCustomEmblem => Model.GetEmblemIcon != null;

        /// <summary>
        /// Without a custom icon, GetAttributes must hold at least one sprite, since index 0 is
        /// read.
        /// </summary>
        [MVVMBiding]
        public Sprite MainEmblemSprite => IsCustomEmblem ? Model.GetEmblemIcon : Model.GetAttributes[0];

        /// <summary>
        /// A secondary sprite is shown only for non-custom emblems with at least two attributes,
        /// which makes the index-1 read below valid.
        /// </summary>
        [MVVMBiding]
        public bool IsSecondaryEmblem => !IsCustomEmblem && Model.GetAttributes.Count > 1;

        [MVVMBiding]
        public Sprite SecondaryEmblemSprite => !IsSecondaryEmblem ? null : Model.GetAttributes[1];

    }
}
