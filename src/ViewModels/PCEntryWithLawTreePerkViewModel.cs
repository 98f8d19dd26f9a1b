/*
 * Binds a list entry to a required law, exposing the law and whether the law tree is unlocked. A
 * button handler raises EventFocusOnLawPerk with that law, so listeners can focus on it.
 */
using PC.Laws;
using PC.Buildings;
using VM.MVVM;
using UnityEngine.Events;

namespace PC.ViewModels
{
    public class PCEntryWithLawTreePerkViewModel : PCEntryWithTypeViewModel
    {
        public UnityEvent<PCLaw> EventFocusOnLawPerk;
        [MVVMBiding] public PCLaw LawPerk => (Model as PCEntryWithLawTreePerkModel)?.LawPerk;
        /// <summary>
        /// This is false when the model is missing or is not a PCEntryWithLawTreePerkModel.
        /// </summary>
        [MVVMBiding] public bool LawTreeAccessUnlocked => Model is PCEntryWithLawTreePerkModel entryWithModel && entryWithModel.LawTreeAccessUnlocked;

        /// <summary>
        /// Does nothing when there is no law, so listeners never receive null.
        /// </summary>
        public void OnFocusOnRequiredLawButton()
        {
            if (LawPerk != null)
            {
                EventFocusOnLawPerk?.Invoke(LawPerk);
            }
        }
    }
    public class PCEntryWithLawTreePerkModel : PCEntryWithTypeModel
    {
        public PCLaw LawPerk;
        public bool LawTreeAccessUnlocked;
    }
}
