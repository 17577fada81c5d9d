using drataVio.models;
using system;

namespace drataVio.core.actions {
  public class ClaimVideoRewardRankBoost : AbstractAction<DefaultResult> {
    public ClaimVideoRewardRankBoost() : base("claimVideoRewardRankBoost") { }

  }
}
