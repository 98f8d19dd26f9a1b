/*
 * Exposes a PCEntryWithTypeModel to bindings as text, one flag per type, and a colour, icon and
 * font style picked from the entry type. Each getter guards against a null Model: text falls back
 * to empty, all three flags to false, and colour, icon and style to the neutral choices. When
 * CallEventCollectionInitializedEvent is set, each enable starts a coroutine that fires a
 * serialized UnityEvent one frame later.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCEntryWithTypeViewModel : MVVMGenericDefaultViewModel<PCEntryWithTypeModel>
    {
        /// <summary>
        /// RGB-only constructors leave alpha at 1; values set in the inspector replace these
        /// defaults.
        /// </summary>
        [SerializeField]
        private Color NegativeColor = new(0.88627451f, 0.4627451f, 0.3647059f);
        [SerializeField]
        private Color PositiveColor = new(0.4392157f, 0.7137255f, 0.011764706f);
        [SerializeField]
        private Color NeutralColor = new(0.90588236f, 0.84313726f, 0.7137255f);
        [SerializeField]
        private Sprite NegativeIcon;
        [SerializeField]
        private Sprite PositiveIcon;
        [SerializeField]
        private Sprite NeutralIcon;

        /// <summary>
        /// While false, OnEnable returns at once and this class never raises
        /// EventCollectionInitializedEvent.
        /// </summary>
        [SerializeField]
        private bool CallEventCollectionInitializedEvent = false;
        [SerializeField]
        private UnityEvent EventCollectionInitializedEvent;

        [MVVMBidingAttribute]
        public string EntryTextContent => Model != null ? Model.EntryTextContent : "";
        /// <summary>
        /// Falls back to Neutral for a null model, so the type switches below choose the neutral
        /// colour, icon and normal font even though IsNeutral itself is false then.
        /// </summary>
        private PCEntryWithTypeModel.EntryType EntryTextType => Model != null ? Model.EntryTextType : PCEntryWithTypeModel.EntryType.Neutral;

        [MVVMBidingAttribute]
        public bool IsNegative => Model != null && Model.EntryTextType == PCEntryWithTypeModel.EntryType.Negative;
        [MVVMBidingAttribute]
        public bool IsPositive => Model != null && Model.EntryTextType == PCEntryWithTypeModel.EntryType.Positive;
        [MVVMBidingAttribute]
        public bool IsNeutral => Model != null && Model.EntryTextType == PCEntryWithTypeModel.EntryType.Neutral;

        [MVVMBidingAttribute]
        public Color ColorBasedOnType
        {
            get
            {
                return EntryTextType switch
                {
                    PCEntryWithTypeModel.EntryType.Positive => PositiveColor,
                    PCEntryWithTypeModel.EntryType.Negative => NegativeColor,
                    PCEntryWithTypeModel.EntryType.Neutral => NeutralColor,
                    _ => NeutralColor
                };
            }
        }
        [MVVMBidingAttribute]
        public Sprite SpriteBasedOnType
        {
            get
            {
                return EntryTextType switch
                {
                    PCEntryWithTypeModel.EntryType.Positive => PositiveIcon,
                    PCEntryWithTypeModel.EntryType.Negative => NegativeIcon,
                    PCEntryWithTypeModel.EntryType.Neutral => NeutralIcon,
                    _ => NeutralIcon
                };
            }
        }
        /// <summary>
        /// Only Positive entries are struck through; Negative, Neutral and any other value keep the
        /// normal style.
        /// </summary>
        [MVVMBidingAttribute]
        public FontStyles FontStyleBasedOnType
        {
            get
            {
                return EntryTextType switch
                {
                    PCEntryWithTypeModel.EntryType.Positive => FontStyles.Strikethrough,
                    PCEntryWithTypeModel.EntryType.Negative => FontStyles.Normal,
                    PCEntryWithTypeModel.EntryType.Neutral => FontStyles.Normal,
                    _ => FontStyles.Normal
                };
            }
        }

        /// <summary>
        /// Runs on every enable, so with the flag set the event fires once per activation, not just
        /// the first time.
        /// </summary>
        private void OnEnable()
        {
            if (!CallEventCollectionInitializedEvent)
                return;
            StartCoroutine(InvokeEventCollectionInitializedEventDelayed());
        }

        private IEnumerator InvokeEventCollectionInitializedEventDelayed()
        {
            // Yielding null pushes the invoke to the next frame, after the rest of this frame's
            // enable work has run.
            yield return null;
            EventCollectionInitializedEvent?.Invoke();
        }
    }
}
