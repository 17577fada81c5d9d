// Stand-in for the game's server: answers the client's httpRequest events from the models in data/, pushes serverEvents.
// An action's answer is data/actions/<action>.json (its result), or another status where that file holds a "statusCode".
// A time in an answer or a change may be given relative to the request, as "$now+<seconds>"; an answer may take a value
// of a request field that holds JSON, as "$<field>.<path>".
// What an action changes in the models, as the server would apply it, is data/changes/<action>.json.
// The events an action makes the server send back (e.g. a chat message) are data/events/<action>.json.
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

        private GameServer(string dataDir, string stateFile)
        {
            _dataDir = dataDir;
            foreach (var name in VERSION_FIELDS.Values)
                _models[name] = JObject.Parse(File.ReadAllText(Path.Combine(dataDir, name + ".json")));
            // a player's state, {"<model>": {…}, …}, merged over the models (a list in it replaces the model's list)
            if (stateFile != null)
                foreach (var model in JObject.Parse(File.ReadAllText(stateFile)).Properties())
                    _models[model.Name].Merge(model.Value, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
        }

        public static GameServer Start(int port = 0, string dataDir = null, string stateFile = null)
        {
            var server = new GameServer(dataDir ?? Path.Combine(AppContext.BaseDirectory, "data"), stateFile);
            server.Listen(port);
            return server;
        }

        // Listens again on its port after Stop, with the models as they were: the server back after an outage.
        public void Restart() => Listen(Port);

        private void Listen(int port)
        {
            var server = this;
            var builder = WebApplication.CreateSlimBuilder();
            builder.Logging.ClearProviders();
            builder.WebHost.UseKestrel(o => o.Listen(IPAddress.Loopback, port));
            var app = builder.Build();
            app.UseWebSockets();
            app.Run(server.HandleAsync);
            server._app = app;
            app.StartAsync().GetAwaiter().GetResult();
            server.Port = new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First()).Port;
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

                // a time in an answer file given as "$now+<seconds>" is that many seconds after the request; a value given
                // as "$<field>.<path>" is that value of a request field that holds JSON (e.g. "$params._sectorID")
                foreach (var v in (result as JContainer)?.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String && ((string)v).StartsWith("$")).ToList() ?? new List<JValue>())
                {
                    var name = ((string)v).Substring(1);
                    var dot = name.IndexOf('.');
                    if (name.StartsWith("now"))
                        v.Replace(DateTime.UtcNow.AddSeconds(double.Parse(name.Substring(3), System.Globalization.CultureInfo.InvariantCulture)).ToString("o"));
                    else if (dot > 0 && fields[name.Substring(0, dot)]?.Type == JTokenType.String)
                        v.Replace(JToken.Parse((string)fields[name.Substring(0, dot)]).SelectToken(name.Substring(dot + 1))?.DeepClone() ?? JValue.CreateNull());
                }

                // an answer file may give another status, e.g. {"statusCode":"ERROR_BLOCKED","msg":"…"}
                var status = result is JObject answer && answer["statusCode"]?.Type == JTokenType.String ? answer : null;
                if (status != null) result = status["result"] ?? new JObject();

                if (status == null && (action == "modifyUser" || action == "modifyGroup"))
                    Modify(_models[action == "modifyUser" ? "user" : "group"], (string)fields["field"], (string)fields["value"]);

                // what an action changes in the models, as the server would apply it: data/changes/<action>.json
                var changes = Path.Combine(_dataDir, "changes", action + ".json");
                if (status == null && File.Exists(changes))
                    Change(JObject.Parse(File.ReadAllText(changes)), fields);

                // what an action makes the server send back as events (e.g. a chat message to its room, which the sender
                // is in), filled as changes are: data/events/<action>.json
                var eventsFile = Path.Combine(_dataDir, "events", action + ".json");
                var events = status == null && File.Exists(eventsFile) ? Fill(JArray.Parse(File.ReadAllText(eventsFile)), fields) : new JArray();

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
                    ["statusCode"] = status?["statusCode"] ?? "OK",
                    ["msg"] = status?["msg"],
                    ["result"] = result,
                    ["models"] = models,
                    ["events"] = events
                };
            }
        }

        // Sets the fields given per model, {"<model>": {"<field>": value, …}}, and raises each model's version. A string
        // "$f" in a value stands for the request's field f, "$<model>.<path>" for that value of a model.
        public void Change(JObject changes, JObject fields = null)
        {
            lock (_lock)
                foreach (var model in changes.Properties())
                {
                    foreach (var field in ((JObject)model.Value).Properties())
                        _models[model.Name][field.Name] = Fill(field.Value, fields);
                    _models[model.Name]["version"] = (int)_models[model.Name]["version"] + 1;
                }
        }

        private JToken Fill(JToken value, JObject fields)
        {
            if (value.Type == JTokenType.String && ((string)value).StartsWith("$"))
            {
                var name = ((string)value).Substring(1);
                if (name.StartsWith("now"))   // "$now+<seconds>", as in an answer
                    return DateTime.UtcNow.AddSeconds(double.Parse(name.Substring(3), System.Globalization.CultureInfo.InvariantCulture)).ToString("o");
                var dot = name.IndexOf('.');
                var found = dot < 0 ? fields?[name] : _models[name.Substring(0, dot)].SelectToken(name.Substring(dot + 1));
                return found?.DeepClone() ?? JValue.CreateNull();
            }
            var copy = value.DeepClone();
            if (copy is JContainer container)
                foreach (var v in container.Descendants().OfType<JValue>().Where(v => v.Type == JTokenType.String && ((string)v).StartsWith("$")).ToList())
                    v.Replace(Fill(v, fields));
            return copy;
        }

        // Sets the named field, keeping a number or flag a number or flag, and raises the model's version.
        private static void Modify(JObject model, string field, string value)
        {
            if (string.IsNullOrEmpty(field)) return;
            // a setting (music, sound, …) is kept in the model's settings
            var target = model["settings"] is JObject settings && settings[field] != null ? settings : model;
            var old = target[field];
            if (old != null && old.Type == JTokenType.Integer && long.TryParse(value, out var number))
                target[field] = number;
            else if (old != null && old.Type == JTokenType.Boolean)
                target[field] = value == "1" || value == "true";
            else
                target[field] = value;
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
