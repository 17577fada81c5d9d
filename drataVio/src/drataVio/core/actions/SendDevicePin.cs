/*
 * Sends sendDevicePin for the given email address, triggered from a button.
 */
namespace drataVio.core.actions
{
    public class SendDevicePin : AbstractUserAction<DefaultResult>
    {
        public SendDevicePin(ActionButton button, string email) : base("sendDevicePin", button)
        {
            AddField("email", email);
        }
    }
}
