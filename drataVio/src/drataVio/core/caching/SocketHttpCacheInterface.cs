/*
 * Response cache contract: look up an entry for a cacheable request, or store its response.
 */
namespace drataVio.core.caching
{
    public interface SocketHttpCacheInterface
    {
        SocketHttpCacheEntity TryGetCacheEntity(SocketHttpCacheable cacheable);

        void Store(SocketHttpCacheable cacheable, SocketConnection.HttpSocketResponse response, string serializedResponse = null);
    }
}
