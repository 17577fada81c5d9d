namespace drataVio.core.PlayPlatformHelper
{
    // An entry of the store platform's achievements in an action result; nothing reads its fields.
    public class PlayPlatformAchievement
    {
    }
}
