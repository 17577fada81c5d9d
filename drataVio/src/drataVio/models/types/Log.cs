/*
 * Holder for the LogLevel enum, ordered none, error, warn, info.
 */
namespace drataVio.models.types
{
    public static class Log
    {
        public enum LogLevel { none, error, warn, info }
    }
}
