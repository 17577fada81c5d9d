/*
 * A concrete AResult with no fields of its own.
 */
namespace drataVio.core
{
    public class DefaultResult : AResult
    {
    }
}
