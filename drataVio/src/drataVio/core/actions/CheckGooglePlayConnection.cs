/*
 * Asks via HTTP GET for the Google Play connection state of a player ID, and replies parse into
 * AddCredentialsGooglePlay's Result.
 */
using drataVio.models.profiles;
using drataVio.util;

namespace drataVio.core.actions {
  public sealed class CheckGooglePlayConnection : AbstractAction<AddCredentialsGooglePlay.Result> {
    public sealed class Result : AResult {
      public string accountStatus;
      public PlayPlatformHelper.PlayPlatformAchievement[] achievements;
      public System.Collections.Generic.Dictionary<string, long> rankings;
    }

    /// <summary>
    /// It has no success hook, so no sign-up event fires, unlike AddCredentialsGooglePlay.
    /// </summary>
    public CheckGooglePlayConnection(string playerID) : base("checkGooglePlayConnection", HttpMethod.Get) {
      AddField("playerID", playerID);

    }

  }

}
