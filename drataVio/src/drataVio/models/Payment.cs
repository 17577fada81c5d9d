/*
 * Holds payment state: a flag, the product list and an advertised offer, with offer subclasses
 * that add a product ID or a bonus limit.
 */
using System;
using drataVio.models.payment;

namespace drataVio.models {
	public sealed class Payment : ChangeEventSource<Payment> {
		public bool aPayer;
		public PaymentProductModel[] products;
		public Offer advOffer;

		public class Offer {
			public int offerID;
			/// <summary>
			/// MinValue until set, which is earlier than any real end time.
			/// </summary>
			public DateTime dtEnd = DateTime.MinValue;
		}

		public class ProductOffer : Offer {
			public string productID;
		}

		public class HolidayOffer : Offer {
			public int maxBonus; 
		}

		public class VideoOffer : Offer {
			public int maxBonus;
		}
		

		public override Models.Types type { get { return Models.Types.payment; } }

		public Payment() {
		}

	}
}
