/*
 * Builds the "sendReply" action from a thread's ID and message text; its result carries a Post
 * array named thread.
 */
using drataVio.models;
using drataVio.models.messaging;

namespace drataVio.core.actions {
	
	public sealed class SendReply : AbstractUserAction<SendReply.Result> {
	
		public class Result: AResult {
			public Post[] thread;
		}
		
		public SendReply(ActionButton button, Thread thread, string message) : base("sendReply", button) {
			AddField("message", message);
			AddField("threadID", thread.threadID);
		}
	}
}
