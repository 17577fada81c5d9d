// Stand-in for the game's server: answers the client's httpRequest events from the models in data/, pushes serverEvents.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public sealed class GameServer
    {
        // The version fields the client sends with each POST, and the model each one stands for.
        private static readonly Dictionary<string, string> VERSION_FIELDS = new Dictionary<string, string>
        {
            { "i", "i18n" }, { "c", "con" }, { "a", "all" }, { "u", "user" }, { "t", "town" },
            { "m", "map" }, { "g", "group" }, { "w", "wares" }, { "p", "payment" }
        };

        private readonly string _dataDir;
        private readonly Dictionary<string, JObject> _models = new Dictionary<string, JObject>();
        private readonly List<SocketIoConnection> _connections = new List<SocketIoConnection>();
        private readonly object _lock = new object();
        private WebApplication _app;

        public int Port { get; private set; }
        public event Action<string, JObject> RequestReceived;

        private GameServer(string dataDir)
        {
            _dataDir = dataDir;
            foreach (var name in VERSION_FIELDS.Values)
                _models[name] = JObject.Parse(File.ReadAllText(Path.Combine(dataDir, name + ".json")));
        }

        public static GameServer Start(int port = 0, string dataDir = null)
        {
            var server = new GameServer(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"));
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            app.UseWebSockets();
            app.Run(server.HandleAsync);
            server._app = app;
            app.StartAsync().GetAwaiter().GetResult();
            server.Port = new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First()).Port;
            return server;
        }

        public void Stop()
        {
            _app.StopAsync().GetAwaiter().GetResult();
            ((IDisposable)_app).Dispose();
        }

        // The model as the server holds it now (e.g. "user"), a copy.
        public JObject GetModel(string name)
        {
            lock (_lock) return (JObject)_models[name].DeepClone();
        }

        // Sends one JSON event object or an array of them to every connected client as serverEvents.
        public void PushEvents(string json)
        {
            var token = JToken.Parse(json);
            var events = token is JArray array ? array : new JArray(token);
            SocketIoConnection[] connections;
            lock (_lock) connections = _connections.Where(c => c.Connected).ToArray();
            foreach (var connection in connections)
                connection.EmitAsync("serverEvents", events).GetAwaiter().GetResult();
        }

        private async Task HandleAsync(HttpContext ctx)
        {
            if (ctx.Request.Path.StartsWithSegments("/socket.io"))
            {
                if (!ctx.WebSockets.IsWebSocketRequest)
                {
                    ctx.Response.StatusCode = 400;
                    return;
                }
                var connection = new SocketIoConnection(await ctx.WebSockets.AcceptWebSocketAsync());
                lock (_lock) _connections.Add(connection);
                await connection.RunAsync(OnEvent, _app.Lifetime.ApplicationStopping);
                lock (_lock) _connections.Remove(connection);
            }
            else if (ctx.Request.Path == "/request/reporting.rq.php")
            {
                var fields = new JObject();
                if (ctx.Request.HasFormContentType)
                    foreach (var pair in await ctx.Request.ReadFormAsync())
                        fields[pair.Key] = pair.Value.ToString();
                Received("reporting", fields);
                ctx.Response.StatusCode = 200;
            }
            else
            {
                ctx.Response.StatusCode = 404;
            }
        }

        private void OnEvent(SocketIoConnection connection, string name, JToken arg)
        {
            if (name == "httpRequest")
            {
                var request = arg.Type == JTokenType.String ? JObject.Parse((string)arg) : (JObject)arg;
                var serverIn = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
                var body = Answer((JObject)request["fields"] ?? new JObject());
                var response = new JObject
                {
                    ["requestID"] = request["requestID"],
                    ["statusCode"] = 200,
                    ["headers"] = new JObject
                    {
                        ["x-server-in"] = serverIn.ToString(),
                        ["x-server-out"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString()
                    },
                    ["response"] = Convert.ToBase64String(Gzip(body.ToString(Formatting.None)))
                };
                _ = connection.EmitAsync("httpResponse", response);
            }
            else
            {
                Console.WriteLine(name + " " + (arg == null ? "" : arg.ToString(Formatting.None)));
            }
        }

        private JObject Answer(JObject fields)
        {
            string action = (string)fields["action"] ?? "";
            Received(action, fields);
            lock (_lock)
            {
                JToken result;
                var file = Path.Combine(_dataDir, "actions", action + ".json");
                if (action == "initApp")
                    result = new JObject { ["token"] = string.IsNullOrEmpty((string)fields["token"]) ? Guid.NewGuid().ToString("N") : (string)fields["token"] };
                else
                    result = File.Exists(file) ? JToken.Parse(File.ReadAllText(file)) : new JObject();

                if (action == "modifyUser" || action == "modifyGroup")
                    Modify(_models[action == "modifyUser" ? "user" : "group"], (string)fields["field"], (string)fields["value"]);

                JObject models = null;
                foreach (var pair in VERSION_FIELDS)
                {
                    if (fields[pair.Key] == null) continue;
                    models = models ?? new JObject();
                    if ((int)fields[pair.Key] != (int)_models[pair.Value]["version"])
                        models[pair.Value] = _models[pair.Value].DeepClone();
                }
                return new JObject
                {
                    ["statusCode"] = "OK",
                    ["msg"] = null,
                    ["result"] = result,
                    ["models"] = models,
                    ["events"] = new JArray()
                };
            }
        }

        // Sets the named field, keeping a number or flag a number or flag, and raises the model's version.
        private static void Modify(JObject model, string field, string value)
        {
            if (string.IsNullOrEmpty(field)) return;
            var old = model[field];
            if (old != null && old.Type == JTokenType.Integer && long.TryParse(value, out var number))
                model[field] = number;
            else if (old != null && old.Type == JTokenType.Boolean)
                model[field] = value == "1" || value == "true";
            else
                model[field] = value;
            model["version"] = (int)model["version"] + 1;
        }

        private void Received(string action, JObject fields)
        {
            Console.WriteLine("request " + action + " " + fields.ToString(Formatting.None));
            RequestReceived?.Invoke(action, fields);
        }

        private static byte[] Gzip(string text)
        {
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionLevel.Fastest))
                {
                    var bytes = Encoding.UTF8.GetBytes(text);
                    gzip.Write(bytes, 0, bytes.Length);
                }
                return output.ToArray();
            }
        }
    }
}
