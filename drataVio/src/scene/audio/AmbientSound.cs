/*
 * Names an ambient track and plays it through SoundController, which stops the current ambient
 * source and starts the one with this name.
 */
namespace scene.audio {
    public class AmbientSound : IPlayableAudio {
        public static readonly AmbientSound DEFAULT = new AmbientSound("default");

        public readonly string name;

        public AmbientSound(string name) {
            this.name = name;
        }

        #region IPlayableAudio Members

        public void Play() {
            SoundController.PlayAmbient(this);
        }

        #endregion
    }
}
