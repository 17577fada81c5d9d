/*
 * Claims an Easter reward by sending a token name, expecting a DefaultResult reply.
 */
using drataVio.core.components;

namespace drataVio.core.actions {
  public sealed class ClaimEasterReward : AbstractUserAction<DefaultResult> {

    public ClaimEasterReward(ActionButton button, string tokenName) : base("claimEasterReward", button) {

      AddField("tokenName", tokenName);
    }

  }
}
