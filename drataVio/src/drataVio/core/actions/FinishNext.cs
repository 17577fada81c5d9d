/*
 * Finishes an entry of the town's next table for coins; on success, it logs that entry's
 * completion coin cost with its class, type and count.
 */
using drataVio.core.components;
using static drataVio.models.Town;
using drataVio.models;
using drataVio.models.types;
using drataVio.models.types.NextEntry;

namespace drataVio.core.actions {
  public sealed class FinishNext : AbstractUserAction<DefaultResult> {

    private readonly drataVio.models.Town.NextEntry _next;

    public FinishNext(ActionButton button, int nextID) : base("finishNext", button) {

      // The entry is fetched now rather than on success, so the success handler uses the value
      // held here even if the table changes later.
      this._next = Models.town.next[nextID];

      AddField("nextID", nextID);
    }

    override protected void OnSuccess(DefaultResult result) {

      // Coins are computed from the held entry when the event fires, and its class supplies the
      // spend item type.
      int coins = this._next.GetCompletionCoins();

      FirebaseHelper.FireSpendVirtualCurrency(
        "coin",
        coins,
        this._next.clazz.ToFinishString(),
        this._next.type,
        new System.Collections.Generic.Dictionary<string, string> {
          {"num", this._next.num.ToString()}
        }
      );
      FacebookHelper.FireSpendVirtualCurrencyCoin(
        coins,
        this._next.clazz.ToFinishString(),
        this._next.type,
        new System.Collections.Generic.Dictionary<string, object> {
          {"num", this._next.num.ToString()}
        }
      );
    }
  }
}
