/*
 * Sends reportTutorialFinished with no fields, expecting the default result.
 */
namespace drataVio.core.actions
{
    public sealed class ReportTutorialFinished : AbstractAction<DefaultResult>
    {
        public ReportTutorialFinished() : base("reportTutorialFinished")
        {
        }
    }
}
