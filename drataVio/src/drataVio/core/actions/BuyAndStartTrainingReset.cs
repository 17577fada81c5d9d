/*
 * Sends a training reset type to buyAndStartTrainingReset; on success, it logs the caller-given
 * coin amount as a trainingReset spend keyed by that type.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public sealed class BuyAndStartTrainingReset : AbstractUserAction<DefaultResult> {

    private readonly string _resetType;
    private readonly int _resetCoins;

    public BuyAndStartTrainingReset(ActionButton button, string resetType, int resetCoins)
      : base("buyAndStartTrainingReset", button) {

      this._resetType = resetType;
      this._resetCoins = resetCoins;

      // The type is not checked against any table, and the coin figure stays on the client.
      AddField("type", resetType);
    }

    override protected void OnSuccess(DefaultResult result) {
      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        this._resetCoins,
        "trainingReset",
        this._resetType,
        null
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        this._resetCoins,
        "trainingReset",
        this._resetType,
        null
      );
    }
  }
}
