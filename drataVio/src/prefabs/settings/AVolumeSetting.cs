/*
 * Base for an audio setting row: a toggle mirrors the setting's on/off state and a slider sets its
 * channel's volume, while subclasses choose the setting and the channel.
 */
using drataVio.core;
using scene.audio;
using UnityEngine;
using UnityEngine.UI;
using Settings = drataVio.models.types.Settings;

namespace prefabs.settings
{
    // on/off is saved on the server, the volume (0-10) locally
    public abstract class AVolumeSetting : MonoBehaviour
    {
        public Toggle toggle;
        public Slider volume;

        protected abstract Settings setting { get; }
        protected abstract SoundChannel channel { get; }

        protected static int ReadVolume(Settings s)
        {
            // With nothing stored, the volume is 10, the slider's maximum.
            return DataStore.GetInt(s.dataStoreName, 10);
        }

        private void Awake()
        {
            toggle.onValueChanged.AddListener(isOn =>
            {
                // OnSettingChanged sets isOn, which fires this listener again; the check keeps
                // that echo from being written back.
                if (isOn != setting.IsEnabled()) setting.SetValue(isOn);
            });
            volume.minValue = 0;
            volume.maxValue = 10;
            volume.onValueChanged.AddListener(v => OnVolumeChanged());
        }

        private void OnEnable()
        {
            setting.Changed += OnSettingChanged;
            // Syncs the toggle on opening, because changes made while disabled were not heard.
            OnSettingChanged(setting.IsEnabled());
            volume.value = ReadVolume(setting);
        }

        private void OnDisable()
        {
            setting.Changed -= OnSettingChanged;
        }

        private void OnSettingChanged(bool isEnabled)
        {
            toggle.isOn = isEnabled;
        }

        public void OnToggleClick()
        {
            Sound.BUTTON.Play();
            setting.ToggleValue();
        }

        private void OnVolumeChanged()
        {
            int value = Mathf.RoundToInt(volume.value);
            // Rounds to whole steps, so a drag within the same step saves nothing and leaves the
            // channel as it is.
            if (value == ReadVolume(setting)) return;
            setting.SaveLocally(value);
            SoundController.SetChannelVolume(channel, value);
        }
    }
}
