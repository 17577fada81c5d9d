/*
 * Claims the coin video reward with no fields and no button.
 */
namespace drataVio.core.actions {
  public class ClaimVideoRewardCoin : AbstractAction<DefaultResult> {
    public ClaimVideoRewardCoin() : base("claimVideoRewardCoin") { }
  }
}
