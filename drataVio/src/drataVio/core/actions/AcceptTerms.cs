/*
 * Sends the acceptTerms action with no fields beyond the action name.
 */
namespace drataVio.core.actions
{
    public sealed class AcceptTerms : AbstractAction<DefaultResult>
    {
        public AcceptTerms()
            : base("acceptTerms")
        {
        }
    }
}
