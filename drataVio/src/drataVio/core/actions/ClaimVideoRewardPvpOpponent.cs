/*
 * Claims the PvP opponent video reward, with a reply in GetDuelOpponent's Result shape.
 */
namespace drataVio.core.actions {
  public class ClaimVideoRewardPvpOpponent : AbstractAction<GetDuelOpponent.Result> {
    public ClaimVideoRewardPvpOpponent() : base("claimVideoRewardPvpOpponent") { }
  }
}
