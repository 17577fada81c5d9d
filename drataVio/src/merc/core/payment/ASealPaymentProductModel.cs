/*
 * Wraps one server-side PaymentProductModel and exposes its fields through getters. Store-specific
 * subclasses supply the numeric and display prices. GetBonus uses those prices to express this
 * product's coin amount as a percentage above what the base product's coins-per-price rate would
 * give.
 */
using drataVio.models.payment;
using UnityEngine;
using System;

namespace merc.core.payment
{
    public abstract class ASealPaymentProductModel
    {
        private readonly PaymentProductModel _paymentProduct;

        protected abstract double GetLocalizedPrice();

        public abstract string GetLocalizedPriceString();

        protected ASealPaymentProductModel (PaymentProductModel paymentProduct)
        {
            _paymentProduct = paymentProduct;
        }

        public string GetProductID()
        {
            return _paymentProduct.productID;
        }

        public string GetIconID()
        {
            return _paymentProduct.iconID;
        }

        public int GetCoins()
        {
            return _paymentProduct.coins;
        }

        /// <summary>
        /// Scales this product's price by the base product's coins-per-price rate to get the
        /// expected coin count, then returns the extra virtualCoins as a percentage. Example: base
        /// gives 100 coins for price 1.0, and this product costs 5.0, so 500 coins are expected.
        /// With virtualCoins 600 the result is 100*(600-500)/500 = 20. The int cast truncates
        /// toward zero, so 20.9 becomes 20. It uses the base product's coins but this product's
        /// virtualCoins.
        /// </summary>
        public int GetBonus(ASealPaymentProductModel baseProduct)
        {
            int coins = baseProduct.GetCoins();
            double localizedPrice = baseProduct.GetLocalizedPrice();
            double v = this.GetLocalizedPrice();
            double v1 = v * (coins / (float) localizedPrice);
            return (int) (100 * (_paymentProduct.virtualCoins - v1) / v1);
        }
        
        public PaymentLabelType GetPaymentLabelType()
        {
            return _paymentProduct.label;
        }

        public DateTime? GetExpire()
        {
            return _paymentProduct.dtExpire;
        }

        public PaymentProductModel GetProduct()
        {
            return _paymentProduct;
        }

        public bool IsBaseProduct()
        {
            return _paymentProduct.isBaseProduct;
        }

        /// <summary>
        /// Each Is/Get pair tests the concrete model type. The Get methods return null when the
        /// wrapped product is not of that type.
        /// </summary>
        public bool IsBagProduct()
        {
            return _paymentProduct is PaymentProductWithBagsModel;
        }

        public PaymentProductWithBagsModel GetBagProduct()
        {
            return _paymentProduct as PaymentProductWithBagsModel;
        }

        public bool IsCollectionProduct()
        {
            return _paymentProduct is PaymentProductCollectionModel;
        }

        public PaymentProductCollectionModel GetCollectionProduct()
        {
            return _paymentProduct as PaymentProductCollectionModel;
        }

        /// <summary>
        /// The default is true; a subclass returns false when it has no store product behind it.
        /// </summary>
        public virtual bool IsPurchasable()
        {
            return true;
        }
    }
}
