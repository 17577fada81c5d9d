/*
 * Buys and finishes a number of units of one class for coins; on success, it reports the coin
 * spend to Firebase and Facebook with the unit class and count.
 */
using System.Collections.Generic;
using drataVio.core.components;
using drataVio.models;

namespace drataVio.core.actions {
  public class BuyAndFinishUnits : AbstractUserAction<DefaultResult> {

    private readonly UnitClass _unitClass;
    private readonly int _num;
    private readonly int _price;

    public BuyAndFinishUnits(ActionButton button, UnitClass clazz, int num, int coinsNeeded)
      : base("buyAndFinishUnits", button) {

      // Negative counts throw before any field is added, while zero is accepted.
      if (num < 0) {
        throw new System.ArgumentException("num = " + num);
      }
      this._unitClass = clazz;
      this._num = num;
      // The price is sent as the coins field and also reused for both spend events on success.
      this._price = coinsNeeded;

      AddField("class", this._unitClass.ToString());
      AddField("num", num);
      AddField("coins", coinsNeeded);
    }

    override protected void OnSuccess(DefaultResult result) {
      // The count goes into the extra parameters as a string, e.g. 5 becomes "5", while the amount
      // is the whole price.
      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        this._price,
        "buyAndFinishUnits",
        this._unitClass.ToString(),
        new Dictionary<string, string> {
          {"num", this._num.ToString()}
        }
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        this._price,
        "buyAndFinishUnits",
        this._unitClass.ToString(),
        new Dictionary<string, object> {
          {"num", this._num.ToString()}
        }
      );
    }
  }
}
