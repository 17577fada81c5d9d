/*
 * Button-bound action that sends a single quest id to track.
 */
namespace drataVio.core.actions {
	
	public sealed class TrackQuest : AbstractUserAction<DefaultResult> {

		public TrackQuest(ActionButton button, int questID) : base("trackQuest", button) {
			AddField("questID", questID);
		}
	}
}
