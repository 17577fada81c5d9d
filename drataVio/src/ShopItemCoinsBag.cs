/*
 * Badge for coin products that include bags. It stays hidden unless the product is a bag product
 * with a non-zero bag count. Otherwise it shows "+ nX" with the single-bag graphic for a count of
 * 1 and the multi-bag graphic for more.
 */
using merc.core.payment;
using drataVio.models.payment;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCoinsBag : MonoBehaviour {
    public GameObject bagSingle;
    public GameObject bagMulti;
    public Text valueText;

    public void SetData(ASealPaymentProductModel product) {
        if (!product.IsBagProduct()) {
            gameObject.SetActive(false);
            return;
        }

        PaymentProductWithBagsModel withBags = product.GetBagProduct();
        if (withBags.bagNum == 0) {
            gameObject.SetActive(false);
            return;
        }

        valueText.text = $"+ {withBags.bagNum}X";
        bagMulti.SetActive(withBags.bagNum > 1);
        bagSingle.SetActive(withBags.bagNum == 1);
        gameObject.SetActive(true);
    }
}
