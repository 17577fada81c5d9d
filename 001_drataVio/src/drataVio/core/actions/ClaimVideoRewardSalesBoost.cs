using drataVio.models;
using system;

namespace drataVio.core.actions {
  public class ClaimVideoRewardSalesBoost : AbstractAction<DefaultResult> {
    public ClaimVideoRewardSalesBoost() : base("claimVideoRewardSalesBoost") { }

  }
}
