/*
 * Requests a different opponent for a sector by ID; on success, it logs the configured sector
 * change coin cost as a changeOpponent spend tagged sector.
 */
using drataVio.core.components;
using drataVio.models;

namespace drataVio.core.actions {
  public sealed class ChangeOpponent : AbstractUserAction<DefaultResult> {
    public ChangeOpponent(ActionButton button, int sectorID) : base("changeOpponent", button) {

      AddField("sectorID", sectorID);
    }

    override protected void OnSuccess(DefaultResult result) {
      // The amount is read from configuration when the event fires.
      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        Models.con.game.sectorChangeCoins,
        "changeOpponent",
        "sector",
        null
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        Models.con.game.sectorChangeCoins,
        "changeOpponent",
        "sector",
        null
      );
    }

  }
}
