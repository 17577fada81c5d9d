/*
 * Claims the construction video reward for the entry identified by nextID.
 */
namespace drataVio.core.actions {
  public class ClaimVideoRewardConstruction : AbstractAction<DefaultResult> {
    public ClaimVideoRewardConstruction(int nextID) : base("claimVideoRewardConstruction") {
      AddField("nextID", nextID);
    }
  }
}
