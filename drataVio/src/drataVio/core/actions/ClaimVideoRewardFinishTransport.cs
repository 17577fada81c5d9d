/*
 * Claims the finish-transport video reward for the transport of the given ware type.
 */
namespace drataVio.core.actions {
  public class ClaimVideoRewardFinishTransport : AbstractAction<DefaultResult> {
    public ClaimVideoRewardFinishTransport(string wareType) : base("claimVideoRewardFinishTransport") {
      AddField("wareType", wareType);
    }
  }
}
