/*
 * Claims the sales boost video reward, sending no fields and expecting a DefaultResult.
 */
using drataVio.models;

namespace drataVio.core.actions {
  public class ClaimVideoRewardSalesBoost : AbstractAction<DefaultResult> {
    public ClaimVideoRewardSalesBoost() : base("claimVideoRewardSalesBoost") { }

  }
}
