/*
 * AudioSettingModel holds one mixer group's display data, normalized volume and mute flag. It
 * raises events when these change and when the UI asks to change the volume or toggle mute.
 * PCAudioSettingsViewModel owns a list of these models. Its Set loads the current volumes and mute
 * states from PCAudioManager, subscribes to each model's request events and then stores the list.
 * Volume and mute requests are applied to the audio manager, and the mute state is read back into
 * the matching model, whose setter notifies its row.
 */
using System.Collections.Generic;
using System.Linq;
using PC.Audio;
using PC.Helpers;
using UnityEngine;
using VM.MVVM;

namespace PC.ViewModels
{
    public class AudioSettingModel
    {
        public PCAudioMixerGroupData AudioSettingGroupData;
        public event System.Action EventModelChanged;

        public string AudioSettingNameKey;
        public Sprite AudioSettingIcon;

        private float _CurrentVolumeNormalized;
        public float CurrentVolumeNormalized
        {
            get
            {
                return _CurrentVolumeNormalized;
            }
            set
            {
                _CurrentVolumeNormalized = value;
                EventInitialValueChanged?.Invoke();
            }
        }

        public event System.Action EventInitialValueChanged;

        private bool _IsMuted;
        public bool IsMuted
        {
            get
            {
                return _IsMuted;
            }
            set
            {
                // The setter raises EventModelChanged on every write, even when the value is
                // unchanged.
                _IsMuted = value;
                EventModelChanged?.Invoke();
            }
        }

        public event System.Action<PCAudioMixerGroupData, float> EventCurrentVolumeChanged;

        public event System.Action<PCAudioMixerGroupData> EventMuteStateToggled;

        /// <summary>
        /// The value is stored first, which raises EventInitialValueChanged. Only then is the group
        /// and value reported to EventCurrentVolumeChanged listeners.
        /// </summary>
        public void InvokeEventCurrentVolumeChanged(float value)
        {
            CurrentVolumeNormalized = value;
            EventCurrentVolumeChanged?.Invoke(AudioSettingGroupData, value);
        }

        public void InvokeEventMuteStateToggled()
        {
            EventMuteStateToggled?.Invoke(AudioSettingGroupData);
        }
    }

    public class PCAudioSettingsViewModel : MVVMGenericDefaultViewModel<List<AudioSettingModel>>
    {
        [SerializeField]
        private PCAudioManager AudioManager;

        [MVVMBidingAttribute]
        public List<AudioSettingModel> AudioMixerSettingsElements
        {
            get
            {
                return Model;
            }
        }

        public override void Set(List<AudioSettingModel> model)
        {
            // A list that IsNullOrEmpty rejects is ignored, and the previous Model and its
            // subscriptions stay.
            if (model.IsNullOrEmpty()) {
                return;
            }

            RefreshSliders(model);

            // Removing a handler before adding it keeps Set from subscribing twice when it is
            // called again with the same elements.
            foreach (var settingElement in model) {
                settingElement.EventCurrentVolumeChanged -= SetAudioVolume;
                settingElement.EventCurrentVolumeChanged += SetAudioVolume;

                settingElement.EventMuteStateToggled -= ToggleMuteState;
                settingElement.EventMuteStateToggled += ToggleMuteState;
            }

            base.Set(model);
        }

        private void RefreshSliders(List<AudioSettingModel> model)
        {
            foreach (var settingElement in model)
            {
                // Only categories for which the manager returns a volume are updated. Any other
                // element keeps both its current volume and its mute flag.
                if(AudioManager.GetVolumeForCategoryInNormalisedValue(settingElement.AudioSettingGroupData.Category, out float volume))
                {
                    // Volume is written before mute, so each row first refreshes its value view
                    // and then its toggle.
                    settingElement.CurrentVolumeNormalized = volume;
                    settingElement.IsMuted = AudioManager.GetMuteState(settingElement.AudioSettingGroupData.Category);                    
                }
            }
        }

        private void SetAudioVolume(PCAudioMixerGroupData audioGroupData, float value)
        {
            AudioManager.SetVolumeForCategoryInNormalisedValue(value, audioGroupData.Category);
            // The model's mute flag is only ever updated from the manager, so it is read back
            // after every volume change.
            RefreshMuteStateInModel(audioGroupData);
        }

        private void RefreshMuteStateInModel(PCAudioMixerGroupData audioGroupData)
        {
            // Elements are matched by reference on their group data, and the first match wins. If
            // nothing matches, nothing changes.
            AudioSettingModel soundSettingModel = Model.FirstOrDefault(c => c.AudioSettingGroupData == audioGroupData);
            if (soundSettingModel == null)
            {
                return;
            }

            soundSettingModel.IsMuted = AudioManager.GetMuteState(audioGroupData.Category);
        }

        private void ToggleMuteState(PCAudioMixerGroupData audioGroupData)
        {
            AudioManager.ToggleMute(audioGroupData.Category);
            RefreshMuteStateInModel(audioGroupData);
        }

        public void SaveAudioVolumeToUserSettings(PCAudioMixerGroupData audioGroupData)
        {
            AudioManager.SaveGroupVolumeToUserPrefs(audioGroupData.Category);
        }

        public void OnRestoreDefaults()
        {
            AudioManager.RestoreDefaultVolumes();
            // Reloading from the manager makes every element raise its own change events before
            // the list re-notifies its bindings.
            RefreshSliders(Model);

            InvokeEventModelViewChanged();
        }
    }
}
