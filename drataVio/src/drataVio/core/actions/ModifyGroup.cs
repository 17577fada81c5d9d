/*
 * Changes one group setting from a button by sending a field name and its new value, both as
 * strings.
 */
namespace drataVio.core.actions
{
    public sealed class ModifyGroup : AbstractUserAction<DefaultResult>
    {
        public ModifyGroup(ActionButton button, string param, string value) : base("modifyGroup", button)
        {
            AddField("field", param);
            AddField("value", value);
        }
    }
}
