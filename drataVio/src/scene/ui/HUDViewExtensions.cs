/*
 * Has reports whether v and f share a flag bit, using (v & f) > 0.
 */
namespace scene.ui
{
    internal static class HUDViewExtensions
    {
        public static bool Has(this HUDView v, HUDView f)
        {
            return (v & f) > 0;
        }
    }
}
