/*
 * Button-bound action carrying the user's review feedback text unchanged.
 */
namespace drataVio.core.actions {

	public sealed class SubmitReviewFeedback : AbstractUserAction<DefaultResult> {

		public SubmitReviewFeedback(ActionButton button, string feedback) : base("submitReviewFeedback", button) {
			AddField("feedback", feedback);
		}
	}
}
