/*
 * Holds the UI references and the product ID for one payment product entry;
 * PaymentPopupPage.AddProduct sets the ID right after instantiating the prefab.
 */
using drataVio.models;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class PaymentProduct : MonoBehaviour
    {
        public Text valueCoinGain;
        public Text valueCoinInfo;
        public Text valuePrice;
        public Text valueDiscount;
        public Text valueDiscountInfo;

        public GameObject hotView;
        public GameObject discountView;

        public Sprite[] coinStacks;
        public Image imgCoinStack;

        public string productID;
    }
}
