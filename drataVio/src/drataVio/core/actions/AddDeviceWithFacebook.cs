/*
 * Sends a Facebook token to addDeviceWithFacebook and expects a DefaultResult reply.
 */
namespace drataVio.core.actions {
  public sealed class AddDeviceWithFacebook : AbstractAction<DefaultResult> {

    public AddDeviceWithFacebook(string facebookToken) : base("addDeviceWithFacebook") {
      AddField("facebookToken", facebookToken);
    }
  }
}
