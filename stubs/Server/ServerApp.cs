// Stand-in for the DaltaLio company backend: the host, the request plumbing (bearer token, the
// BaseResponse envelope, paging and query filters) and the JSON helpers the routes share.
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace DaltaLio.Server
{
    public static class ServerApp
    {
        // Builds a server bound to 127.0.0.1 on the port of --urls (5080 without it; 0 picks a free one),
        // with a fresh store loaded from seedPath, or from the seed.json built into the assembly.
        public static WebApplication Build(string[] args, string seedPath = null)
        {
            var port = 5080;
            var rest = new List<string>();
            for (var i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length)
                {
                    port = PortOf(args[++i]);
                }
                else if (args[i].StartsWith("--urls="))
                {
                    port = PortOf(args[i].Substring(7));
                }
                else
                {
                    rest.Add(args[i]);
                }
            }
            var builder = WebApplication.CreateSlimBuilder(rest.ToArray());
            builder.WebHost.ConfigureKestrel(k => k.Listen(IPAddress.Loopback, port));
            builder.Logging.SetMinimumLevel(LogLevel.Warning);
            var store = Store.Load(seedPath);
            builder.Services.AddSingleton(store);
            var app = builder.Build();
            app.Use(async (ctx, next) =>
            {
                ctx.Items["store"] = store;
                await next();
            });
            RoutesGeneral.Map(app);
            RoutesHr.Map(app);
            RoutesSales.Map(app);
            app.MapFallback(ctx => Api.Write(ctx, 404, null, "No such route: " + ctx.Request.Method + " " + ctx.Request.Path, false));
            return app;
        }

        public static string Address(WebApplication app)
        {
            return app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        }

        private static int PortOf(string urls)
        {
            var first = urls.Split(';')[0].Replace("*", "localhost").Replace("+", "localhost");
            return new Uri(first).Port;
        }
    }

    public sealed class ApiError : Exception
    {
        public int Status { get; }

        public ApiError(int status, string message) : base(message)
        {
            Status = status;
        }
    }

    public sealed record Reply(object Data, string Message);

    public sealed record FileReply(byte[] Bytes, string ContentType);

    public sealed class Call
    {
        public HttpContext Http { get; init; }
        public Store Store { get; init; }
        public JsonObject User { get; init; }
        public string Token { get; init; }
        public JsonNode Body { get; init; }

        public int Uid => J.I(User, "Id");

        public string Route(string name) => Http.GetRouteValue(name)?.ToString();

        public string Q(string name)
        {
            var v = Http.Request.Query[name];
            return v.Count == 0 ? null : v[v.Count - 1];
        }

        public List<string> QAll(string name) => Http.Request.Query[name].Where(s => !string.IsNullOrEmpty(s)).ToList();

        public DateTime? QDate(string name) => J.ParseDate(Q(name));

        public int QInt(string name, int fallback = 0) => int.TryParse(Q(name), out var v) ? v : fallback;

        public JsonObject BodyObj => Body as JsonObject ?? new JsonObject(J.Opt);

        public string BodyStr(string key) => J.S(Body, key);

        public string BaseUrl => Http.Request.Scheme + "://" + Http.Request.Host;

        public string Link(string path) => BaseUrl + path + "?access_token=" + Uri.EscapeDataString(Token ?? "");
    }

    public static class Api
    {
        public static void Refuse(bool when, string message, int status = 400)
        {
            if (when)
            {
                throw new ApiError(status, message);
            }
        }

        public static void Get(this WebApplication app, string pattern, Func<Call, object> handler, bool open = false, bool link = false) =>
            Map(app, "GET", pattern, handler, open, link);

        public static void Post(this WebApplication app, string pattern, Func<Call, object> handler, bool open = false) =>
            Map(app, "POST", pattern, handler, open, false);

        public static void Put(this WebApplication app, string pattern, Func<Call, object> handler) =>
            Map(app, "PUT", pattern, handler, false, false);

        public static void Delete(this WebApplication app, string pattern, Func<Call, object> handler) =>
            Map(app, "DELETE", pattern, handler, false, false);

        // open: answers without a token (the routes the app calls before logging in); link: also takes the
        // token from ?access_token= (download links). Handlers run one at a time.
        private static void Map(WebApplication app, string method, string pattern, Func<Call, object> handler, bool open, bool link)
        {
            app.MapMethods(pattern, new[] { method }, async ctx =>
            {
                var store = (Store)ctx.Items["store"];
                try
                {
                    JsonNode body = null;
                    using (var reader = new StreamReader(ctx.Request.Body, Encoding.UTF8))
                    {
                        var text = await reader.ReadToEndAsync();
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            try
                            {
                                body = JsonNode.Parse(text, J.Opt);
                            }
                            catch (JsonException)
                            {
                                throw new ApiError(400, "The request body is not valid JSON.");
                            }
                        }
                    }
                    object result;
                    JsonNode data;
                    lock (store.Gate)
                    {
                        var token = TokenOf(ctx, link);
                        var user = store.UserByToken(token);
                        Refuse(user == null && !open, "Your session has expired. Please log in again.", 401);
                        result = handler(new Call { Http = ctx, Store = store, User = user, Token = token, Body = body });
                        data = J.Node((result as Reply)?.Data ?? (result is FileReply ? null : result));
                    }
                    if (result is FileReply file)
                    {
                        ctx.Response.ContentType = file.ContentType;
                        await ctx.Response.Body.WriteAsync(file.Bytes);
                        return;
                    }
                    await Write(ctx, 200, data, (result as Reply)?.Message ?? "", true);
                }
                catch (ApiError e)
                {
                    await Write(ctx, e.Status, null, e.Message, false);
                }
                catch (Exception e)
                {
                    await Write(ctx, 500, null, e.Message, false);
                }
            });
        }

        private static string TokenOf(HttpContext ctx, bool link)
        {
            var header = ctx.Request.Headers.Authorization.ToString();
            if (header.StartsWith("bearer ", StringComparison.OrdinalIgnoreCase))
            {
                return header.Substring(7).Trim();
            }
            return link ? ctx.Request.Query["access_token"].ToString() : null;
        }

        private static readonly JsonSerializerOptions Relaxed = new() { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public static Task Write(HttpContext ctx, int status, JsonNode data, string message, bool success)
        {
            var envelope = new JsonObject { ["data"] = data, ["message"] = message ?? "", ["success"] = success };
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            return ctx.Response.WriteAsync(envelope.ToJsonString(Relaxed));
        }

        public static JsonObject Page(Call c, IEnumerable<JsonNode> items)
        {
            var all = items.ToList();
            var size = c.QInt("pageSize");
            var number = Math.Max(1, c.QInt("pageNumber", 1));
            var shown = size > 0 ? all.Skip((number - 1) * size).Take(size) : all;
            return J.Obj(("pageCount", size > 0 ? (all.Count + size - 1) / size : (all.Count > 0 ? 1 : 0)),
                ("pageSize", size > 0 ? size : all.Count), ("pageNumber", number), ("recordCount", all.Count),
                ("results", new JsonArray(shown.Select(J.Node).ToArray())));
        }

        private static readonly HashSet<string> Reserved = new(StringComparer.OrdinalIgnoreCase)
        {
            "pageSize", "pageNumber", "startDate", "endDate", "date", "search", "status", "month", "year",
            "modules", "sortBy", "sortOrder", "type", "dayTypes", "resourceTypes", "access_token", "documentStatus"
        };

        // The filters a list query carries: the date window and month/year on dateField, status (repeatable)
        // on statusField, search over the text fields, and any other parameter that names a field of the
        // records (e.g. salesPerson, cardType) as an equality.
        public static IEnumerable<JsonObject> Filter(Call c, IEnumerable<JsonObject> items, string dateField, string statusField)
        {
            var list = items.ToList();
            var start = c.QDate("startDate");
            var end = c.QDate("endDate");
            var month = c.QInt("month");
            var year = c.QInt("year");
            var statuses = c.QAll("status");
            var search = c.Q("search");
            if (dateField != null)
            {
                list = list.Where(o =>
                {
                    var d = J.Dt(o, dateField)?.Date;
                    return (start == null || d >= start.Value.Date) && (end == null || d <= end.Value.Date) &&
                        (month == 0 || d?.Month == month) && (year == 0 || d?.Year == year);
                }).ToList();
            }
            if (statusField != null && statuses.Count > 0)
            {
                list = list.Where(o => statuses.Contains(J.S(o, statusField) ?? "", StringComparer.OrdinalIgnoreCase)).ToList();
            }
            if (!string.IsNullOrWhiteSpace(search))
            {
                list = list.Where(o => o.Any(p => !p.Key.StartsWith("_") && p.Value is JsonValue v &&
                    v.GetValueKind() == JsonValueKind.String && v.ToString().Contains(search, StringComparison.OrdinalIgnoreCase))).ToList();
            }
            foreach (var key in c.Http.Request.Query.Keys.Where(k => !Reserved.Contains(k)))
            {
                var value = c.Q(key);
                if (!string.IsNullOrEmpty(value) && list.Any(o => o.ContainsKey(key)))
                {
                    list = list.Where(o => string.Equals(J.S(o, key), value, StringComparison.OrdinalIgnoreCase)).ToList();
                }
            }
            return list;
        }
    }

    // JSON helpers. Every object is case-insensitive, as Json.NET on the client side is.
    public static class J
    {
        public static readonly JsonNodeOptions Opt = new() { PropertyNameCaseInsensitive = true };

        public static JsonObject Obj(params (string Key, object Value)[] props)
        {
            var o = new JsonObject(Opt);
            foreach (var (key, value) in props)
            {
                o[key] = Node(value);
            }
            return o;
        }

        public static JsonNode Node(object v)
        {
            switch (v)
            {
                case null:
                    return null;
                case JsonNode n:
                    return n.DeepClone();
                case string s:
                    return JsonValue.Create(s);
                case bool b:
                    return JsonValue.Create(b);
                case int i:
                    return JsonValue.Create(i);
                case long l:
                    return JsonValue.Create(l);
                case double d:
                    return JsonValue.Create(Math.Round(d, 4));
                case decimal m:
                    return JsonValue.Create(m);
                case DateTime t:
                    return JsonValue.Create(Fmt(t));
                case byte[] bytes:
                    return JsonValue.Create(Convert.ToBase64String(bytes));
                case System.Collections.IEnumerable e:
                    return new JsonArray(e.Cast<object>().Select(Node).ToArray());
                default:
                    return JsonSerializer.SerializeToNode(v, v.GetType());
            }
        }

        public static void Set(JsonObject o, params (string Key, object Value)[] props)
        {
            foreach (var (key, value) in props)
            {
                o[key] = Node(value);
            }
        }

        public static string Fmt(DateTime d) => d.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);

        public static JsonNode At(JsonNode n, string key) => n is JsonObject o ? o[key] : null;

        public static string S(JsonNode n, string key)
        {
            var v = At(n, key);
            return v is JsonValue ? v.ToString() : v?.ToJsonString();
        }

        public static decimal D(JsonNode n, string key) =>
            decimal.TryParse(S(n, key), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : 0m;

        public static int I(JsonNode n, string key) => (int)D(n, key);

        public static bool B(JsonNode n, string key) => string.Equals(S(n, key), "true", StringComparison.OrdinalIgnoreCase);

        public static DateTime? Dt(JsonNode n, string key) => ParseDate(S(n, key));

        public static DateTime? ParseDate(string s)
        {
            if (string.IsNullOrWhiteSpace(s) || s.StartsWith("0001-01-01"))
            {
                return null;
            }
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out var d) ? d : null;
        }

        public static JsonArray Arr(JsonNode n, string key) => At(n, key) as JsonArray ?? new JsonArray();

        public static IEnumerable<JsonObject> Objs(JsonNode n, string key) => Arr(n, key).OfType<JsonObject>();

        public static bool Is(JsonNode n, string key, string value) => string.Equals(S(n, key), value, StringComparison.OrdinalIgnoreCase);

        public static JsonObject Clean(JsonObject o)
        {
            var copy = new JsonObject(Opt);
            foreach (var p in o.Where(p => !p.Key.StartsWith("_")))
            {
                copy[p.Key] = p.Value?.DeepClone();
            }
            return copy;
        }

        public static void Merge(JsonObject target, JsonObject body, params string[] keep)
        {
            foreach (var p in body.ToList())
            {
                if (!p.Key.StartsWith("_") && !keep.Contains(p.Key, StringComparer.OrdinalIgnoreCase))
                {
                    target[p.Key] = p.Value?.DeepClone();
                }
            }
        }

        public static decimal Round(decimal d) => Math.Round(d, 2, MidpointRounding.AwayFromZero);
    }
}
