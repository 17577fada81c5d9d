/*
 * Stands in when the disk cache cannot be created: lookups always return null and Store does
 * nothing.
 */
namespace drataVio.core.caching
{
    public sealed class SocketHttpCacheDummy : SocketHttpCacheInterface
    {
        public SocketHttpCacheEntity TryGetCacheEntity(SocketHttpCacheable cacheable)
        {
            return null;
        }

        public void Store(SocketHttpCacheable cacheable, SocketConnection.HttpSocketResponse response, string serializedResponse = null)
        {
        }
    }
}
