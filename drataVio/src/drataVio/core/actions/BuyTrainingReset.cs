/*
 * Buys a training reset paid in money, not coins, and on success logs a locally computed money
 * cost to Firebase and Facebook.
 */
using drataVio.core.components;
using System;

namespace drataVio.core.actions {
  public sealed class BuyTrainingReset : AbstractUserAction<DefaultResult> {

    private readonly string _resetType;

    public BuyTrainingReset(ActionButton button, string resetType) : base("buyTrainingReset", button) {

      this._resetType = resetType;

      AddField("type", this._resetType);
    }

    override protected void OnSuccess(DefaultResult result) {

      // Type "all" counts 10 hours of the per-hour rate and any other type counts 4. For example,
      // a rate of 12.75 gives 127.5 floored to 127, or 51.
      int hours = this._resetType == "all" ? 10 : 4;
      int money = (int) Math.Floor(BuyAndStart.GetMoneyPerHour() * hours);


      FirebaseHelper.FireSpendVirtualCurrency(
        "money",
        money,
        "trainingReset",
        this._resetType,
        null
      );
      FacebookHelper.FireSpendVirtualCurrencyMoney(
        money,
        "trainingReset",
        this._resetType,
        null
      );
    }
  }
}
