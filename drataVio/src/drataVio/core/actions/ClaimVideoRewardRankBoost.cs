/*
 * Claims the rank boost video reward, sending no fields and expecting a DefaultResult.
 */
using drataVio.models;

namespace drataVio.core.actions {
  public class ClaimVideoRewardRankBoost : AbstractAction<DefaultResult> {
    public ClaimVideoRewardRankBoost() : base("claimVideoRewardRankBoost") { }

  }
}
