/*
 * Binds a list entry to a required tech tree perk. A button handler raises EventFocusOnPerk with
 * that perk, and does nothing when the model has no perk.
 */
using UnityEngine.Events;
using VM.MVVM;
using PC.TechTree;

namespace PC.ViewModels
{
    public class PCEntryWithTechTreePerkViewModel : PCEntryWithTypeViewModel
    {
        public UnityEvent<PCTechTreePerk> EventFocusOnPerk;
        [MVVMBiding] public PCTechTreePerk TechTreePerk => (Model as PCEntryWithTechTreePerkModel)?.TechTreePerk;

        public void OnFocusOnRequiredTechButton()
        {
            if (TechTreePerk != null)
            {
                EventFocusOnPerk?.Invoke(TechTreePerk);
            }
        }
    }

    public class PCEntryWithTechTreePerkModel : PCEntryWithTypeModel
    {
        public PCTechTreePerk TechTreePerk;
    }
}
