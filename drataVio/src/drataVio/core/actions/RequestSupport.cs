/*
 * Submits a support request from a button with a contact email, the message text and numeric
 * category and subcategory codes.
 */
namespace drataVio.core.actions
{
    public sealed class RequestSupport : AbstractUserAction<DefaultResult>
    {
        public RequestSupport(
            ActionButton button,
            string email,
            int category,
            int subcategory,
            string message) : base("requestSupport", button)
        {
            AddField("email", email);
            AddField("message", message);
            AddField("category", category);
            AddField("subcategory", subcategory);
        }
    }
}
