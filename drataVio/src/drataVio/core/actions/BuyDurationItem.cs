/*
 * Buys a duration item by type after confirming it exists in the configuration; on success, it
 * logs that item's configured coin cost as a durationItem spend.
 */
using System;
using drataVio.core.components;
using drataVio.models;

namespace drataVio.core.actions {
  public sealed class BuyDurationItem : AbstractUserAction<DefaultResult> {

    private readonly string _boughtItem;

    public BuyDurationItem(ActionButton button, string type) : base("buyDurationItem", button) {

      if (!Models.con.durationItems.ContainsKey(type)) {
        throw new ArgumentException("type = " + type);
      }

      this._boughtItem = type;

      AddField("type", type);

    }

    override protected void OnSuccess(DefaultResult result) {

      // The item is looked up again when the event fires, so the logged price is the configuration
      // value at that time.
      var item = Models.con.durationItems[this._boughtItem];

      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        item.coin,
        "durationItem",
        this._boughtItem,
        null
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        item.coin,
        "durationItem",
        this._boughtItem,
        null
      );
    }
  }
}
