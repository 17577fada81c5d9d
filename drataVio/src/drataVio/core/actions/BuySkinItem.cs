/*
 * Buys a skin item by type after confirming it is configured; on success, it logs that item's
 * configured coin cost as a skinItem spend.
 */
using System;
using drataVio.core.components;
using drataVio.models;

namespace drataVio.core.actions {
  public sealed class BuySkinItem : AbstractUserAction<DefaultResult> {

    private readonly string _boughtItem;

    public BuySkinItem(ActionButton button, string type) : base("buySkinItem", button) {

      if (!Models.con.skinItems.ContainsKey(type)) {
        throw new ArgumentException("type = " + type);
      }

      this._boughtItem = type;

      AddField("type", type);

    }

    override protected void OnSuccess(DefaultResult result) {

      // This is a second lookup when the event fires, so the price reflects the configuration at
      // that time.
      var item = Models.con.skinItems[this._boughtItem];

      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        item.coin,
        "skinItem",
        this._boughtItem,
        null
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        item.coin,
        "skinItem",
        this._boughtItem,
        null
      );
    }
  }
}
