/*
 * Binds one audio channel's AudioSettingModel to a Unity slider, a mute toggle and a child value
 * view model. Set writes the model's values into the widgets without firing their callbacks and
 * subscribes to the model's events. It then routes slider moves to the child view and into the
 * model, which raises its volume event for the list view model. Mute clicks go to the model
 * through ToggleMuteState. The resulting mute change comes back through EventModelChanged into
 * RefreshToggleState. OnDisable removes the model subscriptions.
 */
using PC.Helpers;
using UnityEngine;
using UnityEngine.UI;
using VM.MVVM;

namespace PC.ViewModels
{
    public class PCAudioSettingViewModel : MVVMGenericDefaultViewModel<AudioSettingModel>
    {
        [SerializeField]
        private Slider AudioSlider;

        [SerializeField]
        private Toggle MuteToggle;

        [SerializeField]
        private PCAudioSettingValueViewModel ValueViewModel;

        [MVVMBidingAttribute]
        public float CurrentValue { get; set; }

        [MVVMBidingAttribute]
        public string SettingNameKey
        {
            get
            {
                if (Model == null)
                {
                    return "";
                }

                return Model.AudioSettingNameKey;
            }
        }

        [MVVMBidingAttribute]
        public Sprite SettingIcon
        {
            get
            {
                if (Model == null)
                {
                    return null;
                }

                return Model.AudioSettingIcon;
            }
        }

        public override void Set(AudioSettingModel model)
        {
            // A null model is ignored, so the widgets and subscriptions from the previous Set stay
            // in place.
            if (model == null)
                return;

            CurrentValue = model.CurrentVolumeNormalized;

            // The widgets are set without notify so that filling them in does not raise
            // onValueChanged and write the same value back into the model.
            InitializeSliderWithoutNotify(CurrentValue);
            MuteToggle.SetIsOnWithoutNotify(model.IsMuted);

            base.Set(model);

            // Removing a handler before adding it keeps a repeated Set with the same model from
            // subscribing twice.
            Model.EventModelChanged -= RefreshToggleState;
            Model.EventModelChanged += RefreshToggleState;

            Model.EventInitialValueChanged -= RefreshInitialValue;
            Model.EventInitialValueChanged += RefreshInitialValue;

            // Removing the slider's listeners first keeps a repeated Set from leaving the slider
            // driving the previous model.
            AudioSlider.onValueChanged.RemoveAllListeners();
            AudioSlider.onValueChanged.AddListener(RefreshValueViewModel);
            AudioSlider.onValueChanged.AddListener(Model.InvokeEventCurrentVolumeChanged);

            // SetValueWithoutNotify raised no event, so the child value view is primed here from
            // the slider's current value.
            RefreshValueViewModel(AudioSlider.value);
        }

        private void OnDisable()
        {
            if (Model == null)
            {
                return;
            }

            Model.EventModelChanged -= RefreshToggleState;
            Model.EventInitialValueChanged -= RefreshInitialValue;
        }

        private void RefreshValueViewModel(float value)
        {
            ValueViewModel?.Set(value);
        }

        private void InitializeSliderWithoutNotify(float value)
        {
            AudioSlider.SetValueWithoutNotify(value);
        }

        public void ToggleMuteState()
        {
            Model?.InvokeEventMuteStateToggled();
        }

        /// <summary>
        /// This runs whenever the model's IsMuted setter fires. The toggle is updated silently so
        /// it does not raise its own value-changed event, and the bindings are then re-notified.
        /// </summary>
        private void RefreshToggleState()
        {
            MuteToggle.SetIsOnWithoutNotify(Model.IsMuted);
            InvokeEventModelViewChanged();
        }

        /// <summary>
        /// The model raises this on every CurrentVolumeNormalized write, including writes that come
        /// from the slider itself. In that case the child view is set again with the same value.
        /// </summary>
        private void RefreshInitialValue()
        {
            if (Model == null)
            {
                return;
            }

            this.CurrentValue = Model.CurrentVolumeNormalized;
            RefreshValueViewModel(CurrentValue);
        }
    }
}
