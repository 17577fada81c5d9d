/*
 * Action with one "ifa" field, sent without an action button.
 */
using drataVio.core.action;

namespace drataVio.core.actions {
	
	public sealed class SetDeviceIfa : AbstractAction<DefaultResult> {
		public SetDeviceIfa(string ifa) : base("setDeviceIfa") {
			AddField("ifa", ifa);
		}
	}
}
