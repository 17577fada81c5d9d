/*
 * Requests a new duel opponent for coins; on success, it logs the configured duel change cost as a
 * changeOpponent spend tagged duel.
 */
using drataVio.core.components;
using drataVio.models;
using models;

namespace drataVio.core.actions {
  public class ChangeDuelOpponent : AbstractUserAction<GetDuelOpponent.Result> {
    public ChangeDuelOpponent(ActionButton button) : base("changeDuelOpponent", button) { }

    /// <summary>
    /// The reply carries the new opponent in GetDuelOpponent's shape, but the logged amount comes
    /// from configuration.
    /// </summary>
    override protected void OnSuccess(GetDuelOpponent.Result result) {
      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        Models.con.game.duelChangeCoins,
        "changeOpponent",
        "duel",
        null
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        Models.con.game.duelChangeCoins,
        "changeOpponent",
        "duel",
        null
      );
    }

  }
}
