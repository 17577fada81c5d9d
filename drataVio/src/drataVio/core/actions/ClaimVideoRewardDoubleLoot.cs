/*
 * Claims the double-loot video reward for a battle, and the reply wraps the battle in
 * GetBattleInfo's Result shape.
 */
namespace drataVio.core.actions {
  public class ClaimVideoRewardDoubleLoot : AbstractAction<ClaimVideoRewardDoubleLoot.Result> {
    public ClaimVideoRewardDoubleLoot(int battleID) : base("claimVideoRewardDoubleLoot") {
      AddField("battleID", battleID);
    }

    public sealed class Result : AResult {
      public GetBattleInfo.Result battle;
    }
  }
}
