/*
 * Action with no fields beyond its name, sent without a button.
 */
namespace drataVio.core.actions {
	
	public sealed class TransferAllWares : AbstractAction<DefaultResult> {
		
		public TransferAllWares() : base("transferAllWares") {
		}
	}
}
