/*
 * Buys a town decoration by ID, refusing IDs missing from the configuration, and on success logs
 * the decoration's configured price as a townDecoration spend.
 */
using System;
using drataVio.core.components;
using drataVio.models;

namespace drataVio.core.actions {
  public sealed class BuyTownDecoration : AbstractUserAction<DefaultResult> {

    private readonly int _decoID;

    public BuyTownDecoration(ActionButton button, int id) : base("buyTownDecoration", button) {

      this._decoID = id;

      if (!Models.con.townDecorations.ContainsKey(this._decoID)) {
        throw new ArgumentException("id = " + this._decoID);
      }

      AddField("id", this._decoID);
    }

    override protected void OnSuccess(DefaultResult result) {

      // Unlike BuyAndStartTownDecoration, which logs a caller-given figure, the price here comes
      // from configuration when the event fires.
      var decoration = Models.con.townDecorations[this._decoID];

      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        decoration.price,
        "townDecoration",
        this._decoID.ToString(),
        null
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        decoration.price,
        "townDecoration",
        this._decoID.ToString(),
        null
      );
    }
  }
}
