/*
 * Action unloading one ware type, sent without an action button.
 */
namespace drataVio.core.actions {
	
	public sealed class UnloadTransport : AbstractAction<DefaultResult> {
		
		public UnloadTransport(string wareType) : base("unloadTransport") {
			AddField("wareType", wareType);
		}
	}
}
