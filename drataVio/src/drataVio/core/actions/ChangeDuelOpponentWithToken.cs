/*
 * Requests a new duel opponent via changeDuelOpponentWithToken; unlike the coin variant, it logs
 * no spend.
 */
using drataVio.core.components;
using drataVio.models;
using models;

namespace drataVio.core.actions {
  public class ChangeDuelOpponentWithToken : AbstractUserAction<GetDuelOpponent.Result> {
    public ChangeDuelOpponentWithToken(ActionButton button) : base("changeDuelOpponentWithToken", button) { }

  }
}
