/*
 * Google Play counterpart of AddDeviceWithGameCenter: sends player ID and server auth code, reuses
 * AddCredentialsGooglePlay's Result, and fires no event.
 */
using drataVio.models.profiles;

namespace drataVio.core.actions {
  public sealed class AddDeviceWithGooglePlay : AbstractAction<AddCredentialsGooglePlay.Result> {

    public AddDeviceWithGooglePlay(string playerID, string serverAuthCode) : base("addDeviceWithGooglePlay") {
      AddField("playerID", playerID);
      AddField("serverAuthCode", serverAuthCode);


    }
  }
}
