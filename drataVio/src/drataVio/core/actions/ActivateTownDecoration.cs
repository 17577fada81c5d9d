/*
 * Requests activation of a town decoration; an id missing from Models.con.townDecorations throws
 * ArgumentException in the constructor, so no request is built.
 */
using drataVio.models;
using System;

namespace drataVio.core.actions
{
    public sealed class ActivateTownDecoration : AbstractUserAction<DefaultResult>
    {
        public ActivateTownDecoration(ActionButton button, int id)
            : base("activateTownDecoration", button)
        {
            if (!Models.con.townDecorations.ContainsKey(id))
                throw new ArgumentException("id = " + id);
            AddField("id", id);
        }
    }
}
