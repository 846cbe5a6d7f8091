// Stand-in for the game server and back office: the in-process API (Start, Stop, Command, data access)
// that the console program and the tests use. Everything binds to 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
    public class ServerSettings
    {
        /// <summary>SmartFox port; 0 picks a free one.</summary>
        public int Port = 9933;
        /// <summary>HTTP (back office and content packs) port; 0 picks a free one.</summary>
        public int HttpPort = 8080;
        /// <summary>The JSON data file (users, rooms, tickets); null: users.json beside the program.</summary>
        public string DataPath;
        /// <summary>Write changes back to DataPath.</summary>
        public bool Save = true;
        /// <summary>Seconds of a round, from reset to the draw.</summary>
        public int RoundSeconds = 60;
        /// <summary>Seconds from the draw (lucky) to the next reset, the client's reveal.</summary>
        public double RevealSeconds = 16;
        /// <summary>Seconds before the draw at which betting closes; null: each room's stop_betting (5, RT1 10).</summary>
        public int? StopBettingSeconds;
        /// <summary>Chance of a round being a power round (multiplier 2-5).</summary>
        public double PowerChance = 0.2;
        /// <summary>Seed of the draws; null: random.</summary>
        public int? Seed;
        /// <summary>No request/response lines on the console.</summary>
        public bool Quiet;
    }

    public partial class Server
    {
        /// <summary>Guards all state: users, tickets, rooms, sessions.</summary>
        public readonly object Sync = new object();

        public DataFile Data { get; private set; }
        public ServerSettings Settings { get; private set; }
        public int SfsPort { get; private set; }
        public int HttpPort { get; private set; }
        public bool Quiet { get; set; }
        /// <summary>Milliseconds by which ping answers are delayed (console "lag").</summary>
        public int Lag { get; set; }
        public IReadOnlyList<GameRoom> Rooms => rooms;

        private readonly List<GameRoom> rooms = new List<GameRoom>();
        private readonly List<Session> sessions = new List<Session>();
        private readonly Dictionary<long, TicketRecord> ticketsById = new Dictionary<long, TicketRecord>();
        private string dataPath;
        private Random rnd;
        private TcpListener sfsListener, httpListener;
        private Thread clockThread;
        private volatile bool running;
        private bool dirty;
        private DateTime lastSave;
        private int nextSessionId;

        /// <summary>Loads the data, binds both ports and starts the rooms' clocks; returns the bound ports.</summary>
        public (int SfsPort, int HttpPort) Start(ServerSettings settings)
        {
            if (running) throw new InvalidOperationException("already started");
            Settings = settings ?? new ServerSettings();
            Quiet = Settings.Quiet;
            dataPath = Settings.DataPath ?? Path.Combine(AppContext.BaseDirectory, "users.json");
            Data = DataFile.Load(dataPath);
            rnd = Settings.Seed.HasValue ? new Random(Settings.Seed.Value) : new Random();
            ticketsById.Clear();
            int refunded = 0;
            foreach (TicketRecord t in Data.tickets)
            {
                ticketsById[t.id] = t;
                // A round cut short by a stop is never drawn: its tickets are cancelled and refunded.
                if (t.drawn || t.cancelled) continue;
                t.cancelled = true;
                UserRecord u = Data.users.FirstOrDefault(x => x.name == t.user);
                if (u != null) u.balance += t.total;
                refunded++;
                dirty = true;
            }
            if (refunded > 0 && !Quiet) Console.WriteLine("GameServer: " + refunded + " ticket(s) of rounds never drawn cancelled and refunded");

            DateTime now = DateTime.Now;
            rooms.Clear();
            foreach (RoomRecord r in Data.rooms)
            {
                if (Array.IndexOf(Rules.Kinds, r.game) < 0) throw new InvalidDataException("room " + r.code + ": unknown game " + r.game);
                GameRoom room = new GameRoom(rooms.Count + 1, r);
                for (int i = 1; i <= GameRoom.ResultCount; i++)
                {
                    room.Results.Add(new Result(Rules.Draw(r.game, rnd), 1,
                        now.AddSeconds(-i * (Settings.RoundSeconds + Settings.RevealSeconds)).ToString(GameRoom.TimeFormat)));
                }
                StartRound(room, now);
                rooms.Add(room);
            }

            sfsListener = new TcpListener(IPAddress.Loopback, Settings.Port);
            sfsListener.Start();
            httpListener = new TcpListener(IPAddress.Loopback, Settings.HttpPort);
            try { httpListener.Start(); }
            catch { sfsListener.Stop(); throw; }
            SfsPort = ((IPEndPoint)sfsListener.LocalEndpoint).Port;
            HttpPort = ((IPEndPoint)httpListener.LocalEndpoint).Port;
            running = true;
            new Thread(AcceptSfs) { IsBackground = true, Name = "sfs accept" }.Start();
            new Thread(AcceptHttp) { IsBackground = true, Name = "http accept" }.Start();
            clockThread = new Thread(Clock) { IsBackground = true, Name = "room clock" };
            clockThread.Start();
            if (!Quiet) Console.WriteLine("GameServer: SmartFox on 127.0.0.1:" + SfsPort + ", HTTP on 127.0.0.1:" + HttpPort
                + ", data " + dataPath + ", round " + Settings.RoundSeconds + " s, reveal " + Settings.RevealSeconds + " s");
            return (SfsPort, HttpPort);
        }

        public void Stop()
        {
            if (!running) return;
            running = false;
            sfsListener.Stop();
            httpListener.Stop();
            clockThread.Join();
            Session[] open;
            lock (Sync) open = sessions.ToArray();
            foreach (Session s in open) s.Close();
            lock (Sync) SaveNow();
        }

        public UserRecord FindUser(string name)
        {
            lock (Sync) return Data.users.FirstOrDefault(u => u.name == name);
        }

        public GameRoom FindRoom(string code)
        {
            lock (Sync) return rooms.FirstOrDefault(r => string.Equals(r.Code, code, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>A copy of the user's tickets, oldest first.</summary>
        public List<TicketRecord> TicketsOf(string user)
        {
            lock (Sync) return Data.tickets.Where(t => t.user == user).ToList();
        }

        public void Log(string line)
        {
            if (!Quiet) Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
        }

        /// <summary>Marks the data changed; the clock writes it back within a second.</summary>
        internal void Changed() => dirty = true;

        private void SaveNow()
        {
            if (!dirty || !Settings.Save) return;
            try { Data.Save(dataPath); }
            catch (Exception e) { Console.WriteLine("GameServer: cannot save " + dataPath + ": " + e.Message); }
            dirty = false;
            lastSave = DateTime.UtcNow;
        }

        private void Clock()
        {
            while (running)
            {
                lock (Sync)
                {
                    DateTime now = DateTime.Now;
                    foreach (GameRoom room in rooms) Tick(room, now);
                    if (dirty && (DateTime.UtcNow - lastSave).TotalSeconds >= 1) SaveNow();
                }
                Thread.Sleep(50);
            }
        }

        private void AcceptSfs()
        {
            while (running)
            {
                TcpClient c;
                try { c = sfsListener.AcceptTcpClient(); }
                catch (Exception) { return; }
                Session s;
                lock (Sync)
                {
                    s = new Session(this, c, ++nextSessionId);
                    sessions.Add(s);
                }
                Log("#" + s.Id + " connected");
                s.Start();
            }
        }

        internal void Dropped(Session s)
        {
            lock (Sync)
            {
                if (!sessions.Remove(s)) return;
                s.Room?.Members.Remove(s);
                s.Room = null;
            }
            Log("#" + s.Id + " disconnected" + (s.User != null ? " (" + s.User.name + ")" : ""));
        }

        private IEnumerable<Session> SessionsOf(UserRecord u) => sessions.Where(s => s.User == u).ToList();

        /// <summary>Runs one console command and returns what it prints.</summary>
        public string Command(string line)
        {
            string[] a = (line ?? "").Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return "";
            lock (Sync)
            {
                switch (a[0].ToLowerInvariant())
                {
                    case "transfer_points":
                    {
                        if (a.Length != 3 || !int.TryParse(a[2], out int amount)) return "usage: transfer_points USER AMOUNT";
                        UserRecord u = Data.users.FirstOrDefault(x => x.name == a[1]);
                        if (u == null) return "no user " + a[1];
                        u.balance += amount;
                        Changed();
                        int told = 0;
                        foreach (Session s in SessionsOf(u))
                        {
                            Sfs2X.Entities.Data.SFSObject p = new Sfs2X.Entities.Data.SFSObject();
                            p.PutInt("transfer_points", amount);
                            s.SendExt("transfer_points", p, null);
                            told++;
                        }
                        return u.name + " balance " + u.balance + (told > 0 ? ", told " + told + " session(s)" : ", not online");
                    }
                    case "stop":
                    {
                        if (a.Length != 2) return "usage: stop ROOM";
                        GameRoom room = rooms.FirstOrDefault(r => string.Equals(r.Code, a[1], StringComparison.OrdinalIgnoreCase));
                        if (room == null) return "no room " + a[1];
                        Session[] members = room.Members.ToArray();
                        foreach (Session s in members)
                        {
                            s.SendExt("stop", new Sfs2X.Entities.Data.SFSObject(), room);
                            LeaveRoom(s);
                        }
                        return "stop sent to " + members.Length + " in " + room.Code;
                    }
                    case "lag":
                        if (a.Length != 2 || !int.TryParse(a[1], out int ms) || ms < 0) return "usage: lag MILLISECONDS";
                        Lag = ms;
                        return ms == 0 ? "ping answers not delayed" : "ping answers delayed " + ms + " ms";
                    case "users":
                    {
                        StringBuilder sb = new StringBuilder();
                        foreach (UserRecord u in Data.users)
                        {
                            int online = sessions.Count(s => s.User == u);
                            sb.AppendLine(u.name + " balance " + u.balance + " games " + string.Join(",", u.games)
                                + (u.auto_claim ? " auto-claim" : "") + (online > 0 ? " online" : ""));
                        }
                        return sb.ToString().TrimEnd();
                    }
                    case "rooms":
                    {
                        StringBuilder sb = new StringBuilder();
                        DateTime now = DateTime.Now;
                        foreach (GameRoom r in rooms)
                        {
                            sb.AppendLine(r.Code + " round " + r.GameId + " #" + r.SpinNo + " " + r.State
                                + " draw " + r.DrawTime + " (" + Math.Max(0, (int)Math.Ceiling((r.DrawAt - now).TotalSeconds)) + " s)"
                                + " power " + r.Power + " players " + r.Members.Count + " last " + r.Results[0].Lucky);
                        }
                        return sb.ToString().TrimEnd();
                    }
                    case "next":
                    {
                        if (a.Length != 3) return "usage: next ROOM LUCKY";
                        GameRoom room = rooms.FirstOrDefault(r => string.Equals(r.Code, a[1], StringComparison.OrdinalIgnoreCase));
                        if (room == null) return "no room " + a[1];
                        string lucky = Lucky(room.Record.game, a[2]);
                        if (lucky == null) return a[2] + " is not a lucky value of " + room.Code;
                        room.ForcedLucky = lucky;
                        return room.Code + " draws " + lucky + " next";
                    }
                    case "power":
                    {
                        if (a.Length != 3 || !int.TryParse(a[2], out int pv) || pv < 1 || pv > 5) return "usage: power ROOM 1-5";
                        GameRoom room = rooms.FirstOrDefault(r => string.Equals(r.Code, a[1], StringComparison.OrdinalIgnoreCase));
                        if (room == null) return "no room " + a[1];
                        room.ForcedPower = pv;
                        return room.Code + " next round power " + pv;
                    }
                    case "quiet":
                        Quiet = a.Length < 2 || a[1] != "off";
                        return Quiet ? "quiet" : "logging requests";
                    case "help":
                        return "transfer_points USER AMOUNT  add points to a user (told at once when online)\n"
                            + "stop ROOM                     send stop to everyone in a room and take them out\n"
                            + "lag MILLISECONDS              delay ping answers (0 clears)\n"
                            + "users                         balances\n"
                            + "rooms                         round state of each room\n"
                            + "next ROOM LUCKY               fix the room's next lucky value\n"
                            + "power ROOM N                  power value of the room's next round (1 = none)\n"
                            + "quiet [off]                   request/response lines off (on)\n"
                            + "quit                          stop the server";
                    case "quit":
                        return "quit";
                    default:
                        return "unknown command " + a[0] + " (help)";
                }
            }
        }

        /// <summary>A lucky value of the game in the form its draws have, or null.</summary>
        private static string Lucky(string game, string value)
        {
            string seat = Rules.Seat(game, value);
            if (seat == null) return null;
            switch (game)
            {
                case "TC": return seat.Length == 3 ? seat : null;
                case "DC": return seat.Length == 2 ? seat : null;
                default: return seat;
            }
        }
    }
}
