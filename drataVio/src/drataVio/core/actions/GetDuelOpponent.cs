/*
 * Fetches a duel opponent via HTTP GET as a button-bound action, and the reply holds a Duel.
 */
using drataVio.core.components;
using drataVio.models;
using models;

namespace drataVio.core.actions {
  public sealed class GetDuelOpponent : AbstractUserAction<GetDuelOpponent.Result> {



    public sealed class Result : AResult {
      public Duel duel;
    }

    public GetDuelOpponent(ActionButton button) : base("getDuelOpponent", button, HttpMethod.Get) { }
  }
}
