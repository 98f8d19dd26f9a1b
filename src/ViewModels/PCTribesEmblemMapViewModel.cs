/*
 * Fills four fixed emblem slots with the tribes other than SelectedTribe and gives each slot a
 * relation value against SelectedTribe. The tribe list is rebuilt on every property read from the
 * manager model: active tribes sorted by arrive tick, keeping only those with citizens. Binding
 * subscribes a refresh to each tribe's active-state event, so activation changes reach the view.
 */
using System.Collections.Generic;
using System.Linq;
using VM.MVVM;
using PC.Citizens;

namespace PC.ViewModels
{
    public class PCTribesEmblemMapViewModel : MVVMGenericDefaultViewModel<PCCitizenManager>
    {

        private List<PCCitizenTribe> TribesInGame
        {
            get
            {
                // Tribes with no citizens are left out, and SelectedTribe is removed from the
                // list, so slots are numbered among the remaining tribes.
                var result = Model.GetActiveTribesListSortedByArriveTick().Where(t => t.Citizens.Count > 0).ToList();
                result.Remove(SelectedTribe);
                return result;
            }
        }

        /// <summary>
        /// Slots take list positions 0 to 3 in arrive order, and a slot past the end of the list is
        /// null. With three other tribes, Tribe4 is null.
        /// </summary>
        [MVVMBiding] public PCCitizenTribe Tribe1 { get => Tribe1Available ? TribesInGame.ElementAt(0) : null; }
        [MVVMBiding] public PCCitizenTribe Tribe2 { get => Tribe2Available ? TribesInGame.ElementAt(1) : null; }
        [MVVMBiding] public PCCitizenTribe Tribe3 { get => Tribe3Available ? TribesInGame.ElementAt(2) : null; }
        [MVVMBiding] public PCCitizenTribe Tribe4 { get => Tribe4Available ? TribesInGame.ElementAt(3) : null; }

        private bool Tribe1Available => TribesInGame.Count > 0;
        private bool Tribe2Available => TribesInGame.Count > 1;
        private bool Tribe3Available => TribesInGame.Count > 2;
        private bool Tribe4Available => TribesInGame.Count > 3;
        private bool Tribe5Available => TribesInGame.Count > 4;

        /// <summary>
        /// A slot is active when it holds a tribe that is not SelectedTribe.
        /// </summary>
        [MVVMBiding] public bool Tribe1Active => Tribe1 && Tribe1 != SelectedTribe;
        [MVVMBiding] public bool Tribe2Active => Tribe2 && Tribe2 != SelectedTribe;
        [MVVMBiding] public bool Tribe3Active => Tribe3 && Tribe3 != SelectedTribe;
        [MVVMBiding] public bool Tribe4Active => Tribe4 && Tribe4 != SelectedTribe;

        [MVVMBiding]
        public PCCitizenTribe SelectedTribe { get; set; }

        /// <summary>
        /// SelectedTribe must be set before a relation is read for a filled slot.
        /// </summary>
        private Dictionary<PCCitizenTribe, PCCitizenTribeRelation> _SelectedTribeRelations => SelectedTribe.GetRelations();

        /// <summary>
        /// Gives |value - 100| / 100: a relation value of 100 gives 0, and 25 gives 0.75. An empty
        /// slot gives -1.
        /// </summary>
        [MVVMBiding] public float TribeRelation1 { get => Tribe1Active ? (System.Math.Abs(_SelectedTribeRelations[Tribe1].GetValue() - 100.0f) / 100.0f) : -1.0f;}
        [MVVMBiding] public float TribeRelation2 { get => Tribe2Active ? (System.Math.Abs(_SelectedTribeRelations[Tribe2].GetValue() - 100.0f) / 100.0f) : -1.0f;}
        [MVVMBiding] public float TribeRelation3 { get => Tribe3Active ? (System.Math.Abs(_SelectedTribeRelations[Tribe3].GetValue() - 100.0f) / 100.0f) : -1.0f;}
        [MVVMBiding] public float TribeRelation4 { get => Tribe4Active ? (System.Math.Abs(_SelectedTribeRelations[Tribe4].GetValue() - 100.0f) / 100.0f) : -1.0f;}

        public override void Set(PCCitizenManager model)
        {
            BindToModel(model);
            InvokeEventModelViewChanged();
        }

        private void BindToModel(PCCitizenManager model)
        {
            // A null manager or the manager already bound leaves the subscriptions unchanged; the
            // view is still notified by Set.
            if (model == null)
                return;
            if (Model == model)
                return;

            UnbindFromModel();
            // The method group resolves to the Refresh overload that takes a tribe, which matches
            // the event's signature.
            model.GetTribes().ForEach(tribe => tribe.EventActiveStateChanged += Refresh);
            Model = model;
        }

        public void Refresh()
        {
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// Overload that fits the active-state event; it ignores the tribe and refreshes the whole
        /// view.
        /// </summary>
        public void Refresh(PCCitizenTribe a)
        {
            Refresh();
        }

        private void UnbindFromModel()
        {
            if (!Model)
                return;
            // Removes the handlers from the tribes as returned now, mirroring the subscription in
            // BindToModel.
            Model.GetTribes().ForEach(tribe => tribe.EventActiveStateChanged -= Refresh);
            Model = null;
        }

        private void OnDisable()
        {
            UnbindFromModel();
            Model = null;
        }
    }
}
