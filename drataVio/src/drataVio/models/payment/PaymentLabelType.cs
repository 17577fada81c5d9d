/*
 * Label kinds a payment product can carry. None is the enum's default value.
 */
namespace drataVio.models.payment
{

public enum PaymentLabelType { None, Best, Famous, Hot, Collection, Expire }

}
