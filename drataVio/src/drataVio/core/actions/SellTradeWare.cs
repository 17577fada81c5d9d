/*
 * Sends sellTradeWare for the given ware type string, triggered from a button.
 */
namespace drataVio.core.actions
{
    public sealed class SellTradeWare : AbstractUserAction<DefaultResult>
    {
        public SellTradeWare(ActionButton button, string wareType) : base("sellTradeWare", button)
        {
            AddField("wareType", wareType);
        }
    }
}
