/*
 * Action marking one tutorial step, by name, as read.
 */
namespace drataVio.core.actions {
	
	public sealed class SetTutorialStepRead : AbstractAction<DefaultResult> {
	
		public SetTutorialStepRead(string name) : base("setTutorialStepRead") {
			AddField("name", name);
		}
	}
}
