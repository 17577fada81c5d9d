/*
 * Plain data for a purchase receipt: sandbox flag, user ID and receipt ID.
 */
namespace drataVio.models.payment
{
	public class AmazonReceipt
	{
		public bool isSandbox;
		public string userId;
		public string receiptId;
	}
}
