/*
 * Named music track; Play hands it to SoundController, which stops the current music source and
 * starts the source with the matching name. Default and battle tracks are provided.
 */
namespace scene.audio {
    public class MusicTrack : IPlayableAudio {
        public static readonly MusicTrack DEFAULT = new MusicTrack("default");
        public static readonly MusicTrack BATTLE = new MusicTrack("battle");

        public readonly string name;

        public MusicTrack(string name) {
            this.name = name;
        }

        #region IPlayableAudio Members

        public void Play() {
            SoundController.PlayMusic(this);
        }

        #endregion
    }
}
