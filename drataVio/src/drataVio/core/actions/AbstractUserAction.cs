/*
 * Ties an action to UI buttons. Run disables them before sending, and each of the four outcome
 * callbacks re-enables them before the base handling, so the buttons stay locked until a reply or
 * failure arrives.
 */
using drataVio.core;
using prefabs;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

namespace drataVio.core.actions
{
    public abstract class AbstractUserAction<T> : AbstractAction<T>
        where T : AResult
    {
        /// <summary>
        /// Must not be null, since every override dereferences it; pass new ActionButton() for an
        /// action with no buttons.
        /// </summary>
        private readonly ActionButton _button;

        protected AbstractUserAction(string name, ActionButton button, HttpMethod httpMethod, Dictionary<string, Type> additionalMappings = null)
            : base(name, httpMethod, additionalMappings)
        {
            _button = button;
        }

        protected AbstractUserAction(string name, ActionButton button)
            : base(name)
        {
            _button = button;
        }


        public override void OnHttpError(SocketConnection.HttpSocketResponse response)
        {
            // Re-enabled first, so the buttons are usable again even if the base handler throws.
            _button.EnableButton();
            base.OnHttpError(response);
        }

        public override void OnJsonError(Exception exception)
        {
            _button.EnableButton();
            base.OnJsonError(exception);
        }

        public override void OnError(Response<T> response)
        {
            _button.EnableButton();
            base.OnError(response);
        }

        public override void OnSuccess(Response<T> response)
        {
            _button.EnableButton();
            base.OnSuccess(response);
        }

        public override void Run()
        {
            _button.DisableButton();
            base.Run();
        }

    }
}
