/*
 * Turns one server action into a request description and applies its reply. The constructor fixes
 * the name, HTTP method and binder, and records the name as the "action" field. Subclasses then
 * add fields and headers, callers may set success and error delegates, and Run hands the action
 * on. A reply is handled in a fixed order: models are updated and events queued, then the hook and
 * delegate run, then model change events fire, and last comes OnEndAction. GetIdentifier supplies
 * the cache key for GET actions.
 */
using drataVio.core.caching;
using drataVio.core.serverEvent;
using drataVio.models;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;

namespace drataVio.core.actions
{
    public abstract class AbstractAction<T>
        : AbstractAction, RequestAction<T>, SocketHttpCacheable
        where T : AResult
    {
        private readonly string _name;
        private readonly SerializationBinder _binder;
        /// <summary>
        /// Request parameters keyed by name; Dictionary.Add rejects duplicates, and "action" is
        /// taken by the constructor.
        /// </summary>
        private readonly Dictionary<string, string> _fields = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>();

        private Action<T> _successDelegate;
        private Action<T> _errorDelegate;
        private readonly HttpMethod _httpMethod;

        /// <summary>
        /// Memoized query string for GET actions, filled on the first GetIdentifier call.
        /// </summary>
        private string identifier;

        protected AbstractAction(string name, HttpMethod httpMethod, Dictionary<string, Type> additionalMappings = null)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name = " + name);
            }

            _httpMethod = httpMethod;

            SerializationBinder binder;
            if (additionalMappings == null)
            {
                binder = DEFAULT_BINDER;
            }
            else
            {
                // The defaults are written into the caller's dictionary in place, overwriting any
                // entry with the same key, so a subclass cannot remap a default name.
                foreach (var pair in DEFAULT_MAPPINGS)
                {
                    additionalMappings[pair.Key] = pair.Value;
                }
                binder = new Binder(additionalMappings);
            }

            _name = name;
            _binder = binder;
            // Runs last, after the binder is chosen; a subclass that adds "action" again makes
            // AddField throw.
            AddField("action", _name);
        }

        protected AbstractAction(string name)
            : this(name, HttpMethod.Post, null)
        {
        }

        public SerializationBinder GetBinder()
        {
            return _binder;
        }

        public string GetName()
        {
            return _name;
        }

        public Dictionary<string, string> GetFields()
        {
            return _fields;
        }

        public Dictionary<string, string> GetHeaders()
        {
            return _headers;
        }

        public string GetIdentifier()
        {
            if (identifier == null)
            {
                // POST actions and actions without fields get an empty string, which is not
                // memoized; SocketHttpCache.Store throws on such an identifier.
                if (_httpMethod == HttpMethod.Post || _fields.Count == 0) { return string.Empty; }

                var builder = new StringBuilder();
                foreach (var pair in _fields)
                {
                    builder.Append(pair.Key).Append("=").Append(pair.Value).Append("&");
                }
                // Drops the trailing ampersand, so fields action=getX and id=5 give
                // "action=getX&id=5". Pairs follow the dictionary's enumeration order, and fields
                // added after the first call are not reflected.
                identifier = builder.ToString(0, builder.Length - 1);
            }
            return identifier;
        }

        public HttpMethod GetHttpMethod()
        {
            return _httpMethod;
        }

        /**
         * Hook for actions that modify the models.
         */
        public virtual void OnHttpError(SocketConnection.HttpSocketResponse response)
        {
            if (response != null)
            {
                UnityEngine.Debug.LogError("http error - status = " + response.statusCode);
            }
        }

        public virtual void OnJsonError(Exception exception)
        {
            UnityEngine.Debug.LogError("json error - " + exception.Message);
            Dialog.Error("Protocol error");
        }

        /**
         * Hook for actions that modify the models.
         */
        public virtual void OnError(Response<T> response)
        {
            // Models and events are applied before any dialog or delegate, so the error delegate
            // already sees the updated models.
            UpdateModelsAndQueueEvents(response);

            if (response.statusCode == Response.StatusCode.ERROR)
            {
                UnityEngine.Debug.LogError("error - (" + response.statusCode + ") " + response.msg);
            }
            // ERROR_FEEDBACK shows the server's own message. Every other status, ERROR included,
            // shows the generic localized text, after ERROR has been logged above.
            if (response.statusCode == Response.StatusCode.ERROR_FEEDBACK)
            {
                Dialog.Error(response.msg);
            }
            else
            {
                Dialog.Error(Models.i18n.Get("errServerGeneral"));
            }

            if (_errorDelegate != null)
            {
                _errorDelegate(response.result);
            }

            // Change events fire only after the delegate, and then OnEndAction marks the action as
            // finished.
            MaybeFireModels();
            SendEndEvent();
        }

        public virtual void OnSuccess(Response<T> response)
        {
            UpdateModelsAndQueueEvents(response);
            // The subclass hook runs before the caller's success delegate, and both run after the
            // reply's models went through UpdateModels.
            OnSuccess(response.result);

            if (_successDelegate != null)
            {
                _successDelegate(response.result);
            }

            MaybeFireModels();
            SendEndEvent();
        }

        private void UpdateModelsAndQueueEvents(Response<T> response)
        {
            if (response.models != null)
            {
                UpdateModels(response.models);
            }

            if (response.events != null)
            {
                ServerEventStore.AddEvents(response.events);
            }
        }

        private void UpdateModels(Response.Models models)
        {
            // GET replies are expected to carry no models; the assert reports otherwise, and any
            // models sent with a GET reply are ignored.
            if (_httpMethod == HttpMethod.Get)
            {
                UnityEngine.Debug.Assert(models == null);
                return;
            }

            // Each model part goes to its own ChangeEventSource; MaybeFireModels later asks the
            // same nine sources in turn whether they changed.
            ChangeEventSource<Localization>.MaybeUpdate(models.i18n);
            ChangeEventSource<Constants>.MaybeUpdate(models.con);
            ChangeEventSource<All>.MaybeUpdate(models.all);
            ChangeEventSource<User>.MaybeUpdate(models.user);
            ChangeEventSource<Town>.MaybeUpdate(models.town);
            ChangeEventSource<Map>.MaybeUpdate(models.map);
            ChangeEventSource<Group>.MaybeUpdate(models.group);
            ChangeEventSource<Wares>.MaybeUpdate(models.wares);
            ChangeEventSource<Payment>.MaybeUpdate(models.payment);
        }

        private void MaybeFireModels()
        {
            // Results are combined with |=, so updated is nonzero when any source fired; the
            // combined value is passed to Models.MaybeFire and logged.
            var updated = ChangeEventSource<Localization>.FireIfUpdated();
            updated |= ChangeEventSource<Constants>.FireIfUpdated();
            updated |= ChangeEventSource<All>.FireIfUpdated();
            updated |= ChangeEventSource<User>.FireIfUpdated();
            updated |= ChangeEventSource<Town>.FireIfUpdated();
            updated |= ChangeEventSource<Map>.FireIfUpdated();
            updated |= ChangeEventSource<Group>.FireIfUpdated();
            updated |= ChangeEventSource<Wares>.FireIfUpdated();
            updated |= ChangeEventSource<Payment>.FireIfUpdated();
            Models.MaybeFire(updated);
            if (updated != 0)
            {
                UnityEngine.Debug.Log("updated " + updated + " (sync)");
            }
        }

        protected virtual void OnSuccess(T result)
        {
        }

        public void AddField(string fieldName, string value)
        {
            // Throws ArgumentException when fieldName is already present.
            _fields.Add(fieldName, value);
        }

        public void AddField(string fieldName, int value)
        {
            _fields.Add(fieldName, value.ToString());
        }

        public void AddField(string fieldName, bool value)
        {
            // Booleans are sent as "1" or "0".
            _fields.Add(fieldName, value ? "1" : "0");
        }

        public void AddHeader(string headerName, string value)
        {
            _headers.Add(headerName, value);
        }

        public AbstractAction<T> SetOnSuccess(Action<T> successDelegate)
        {
            // Each delegate can be set once, so calling Run(success) after SetOnSuccess throws
            // here.
            if (_successDelegate != null)
            {
                throw new InvalidOperationException("successDelegate already set");
            }
            _successDelegate = successDelegate;
            return this;
        }

        public AbstractAction<T> SetOnError(Action<T> errorDelegate)
        {
            if (_errorDelegate != null)
            {
                throw new InvalidOperationException("errorDelegate already set");
            }
            _errorDelegate = errorDelegate;
            return this;
        }

        public virtual void Run()
        {
            // Hands the action to the app-wide request object; AbstractUserAction disables its
            // buttons before this call.
            App.instance.request.SendSocketRequest(this);
        }

        public void Run(Action<T> successDelegate)
        {
            SetOnSuccess(successDelegate).Run();
        }

        public void Run(Action<T> successDelegate, Action<T> errorDelegate)
        {
            SetOnSuccess(successDelegate).SetOnError(errorDelegate).Run();
        }

    }
}
