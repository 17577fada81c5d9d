/*
 * Binds the ambience setting to the ambience channel; GetVolume reads the stored volume without an
 * instance.
 */
using scene.audio;
using Settings = drataVio.models.types.Settings;

namespace prefabs.settings
{
    public class AmbienceSetting : AVolumeSetting
    {
        public static int GetVolume()
        {
            return ReadVolume(Settings.AMBIENCE);
        }

        protected override Settings setting => Settings.AMBIENCE;
        protected override SoundChannel channel => SoundChannel.AMBIENCE;
    }
}
