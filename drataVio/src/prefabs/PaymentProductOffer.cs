/*
 * Fills the product-offer panel. It finds the offered product and the base product among the
 * payment controller's products, passes both to the product card, and shows the offered product's
 * description with its bonus over the base product.
 */
using System.Linq;
using merc.core.payment;
using drataVio.models;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {

	public class PaymentProductOffer : MonoBehaviour {

		public PaymentProductOfferProduct product;
		public Text description;


		public void Refresh() {
			var offer = drataVio.models.Models.payment.advOffer as drataVio.models.Payment.ProductOffer;
			var products = Controllers.payment.GetProducts();
			// First throws if no product matches the offer's productID or none is a base product.
			// A null offer from the cast fails inside this lambda.
			var offerProduct = products.First(p => p.GetProductID() == offer.productID);
			var baseProduct = products.First(p => p.IsBaseProduct());
			product.SetData(offerProduct, baseProduct);

			var bonus = offerProduct.GetBonus(baseProduct);
			description.text = offerProduct.GetProduct().GetDescription(bonus);
		}

	}


}
