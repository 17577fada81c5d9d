/*
 * Shows the product's bonus percentage relative to baseProduct, as returned by GetBonus, and hides
 * the badge when it is below BONUS_DISPLAY_PERCENT.
 */
using merc.core.payment;
using drataVio.core;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemCoinsBonus : MonoBehaviour {
    public Text bonusText;
    public const int BONUS_DISPLAY_PERCENT = 5;
    
    public void SetData(ASealPaymentProductModel product, ASealPaymentProductModel baseProduct) {
        var bonus = product.GetBonus(baseProduct);

        bonusText.text = $"{bonus}%";
        
        gameObject.SetActive(bonus >= BONUS_DISPLAY_PERCENT);
    }
}
