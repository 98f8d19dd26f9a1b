/*
 * Represents one priority level, held as an int Model, in a list owned by a PCPrioritiesViewModel.
 * It shows the level's label, name and icon, and writes the level to the parent's priority when
 * its toggle turns on. EventInitialized reports whether this level is the parent's current level
 * whenever the level or the parent changes.
 */
using PC.Conditions;
using PC.Extensions;
using PC.UI;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;
using Zenject;

namespace PC.ViewModels {

    public class PCPriorityViewModel : MVVMGenericDefaultViewModel<int> {

        [Inject]
        private PCUIPriorityVisualDefinition PriorityVisualDefinition;

        private PCPrioritiesViewModel _PrioritiesView;

        [System.Serializable]
        public class PriorityEvent : UnityEvent<bool> {
        }

        public PriorityEvent EventInitialized;

        /// <summary>
        /// Only a different parent fires EventInitialized and notifies bindings; assigning the same
        /// parent does nothing.
        /// </summary>
        public PCPrioritiesViewModel PrioritiesView {
            get => _PrioritiesView;
            set {
                if (_PrioritiesView != value) {
                    _PrioritiesView = value;
                    EventInitialized?.Invoke(IsCurrentlySelected);
                    InvokeEventModelViewChanged();
                }
            }
        }

        public override void Set(int priority) {
            base.Set(priority);
            // Invoked after base.Set, so IsCurrentlySelected compares against the new Model value.
            EventInitialized?.Invoke(IsCurrentlySelected);
        }

        /// <summary>
        /// False without a parent or a parent priority; otherwise true when the parent's level
        /// equals this Model.
        /// </summary>
        private bool IsCurrentlySelected {
            get {
                if (PrioritiesView == null || PrioritiesView.Priority == null) {
                    return false;
                }

                return PrioritiesView.Priority.GetPriority() == Model;
            }
        }

        [MVVMBiding]
        public string PriorityLabel => (Model + 1).ToString();

        /// <summary>
        /// Only a true value writes the level, so turning the toggle off changes nothing.
        /// </summary>
        public void ChangePriorityToggle(bool value) {
            if (value) PrioritiesView.Priority.SetPriority(Model);
        }

        [MVVMBiding]
        public string PriorityName {
            get {
                switch (Model) {
                    case 0:
                    default:
                        return LocalizationStaticKeys.BUILDINGPANEL_Priority_VeryLow.GetTranslationFromId();
                    case 1:
                        return LocalizationStaticKeys.BUILDINGPANEL_Priority_Low.GetTranslationFromId();
                    case 2:
                        return LocalizationStaticKeys.BUILDINGPANEL_Priority_Medium.GetTranslationFromId();
                    case 3:
                        return LocalizationStaticKeys.BUILDINGPANEL_Priority_High.GetTranslationFromId();
                    case 4:
                        return LocalizationStaticKeys.BUILDINGPANEL_Priority_VeryHigh.GetTranslationFromId();
                }
            }
        }

        [MVVMBiding]
        public Sprite PriorityIcon => PriorityVisualDefinition.GetIcon(Model);
    }

}
