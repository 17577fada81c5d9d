/*
 * Sends request actions over one Socket.IO WebSocket connection and passes server-pushed events on
 * to the rest of the app, all through a static singleton. Init creates the instance and returns a
 * promise that resolves after the first InitApp that follows a connect; Open must then be called
 * to connect. Each request gets a new ID, carries the local model versions when it is not a GET,
 * and is checked against the response cache before it is emitted as JSON. The "httpResponse"
 * handler finds the request by ID in _waitingRequests, and two promise races per request raise the
 * slow, timeout, cancel and end events. A 304 is answered from the cached entry, any other status
 * is stored in the cache and passed on, and a disconnect cancels every pending request.
 */
using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.Transports;
using drataVio.models;
using drataVio.core.actions;
using drataVio.core.caching;
using drataVio.core.serverEvent;
using drataVio.models.types;
using RSG;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Binder = drataVio.core.actions.Binder;

namespace drataVio.core
{
    public class SocketConnection
    {
        /// <summary>
        /// Each event receives the request ID. Slow fires when no response, cancel or end comes
        /// within requestSlowSeconds; the other three report how the timeout race ended.
        /// </summary>
        public static event Action<int> OnSlowRequest;
        public static event Action<int> OnTimeoutRequest;
        public static event Action<int> OnCancelRequest;
        public static event Action<int> OnEndRequest;
        public static event Action OnEndServerEvent;
        
        private readonly SocketManager _manager;
        private readonly SocketHttpCacheInterface _cache;

        /// <summary>
        /// Requests that have been emitted, keyed by request ID. The entry is removed only in the
        /// timeout race continuation, which runs on response, cancel or timeout alike.
        /// </summary>
        private readonly Dictionary<int, RequestInfo> _waitingRequests = new Dictionary<int, RequestInfo>();
        private int _lastRequestID;
        private bool _initAppCompleted;
        /// <summary>
        /// Starts true, so the constructor's call leaves the chat rooms when chat is disabled.
        /// Connect sets it to false so the rooms are joined again after every connect.
        /// </summary>
        private bool _inChat = true;
        /// <summary>
        /// Resolved after the first completed InitApp and then set to null, so later reconnects
        /// don't resolve it again.
        /// </summary>
        private IPendingPromise _initPromise;

        /// <summary>
        /// Seconds, replaced from Models.con whenever Constants change. They are read when a
        /// request is sent, so a change affects only requests sent after it.
        /// </summary>
        private int requestSlowSeconds = 5;
        private int requestTimeoutSeconds = 30;

        private static SocketConnection _instance;

        /// <summary>
        /// Replaces any earlier instance and doesn't connect. The returned promise stays pending
        /// until Open has been called and InitApp has finished.
        /// </summary>
        public static IPromise Init()
        {
            Promise result = new Promise();
            _instance = new SocketConnection(Request.BASE_URL);
            _instance._initPromise = result;
            return result;
        }

        private SocketConnection(Uri baseUrl)
        {
            ChangeEventSource<Constants>.Changed += OnConstantsChanged;
            _manager = new SocketManager(new Uri(baseUrl, "socket.io/"), new SocketOptions { ConnectWith = TransportTypes.WebSocket });
            // The handlers read the raw payload string themselves through RemoveEventName and
            // DecodeSocketResponse.
            _manager.Socket.AutoDecodePayload = false;

            // Runs on every connect: chat rooms are joined again for the new socket, then InitApp
            // is sent with the handshake session ID.
            _manager.Socket.On(SocketIOEventTypes.Connect, (socket, packet, args) =>
            {
                _inChat = false;
                OnChatSettingChanged(Settings.CHAT_GLOBAL.IsEnabled());
                InitAppWithTokenOnly(_manager.Handshake.Sid);
            });
            // Resolving each cancel promise ends that request's timeout race as cancelled, which
            // calls OnHttpError and OnCancelRequest. The loop runs over a copy because that
            // continuation can remove entries from the dictionary during the loop.
            _manager.Socket.On(SocketIOEventTypes.Disconnect, (socket, packet, args) =>
            {
                foreach (var requestInfo in _waitingRequests.Values.ToArray())
                    requestInfo.cancelPromise.Resolve();

                // IsConnected reports false until the next InitApp after a reconnect completes.
                _initAppCompleted = false;
            });
            _manager.Socket.On("serverEvents", OnServerEvents);
            _manager.Socket.On("httpResponse", OnHttpResponse);
            _cache = SocketHttpCache.GetCacheService();
            Settings.CHAT_GLOBAL.Changed += OnChatSettingChanged;
            OnChatSettingChanged(Settings.CHAT_GLOBAL.IsEnabled());
        }
        
        private void OnConstantsChanged()
        {
            requestSlowSeconds = Models.con.requestSlowSeconds;
            requestTimeoutSeconds = Models.con.requestTimeoutSeconds;
        }

        private void InitAppWithTokenOnly(string socketID)
        {
            new InitApp(socketID, "").Run(result =>
            {
                _initAppCompleted = true;
                if (_initPromise != null)
                {
                    _initPromise.Resolve();
                    _initPromise = null;
                }
            });
        }

        /// <summary>
        /// Acts only when the setting and the current state differ. It joins or leaves both the
        /// global room and the room for the app culture's language, e.g. "chat-en".
        /// </summary>
        private void OnChatSettingChanged(bool isEnabled)
        {
            if (!_inChat && isEnabled)
            {
                _inChat = true;
                _manager.Socket.Emit("joinRoom", "chat-global");
                _manager.Socket.Emit("joinRoom", "chat-" + App.Culture.TwoLetterISOLanguageName);
            }
            else if (_inChat && !isEnabled)
            {
                _inChat = false;
                _manager.Socket.Emit("leaveRoom", "chat-global");
                _manager.Socket.Emit("leaveRoom", "chat-" + App.Culture.TwoLetterISOLanguageName);
            }
        }

        /// <summary>
        /// IsOpen means only that the socket is open. IsConnected also requires that InitApp has
        /// completed since the last connect.
        /// </summary>
        public static bool IsOpen()
        {
            return _instance != null && _instance._manager.Socket.IsOpen;
        }

        public static bool IsConnected()
        {
            return IsOpen() && _instance._initAppCompleted;
        }

        public static void Open()
        {
            if (_instance == null)
            {
                Debug.LogWarning("SocketConnection.Open() used before Init() - time = " + Time.time);
                return;
            }

            if (IsOpen()) return;

            _instance._manager.Open();
        }

        public static void Close()
        {
            if (_instance == null)
            {
                Debug.LogWarning("SocketConnection.Close() used before Init() - time = " + Time.time);
                return;
            }

            // Closes through the IManager interface with false as its argument; nothing happens if
            // the socket is not open.
            if (IsOpen())
                ((IManager)_instance._manager).Close(false);
        }

        /// <summary>
        /// Must be called after Init, because it uses _instance directly.
        /// </summary>
        public static void SendHttpRequest<T>(RequestAction<T> action, HttpSocketResponseDelegate httpResponseDelegate) where T : AResult
        {
            _instance.DoSendHttpRequest(action, httpResponseDelegate);
        }

        private void DoSendHttpRequest<T>(RequestAction<T> action, HttpSocketResponseDelegate httpResponseDelegate) where T : AResult
        {
            // IDs start at 1 and grow by one per request for this instance, which lets responses
            // be matched to requests.
            int requestID = ++_lastRequestID;
            
            // Every non-GET request carries the client's current version of each model, or -1 when
            // that model isn't loaded.
            if (action.GetHttpMethod() != HttpMethod.Get)
            {
                action.AddField("i", Models.i18n == null ? -1 : Models.i18n.version);
                action.AddField("c", Models.con == null ? -1 : Models.con.version);
                action.AddField("a", Models.all == null ? -1 : Models.all.version);
                action.AddField("u", Models.user == null ? -1 : Models.user.version);
                action.AddField("t", Models.town == null ? -1 : Models.town.version);
                action.AddField("m", Models.map == null ? -1 : Models.map.version);
                action.AddField("g", Models.group == null ? -1 : Models.group.version);
                action.AddField("w", Models.wares == null ? -1 : Models.wares.version);
                action.AddField("p", Models.payment == null ? -1 : Models.payment.version);
            }
            
            // A cache entry that has not expired answers at once, without emitting anything or
            // starting timers. The server timing headers are cleared because no server round trip
            // took place.
            SocketHttpCacheEntity cacheEntity = _cache.TryGetCacheEntity(action);
            if (cacheEntity != null && cacheEntity.expires > DateTime.UtcNow)
            {
                HttpSocketResponse httpSocketResponse = cacheEntity.GetResponse();
                httpSocketResponse.serverIn = null;
                httpSocketResponse.serverOut = null;
                httpResponseDelegate(httpSocketResponse);
                return;
            }
            
            // The cancel promise is resolved on disconnect and the end promise when the matching
            // response arrives.
            var requestCancelPromise = new Promise();
            var requestEndPromise = new Promise();

            // Whichever settles first wins. If the timer wins, neither flag is resolved and
            // OnSlowRequest fires; with a response at 2 s and requestSlowSeconds 5, the end
            // promise wins and nothing happens.
            Promise.Race(
                App.promiseTimer.WaitFor(requestSlowSeconds),
                requestCancelPromise,
                requestEndPromise
            ).Then(() =>
            {
                if (requestEndPromise.CurState == PromiseState.Resolved || requestCancelPromise.CurState == PromiseState.Resolved)
                    return;
                
                if (OnSlowRequest != null)
                    OnSlowRequest(requestID);
            }).Done();
            
            // This race is also the request's completion handler. It removes the entry and then
            // reports end, cancel or timeout; e.g. no response after 30 s leads to
            // OnHttpError(null) followed by OnTimeoutRequest(id).
            Promise.Race(
                App.promiseTimer.WaitFor(requestTimeoutSeconds),
                requestCancelPromise,
                requestEndPromise
            ).Then(() =>
            {
                _waitingRequests.Remove(requestID);

                if (requestEndPromise.CurState == PromiseState.Resolved)
                {
                    if (OnEndRequest != null)
                        OnEndRequest(requestID);
                    return;
                }

                // Runs for both cancel and timeout, before the matching event is raised.
                action.OnHttpError(null);

                if (requestCancelPromise.CurState == PromiseState.Resolved)
                {
                    Debug.LogWarning("request " + requestID + " (" + action.GetName() + ") got cancelled");

                    if (OnCancelRequest != null)
                        OnCancelRequest(requestID);
                }
                else
                {
                    if (OnTimeoutRequest != null)
                        OnTimeoutRequest(requestID);
                }
            }).Done();

            // A cached entry that is expired but has an etag turns the request into a conditional
            // one; a 304 reply is then answered from that entry in OnHttpResponse.
            if (cacheEntity != null && !string.IsNullOrEmpty(cacheEntity.etag))
            {
                action.AddHeader("if-none-match", cacheEntity.etag);
            }
            
            // Registered before the emit so that the response can be matched by ID. After a
            // timeout or cancel the entry is gone and a late response is ignored.
            _waitingRequests.Add(requestID, new RequestInfo(action, httpResponseDelegate, requestEndPromise, requestCancelPromise));
            
            var httpSocketRequest = new HttpSocketRequest<T>(requestID, action);
            
            _manager.Socket.Emit("httpRequest", JsonHelper.Serialize(httpSocketRequest));
        }

        /// <summary>
        /// The JSON shape of the "httpRequest" payload: the ID, the method name, and the action's
        /// headers and fields as they are at emit time.
        /// </summary>
        private class HttpSocketRequest<T> where T : AResult
        {
            public readonly int requestID;
            public readonly string method;
            public readonly Dictionary<string, string> headers;
            public readonly Dictionary<string, string> fields;

            public HttpSocketRequest(int _requestID, RequestAction<T> _action)
            {
                requestID = _requestID;
                method = _action.GetHttpMethod().ToString();
                headers = _action.GetHeaders();
                fields = _action.GetFields();
            }
        }

        /// <summary>
        /// The action is kept as its SocketHttpCacheable so the response can be stored in the
        /// cache, or looked up there, under the same key.
        /// </summary>
        private class RequestInfo
        {
            public readonly SocketHttpCacheable cacheable;
            public readonly HttpSocketResponseDelegate responseDelegate;
            public readonly IPendingPromise endPromise;
            public readonly IPendingPromise cancelPromise;

            public RequestInfo(SocketHttpCacheable _cacheable, HttpSocketResponseDelegate _responseDelegate, IPendingPromise _endPromise, IPendingPromise _cancelPromise)
            {
                cacheable = _cacheable;
                responseDelegate = _responseDelegate;
                endPromise = _endPromise;
                cancelPromise = _cancelPromise;
            }
        }
        
        public delegate void HttpSocketResponseDelegate(HttpSocketResponse httpSocketResponse);

        /// <summary>
        /// Decoded from an "httpResponse" payload, or rebuilt from a cache entry.
        /// </summary>
        [Serializable]
        public class HttpSocketResponse
        {
            public int requestID;
            public int statusCode;
            public Dictionary<string, string> headers;
            public byte[] response;

            /// <summary>
            /// Read from and written to the headers dictionary; setting null or an empty string
            /// removes the header.
            /// </summary>
            public string serverIn
            {
                get
                {
                    string value;
                    return !headers.TryGetValue("x-server-in", out value) ? null : value;
                }

                set
                {
                    if (string.IsNullOrEmpty(value)) headers.Remove("x-server-in");
                    else headers["x-server-in"] = value;
                }
            }

            public string serverOut
            {
                get
                {
                    string value;
                    return !headers.TryGetValue("x-server-out", out value) ? null : value;
                }

                set
                {
                    if (string.IsNullOrEmpty(value)) headers.Remove("x-server-out");
                    else headers["x-server-out"] = value;
                }
            }

            /// <summary>
            /// Parses the header as Unix milliseconds. It returns null when the header is missing
            /// or not a whole number.
            /// </summary>
            public DateTime? GetServerIn()
            {
                if (serverIn == null) return null;
                long serverInUnixMillis;
                return !long.TryParse(serverIn, out serverInUnixMillis) ? (DateTime?)null : Utilities.FromUnixMillis(serverInUnixMillis);
            }

            public DateTime? GetServerOut()
            {
                if (serverOut == null) return null;
                long serverOutUnixMillis;
                return !long.TryParse(serverOut, out serverOutUnixMillis) ? (DateTime?)null : Utilities.FromUnixMillis(serverOutUnixMillis);
            }

            /// <summary>
            /// The body is passed to Utilities.Unzip; when there is no body the result is an empty
            /// string.
            /// </summary>
            public string GetDecompressedResponse()
            {
                return response != null ? Utilities.Unzip(response) : string.Empty;
            }
        }

        private void OnHttpResponse(Socket socket, Packet packet, params object[] args)
        {
            string packetPayload = packet.RemoveEventName(true);

            var httpSocketResponse = DecodeSocketResponse<HttpSocketResponse>(packetPayload);

            RequestInfo requestInfo;
            // IDs with no waiting entry are dropped, for example after a timeout or cancel already
            // removed them.
            if (!_waitingRequests.TryGetValue(httpSocketResponse.requestID, out requestInfo)) return;

            // Resolving the end promise first makes both races finish as ended, which removes the
            // entry and raises OnEndRequest.
            requestInfo.endPromise.Resolve();
            
            // A 304 must have an empty body and a cached response that is not itself a 304;
            // otherwise it throws. The cached response is delivered with the new server timing
            // headers.
            if (httpSocketResponse.statusCode == 304)
            {
                if (httpSocketResponse.response != null && httpSocketResponse.response.Length > 0)
                    throw new InvalidOperationException("statusCode = 304, but response non-empty");

                var cacheEntity = _cache.TryGetCacheEntity(requestInfo.cacheable);
                if (cacheEntity == null)
                    throw new InvalidOperationException("statusCode = 304, but no cacheEntity");

                var cachedResponse = cacheEntity.GetResponse();

                if (cachedResponse.statusCode == 304)
                    throw new InvalidOperationException("statusCode = 304, and dito for cachedResponse");

                cachedResponse.serverIn = httpSocketResponse.serverIn;
                cachedResponse.serverOut = httpSocketResponse.serverOut;
                
                requestInfo.responseDelegate(cachedResponse);
            }
            else
            {
                // The decoded response and the raw payload go to the cache before the caller's
                // delegate runs.
                _cache.Store(requestInfo.cacheable, httpSocketResponse, packetPayload);
                
                requestInfo.responseDelegate(httpSocketResponse);
            }
        }

        /// <summary>
        /// Decoded events go to ServerEventStore. OnEndServerEvent fires even when decoding failed
        /// and no events were added.
        /// </summary>
        private void OnServerEvents(Socket socket, Packet packet, params object[] args)
        {
            IServerEvent[] serverEvents = DecodeSocketResponse<IServerEvent[]>(packet.RemoveEventName(true));
            if (serverEvents != null)
                ServerEventStore.AddEvents(serverEvents);

            if (OnEndServerEvent != null)
                OnEndServerEvent();
        }

        /// <summary>
        /// Logs the payload with the exception and returns null on any deserialization failure.
        /// </summary>
        private static T DecodeSocketResponse<T>(string packetPayload) where T : class
        {
            try
            {
                return JsonHelper.DeserializeWithBinder<T>(packetPayload, Binder.DEFAULT);
            }
            catch (Exception e)
            {
                Debug.LogException("packetPayload = " + packetPayload, e);
                return null;
            }
        }
    }
}
