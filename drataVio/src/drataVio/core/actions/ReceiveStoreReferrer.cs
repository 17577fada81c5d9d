/*
 * Reports a store referrer string. The firstInstall and experimental flags default to false and
 * are sent as 1 or 0.
 */
namespace drataVio.core.actions
{
    public sealed class ReceiveStoreReferrer : AbstractAction<DefaultResult>
    {
        public ReceiveStoreReferrer(string referrer, bool firstInstall = false, bool experimental = false) :
            base("receiveStoreReferrer")
        {
            AddField("referrer", referrer);
            AddField("firstInstall", firstInstall ? 1 : 0);
            AddField("experimental", experimental ? 1 : 0);
        }
    }	
}
