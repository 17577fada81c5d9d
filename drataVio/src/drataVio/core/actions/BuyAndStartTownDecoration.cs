/*
 * Buys and starts a town decoration by ID after checking that the ID exists in the loaded
 * configuration; on success, it logs the caller-supplied coin amount as a townDecoration spend.
 */
using System;
using drataVio.core.components;
using drataVio.models;

namespace drataVio.core.actions {
  public sealed class BuyAndStartTownDecoration : AbstractUserAction<DefaultResult> {

    private readonly int _decoID;
    private readonly int _coinsNeeded;

    public BuyAndStartTownDecoration(ActionButton button, int id, int coinsNeeded) : base("buyAndStartTownDecoration", button) {

      this._decoID = id;
      this._coinsNeeded = coinsNeeded;

      // The check runs before AddField, so an unknown ID throws ArgumentException before any
      // request field exists.
      if (!Models.con.townDecorations.ContainsKey(this._decoID)) {
        throw new ArgumentException("id = " + this._decoID);
      }

      AddField("id", this._decoID);
    }

    override protected void OnSuccess(DefaultResult result) {
      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        this._coinsNeeded,
        "townDecoration",
        this._decoID.ToString(),
        null
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        this._coinsNeeded,
        "townDecoration",
        this._decoID.ToString(),
        null
      );
    }
  }
}
