/*
 * Sends a Game Center identity proof (player ID, public key URL, signature, salt, timestamp) to
 * addCredentialsGameCenter; after a successful reply whose account status is connected, it fires a
 * Firebase sign-up event tagged gameCenter.
 */
using drataVio.models.profiles;
using drataVio.util;

namespace drataVio.core.actions {
  public sealed class AddCredentialsGameCenter : AbstractAction<AddCredentialsGameCenter.Result> {

    public sealed class Result : AResult {
      public string accountStatus;
      public PlayPlatformHelper.PlayPlatformAchievement[] achievements;
      public System.Collections.Generic.Dictionary<string, long> rankings;
    }

    public AddCredentialsGameCenter(string playerID, string publicKeyUrl, string signatureBase64,
      string saltBase64, string timestamp
      ) : base("addCredentialsGameCenter") {
      AddField("playerID", playerID);
      AddField("publicKeyUrl", publicKeyUrl);
      AddField("signatureBase64", signatureBase64);
      AddField("saltBase64", saltBase64);
      AddField("timestamp", timestamp);

    }

    override protected void OnSuccess(Result result) {
      // The comparison is exact and case-sensitive, so any other status, including null, skips the
      // sign-up event.
      if (result.accountStatus == "connected") {
        FirebaseHelper.FireSignUp("gameCenter");

      }
    }
  }
}
