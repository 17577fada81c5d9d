/*
 * Claims a Christmas reward by sending a token name, expecting a DefaultResult reply.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public sealed class ClaimXmasReward : AbstractUserAction<DefaultResult> {

    public ClaimXmasReward(ActionButton button, string tokenName) : base("claimXmasReward", button) {
      AddField("tokenName", tokenName);
    }

  }
}
