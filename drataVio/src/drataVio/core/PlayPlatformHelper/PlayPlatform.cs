/*
 * Achievement display entry point; with no store platform signed in, it only logs a line.
 */
namespace drataVio.core.PlayPlatformHelper
{
    public static class PlayPlatform
    {
        public static void ShowAchievements()
        {
            UnityEngine.Debug.Log("[PlayPlatform] no store platform signed in, achievements not shown");
        }
    }
}
