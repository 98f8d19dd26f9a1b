/*
 * Wraps the injected tech tree manager for bindings and tracks which perk is being inspected.
 * Zenject calls Initialize to set the model, Refresh sets the same model again, and
 * SetInspectedTechTreePerk stores a perk and raises the change event.
 */
using PC.TechTree;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCTechTreeManagerViewModel : MVVMGenericDefaultViewModel<PCTechTreeManager> 
    {
        /// <summary>
        /// Stays null until SetInspectedTechTreePerk is called; passing null clears it.
        /// </summary>
        private PCTechTreePerk _inspectedTechTreePerk;

        [MVVMBidingAttribute]
        public PCTechTreePerk InspectedTechTreePerk => _inspectedTechTreePerk;


        [Zenject.Inject]
        private void Initialize(PCTechTreeManager manager)
        {
            Set(manager);
        }

        public void Refresh()
        {
            Set(Model);
        }

        public void SetInspectedTechTreePerk(PCTechTreePerk perk)
        {
            _inspectedTechTreePerk = perk;
            InvokeEventModelViewChanged();
        }
    }
}
