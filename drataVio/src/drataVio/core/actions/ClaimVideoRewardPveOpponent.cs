/*
 * Claims the PvE opponent video reward for the given sector ID.
 */
namespace drataVio.core.actions {
  public class ClaimVideoRewardPveOpponent : AbstractAction<DefaultResult> {
    public ClaimVideoRewardPveOpponent(int sectorID) : base("claimVideoRewardPveOpponent") {
      AddField("sectorID", sectorID);
    }
  }
}
