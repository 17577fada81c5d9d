/*
 * Sends resetUser from a button. Building the action already clears the patrol and razzia
 * incidents on every transport in the local map model, before any reply arrives.
 */
using drataVio.models;

namespace drataVio.core.actions
{
    public class ResetUser : AbstractUserAction<DefaultResult>
    {
        public ResetUser(ActionButton button) : base("resetUser", button)
        {
            foreach (var transport in Models.map.transports.Values)
            {
                transport.ClearPoliceIncident("patrol");
                transport.ClearPoliceIncident("razzia");
            }
        }
    }
}
