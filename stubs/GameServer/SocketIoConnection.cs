// Stand-in server side of socket.io: Engine.IO v4 over WebSocket only, default namespace, text packets.
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public sealed class SocketIoConnection
    {
        private readonly WebSocket _ws;
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        public readonly string Sid = Guid.NewGuid().ToString("N");
        public bool Connected { get; private set; }

        public SocketIoConnection(WebSocket ws)
        {
            _ws = ws;
        }

        // Runs until the socket closes; onEvent gets (event name, first argument).
        public async Task RunAsync(Action<SocketIoConnection, string, JToken> onEvent, CancellationToken stopping)
        {
            await SendRawAsync("0" + JsonConvert.SerializeObject(new { sid = Sid, upgrades = new string[0], pingInterval = 25000, pingTimeout = 20000, maxPayload = 1000000 }));
            using (var cts = CancellationTokenSource.CreateLinkedTokenSource(stopping))
            {
                var pinger = PingAsync(cts.Token);
                var buffer = new byte[16384];
                var text = new StringBuilder();
                try
                {
                    while (_ws.State == WebSocketState.Open)
                    {
                        var r = await _ws.ReceiveAsync(new ArraySegment<byte>(buffer), stopping);
                        if (r.MessageType == WebSocketMessageType.Close)
                        {
                            await _ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
                            break;
                        }
                        text.Append(Encoding.UTF8.GetString(buffer, 0, r.Count));
                        if (!r.EndOfMessage) continue;
                        var packet = text.ToString();
                        text.Clear();
                        if (packet == "1") break;
                        if (packet == "2") await SendRawAsync("3");
                        else if (packet.StartsWith("40"))
                        {
                            Connected = true;
                            // The connect reply reuses the Engine.IO Sid as the socket id, while a
                            // socket.io v4 server gives each namespace connection its own id.
                            await SendRawAsync("40" + JsonConvert.SerializeObject(new { sid = Sid }));
                        }
                        else if (packet.StartsWith("41")) Connected = false;
                        else if (packet.StartsWith("42"))
                        {
                            int i = 2;
                            while (i < packet.Length && char.IsDigit(packet[i])) i++; // ack id, not used
                            var args = JArray.Parse(packet.Substring(i));
                            onEvent(this, (string)args[0], args.Count > 1 ? args[1] : null);
                        }
                    }
                }
                catch (WebSocketException) { }
                catch (OperationCanceledException) { }
                Connected = false;
                cts.Cancel();
                try { await pinger; } catch (OperationCanceledException) { }
            }
        }

        public Task EmitAsync(string name, JToken arg)
        {
            return SendRawAsync("42" + new JArray(name, arg).ToString(Formatting.None));
        }

        /// <summary>
        /// Pings go out every 25 s, but no pong is awaited, so a silent client is never dropped
        /// after pingTimeout as an Engine.IO server would drop it.
        /// </summary>
        private async Task PingAsync(CancellationToken token)
        {
            while (true)
            {
                await Task.Delay(25000, token);
                await SendRawAsync("2");
            }
        }

        private async Task SendRawAsync(string packet)
        {
            await _sendLock.WaitAsync();
            try
            {
                if (_ws.State == WebSocketState.Open)
                    await _ws.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(packet)), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (WebSocketException) { }
            finally
            {
                _sendLock.Release();
            }
        }
    }
}
