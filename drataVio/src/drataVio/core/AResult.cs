/*
 * Base type for request results; RequestAction's result type must derive from it.
 */
namespace drataVio.core
{
    public abstract class AResult
    {
    }
}
