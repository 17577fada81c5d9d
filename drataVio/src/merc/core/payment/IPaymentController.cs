/*
 * Payment abstraction that lists products, starts a purchase and reports whether it is
 * initialized.
 */
using System.Collections.Generic;
using drataVio.models.payment;

namespace merc.core.payment
{
    public interface IPaymentController
    {
        List<ASealPaymentProductModel> GetProducts();

        void PurchaseProduct(PaymentProductModel product);

        bool IsInitialized();
    }
}
