/*
 * Sends markBattlesRead with no fields and expects the default result.
 */
namespace drataVio.core.actions
{
    public sealed class MarkBattlesRead : AbstractAction<DefaultResult>
    {
        public MarkBattlesRead() : base("markBattlesRead")
        {
        }
    }
}
