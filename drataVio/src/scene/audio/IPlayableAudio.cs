/*
 * Anything playable as audio through one parameterless Play call.
 */
namespace scene.audio {
    public interface IPlayableAudio {
        void Play();
    }
}
