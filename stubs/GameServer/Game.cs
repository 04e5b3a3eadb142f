// Stand-in for the game server's API handling: one request runs a batch of APIs for one player and answers
// in the game's envelope (error_code, is_enable_version, retry, server_date_time, schedule_change_time,
// api_return). The catalogue is the game's own master tables (data/master) and the server's data files
// (data/*.json); the players are kept in server-players.json in the state folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed partial class Game
    {
        public const int Success = 10000, Maintenance = 99999, Refused = 20000, ReceiptDone = 50501, ReceiptOfOther = 50502;
        const string TimeFormat = "yyyy-MM-dd HH:mm:ss";
        /// <summary>The APIs answered on the path without a player (/v1/init/exec).</summary>
        static readonly string[] InitApis = { "user_init", "title_init", "transfer_do" };
        static readonly JsonSerializerOptions Options = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        readonly string playersFile, switchesFile;
        readonly Dictionary<string, List<JsonObject>> master = new Dictionary<string, List<JsonObject>>();
        readonly JsonObject start, rules, shop, defaultSwitches;
        readonly List<JsonObject> events;
        Dictionary<string, PlayerState> players;
        JsonObject switches;
        string root;

        /// <param name="dataRoot">The server's data folder (data/*.json and data/master/*.json).</param>
        /// <param name="stateFolder">Where the players are kept; server-switches.json there overrides the switches.</param>
        public Game(string dataRoot, string stateFolder)
        {
            Directory.CreateDirectory(stateFolder);
            playersFile = Path.Combine(stateFolder, "server-players.json");
            switchesFile = Path.Combine(stateFolder, "server-switches.json");
            string masterFolder = Path.Combine(dataRoot, "master");
            if (Directory.Exists(masterFolder))
            {
                foreach (string file in Directory.GetFiles(masterFolder, "*.json"))
                {
                    master[Path.GetFileNameWithoutExtension(file)] = Read(file).AsArray().Select(n => n.AsObject()).ToList();
                }
            }
            start = Read(Path.Combine(dataRoot, "start.json")).AsObject();
            rules = Read(Path.Combine(dataRoot, "rules.json")).AsObject();
            shop = Read(Path.Combine(dataRoot, "shop.json")).AsObject();
            events = Read(Path.Combine(dataRoot, "events.json")).AsArray().Select(n => n.AsObject()).ToList();
            defaultSwitches = Read(Path.Combine(dataRoot, "switches.json")).AsObject();
            players = LoadPlayers();
        }

        /// <summary>The time the server lives in (the wall clock unless the start sets it; the player's start sets
        /// the run's start plus the engine's game time).</summary>
        public Func<DateTime> Clock { get; set; } = () => DateTime.Now;

        /// <summary>The store's public key (base64 X.509) that a Google receipt's signature is checked with;
        /// without it no store receipt is taken.</summary>
        public string StoreKey { get; set; }

        DateTime Now
        {
            get
            {
                DateTime now = Clock();
                return now.AddTicks(-(now.Ticks % TimeSpan.TicksPerSecond));
            }
        }

        /// <summary>Runs the APIs named in the query (api0, api1, ...) with their parameters from the body.
        /// Returns the HTTP status and the reply; 401 when the player is not known.</summary>
        public int Exec(string serverRoot, bool init, string userId, string query, string body, out string reply)
        {
            root = serverRoot;
            switches = defaultSwitches.DeepClone().AsObject();
            if (File.Exists(switchesFile))
            {
                foreach (KeyValuePair<string, JsonNode> s in Read(switchesFile).AsObject()) switches[s.Key] = s.Value == null ? null : s.Value.DeepClone();
            }
            JsonObject answer = new JsonObject { ["error_code"] = Success, ["is_enable_version"] = (bool)switches["version_enabled"], ["retry"] = 0 };
            reply = answer.ToJsonString();
            if ((bool)switches["maintenance"])
            {
                answer["error_code"] = Maintenance;
                answer["error_message"] = (string)switches["maintenance_message"];
                reply = answer.ToJsonString();
                return 200;
            }
            if (!(bool)switches["version_enabled"]) return 200;

            List<string> apis = query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
                .Where(p => p.StartsWith("api")).Select(p => Uri.UnescapeDataString(p.Substring(p.IndexOf('=') + 1))).ToList();
            JsonObject param = string.IsNullOrEmpty(body) ? new JsonObject() : JsonNode.Parse(body).AsObject();
            PlayerState player = null;
            if (!init && (string.IsNullOrEmpty(userId) || !players.TryGetValue(userId, out player))) return 401;

            Dictionary<string, object> results = new Dictionary<string, object>();
            try
            {
                foreach (string api in apis)
                {
                    if (init && !InitApis.Contains(api)) throw new ApiError(Refused, api + " needs a player");
                    Params q = new Params(param[api] as JsonObject ?? new JsonObject());
                    if (api == "user_init") player = NewPlayer(q.Int("sex"));
                    if (api == "transfer_do") player = TransferDo(q);
                    if (player != null) Settle(player);
                    results[api] = Call(api, q, player);
                }
            }
            catch (Exception e)
            {
                if (!(e is ApiError)) Console.Error.WriteLine("server: " + e);
                players = LoadPlayers();
                answer["error_code"] = e is ApiError ? ((ApiError)e).Code : Refused;
                answer["error_message"] = e.Message;
                reply = answer.ToJsonString();
                return 200;
            }
            File.WriteAllText(playersFile, JsonSerializer.Serialize(players, Options));
            answer["server_date_time"] = Now.ToString(TimeFormat);
            answer["schedule_change_time"] = DayStart(Now).AddDays(1).ToString(TimeFormat);
            answer["api_return"] = JsonSerializer.SerializeToNode(results, Options);
            reply = answer.ToJsonString();
            return 200;
        }

        Dictionary<string, PlayerState> LoadPlayers()
        {
            return File.Exists(playersFile)
                ? JsonSerializer.Deserialize<Dictionary<string, PlayerState>>(File.ReadAllText(playersFile), Options)
                : new Dictionary<string, PlayerState>();
        }

        static JsonNode Read(string file)
        {
            return JsonNode.Parse(File.ReadAllText(file));
        }

        sealed class ApiError : Exception
        {
            public readonly int Code;

            public ApiError(int code, string message) : base(message)
            {
                Code = code;
            }
        }

        static ApiError Refuse(string message)
        {
            return new ApiError(Refused, message);
        }

        /// <summary>An API's parameters; numbers may come as numbers or as strings.</summary>
        sealed class Params
        {
            readonly JsonObject p;

            public Params(JsonObject p)
            {
                this.p = p;
            }

            public JsonObject Raw
            {
                get { return p; }
            }

            public bool Has(string key)
            {
                return p[key] != null;
            }

            public int Int(string key)
            {
                if (!Has(key)) throw Refuse("missing " + key);
                return ToInt(p[key]);
            }

            public string Str(string key)
            {
                return Has(key) ? p[key].ToString() : string.Empty;
            }

            public List<int> Ints(string key)
            {
                return Has(key) ? p[key].AsArray().Select(ToInt).ToList() : new List<int>();
            }
        }

        static int ToInt(JsonNode n)
        {
            JsonValue v = n.AsValue();
            string s;
            if (v.TryGetValue(out s)) return int.Parse(s);
            return (int)v.GetValue<double>();
        }

        // ---- the catalogue ----

        List<JsonObject> Master(string table)
        {
            List<JsonObject> rows;
            if (!master.TryGetValue(table, out rows)) throw Refuse("no master table " + table);
            return rows;
        }

        int Config(string name)
        {
            return int.Parse((string)Master("MasterServerConfig").First(r => (string)r["name"] == name)["value"]);
        }

        static int I(JsonNode row, string key)
        {
            return row[key] == null ? 0 : ToInt(row[key]);
        }

        static Obj ToObj(JsonNode n)
        {
            return new Obj(I(n, "obj_kind"), I(n, "obj_id"), I(n, "obj_value"));
        }

        static List<Obj> Objs(JsonNode list)
        {
            return list == null ? new List<Obj>() : list.AsArray().Select(ToObj).ToList();
        }

        JsonObject MasterStage(int category, int eventId, int stageId)
        {
            JsonObject stage = Master("MasterStage").FirstOrDefault(s => I(s, "category") == category && I(s, "event_id") == eventId && I(s, "stage_id") == stageId);
            if (stage == null) throw Refuse("no stage " + category + "/" + eventId + "/" + stageId);
            return stage;
        }

        /// <summary>The stage after stageId in its category and event (null after the last).</summary>
        JsonObject NextMasterStage(int category, int eventId, int stageId)
        {
            return Master("MasterStage").Where(s => I(s, "category") == category && I(s, "event_id") == eventId && I(s, "stage_id") > stageId)
                .OrderBy(s => I(s, "stage_id")).FirstOrDefault();
        }

        JsonObject MasterCat(int id)
        {
            JsonObject cat = Master("MasterCharacter").FirstOrDefault(c => I(c, "id") == id);
            if (cat == null) throw Refuse("no cat " + id);
            return cat;
        }

        JsonObject Event(int id)
        {
            JsonObject e = events.FirstOrDefault(x => I(x, "id") == id);
            if (e == null) throw Refuse("no event " + id);
            return e;
        }

        // ---- time ----

        /// <summary>The start of the game day (GAME_START_DAY_HOUR) that holds t.</summary>
        DateTime DayStart(DateTime t)
        {
            DateTime d = t.Date.AddHours(Config("GAME_START_DAY_HOUR"));
            return d > t ? d.AddDays(-1) : d;
        }

        static string Date(DateTime t)
        {
            return t.ToString(TimeFormat);
        }

        static string Date(DateTime? t)
        {
            return t.HasValue ? Date(t.Value) : string.Empty;
        }

        DateTime EventFrom(JsonObject e)
        {
            return DayStart(Now).AddDays(I(e, "from_days"));
        }

        DateTime EventTo(JsonObject e)
        {
            return DayStart(Now).AddDays(I(e, "to_days")).AddSeconds(-1);
        }

        bool IsCurrent(JsonObject e)
        {
            return EventFrom(e) <= Now && Now <= EventTo(e);
        }

        // ---- the player ----

        /// <summary>What time has done since the last request: hearts recovered, cats back from adventures.</summary>
        void Settle(PlayerState p)
        {
            int max = Config("USER_MAX_HEART"), interval = Config("USER_HEART_RECOVERY_INTERVAL");
            if (p.heart >= max)
            {
                p.heart_date = Now;
            }
            else
            {
                // None while the clock stands before the last refill (a new run starts at the wall clock's time).
                int recovered = Math.Max(0, (int)((Now - p.heart_date).TotalSeconds / interval));
                p.heart = Math.Min(max, p.heart + recovered);
                p.heart_date = p.heart >= max ? Now : p.heart_date.AddSeconds((double)recovered * interval);
            }
            foreach (Cat c in p.cats)
            {
                if (c.found != null && c.release_end <= Now)
                {
                    AddPresent(p, 1, 0, "冒険のおみやげ", c.name + "が見つけてきたよ", c.found);
                    c.found = null;
                    c.appear_end = c.release_end.Value.AddHours(I(rules, "appear_hours"));
                }
            }
        }

        static int Coins(PlayerState p)
        {
            return p.free_coin + p.paid_coin;
        }

        /// <summary>Takes the price from the free coins first; false when the player has too few.</summary>
        static bool Spend(PlayerState p, int price)
        {
            if (price > Coins(p)) return false;
            int free = Math.Min(price, p.free_coin);
            p.free_coin -= free;
            p.paid_coin -= price - free;
            return true;
        }

        /// <summary>Gives the reward; false (nothing given) when it would pass a limit.</summary>
        bool Grant(PlayerState p, Obj o)
        {
            switch (o.obj_kind)
            {
                case 100:
                    if (p.heart + o.obj_value > Config("USER_MAX_EXT_HEART")) return false;
                    p.heart += o.obj_value;
                    return true;
                case 101:
                    PlayerState asker;
                    if (players.TryGetValue(o.obj_id.ToString(), out asker)) AddPresent(asker, 2, int.Parse(p.user_id), "ハート", p.user_name + "からハートが届きました", new Obj(100, 1, 1));
                    return true;
                case 110:
                    p.star += o.obj_value;
                    return true;
                case 120:
                    if (p.free_coin + o.obj_value > Config("CREDIT_MAX_FREE")) return false;
                    p.free_coin += o.obj_value;
                    return true;
                case 200:
                    if (p.cats.All(c => c.id != o.obj_id)) p.cats.Add(new Cat { id = o.obj_id, name = (string)MasterCat(o.obj_id)["name"] });
                    return true;
                case 210:
                    int have;
                    p.items.TryGetValue(o.obj_id, out have);
                    JsonObject item = Master("MasterItem").FirstOrDefault(i => I(i, "id") == o.obj_id);
                    if (item == null) throw Refuse("no item " + o.obj_id);
                    if (I(item, "limit") > 0 && have + o.obj_value > I(item, "limit")) return false;
                    p.items[o.obj_id] = have + o.obj_value;
                    return true;
                case 240:
                    if (!p.collections.Contains(o.obj_id)) p.collections.Add(o.obj_id);
                    return true;
            }
            throw Refuse("unknown obj_kind " + o.obj_kind);
        }

        void AddPresent(PlayerState p, int kind, int from, string title, string comment, Obj o)
        {
            p.presents.Add(new Present { id = ++p.present_seq, kind = kind, from_user_id = from, title = title, comment = comment, obj = o, insert_date = Now, update_date = Now });
        }

        PlayerState NewPlayer(int sex)
        {
            int id = players.Count == 0 ? 100001 : players.Values.Max(x => int.Parse(x.user_id)) + 1;
            PlayerState p = new PlayerState
            {
                user_id = id.ToString(),
                crypted_user_id = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(id + Guid.NewGuid().ToString()))).Substring(0, 12),
                sex = sex,
                heart = I(start, "heart"),
                free_coin = I(start, "free_coin"),
                paid_coin = I(start, "paid_coin"),
                star = I(start, "star"),
                created = Now,
                heart_date = Now,
                main_task = I(start, "main_task"),
                tutorials = start["tutorials"].AsArray().Select(ToInt).ToList(),
                collections = start["collections"].AsArray().Select(ToInt).ToList(),
            };
            foreach (JsonNode c in start["cats"].AsArray()) Grant(p, new Obj(200, ToInt(c), 1));
            foreach (KeyValuePair<string, JsonNode> i in start["items"].AsObject()) p.items[int.Parse(i.Key)] = ToInt(i.Value);
            foreach (KeyValuePair<string, JsonNode> s in start["stages"].AsObject()) p.stages[int.Parse(s.Key)] = ToInt(s.Value);
            foreach (JsonNode e in start["cleared_events"].AsArray())
            {
                p.events[ToInt(e)] = new EventProgress { unlocked = true, ranking_given = true, clear = true, cleared = Event(ToInt(e))["stages"].AsArray().Select(ToInt).ToList() };
            }
            foreach (JsonNode f in start["friends"].AsArray())
            {
                p.friends.Add(new Friend { friend_id = I(f, "friend_id"), friend_name = (string)f["friend_name"], friend_canbatch_id = I(f, "friend_canbatch_id") });
            }
            foreach (JsonNode g in start["presents"].AsArray())
            {
                AddPresent(p, I(g, "kind"), I(g, "from_user_id"), (string)g["title"], (string)g["comment"], ToObj(g["obj"]));
            }
            int from = I(start["mail"], "from_user_id");
            Friend sender = p.friends.FirstOrDefault(f => f.friend_id == from);
            p.mails.Add(new Mail { from_user_id = from, from_user_name = sender != null ? sender.friend_name : string.Empty, message = (string)start["mail"]["message"], create_day = Now });
            players[p.user_id] = p;
            return p;
        }
    }
}
