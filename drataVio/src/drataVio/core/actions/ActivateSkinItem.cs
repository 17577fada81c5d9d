/*
 * Requests activation of a skin item, and throws ArgumentException for any type not among the keys
 * of Models.con.skinItems before a request is built.
 */
using drataVio.models;
using System;

namespace drataVio.core.actions
{
    public sealed class ActivateSkinItem : AbstractUserAction<DefaultResult>
    {
        public ActivateSkinItem(ActionButton button, string type)
            : base("activateSkinItem", button)
        {
            if (!Models.con.skinItems.ContainsKey(type))
                throw new ArgumentException("type = " + type);
            AddField("type", type);
        }
    }
}
