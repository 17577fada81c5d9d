/*
 * Binds the sound setting to the SFX channel; GetVolume reads the stored volume without an
 * instance.
 */
using scene.audio;
using Settings = drataVio.models.types.Settings;

namespace prefabs.settings
{
    public class SoundSetting : AVolumeSetting
    {
        public static int GetVolume()
        {
            return ReadVolume(Settings.SOUND);
        }

        protected override Settings setting => Settings.SOUND;
        protected override SoundChannel channel => SoundChannel.SFX;
    }
}
