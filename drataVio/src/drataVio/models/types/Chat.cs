/*
 * Holds the chat Channel enum. The @ prefix lets global be used as a member name.
 */
namespace drataVio.models.types
{
    public static class Chat
    {
        public enum Channel { lang, @global, group, system }
    }
}
