/*
 * Sends the same five Game Center proof fields as AddCredentialsGameCenter, but to
 * addDeviceWithGameCenter, and parses the reply with that class's Result; it fires no sign-up
 * event.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions {
  public sealed class AddDeviceWithGameCenter : AbstractAction<AddCredentialsGameCenter.Result> {

    public AddDeviceWithGameCenter(string playerID, string publicKeyUrl, string signatureBase64,
      string saltBase64, string timestamp
      ) : base("addDeviceWithGameCenter") {
      AddField("playerID", playerID);
      AddField("publicKeyUrl", publicKeyUrl);
      AddField("signatureBase64", signatureBase64);
      AddField("saltBase64", saltBase64);
      AddField("timestamp", timestamp);

    }
  }
}
