/*
 * Action carrying a push provider name and registration id, sent without an action button.
 */
namespace drataVio.core.actions {
	
	public sealed class SetDevicePush : AbstractAction<DefaultResult> {
		public SetDevicePush(string providerName, string registrationId) : base("setDevicePush") {
			AddField("providerName", providerName);
			AddField("registrationId", registrationId);
		}
	}
}
