/*
 * HTTP verbs a request action can use: GET or POST.
 */
namespace drataVio.core
{
    public enum HttpMethod
    {
        Get,
        Post
    }
}
