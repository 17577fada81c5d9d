/*
 * Claims the daily reward with no request fields, and the reply holds the granted Reward.
 */
using drataVio.core.components;
using drataVio.models;
using models.types;

namespace drataVio.core.actions {
  public class ClaimDailyReward : AbstractUserAction<ClaimDailyReward.Result> {

    public sealed class Result : AResult {
      public Reward reward;
    }

    public ClaimDailyReward(ActionButton button) : base("claimDailyReward", button) { }

  }
}
