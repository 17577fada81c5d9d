/*
 * Sends a Google Play player ID and server auth code to addCredentialsGooglePlay, and fires a
 * Firebase sign-up event tagged googlePlay.
 */
using drataVio.models.profiles;
using drataVio.util;

namespace drataVio.core.actions {
  public sealed class AddCredentialsGooglePlay : AbstractAction<AddCredentialsGooglePlay.Result> {
    public sealed class Result : AResult {
      public string accountStatus;
      public PlayPlatformHelper.PlayPlatformAchievement[] achievements;
      public System.Collections.Generic.Dictionary<string, long> rankings;
    }

    public AddCredentialsGooglePlay(string playerID, string serverAuthCode) : base("addCredentialsGooglePlay") {
      AddField("playerID", playerID);
      AddField("serverAuthCode", serverAuthCode);

    }

    override protected void OnSuccess(Result result) {
      // The event fires only when the reply's account status is exactly connected.
      if (result.accountStatus == "connected") {
        FirebaseHelper.FireSignUp("googlePlay");
      }
    }
  }
}
