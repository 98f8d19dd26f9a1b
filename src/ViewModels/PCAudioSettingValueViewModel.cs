/*
 * Exposes one normalized volume value to bound UI as a percentage label, a pair of mute flags and
 * a handle colour. Every property is worked out from the model each time it is read, so nothing is
 * cached between Set calls.
 */
using PC.Helpers;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCAudioSettingValueViewModel : MVVMGenericDefaultViewModel<float>
    {
        [SerializeField]
        private Color HandleColorNotMuted = new Color(85f / 255f, 189f / 255f, 64f / 255f);

        [SerializeField]
        private Color HandleColorMuted = new Color(170f / 255f, 170f / 255f, 170f / 255f);

        [MVVMBidingAttribute]
        public float CurrentVolumeNormalized {
            get
            {
                return Model;
            }
        }

        [MVVMBidingAttribute]
        public string CurrentVolumeNormalizedString
        {
            get
            {
                // The "0%" format multiplies by 100 and rounds, so 0.456 shows as "46%" and 1
                // shows as "100%".
                return ((float)(CurrentVolumeNormalized)).ToString("0%");
            }
        }

        [MVVMBidingAttribute]
        public bool IsSoundMuted
        {
            get
            {
                // Zero or any negative volume counts as muted, and HandleColor switches to the
                // grey muted colour for it.
                return CurrentVolumeNormalized <= 0;
            }
        }

        [MVVMBidingAttribute]
        public bool IsSoundNotMuted
        {
            get
            {
                return !IsSoundMuted;
            }
        }

        [MVVMBidingAttribute]
        public Color HandleColor
        {
            get
            {
                return IsSoundMuted ? HandleColorMuted : HandleColorNotMuted;
            }
        }

        public override void Set(float model)
        {
            base.Set(model);
        }
    }
}
