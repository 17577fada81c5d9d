/*
 * Fixed audio mixer channels; each name is the exposed mixer parameter that SoundController sets
 * to a decibel volume.
 */
namespace scene.audio {
    public sealed class SoundChannel {
        public static readonly SoundChannel AMBIENCE = new SoundChannel() {name = "ambientVol"};
        public static readonly SoundChannel SFX = new SoundChannel() {name = "soundVol"};
        public static readonly SoundChannel MUSIC = new SoundChannel() {name = "musicVol"};

        public string name { get; private set; }
    }
}
