/*
 * Claims the reward for a quest by ID, and the nested Result holds the granted Reward.
 */
using drataVio.core.components;
using drataVio.models;
using models.types;

namespace drataVio.core.actions {
  public sealed class ClaimQuestReward : AbstractUserAction<ClaimQuestReward.Result> {
    public ClaimQuestReward(ActionButton button, int questID) : base("claimQuestReward", button) {

      AddField("questID", questID);
    }

    public sealed class Result : AResult {
      public Reward reward;
    }
  }
}
