/*
 * Card for one coin product. SetData keeps the product and fills the title with its coin count,
 * the bonus and bag sub-views, the button with its localized price, and the background with a
 * sprite chosen by the product's icon ID.
 */
using merc.core.payment;
using scene;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs {

	public class PaymentProductOfferProduct : MonoBehaviour {

		public Text titleText;
		public Image background;

		public Image buttonBackground;
		public Text buttonText;
		public ShopItemCoinsBonus bonus;
		public ShopItemCoinsBag bag;

		public Sprite coinIcon;
		public Sprite bagSingleIcon;
		public Sprite bagMultiIcon;

		public ASealPaymentProductModel _product;


		public void SetData(ASealPaymentProductModel product, ASealPaymentProductModel baseProduct) {
			_product = product;
			titleText.text = drataVio.models.Models.i18n.Get("coin_value", "coins", _product.GetCoins());
			bonus.SetData(_product, baseProduct);
			bag.SetData(_product);

			buttonText.text = _product.GetLocalizedPriceString();
			buttonBackground.color = AShopItem.DEFAULT_COLOR;
			// The lookup needs an entry in paymentBgCoinsNamed for the product's icon ID.
			background.sprite = ResourceHolder.paymentBgCoinsNamed[_product.GetIconID()];
		}

	}

}
