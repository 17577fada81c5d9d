// Stand-in for BestHTTP's socket.io client (BestHTTP.SocketIO): hands on to the SocketIOClient package
// (socket.io over WebSocket, EIO 4) and delivers every callback on the frame loop's thread.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.Transports;
using SocketIOClient;

namespace BestHTTP.SocketIO.Events
{
    public enum SocketIOEventTypes { Connect, Disconnect }

    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO.Transports
{
    public enum TransportTypes { Polling, WebSocket }
}

namespace BestHTTP.SocketIO
{
    public interface IManager
    {
        void Close(bool removeSockets);
    }

    public class SocketOptions
    {
        /// <summary>
        /// Open ignores this and always connects over WebSocket, whereas BestHTTP starts with the
        /// transport named here.
        /// </summary>
        public TransportTypes ConnectWith = TransportTypes.Polling;
    }

    public class HandshakeData
    {
        public string Sid { get; internal set; }
    }

    public class Packet
    {
        private readonly string _rawText;

        internal Packet(string rawText) { _rawText = rawText ?? "[]"; }

        // The JSON text of the arguments after the event name; without the array's brackets when asked.
        public string RemoveEventName(bool removeArrayMarks)
        {
            string s = _rawText.Trim();
            int i = 1;
            while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
            if (i < s.Length && s[i] == '"')
            {
                for (i++; i < s.Length && s[i] != '"'; i++)
                    if (s[i] == '\\') i++;
                i++;
            }
            while (i < s.Length && (char.IsWhiteSpace(s[i]) || s[i] == ',')) i++;
            string args = i < s.Length - 1 ? s.Substring(i, s.Length - 1 - i).Trim() : "";
            return removeArrayMarks ? args : "[" + args + "]";
        }
    }

    public class Socket
    {
        private readonly SocketManager _manager;
        private readonly Dictionary<string, List<SocketIOCallback>> _handlers = new Dictionary<string, List<SocketIOCallback>>();

        internal Socket(SocketManager manager) { _manager = manager; }

        public bool IsOpen { get; internal set; }
        /// <summary>
        /// Only stored: Fire always passes callbacks an empty args array. BestHTTP decodes the
        /// payload into args when this is true.
        /// </summary>
        public bool AutoDecodePayload { get; set; }

        public void On(SocketIOEventTypes type, SocketIOCallback callback) { On(type.ToString(), callback); }

        public void On(string eventName, SocketIOCallback callback)
        {
            List<SocketIOCallback> list;
            if (!_handlers.TryGetValue(eventName, out list)) _handlers[eventName] = list = new List<SocketIOCallback>();
            list.Add(callback);
        }

        public Socket Emit(string eventName, params object[] args)
        {
            _manager.Send(eventName, args);
            return this;
        }

        internal void Fire(string eventName, string rawText)
        {
            List<SocketIOCallback> list;
            if (!_handlers.TryGetValue(eventName, out list)) return;
            var packet = new Packet(rawText);
            foreach (var callback in list.ToArray()) callback(this, packet);
        }
    }

    public class SocketManager : IManager
    {
        private readonly Uri _uri;
        private SocketIOClient.SocketIO _client;
        private Task _sending = Task.CompletedTask;

        public SocketManager(Uri uri, SocketOptions options)
        {
            _uri = uri;
            FrameThread.Start();
            Socket = new Socket(this);
            Handshake = new HandshakeData();
            Open();
        }

        public Socket Socket { get; private set; }
        public HandshakeData Handshake { get; private set; }

        public void Open()
        {
            if (_client != null) return;
            // Reconnection is off, so a dropped connection stays closed until Open is called
            // again. BestHTTP's SocketManager reconnects by default.
            var client = new SocketIOClient.SocketIO(new Uri(_uri.GetLeftPart(UriPartial.Authority)), new SocketIOOptions
            {
                Path = _uri.AbsolutePath.TrimEnd('/'),
                Transport = SocketIOClient.Common.TransportProtocol.WebSocket,
                Reconnection = false,
            });
            _client = client;
            client.OnConnected += (s, e) =>
            {
                string sid = client.Id;
                FrameThread.Post(() =>
                {
                    if (_client != client) return;
                    Handshake.Sid = sid;
                    Socket.IsOpen = true;
                    Socket.Fire(SocketIOEventTypes.Connect.ToString(), null);
                });
            };
            client.OnDisconnected += (s, reason) => FrameThread.Post(() => Lost(client));
            client.OnAny((name, ctx) =>
            {
                string raw = ctx.RawText;
                FrameThread.Post(() => { if (_client == client) Socket.Fire(name, raw); });
                return Task.CompletedTask;
            });
            client.ConnectAsync().ContinueWith(t => { if (t.IsFaulted) FrameThread.Post(() => Lost(client)); });
        }

        private void Lost(SocketIOClient.SocketIO client)
        {
            if (_client != client) return;
            _client = null;
            Task.Run(client.Dispose);
            if (!Socket.IsOpen) return;
            Socket.IsOpen = false;
            Socket.Fire(SocketIOEventTypes.Disconnect.ToString(), null);
        }

        internal void Send(string eventName, object[] args)
        {
            var client = _client;
            if (client == null) return;
            _sending = _sending.ContinueWith(_ => client.EmitAsync(eventName, args)).Unwrap()
                .ContinueWith(t => { var ignored = t.Exception; });
        }

        void IManager.Close(bool removeSockets)
        {
            var client = _client;
            if (client == null) return;
            client.DisconnectAsync().ContinueWith(t => FrameThread.Post(() => Lost(client)));
        }
    }

    // Callbacks from the socket's threads, run at the start of the next frame on the frame loop's thread.
    internal static class FrameThread
    {
        private static readonly System.Collections.Concurrent.ConcurrentQueue<Action> _queue = new System.Collections.Concurrent.ConcurrentQueue<Action>();
        private static bool _started;

        internal static void Start()
        {
            if (_started) return;
            _started = true;
            UnityEngine.EngineLoop.BeforeFrame += Drain;
        }

        internal static void Post(Action action) { _queue.Enqueue(action); }

        private static void Drain()
        {
            Action action;
            while (_queue.TryDequeue(out action))
            {
                try { action(); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
            }
        }
    }
}
