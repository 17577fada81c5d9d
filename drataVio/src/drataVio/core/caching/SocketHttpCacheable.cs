/*
 * Cacheable items supply a string identifier for the cache.
 */
namespace drataVio.core.caching
{
    public interface SocketHttpCacheable
    {
        string GetIdentifier();
    }
}
