/*
 * Starts a building for coins by sending only its type; on success, the coin amount held on the
 * client is logged to Firebase and Facebook with the building type and level.
 */
using drataVio.core.components;
using static drataVio.models.Town;

namespace drataVio.core.actions {
  public sealed class BuyAndStartBuilding : AbstractUserAction<DefaultResult> {

    private readonly Building _building;
    private readonly int _coinsNeeded;

    public BuyAndStartBuilding(ActionButton button, Building building, int coinsNeeded) : base("buyAndStartBuilding", button) {

      this._building = building;
      this._coinsNeeded = coinsNeeded;
      // Only the type is sent, so the logged coinsNeeded is the caller's own figure.
      AddField("type", this._building.type);

    }
    override protected void OnSuccess(DefaultResult result) {
      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        this._coinsNeeded,
        "buyAndStartBuilding",
        this._building.type,
        new System.Collections.Generic.Dictionary<string, string> {
          {"level", this._building.level.ToString()}
        }
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        this._coinsNeeded,
        "buyAndStartBuilding",
        this._building.type,
        new System.Collections.Generic.Dictionary<string, object> {
          {"level", this._building.level.ToString()}
        }
      );
    }
  }
}
