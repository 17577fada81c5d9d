/*
 * Serializable purchase receipt holding a JSON payload and its signature.
 */
using System;

namespace drataVio.models.payment
{
	[Serializable]
	public class GooglePlayReceipt
	{
		public string json;
		public string signature;
	}
}
