/*
 * Sends markAchievementsRead with no fields and expects the default result.
 */
namespace drataVio.core.actions
{
    public sealed class MarkAchievementsRead : AbstractAction<DefaultResult>
    {
        public MarkAchievementsRead() : base("markAchievementsRead")
        {
        }
    }
}
