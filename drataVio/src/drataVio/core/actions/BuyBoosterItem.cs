/*
 * Buys charges of a booster item known to the loaded configuration by sending its type and charge
 * count; on success, it logs the booster's configured coin value with the count.
 */
using System;
using drataVio.core.components;
using drataVio.models;
using static drataVio.models.Constants;

namespace drataVio.core.actions {
  public sealed class BuyBoosterItem : AbstractUserAction<DefaultResult> {

    private readonly BoosterItem _booster;

    private readonly int _num;

    public BuyBoosterItem(ActionButton button, string type, int num) : base("buyBoosterItem", button) {

      // TryGetValue stores the configured booster for the success handler, so the logged amount
      // comes from configuration, not the caller. An unknown type throws before any field is
      // added.
      if (!Models.con.boosterItems.TryGetValue(type, out this._booster)) {
        throw new ArgumentException("type = " + type);
      }
      this._num = num;

      AddField("type", type);
      AddField("charges", num);

    }

    override protected void OnSuccess(DefaultResult result) {
      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        this._booster.coin,
        "booster",
        this._booster.type,
        new System.Collections.Generic.Dictionary<string, string> {
          {"num", this._num.ToString()}
        }
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        this._booster.coin,
        "booster",
        this._booster.type,
        new System.Collections.Generic.Dictionary<string, object> {
          {"num", this._num.ToString()}
        }
      );
    }
  }
}
