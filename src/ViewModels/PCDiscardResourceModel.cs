/*
 * Tracks one resource's held amount against the amount picked for discarding, firing a change
 * event on every discard assignment; the pick-all toggle stashes the earlier pick so turning it
 * off puts it back.
 */
using UnityEngine.Events;

namespace PC.ViewModels
{
    public class PCDiscardResourceModel
    {
        public int ResourceValue;
        
        private int _DiscardValue;

        public event UnityAction EventDiscardValueChanged;

        public int DiscardValue
        {
            get => _DiscardValue;
            set
            {
                _DiscardValue = value;
                EventDiscardValueChanged?.Invoke();
            }
        }

        private int _CachedDiscardValue;

        public void PickAllToggled(bool toggle)
        {
            if (toggle)
            {
                _CachedDiscardValue = DiscardValue;
                DiscardValue = ResourceValue;
            }
            else
            {
                DiscardValue = _CachedDiscardValue;
            }
        }

        /// <summary>
        /// Goes negative if the pick exceeds the held amount, e.g. 3 held and 5 picked gives -2.
        /// </summary>
        public int DifferenceValue => ResourceValue - DiscardValue;
    }
}
