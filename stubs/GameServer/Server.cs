// Stands in for the game server: answers the game's HTTP calls on 127.0.0.1, keeping its state in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using dtos.toClient;
using dtos.toServer;
using FullSerializer;
using gameConfig;
using networkConfig;

namespace GameServer {
    public class Server {
        public class Player {
            public long uid;
            public long castleId;
            public long sessionId;
            public string username = "";
            public long lastLogin;   // ms since epoch, 0 before the first login
            public long lastSeen;
            public string castleXml;
            public string economyXml;
            public int level;
            public int gold;
            public int mana;
            public int crystal;
            public string tutorialProgress = "None";
            public List<ListAttacksResultDTO.AttackLog> attacks = new List<ListAttacksResultDTO.AttackLog>();   // oldest first
            public List<CastleLoadResultDTO.PVELevelInfo> pveLevels = new List<CastleLoadResultDTO.PVELevelInfo>();
            // The attack in progress on this player's castle, if any.
            public long attackerUid;
            public long underAttackUntil;
            public int lootGold;
            public int lootMana;

            public bool UnderAttack(long now) {
                return attackerUid != 0 && now < underAttackUntil;
            }
        }

        // Thrown to answer with the envelope's error "<code>:<message>".
        private class ServerError : Exception {
            public readonly int code;
            public ServerError(int code, string message) : base(message) {
                this.code = code;
            }
        }

        public const string pinkertonPath = "/1/log_event";
        public const int minUsernameLength = 3;
        public const int maxUsernameLength = 16;

        public int minAllowedVersion = NetworkConfig.minAllowedVersion;
        public string starterDir = Path.Combine(AppContext.BaseDirectory, "starter");
        public bool verbose;

        private readonly object sync = new object();
        private readonly Dictionary<long, Player> players = new Dictionary<long, Player>();
        private readonly List<string> events = new List<string>();
        private readonly fsSerializer serializer = new fsSerializer();
        private readonly Random random = new Random();
        private HttpListener listener;
        private Thread thread;
        private long nextId = 1;

        public int Port { get; private set; }
        public string Url { get { return "http://127.0.0.1:" + Port; } }

        // Port 0 picks a free port.
        public Server(int port) {
            Port = port;
        }

        public void Start() {
            if (Port == 0) {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                Port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            listener = new HttpListener();
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true, Name = "GameServer" };
            thread.Start();
        }

        public void Stop() {
            if (listener != null) {
                listener.Close();
                listener = null;
            }
        }

        // The bodies Pinkerton posted, in arrival order.
        public List<string> Events {
            get { lock (sync) { return new List<string>(events); } }
        }

        public List<Player> Players {
            get { lock (sync) { return players.Values.ToList(); } }
        }

        public Player GetPlayer(long uid) {
            lock (sync) {
                Player p;
                return players.TryGetValue(uid, out p) ? p : null;
            }
        }

        // A player with the starter castle, as /player/register makes one.
        public Player AddPlayer(string username) {
            lock (sync) {
                Player p = NewPlayer();
                p.username = username ?? "";
                return p;
            }
        }

        // Runs a change on the state under the server's lock (for tests).
        public void Change(Action change) {
            lock (sync) {
                change();
            }
        }

        private void Serve() {
            HttpListener l = listener;
            while (l != null && l.IsListening) {
                HttpListenerContext ctx;
                try {
                    ctx = l.GetContext();
                } catch (Exception) {
                    return;
                }
                try {
                    Handle(ctx);
                } catch (Exception e) {
                    Console.WriteLine("[server] " + e);
                    try { ctx.Response.Abort(); } catch (Exception) { }
                }
            }
        }

        private void Handle(HttpListenerContext ctx) {
            string path = "/" + ctx.Request.Url.AbsolutePath.TrimStart('/');   // also when the address setting ends in a slash
            string body;
            using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) {
                body = reader.ReadToEnd();
            }
            int status = 200;
            string answer;
            lock (sync) {
                if (path == pinkertonPath) {
                    events.Add(body);
                    answer = "{}";
                } else {
                    try {
                        answer = Envelope(false, null, Answer(path, body));
                    } catch (ServerError e) {
                        answer = Envelope(true, e.code + ":" + e.Message, null);
                    } catch (KeyNotFoundException) {
                        status = 404;
                        answer = "not found";
                    }
                }
            }
            if (verbose) {
                Console.WriteLine("[server] " + path + " " + body + " -> " + status + " " + (answer.Length > 300 ? answer.Substring(0, 300) + "..." : answer));
            }
            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        private string Envelope(bool failed, string error, BaseToClientDTO content) {
            string json = "{\"is_zentalor\":true,\"failed\":" + (failed ? "true" : "false");
            if (error != null) {
                fsData e;
                serializer.TrySerialize(typeof(string), error, out e);
                json += ",\"error\":" + fsJsonPrinter.CompressedJson(e);
            }
            if (content != null) {
                fsData c;
                serializer.TrySerialize(content.GetType(), content, out c);
                json += ",\"content\":" + fsJsonPrinter.CompressedJson(c);
            }
            return json + "}";
        }

        private T Read<T>(string body) where T : VersionedToServerDTO, new() {
            fsData data;
            T dto = new T();
            if (!fsJsonParser.Parse(body, out data).Succeeded || !serializer.TryDeserialize(data, ref dto).Succeeded || dto == null) {
                throw new ServerError(1, "Bad request");
            }
            if (dto.clientVersion < minAllowedVersion) {
                throw new ServerError(7, "Client too old");
            }
            return dto;
        }

        private Player Known(long uid, bool blockedWhenUnderAttack) {
            Player p;
            if (!players.TryGetValue(uid, out p)) {
                throw new ServerError(1, "Unknown player");
            }
            p.lastSeen = Now();
            if (blockedWhenUnderAttack && p.UnderAttack(p.lastSeen)) {
                throw new ServerError(6, "Player is under attack");
            }
            return p;
        }

        private BaseToClientDTO Answer(string path, string body) {
            switch (path) {
            case ServiceURIs.testConnectionPath:
                return new TestConnectionResultDTO { available = true };
            case ServiceURIs.registerPath: {
                Read<RegisterDTO>(body);
                Player p = NewPlayer();
                return new RegisterResultDTO { uid = p.uid, username = p.username };
            }
            case ServiceURIs.loginPath: {
                Player p = Known(Read<LoginDTO>(body).uid, true);
                p.sessionId = nextId++;
                LoginResultDTO r = new LoginResultDTO { uid = p.uid, sessionId = p.sessionId, username = p.username, lastLogin = p.lastLogin };
                p.lastLogin = p.lastSeen;
                return r;
            }
            case ServiceURIs.selectUsernamePath: {
                SelectUsernameDTO dto = Read<SelectUsernameDTO>(body);
                Player p = Known(dto.uid, false);
                string name = dto.username ?? "";
                if (name.Length == 0) {
                    throw new ServerError(10, "start.register.fail.empty");
                }
                if (name.Length < minUsernameLength || name.Length > maxUsernameLength || !name.All(c => char.IsAsciiLetterOrDigit(c) || c == '_')) {
                    throw new ServerError(10, "start.register.fail.invalid");
                }
                p.username = name;
                return new SelectUsernameResultDTO { username = name };
            }
            case ServiceURIs.pingPath:
                Known(Read<BaseToServerDTO>(body).uid, false);
                return new BaseToClientDTO();
            case ServiceURIs.castleLoadPath: {
                Player p = Known(Read<CastleLoadDTO>(body).uid, true);
                return new CastleLoadResultDTO {
                    castleId = p.castleId, data = Encode(p.castleXml), level = p.level,
                    gold = p.gold, mana = p.mana, crystal = p.crystal,
                    economyData = Encode(p.economyXml), tutorialProgress = p.tutorialProgress,
                    completedPVELevels = p.pveLevels.ToArray()
                };
            }
            case ServiceURIs.castleSavePath: {
                CastleSaveDTO dto = Read<CastleSaveDTO>(body);
                Player p = Known(dto.uid, true);
                p.castleXml = Decode(dto.data);
                p.level = dto.level;
                p.tutorialProgress = dto.tutorialProgress ?? p.tutorialProgress;
                return new BaseToClientDTO();
            }
            case ServiceURIs.tutorialProgressSavePath: {
                TutorialProgressSaveDTO dto = Read<TutorialProgressSaveDTO>(body);
                Known(dto.uid, true).tutorialProgress = dto.tutorialProgress;
                return new BaseToClientDTO();
            }
            case ServiceURIs.economySavePath: {
                EconomySaveDTO dto = Read<EconomySaveDTO>(body);
                Player p = Known(dto.uid, true);
                p.economyXml = Decode(dto.economyData);
                p.gold = dto.gold;
                p.mana = dto.mana;
                p.crystal = dto.crystal;
                return new BaseToClientDTO();
            }
            case ServiceURIs.attackStartPath: {
                Player me = Known(Read<AttackStartDTO>(body).uid, false);
                foreach (Player o in players.Values.Where(o => o.attackerUid == me.uid)) {
                    o.attackerUid = 0;
                }
                List<Player> targets = players.Values.Where(o => o != me && !o.UnderAttack(me.lastSeen) && o.castleXml != null).ToList();
                if (targets.Count == 0) {
                    throw new ServerError(8, "No opponent found");
                }
                Player t = targets[random.Next(targets.Count)];
                t.attackerUid = me.uid;
                t.underAttackUntil = me.lastSeen + (long)(NetworkConfig.blockInvalidationTime * 1000);
                t.lootGold = (int)(t.gold * GameConfigs.captureRatio);
                t.lootMana = (int)(t.mana * GameConfigs.captureRatio);
                return new AttackStartResultDTO {
                    castleId = t.castleId, playerName = t.username, data = Encode(t.castleXml),
                    level = t.level, gold = t.lootGold, mana = t.lootMana
                };
            }
            case ServiceURIs.attackEndPath: {
                AttackEndDTO dto = Read<AttackEndDTO>(body);
                Player me = Known(dto.uid, false);
                Player t = players.Values.FirstOrDefault(o => o.castleId == dto.castleId);
                if (t == null || t.attackerUid != me.uid) {
                    throw new ServerError(9, "No attack on that castle");
                }
                bool won = dto.outcome == GameConfigs.Outcome.VICTORY;
                int gold = won ? Math.Min(Math.Min(dto.gold, t.lootGold), t.gold) : 0;
                int mana = won ? Math.Min(Math.Min(dto.mana, t.lootMana), t.mana) : 0;
                t.gold -= gold;
                t.mana -= mana;
                t.attacks.Add(new ListAttacksResultDTO.AttackLog {
                    attackerUid = me.uid, attackerName = me.username, stolenGold = gold, stolenMana = mana,
                    timestamp = me.lastSeen, outcome = dto.outcome, attackData = ""
                });
                if (t.attacks.Count > GameConfigs.listAttacksCount) {
                    t.attacks.RemoveRange(0, t.attacks.Count - GameConfigs.listAttacksCount);
                }
                t.attackerUid = 0;
                t.underAttackUntil = 0;
                return new BaseToClientDTO();
            }
            case ServiceURIs.listAttacksPath: {
                Player p = Known(Read<ListAttacksDTO>(body).uid, false);
                return new ListAttacksResultDTO { attacks = p.attacks.ToArray() };
            }
            case ServiceURIs.pveLevelCompleted: {
                PVELevelCompletedDTO dto = Read<PVELevelCompletedDTO>(body);
                Player p = Known(dto.uid, false);
                if (dto.levelInfo == null || dto.levelInfo.levelId == null) {
                    throw new ServerError(1, "Bad request");
                }
                p.pveLevels.RemoveAll(l => l.levelId == dto.levelInfo.levelId);
                p.pveLevels.Add(dto.levelInfo);
                return new BaseToClientDTO();
            }
            default:
                throw new KeyNotFoundException(path);
            }
        }

        // The castle and economy come from starter/castle.xml and starter/economy.xml; the resources
        // are the economy's attributes and the level is the throne room's.
        private Player NewPlayer() {
            string castle = File.ReadAllText(Path.Combine(starterDir, "castle.xml"));
            string economy = File.ReadAllText(Path.Combine(starterDir, "economy.xml"));
            XElement e = XElement.Parse(economy);
            XElement throne = XElement.Parse(castle).Elements("room").FirstOrDefault(r => (string)r.Attribute("type") == "THRONE_ROOM");
            Player p = new Player {
                uid = nextId++,
                castleId = nextId++,
                lastSeen = Now(),
                castleXml = castle,
                economyXml = economy,
                level = (int?)throne?.Attribute("level") ?? 1,
                gold = (int?)e.Attribute("gold") ?? 0,
                mana = (int?)e.Attribute("mana") ?? 0,
                crystal = (int?)e.Attribute("crystal") ?? 0
            };
            players[p.uid] = p;
            return p;
        }

        private static long Now() {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }

        private static string Encode(string text) {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(text ?? ""));
        }

        private static string Decode(string base64) {
            try {
                return Encoding.UTF8.GetString(Convert.FromBase64String(base64 ?? ""));
            } catch (FormatException) {
                throw new ServerError(1, "Bad request");
            }
        }
    }
}
