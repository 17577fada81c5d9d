namespace drataVio.core
{
    /// <summary>
    /// App.Awake calls Init at startup.
    /// </summary>
    public static class DeepLinkHelper
    {
        // No deep link reaches the game on this host, so there is nothing to register.
        public static void Init()
        {
        }
    }
}
