/*
 * Action sending the building type under the field name "type".
 */
namespace drataVio.core.actions {
	
	public sealed class TransferWares : AbstractAction<DefaultResult> {

		public TransferWares(string buildingType) : base("transferWares") {
			AddField("type", buildingType);
		}
	}
}
