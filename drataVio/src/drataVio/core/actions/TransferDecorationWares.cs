/*
 * Action sending one decoration position as its only field, without a button.
 */
namespace drataVio.core.actions {
	
	public sealed class TransferDecorationWares : AbstractAction<DefaultResult> {

		public TransferDecorationWares(int decorationPosition) : base("transferDecorationWares") {
			AddField("decorationPosition", decorationPosition);
		}
	}
}
