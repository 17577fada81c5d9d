/*
 * Finishes a transport for coins by sending only its ware type; on success, it logs the
 * caller-given price as a finishTransport spend tagged with that ware type.
 */
using drataVio.core.components;
using static drataVio.models.Map;

namespace drataVio.core.actions {
  public sealed class FinishTransport : AbstractUserAction<DefaultResult> {

    private readonly int _price;
    private readonly Transport _transport;

    public FinishTransport(ActionButton button, Transport transport, int coinPrice)
      : base("finishTransport", button) {

      this._transport = transport;
      this._price = coinPrice;

      // The price is not sent and serves only the two events.
      AddField("wareType", this._transport.wareType);
    }

    override protected void OnSuccess(DefaultResult result) {

      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        this._price,
        "finishTransport",
        this._transport.wareType,
        null
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        this._price,
        "finishTransport",
        this._transport.wareType,
        null
      );
    }
  }
}
