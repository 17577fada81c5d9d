/*
 * Claims a Halloween reward by sending a token name, expecting a DefaultResult reply.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public sealed class ClaimHalloweenReward : AbstractUserAction<DefaultResult> {

    public ClaimHalloweenReward(ActionButton button, string tokenName) : base("claimHalloweenReward", button) {

      AddField("tokenName", tokenName);
    }

  }
}
