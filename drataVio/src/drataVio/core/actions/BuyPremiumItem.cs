/*
 * Buys a premium item by type after confirming it is configured; on success, it logs that item's
 * configured coin cost as a premiumItem spend.
 */
using System;
using drataVio.core.components;
using drataVio.models;

namespace drataVio.core.actions {
  public sealed class BuyPremiumItem : AbstractUserAction<DefaultResult> {

    private readonly string _boughtItem;

    public BuyPremiumItem(ActionButton button, string type) : base("buyPremiumItem", button) {

      if (!Models.con.premiumItems.ContainsKey(type)) {
        throw new ArgumentException("type = " + type);
      }

      this._boughtItem = type;

      AddField("type", type);
    }

    override protected void OnSuccess(DefaultResult result) {

      // The price is read again at success time, not stored at construction.
      var item = Models.con.premiumItems[this._boughtItem];

      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        item.coin,
        "premiumItem",
        this._boughtItem,
        null
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        item.coin,
        "premiumItem",
        this._boughtItem,
        null
      );
    }
  }
}
