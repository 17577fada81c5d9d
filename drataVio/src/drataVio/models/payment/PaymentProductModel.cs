/*
 * Base shop product with product, offer and coin fields; title and description are i18n strings
 * that subclasses override.
 */
using System.Text;

namespace drataVio.models.payment
{

public class PaymentProductModel {
	public string productID;
	public int offerID;
	public int offerBonus;
	public string iconID;
	public int coins;
	public int virtualCoins;
	public bool isBaseProduct;
	public PaymentLabelType label;
	public System.DateTime? dtExpire;

	public virtual string GetTitle() {
		return Models.i18n.Get("coin_value", "coins", coins);
	}

	public virtual string GetDescription(int bonus) {
		StringBuilder desc = new StringBuilder();

		desc.Append(Models.i18n.Get("shop_product_description", "coins", coins));

		// Bonus line only from 5 upward, e.g. a bonus of 4 adds nothing.
		if (bonus >= 5) {
			desc.AppendLine().Append(Models.i18n.Get("shop_product_bonus_description", "bonus", bonus));
		}

		return desc.ToString();
	}
}

}
