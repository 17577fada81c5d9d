/*
 * Changes one user setting from a button by sending a field name and new value as strings.
 */
namespace drataVio.core.actions
{
    public sealed class ModifyUser : AbstractUserAction<DefaultResult>
    {
        public ModifyUser(ActionButton button, string param, string value) : base("modifyUser", button)
        {
            AddField("field", param);
            AddField("value", value);
        }
    }
}
