/*
 * Singleton audio player that persists across scene loads. Awake indexes the sound, ambient and
 * music sources by GameObject name, subscribes to user and sound-setting changes, and applies each
 * setting once at startup. Static Play methods check the instance and the matching setting before
 * playing. Ambience and music each keep one current source, stopping it before starting the next.
 * Channel volumes go from a setting value divided by 10 to mixer decibels, and user changes
 * trigger coin-spent and new-message sounds by comparing against the last values seen.
 */
using System.Collections.Generic;
using drataVio.models;
using drataVio.models.types;
using prefabs.settings;
using UnityEngine;
using UnityEngine.Audio;
using Settings = drataVio.models.types.Settings;

namespace scene.audio {
    public class SoundController : MonoBehaviour {
        public AudioSource soundSource;
        public AudioSource ambientSource;
        public AudioSource musicSource;
        public AudioMixer master;

        public AudioSource[] soundSources;
        public AudioSource[] ambientSources;
        public AudioSource[] musicSources;

        private static SoundController _instance;

        private Dictionary<string, AudioSource> _soundByName;
        private Dictionary<string, AudioSource> _ambientByName;
        private Dictionary<string, AudioSource> _musicByName;

        private AudioSource _currentAmbient;
        private AudioSource _currentMusic;

        /// <summary>
        /// -1 marks a value not seen yet, so the first user change only records the values and
        /// plays nothing.
        /// </summary>
        private int _prevCoin = -1;
        private int _prevUserUnreadMessages = -1;

        private void Awake() {
            _instance = this;
            DontDestroyOnLoad(this);

            // Source names must be unique within each array, since Dictionary.Add throws on a
            // duplicate key.
            TranslateAudioSources(soundSources, ref _soundByName);
            TranslateAudioSources(ambientSources, ref _ambientByName);
            TranslateAudioSources(musicSources, ref _musicByName);

            // The first ambient and music sources start as current, so the Stop calls in the play
            // methods have a source; both arrays need at least one entry.
            _currentAmbient = ambientSources[0];
            _currentMusic = musicSources[0];

            ChangeEventSource<User>.Changed += OnUserChanged;
            Settings.SOUND.Changed += OnSoundSettingChanged;
            // Each handler runs once right away so mixer volumes and playback match the current
            // settings before any change event.
            OnSoundSettingChanged(Settings.SOUND.IsEnabled());

            Settings.AMBIENCE.Changed += OnAmbienceSettingChanged;
            OnAmbienceSettingChanged(Settings.AMBIENCE.IsEnabled());

            Settings.MUSIC.Changed += OnMusicSettingChanged;
            OnMusicSettingChanged(Settings.MUSIC.IsEnabled());
        }

        private static void TranslateAudioSources(AudioSource[] origin, ref Dictionary<string, AudioSource> target)
        {
            target = new Dictionary<string, AudioSource>(origin.Length);

            foreach (AudioSource audio in origin) {
                target.Add(audio.name, audio);
            }
        }

        /// <summary>
        /// Maps 0..1 to -80..0 dB on a log curve: 1 gives log(90)/log(90)*80 - 80 = 0 dB, 0.5 gives
        /// log(45.5)/log(90)*80 - 80 ≈ -12 dB, and zero or below returns -80.
        /// </summary>
        private static float LogarithmicDbTransform(float volume) {
            if (volume <= 0) {
                return -80;
            }

            volume = Mathf.Log(volume * 89 + 1) / Mathf.Log(90) * 80f;
            return volume - 80;
        }

        #region Volumes
        public static void SetChannelVolume(SoundChannel channel, int volume) {
            // The integer setting is divided by 10, so 10 maps to 0 dB and 5 to about -12 dB.
            _instance.master.SetFloat(channel.name, LogarithmicDbTransform(volume / 10f));
        }
        #endregion

        #region Play

        public static void PlaySound(Sound sound) {
            // Ignored before Awake has set the instance or while the sound setting is off.
            if (_instance != null && Settings.SOUND.IsEnabled()) {
                _instance.DoPlaySound(sound);
            }
        }

        private void DoPlaySound(Sound sound) {
            _soundByName[sound.name].Play();
        }

        public static void PlayAmbient(AmbientSound ambient) {
            if (_instance != null && Settings.AMBIENCE.IsEnabled()) {
                _instance.DoPlayAmbient(ambient);
            }
        }

        private void DoPlayAmbient(AmbientSound ambient) {
            _currentAmbient.Stop();
            _currentAmbient = _ambientByName[ambient.name];
            _currentAmbient.Play();
        }

        public static void PlayMusic(MusicTrack track) {
            if (_instance != null && Settings.MUSIC.IsEnabled()) {
                _instance.DoPlayMusic(track);
            }
        }

        public static void StopMusic() {
            _instance._currentMusic.Stop();
        }

        public static void MuteAllAudio() {
            // Pauses audio globally through AudioListener.pause, independent of the per-channel
            // settings.
            AudioListener.pause = true;
        }

        public static void UnMuteAllAudio() {
            AudioListener.pause = false;
        }

        private void DoPlayMusic(MusicTrack track) {
            // Stopping first means only one music source from the array plays at a time through
            // these methods.
            _currentMusic.Stop();
            _currentMusic = _instance._musicByName[track.name];
            _currentMusic.Play();
        }
        #endregion

        public void OnUserChanged() {
            // Plays the coin sound only on a decrease, such as 120 to 100 coins; an increase or
            // the first reading is silent.
            if (_prevCoin != -1 && Models.user.coin < _prevCoin) {
                Sound.COINS_SPENT.Play();
            }
            _prevCoin = Models.user.coin;

            if (_prevUserUnreadMessages != -1 && Models.user.numUnreadMessages > _prevUserUnreadMessages) {
                Sound.NEW_MESSAGE.Play();
            }
            _prevUserUnreadMessages = Models.user.numUnreadMessages;
        }

        public void OnSoundSettingChanged(bool isEnabled) {
            if (!isEnabled) {
                soundSource.Stop();
            }
            // The volume is reapplied whether the setting was turned on or off.
            SetChannelVolume(SoundChannel.SFX, SoundSetting.GetVolume());
        }

        public void OnAmbienceSettingChanged(bool isEnabled) {
            // Turning ambience on starts the default ambience through PlayAmbient, replacing the
            // current ambient track.
            if (isEnabled) {
                AmbientSound.DEFAULT.Play();
            }
            else {
                // Turning it off stops the inspector-assigned ambient source, the current ambient
                // track and also the sound-effects source.
                ambientSource.Stop();
                _currentAmbient.Stop();
                soundSource.Stop();
            }
            SetChannelVolume(SoundChannel.AMBIENCE, AmbienceSetting.GetVolume());
        }

        public void OnMusicSettingChanged(bool isEnabled) {
            if (isEnabled) {
                MusicTrack.DEFAULT.Play();
            }
            else {
                musicSource.Stop();
                _currentMusic.Stop();
            }
            SetChannelVolume(SoundChannel.MUSIC, MusicSetting.GetVolume());
        }

        /// <summary>
        /// Repositions the controller's GameObject; ignored before Awake has set the instance.
        /// </summary>
        public static void Move(Vector3 worldPosition) {
            if (_instance != null) {
                _instance.transform.position = worldPosition;
            }
        }
    }
}
