/*
 * Binds the music setting to the music channel; GetVolume reads the stored volume without an
 * instance.
 */
using scene.audio;
using Settings = drataVio.models.types.Settings;

namespace prefabs.settings
{
    public class MusicSetting : AVolumeSetting
    {
        public static int GetVolume()
        {
            return ReadVolume(Settings.MUSIC);
        }

        protected override Settings setting => Settings.MUSIC;
        protected override SoundChannel channel => SoundChannel.MUSIC;
    }
}
