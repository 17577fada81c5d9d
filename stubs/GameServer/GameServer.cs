// Stand-in for the game's server: answers the client's httpRequest events from the models in data/ (those the client does
// not know, e.g. the mail threads, are the stand-in's own), pushes serverEvents.
// An action's answer is data/actions/<action>.json (its result), or another status where that file holds a "statusCode".
// What an action changes in the models, as the server would apply it, is data/changes/<action>.json (see Change); a town
// job ends (data/changes/next.<clazz>.json) when finished or when its end has passed.
// The events an action makes the server send back (e.g. a chat message) are data/events/<action>.json.
// Values in all three are read from the request, the models and the game's prices as Fill says.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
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
        private readonly JArray _sent = new JArray();   // the events sent so far
        private readonly List<SocketIoConnection> _connections = new List<SocketIoConnection>();
        private readonly object _lock = new object();
        private WebApplication _app;

        public int Port { get; private set; }
        public event Action<string, JObject> RequestReceived;

        private GameServer(string dataDir, string stateFile)
        {
            _dataDir = dataDir;
            // the models the client knows (VERSION_FIELDS) and the stand-in's own (e.g. the mail threads)
            foreach (var file in Directory.GetFiles(dataDir, "*.json").OrderBy(f => f, StringComparer.Ordinal))
                _models[Path.GetFileNameWithoutExtension(file)] = JObject.Parse(File.ReadAllText(file));
            // a player's state, {"<model>": {…}, …}, merged over the models (a list in it replaces the model's list), its
            // values read as a change's (e.g. "$now-3600")
            if (stateFile != null)
                foreach (var model in JObject.Parse(File.ReadAllText(stateFile)).Properties())
                    _models[model.Name].Merge(Fill(model.Value, new JObject()), new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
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
            lock (_lock)
            {
                _sent.Add(events);
                connections = _connections.Where(c => c.Connected).ToArray();
            }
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
                FinishDueJobs();
                JToken result;
                var file = Path.Combine(_dataDir, "actions", action + ".json");
                if (action == "initApp")
                    result = new JObject { ["token"] = string.IsNullOrEmpty((string)fields["token"]) ? Guid.NewGuid().ToString("N") : (string)fields["token"] };
                else
                    result = File.Exists(file) ? JToken.Parse(File.ReadAllText(file)) : new JObject();

                // an answer file is filled as a change is, with its "$fields"
                var known = With((result as JObject)?["$fields"], fields);
                (result as JObject)?.Remove("$fields");
                result = Fill(result, known);

                // an answer file may give another status, e.g. {"statusCode":"ERROR_BLOCKED","msg":"…"}
                var status = result is JObject answer && answer["statusCode"]?.Type == JTokenType.String ? answer : null;
                if (status != null) result = status["result"] ?? new JObject();

                if (status == null && (action == "modifyUser" || action == "modifyGroup"))
                    Modify(_models[action == "modifyUser" ? "user" : "group"], (string)fields["field"], (string)fields["value"]);

                // what an action changes in the models, as the server would apply it: data/changes/<action>.json; it may
                // read the answer as "$answer.<path>"
                var changes = Path.Combine(_dataDir, "changes", action + ".json");
                known["answer"] = result.DeepClone();
                if (status == null && File.Exists(changes))
                    Change(JObject.Parse(File.ReadAllText(changes)), known);

                // what an action makes the server send back as events (e.g. a chat message to its room, which the sender
                // is in), filled as changes are: data/events/<action>.json
                var eventsFile = Path.Combine(_dataDir, "events", action + ".json");
                var events = status == null && File.Exists(eventsFile) ? Fill(JArray.Parse(File.ReadAllText(eventsFile)), fields) : new JArray();
                if (events.HasValues) _sent.Add(events.DeepClone());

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

        // Applies a change, {"<model>": {"<path>": value, …}, …}, and raises each changed model's version. A path is a field
        // or a dotted path into the model (JSONPath: [?(…)] picks list entries, * all entries), in which "$f" stands for the
        // value of field f (one path per entry where f holds a list); "<path>+" adds the value (a number, each number of an
        // object, or to a list), "<path>-" subtracts it (not below 0), a value "$remove" removes the entry. Values are read
        // before anything changes (see Fill); "$fields" adds fields, in order; a model the client does not know is kept as
        // the stand-in's own (e.g. the account a PIN was sent for). "$finish" ends the town jobs it names, "$reward" grants
        // the rewards it gives: data/changes/next.<clazz>.json or reward.<clazz>.json is applied with that job's or reward's
        // fields.
        public void Change(JObject changes, JObject fields = null)
        {
            lock (_lock)
            {
                var known = With(changes["$fields"], fields ?? new JObject());
                var sets = changes.Properties().Where(m => !m.Name.StartsWith("$"))
                    .Select(m => (model: m.Name, fields: ((JObject)m.Value).Properties().Select(f => (path: f.Name, value: Fill(f.Value, known))).ToList())).ToList();
                var finish = changes["$finish"] == null ? null : Fill(changes["$finish"], known);
                var rewards = changes["$reward"] == null ? null : Fill(changes["$reward"], known);
                foreach (var (model, fieldSets) in sets)
                {
                    if (!_models.ContainsKey(model)) _models[model] = new JObject { ["version"] = 0 };
                    foreach (var (path, value) in fieldSets)
                        Set(_models[model], path, value, known);
                    _models[model]["version"] = (int)_models[model]["version"] + 1;
                }
                foreach (var nextID in Items(finish))
                    if (_models["town"]["next"]?[(string)nextID] is JObject job)
                    {
                        job.Parent.Remove();
                        _models["town"]["version"] = (int)_models["town"]["version"] + 1;
                        ApplyFor("next", job);
                    }
                foreach (var reward in Items(rewards))
                    ApplyFor("reward", reward);
            }
        }

        // A job whose end has passed when the client next asks is over, as if finished.
        private void FinishDueJobs()
        {
            var due = ((JObject)_models["town"]["next"]).Properties().Select(p => p.Value)
                .Where(job => job["dtEnd"]?.Type is JTokenType.Date or JTokenType.String && Time(job["dtEnd"]) <= DateTime.UtcNow).ToList();
            if (due.Count > 0) Change(new JObject { ["$finish"] = new JArray(due.Select(job => job["nextID"])) });
        }

        private void ApplyFor(string kind, JToken item)
        {
            var file = Path.Combine(_dataDir, "changes", kind + "." + item["clazz"] + ".json");
            if (File.Exists(file)) Change(JObject.Parse(File.ReadAllText(file)), (JObject)item);
        }

        private static IEnumerable<JToken> Items(JToken value) =>
            value == null || value.Type == JTokenType.Null ? Enumerable.Empty<JToken>() : value is JArray list ? list : new[] { value };

        // the fields given plus the "$fields" of a file, each read as a value (see Fill) with the ones before it
        private JObject With(JToken extra, JObject fields)
        {
            var known = (JObject)fields.DeepClone();
            foreach (var field in (extra as JObject)?.Properties() ?? Enumerable.Empty<JProperty>())
                known[field.Name] = Fill(field.Value, known);
            return known;
        }

        private void Set(JObject model, string key, JToken value, JObject known)
        {
            int sign = key.EndsWith("+") ? 1 : key.EndsWith("-") ? -1 : 0;
            var remove = value.Type == JTokenType.String && (string)value == "$remove";
            if (sign != 0 && value.Type == JTokenType.Null) return;   // nothing to add
            foreach (var path in Paths(sign == 0 ? key : key.Substring(0, key.Length - 1), known))
            {
                if (path.Contains('[') || path.Contains('*'))
                {
                    foreach (var token in model.SelectTokens(path).ToList())
                        if (remove) (token.Parent is JProperty property ? property : token).Remove();
                        else token.Replace(sign == 0 ? value.DeepClone() : Add(token, value, sign));
                    continue;
                }
                var names = path.Split('.');
                JObject parent = model;
                foreach (var name in names.Take(names.Length - 1))
                    parent = parent[name] as JObject ?? (JObject)(parent[name] = new JObject());
                var last = names[names.Length - 1];
                if (remove) parent.Remove(last);
                else parent[last] = sign == 0 ? value.DeepClone() : Add(parent[last], value, sign);
            }
        }

        private static JToken Add(JToken old, JToken value, int sign)
        {
            if (old is JArray list)
                return new JArray(list.Concat(value is JArray items ? items : new JArray(value)));
            if (value is JArray each)
                return each.Aggregate(old, (sum, v) => Add(sum, v, sign));
            if (value is JObject parts)
            {
                var sum = (JObject)(old as JObject)?.DeepClone() ?? new JObject();
                foreach (var part in parts.Properties())
                    sum[part.Name] = Add(sum[part.Name], part.Value, sign);
                return sum;
            }
            if (value.Type == JTokenType.Null) return old;
            double number = (old == null || old.Type == JTokenType.Null ? 0 : (double)old) + sign * (double)value;
            if (sign < 0) number = Math.Max(0, number);
            return old?.Type == JTokenType.Float || value.Type == JTokenType.Float ? new JValue(number) : new JValue((long)number);
        }

        // the path with each "$f" replaced by the value of field f: one path per entry of a list
        private static IEnumerable<string> Paths(string path, JObject known)
        {
            var match = Regex.Match(path, @"\$(\w+)");
            if (!match.Success) return new[] { path };
            var value = known[match.Groups[1].Value];
            return (value is JArray list ? list.Select(v => (string)v) : new[] { (string)value })
                .SelectMany(v => Paths(path.Substring(0, match.Index) + v + path.Substring(match.Index + match.Length), known));
        }

        // A value as a file gives it: "$now+<seconds>" is that many seconds after the request; "$f" the request's field f
        // (or a field of "$fields"), "$f.<path>" a value in it (of a field holding JSON too, e.g. "$params._sectorID"),
        // "$<model>.<path>" a value of a model (or of what the stand-in named, see Named), where "$f" in the path is the value
        // of field f; a path with * or .. gives the list of all it matches. An object {"$<name>": argument} is computed:
        // "$times" multiplies a list of numbers (and each number of an object in it, rounded down), "$if" [value, then, else]
        // is then where the value is there and not 0 (or "0") or false, "$now" is the time that many seconds after the request,
        // "$merge" merges a list of objects (and the entries of lists in it) in order ("$remove" removes a field), "$except"
        // [list, ids] leaves out the entries whose userID is among the ids, "$page" [list, offset, size] is that page of the
        // list, "$newID" the next free number key of an object; and the game's own prices (core/BuyAndStart): "$coinsUntil" a
        // time, "$coinsFor" wares (or money), "$moneyFor" hours.
        private JToken Fill(JToken value, JObject fields)
        {
            if (value is JObject call && call.Count == 1 && call.Properties().First().Name is var function && FUNCTIONS.Contains(function))
                return Compute(function, Fill(call[function], fields));
            if (value.Type == JTokenType.String && ((string)value).StartsWith("$") && (string)value != "$remove")
            {
                var name = ((string)value).Substring(1);
                if (name.StartsWith("now"))
                    return Time(double.Parse(name.Substring(3), System.Globalization.CultureInfo.InvariantCulture));
                return Read(Paths(name, fields ?? new JObject()).First(), fields ?? new JObject());
            }
            if (value is JObject obj)
                return new JObject(obj.Properties().Select(p => new JProperty(p.Name, Fill(p.Value, fields))));
            if (value is JArray array)
                return new JArray(array.Select(v => Fill(v, fields)));
            return value.DeepClone();
        }

        private static readonly HashSet<string> FUNCTIONS = new HashSet<string> { "$times", "$if", "$now", "$merge", "$except", "$page", "$newID", "$coinsUntil", "$coinsFor", "$moneyFor" };

        private JToken Read(string path, JObject fields)
        {
            var start = path.IndexOfAny(new[] { '.', '[' });
            var head = start < 0 ? path : path.Substring(0, start);
            var rest = start < 0 ? "" : path.Substring(start);
            rest = rest.StartsWith("..") ? rest : rest.TrimStart('.');
            var root = _models.TryGetValue(head, out var model) ? model
                : NAMED.TryGetValue(head, out var named) ? Named(named.key, named.type, fields) : head == "answers" ? Answers() : fields[head];
            if (root == null || rest == "") return root?.DeepClone() ?? JValue.CreateNull();
            if (root.Type == JTokenType.String) root = JToken.Parse((string)root);
            var found = root.SelectTokens(rest).Select(t => t.DeepClone());
            return path.Contains('*') || rest.Contains("..") ? new JArray(found) : found.FirstOrDefault() ?? JValue.CreateNull();
        }

        // What the stand-in has named so far, by its key: "players" by userID (as "user" profiles), "groups" by groupID (as
        // "group" profiles), "battles" by battleID: each of them with the fields of every object naming it (in the models,
        // the events sent, the newest first, and the answer files), the first named first; "answers" the answer files.
        private static readonly Dictionary<string, (string key, string type)> NAMED = new Dictionary<string, (string, string)>
        {
            { "players", ("userID", "user") }, { "groups", ("groupID", "group") }, { "battles", ("battleID", null) }
        };

        private JObject Named(string key, string type, JObject fields)
        {
            var named = new JObject();
            var sources = _models.Values.Concat<JContainer>(_sent.Reverse().Cast<JContainer>()).Append(Answers());
            foreach (var found in sources.SelectMany(source => source.DescendantsAndSelf()).OfType<JObject>().Where(o => o[key]?.Type == JTokenType.Integer))
            {
                var entry = named[(string)found[key]] as JObject ?? (JObject)(named[(string)found[key]] = new JObject());
                if (type != null) entry["$type"] = type;
                foreach (var field in found.Properties().Where(f => entry[f.Name] == null && !f.Name.StartsWith("$")))
                    entry[field.Name] = Fill(field.Value, fields);
            }
            return named;
        }

        private JObject Answers() => new JObject(Directory.GetFiles(Path.Combine(_dataDir, "actions"), "*.json").OrderBy(f => f, StringComparer.Ordinal)
            .Select(file => new JProperty(Path.GetFileNameWithoutExtension(file), JToken.Parse(File.ReadAllText(file)))));

        private JToken Compute(string function, JToken arg)
        {
            switch (function)
            {
                case "$times":
                    double product = arg.Where(v => v is JValue && double.TryParse((string)v, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _))
                        .Aggregate(1.0, (p, v) => p * (double)v);
                    var ware = arg.OfType<JObject>().FirstOrDefault();
                    if (ware == null) return (long)Math.Floor(product);
                    return new JObject(ware.Properties().Select(p => new JProperty(p.Name, (long)Math.Floor((double)p.Value * product))));
                case "$if":
                    var test = arg[0];
                    bool there = test.Type != JTokenType.Null && !(test is JContainer c && !c.HasValues)
                        && !(test.Type == JTokenType.Boolean && !(bool)test) && !((test.Type == JTokenType.Integer || test.Type == JTokenType.Float) && (double)test == 0)
                        && !(test.Type == JTokenType.String && (string)test == "0");   // a request's flag "0"
                    return (there ? arg[1] : arg[2]).DeepClone();
                case "$now":
                    return Time((double)arg);
                case "$merge":
                    var merged = new JObject();
                    foreach (var part in arg.SelectMany(a => a is JArray list ? list : (IEnumerable<JToken>)new[] { a }).OfType<JObject>())
                        foreach (var field in part.Properties())
                            if (field.Value.Type == JTokenType.String && (string)field.Value == "$remove") merged.Remove(field.Name);
                            else merged[field.Name] = field.Value.DeepClone();
                    if (merged.Property("$type") is JProperty type) { type.Remove(); merged.AddFirst(type); }   // the client reads it first
                    return merged;
                case "$except":
                    var ids = (arg[1].Type == JTokenType.String ? JToken.Parse((string)arg[1]) : arg[1]).Select(id => (string)id).ToList();
                    return new JArray(arg[0].Where(entry => !ids.Contains((string)entry["userID"])));
                case "$page":
                    return new JArray(arg[0].Skip((int)arg[1]).Take((int)arg[2]));
                case "$newID":
                    return 1 + ((JObject)arg).Properties().Select(p => int.TryParse(p.Name, out var id) ? id : 0).DefaultIfEmpty().Max();
                case "$coinsUntil":
                    return arg.Type == JTokenType.Null ? 0 : CoinsForTime((Time(arg) - DateTime.UtcNow).TotalSeconds);
                case "$coinsFor":
                    return CoinsForCost(arg is JObject cost ? cost : new JObject { ["money"] = arg });
                default:   // "$moneyFor"
                    return (long)Math.Floor(MoneyPerHour() * (double)arg);
            }
        }

        private static string Time(double seconds) =>
            DateTime.UtcNow.AddSeconds(seconds).ToString("o");

        private static DateTime Time(JToken time) =>
            time.Type == JTokenType.Date ? ((DateTimeOffset)time).UtcDateTime : DateTimeOffset.Parse((string)time, System.Globalization.CultureInfo.InvariantCulture).UtcDateTime;

        // as core/BuyAndStart: a coin a started 300 seconds; missing wares valued at their average trade price, earned by
        // the town's money production (of its production buildings of money, at its energy level)
        private static int CoinsForTime(double seconds) => seconds <= 0 ? 0 : (int)Math.Ceiling(seconds / 300);

        private int CoinsForCost(JObject cost)
        {
            var wares = _models["town"]["wares"];
            double value = Math.Max(0, (double)(cost["money"] ?? 0) - (double)wares["money"]);
            foreach (var type in new[] { "cig", "car", "tech", "arms" })
            {
                var missing = Math.Max(0, (double)(cost[type] ?? 0) - (double)(wares[type] ?? 0));
                if (missing > 0 && _models["con"]["tradeWares"]?[type] is JObject trade)
                    value += missing * (double)trade["average"];
            }
            return value <= 0 ? 0 : CoinsForTime(value / Math.Max(1, MoneyPerHour()) * 3600);
        }

        private double MoneyPerHour()
        {
            var buildings = ((JObject)_models["town"]["buildings"]).Properties().Select(p => p.Value).ToList();
            var con = _models["con"]["buildings"];
            float production = buildings.Where(b => (string)con[(string)b["type"]]?["clazz"] == "production" && (string)con[(string)b["type"]]["resource"] == "money")
                .Sum(b => (float)b["primaryEffect"]);
            float gain = buildings.Where(b => (int)b["energy"] >= 0).Sum(b => (int)b["energy"]);
            float loss = -buildings.Where(b => (int)b["energy"] < 0).Sum(b => (int)b["energy"]);
            return production * (gain > loss ? 1.0f : gain / loss);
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
