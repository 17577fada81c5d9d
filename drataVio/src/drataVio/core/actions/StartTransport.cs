/*
 * Button-bound action starting a transport for one ware type.
 */
namespace drataVio.core.actions {
	
	public sealed class StartTransport : AbstractUserAction<DefaultResult> {
	
		public StartTransport(ActionButton button, string wareType) : base("startTransport", button) {
			AddField("wareType", wareType);
		}
		
	}
}
