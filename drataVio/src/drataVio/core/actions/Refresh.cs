/*
 * Sends refresh with no fields, expecting the default result.
 */
namespace drataVio.core.actions
{
    public sealed class Refresh : AbstractAction<DefaultResult>
    {
        public Refresh() : base("refresh")
        {
        }
    }
}
