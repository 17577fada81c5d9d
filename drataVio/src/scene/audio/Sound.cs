/*
 * Named one-shot sound effects played through SoundController, which plays them only while the
 * sound setting is enabled.
 */
namespace scene.audio {
    public class Sound : IPlayableAudio {
        public static readonly Sound BUTTON = new Sound("buttonClick");
        public static readonly Sound WINDOW_OPEN = new Sound("windowOpen");
        public static readonly Sound WINDOW_CLOSE = new Sound("windowClose");
        public static readonly Sound TRANSFER_WARES = new Sound("transferWares");
        public static readonly Sound COINS_SPENT = new Sound("coinsSpent");
        public static readonly Sound NEW_MESSAGE = new Sound("newMessage");
        public static readonly Sound FEEDBACK = new Sound("feedback");
        public static readonly Sound VICTORY = new Sound("victory");
        public static readonly Sound DEFEAT = new Sound("defeat");
        public static readonly Sound EXPLOSION = new Sound("explosion");

        /// <summary>
        /// Must equal the name of an AudioSource in SoundController's soundSources, since playback
        /// looks the source up by this name.
        /// </summary>
        public readonly string name;

        public Sound(string name) {
            this.name = name;
        }

        #region IPlayableAudio Members

        public void Play() {
            SoundController.PlaySound(this);
        }

        #endregion
    }
}
