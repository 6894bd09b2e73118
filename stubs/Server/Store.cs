// Stand-in for the DaltaLio company backend: the in-memory store. Every seed array becomes a table
// of JSON records; new records get ids from one counter; tokens, notifications and uploaded files
// live here too.
using System.Reflection;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace DaltaLio.Server
{
    public sealed class Store
    {
        public readonly object Gate = new();
        private readonly Dictionary<string, List<JsonObject>> _tables = new(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, int> _tokens = new();
        private readonly Dictionary<string, int> _sequences = new(StringComparer.OrdinalIgnoreCase);
        private int _nextId = 1;

        public JsonObject Settings { get; private set; }

        public static Store Load(string seedPath = null)
        {
            string text;
            if (seedPath != null)
            {
                text = File.ReadAllText(seedPath);
            }
            else
            {
                using var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("DaltaLio.Server.seed.json");
                using var reader = new StreamReader(stream);
                text = reader.ReadToEnd();
            }
            var seed = JsonNode.Parse(text, J.Opt, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
            ResolveDays(seed);
            var store = new Store { Settings = new JsonObject(J.Opt) };
            foreach (var p in seed.AsObject())
            {
                if (p.Key == "settings")
                {
                    store.Settings = (JsonObject)p.Value.DeepClone();
                }
                else if (p.Value is JsonArray rows)
                {
                    store._tables[p.Key] = rows.OfType<JsonObject>().Select(r => (JsonObject)r.DeepClone()).ToList();
                }
            }
            foreach (var user in store.T("users"))
            {
                foreach (var d in store.Setting("UserDefaults"))
                {
                    if (user[d.Key] is JsonObject own && d.Value is JsonObject shared)
                    {
                        foreach (var p in shared.Where(p => !own.ContainsKey(p.Key)))
                        {
                            own[p.Key] = p.Value?.DeepClone();
                        }
                    }
                    user[d.Key] ??= d.Value?.DeepClone();
                }
            }
            store._nextId = store._tables.Values.SelectMany(t => t).Select(r => J.I(r, "Id")).DefaultIfEmpty(0).Max() + 1;
            return store;
        }

        private static readonly Regex DayToken = new(@"^@day([+-]\d+)?(?:y([+-]\d+))?(?:T(\d\d:\d\d(?::\d\d)?))?$");

        // Seed dates are written relative to the day the server starts: "@day-3" is three days ago at
        // midnight, "@day+1T09:00" is tomorrow at nine, "@day+3y-32" three days on, 32 years back.
        private static void ResolveDays(JsonNode node)
        {
            var children = node switch
            {
                JsonObject o => o.Select(p => (Key: (object)p.Key, p.Value)).ToList(),
                JsonArray a => a.Select((v, i) => (Key: (object)i, Value: v)).ToList(),
                _ => new()
            };
            foreach (var (key, value) in children)
            {
                if (value is JsonValue v && v.GetValueKind() == JsonValueKind.String && DayToken.Match(v.ToString()) is { Success: true } m)
                {
                    var day = DateTime.Today.AddDays(m.Groups[1].Success ? int.Parse(m.Groups[1].Value) : 0)
                        .AddYears(m.Groups[2].Success ? int.Parse(m.Groups[2].Value) : 0);
                    if (m.Groups[3].Success)
                    {
                        day = day.Add(TimeSpan.Parse(m.Groups[3].Value));
                    }
                    var resolved = JsonValue.Create(J.Fmt(day));
                    if (key is string k)
                    {
                        node[k] = resolved;
                    }
                    else
                    {
                        node[(int)key] = resolved;
                    }
                }
                else if (value != null)
                {
                    ResolveDays(value);
                }
            }
        }

        public List<JsonObject> T(string table)
        {
            if (!_tables.TryGetValue(table, out var rows))
            {
                _tables[table] = rows = new List<JsonObject>();
            }
            return rows;
        }

        public JsonObject Add(string table, JsonObject rec)
        {
            rec["Id"] = _nextId++;
            T(table).Add(rec);
            return rec;
        }

        public JsonObject Find(string table, string id) => T(table).FirstOrDefault(r => J.S(r, "Id") == id);

        public JsonObject Need(string table, string id, string what)
        {
            return Find(table, id) ?? throw new ApiError(404, what + " " + id + " was not found.");
        }

        public int Next(string sequence)
        {
            _sequences.TryGetValue(sequence, out var n);
            return _sequences[sequence] = n + 1;
        }

        public string Issue(int uid)
        {
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(24)).ToLowerInvariant();
            _tokens[token] = uid;
            return token;
        }

        public void Revoke(string token)
        {
            if (token != null)
            {
                _tokens.Remove(token);
            }
        }

        public JsonObject UserByToken(string token) =>
            token != null && _tokens.TryGetValue(token, out var uid) ? UserById(uid) : null;

        public JsonObject UserById(int id) => T("users").FirstOrDefault(u => J.I(u, "Id") == id);

        public JsonObject UserByCode(string code) => T("users").FirstOrDefault(u => J.Is(u, "Code", code));

        public JsonObject Employee(JsonObject user)
        {
            if (user == null)
            {
                return null;
            }
            return J.Obj(("Id", J.I(user, "Id")), ("Code", J.S(user, "Code")), ("PersonalId", J.S(user, "PersonalId")),
                ("Name", J.S(user, "Name")), ("PersonalEmail", J.S(user, "PersonalEmail")), ("Position", J.S(user, "Position")),
                ("ProfilePhoto", J.At(user, "ProfilePhoto")));
        }

        public JsonObject Employee(int uid) => Employee(UserById(uid));

        public JsonObject Setting(string key) => Settings[key] as JsonObject ?? new JsonObject(J.Opt);

        public void Notify(int to, int type, string title, string description, object resourceId, object approvalId = null)
        {
            var user = UserById(to);
            if (user == null)
            {
                return;
            }
            Add("notifications", J.Obj(("_to", to), ("EmployeeId", J.S(user, "Code")), ("NotificationType", type), ("Title", title),
                ("Description", description), ("ResourceId", resourceId?.ToString()), ("ApprovalId", approvalId?.ToString()),
                ("IsRead", false), ("IsArchived", false), ("CreateDate", DateTime.Now)));
        }

        public JsonObject SaveFile(string name, string base64, int owner)
        {
            return Add("files", J.Obj(("FileName", name), ("_owner", owner), ("_bytes", base64)));
        }
    }
}
