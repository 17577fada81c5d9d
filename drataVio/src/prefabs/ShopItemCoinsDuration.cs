/*
 * Shows a collection product's time span on a coin tile and hides itself for any other product.
 */
using drataVio.models;
using drataVio.models.payment;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class ShopItemCoinsDuration : MonoBehaviour
    {
        public GameObject verticalContainer;
        public Text verticalText;
        public Text verticalLabel;
        public GameObject horizontalContainer;
        public Text horizontalText;
        public Text horizontalLabel;

        public void SetData(merc.core.payment.ASealPaymentProductModel product)
        {
            if (!product.IsCollectionProduct())
            {
                gameObject.SetActive(false);
                return;
            }

            PaymentProductCollectionModel collection = product.GetCollectionProduct();
            // After purchase, the horizontal layout shows the days left; before purchase, the
            // vertical layout shows the full length. Only one container is left active.
            if (collection.dtBought.HasValue)
            {
                verticalContainer.SetActive(false);
                horizontalContainer.SetActive(true);
                horizontalText.text = collection.GetDaysLeft().ToString("N0");
                horizontalLabel.text = Models.i18n.Get("daysLeft").ToUpper();
            }
            else
            {
                horizontalContainer.SetActive(false);
                verticalContainer.SetActive(true);
                // duration is in seconds and N0 prints it as whole days, so 604800 gives "7".
                verticalText.text = TimeSpan.FromSeconds(collection.duration).TotalDays.ToString("N0");
                verticalLabel.text = Models.i18n.Get("days").ToUpper();
            }

            // Re-enables the object in case an earlier SetData call for a non-collection product
            // hid it.
            gameObject.SetActive(true);
        }
    }
}
