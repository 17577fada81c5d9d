/*
 * Payment popup that creates product entries from a prefab inside a container and keeps them keyed
 * by product ID. The player info labels are filled once in Start.
 */
using System.Collections.Generic;
using drataVio.core;
using UnityEngine;
using UnityEngine.UI;

namespace prefabs
{
    public class PaymentPopupPage : MonoBehaviour
    {
        public GameObject productPrefab;
        public GameObject productContainer;

        public Text valueUserID;
        public Text valueUsername;
        public Text valueCountry;
        public Text valueCurrency;
        public Text valueCoins;
        public Image imgFlag;

        /// <summary>
        /// Keyed by product ID. Dictionary.Add throws on a duplicate key, so AddProduct must
        /// receive each ID only once.
        /// </summary>
        private Dictionary<string, PaymentProduct> products = new Dictionary<string, PaymentProduct>();

        void Start()
        {
            SetPlayerInfo();
        }

        public void SetPlayerInfo()
        {
            valueUserID.text = "todo";
            valueUsername.text = "todo";
            valueCountry.text = "todo";
            valueCurrency.text = "todo";
            valueCoins.text = "todo";
        }

        public void AddProduct(string productID)
        {
            PaymentProduct product = productContainer.AddInstance<PaymentProduct>(productPrefab);
            product.productID = productID;
            // Every product added through this method has its hot view switched on.
            product.hotView.SetActive(true);
            products.Add(product.productID, product);
        }
    }
}
