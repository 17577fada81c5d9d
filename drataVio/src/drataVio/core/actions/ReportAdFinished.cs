/*
 * Reports the finished flag of an ad, sent as the string "1" or "0".
 */
namespace drataVio.core.actions
{
    public sealed class ReportAdFinished : AbstractAction<DefaultResult>
    {
        public ReportAdFinished(bool finished) : base("reportAdFinished")
        {
            AddField("finished", finished ? "1" : "0");
        }
    }
}
