// Stand-in for the game server's database: the users, rooms and tickets kept in one JSON data file
// (users.json), read at start and written back to the same file as they change.
using System.Collections.Generic;
using System.IO;
using LitJson;

namespace GameServer
{
    public class DataFile
    {
        public VersionInfo version = new VersionInfo();
        public FileSettings settings = new FileSettings();
        public List<UserRecord> users = new List<UserRecord>();
        public List<RoomRecord> rooms = new List<RoomRecord>();
        public List<TicketRecord> tickets = new List<TicketRecord>();
        public long next_ticket_id = 1000001;
        public int next_game_id = 100001;

        public static DataFile Load(string path)
        {
            DataFile d = JsonMapper.ToObject<DataFile>(File.ReadAllText(path));
            d.version ??= new VersionInfo();
            d.settings ??= new FileSettings();
            d.users ??= new List<UserRecord>();
            d.rooms ??= new List<RoomRecord>();
            d.tickets ??= new List<TicketRecord>();
            int nextId = 1;
            foreach (UserRecord u in d.users) nextId = System.Math.Max(nextId, u.id + 1);
            foreach (UserRecord u in d.users)
            {
                if (u.id <= 0) u.id = nextId++;
                u.games ??= new List<string>();
            }
            return d;
        }

        public void Save(string path)
        {
            JsonWriter w = new JsonWriter { PrettyPrint = true, IndentValue = 2 };
            JsonMapper.ToJson(this, w);
            string tmp = path + ".tmp";
            File.WriteAllText(tmp, w.ToString());
            File.Move(tmp, path, true);
        }
    }

    /// <summary>What getVersion.php answers: P is compared with the client's Application.version.</summary>
    public class VersionInfo
    {
        public string P = "1.0";
        public string D = "";
        public string M = "";
    }

    /// <summary>Defaults for the console program; its arguments override them.</summary>
    public class FileSettings
    {
        public int port = 9933;
        public int http_port = 8080;
        public int round = 60;
        public double reveal = 16;
        public double power_chance = 0.2;
    }

    public class UserRecord
    {
        public int id;
        public string name;
        public string password;
        public long balance;
        public List<string> games = new List<string>();
        public bool auto_claim;
    }

    public class RoomRecord
    {
        /// <summary>Room name and game code, e.g. TC1.</summary>
        public string code;
        /// <summary>Game kind: TC, DC, STW, JJ, SC, FC or RT (see Rules).</summary>
        public string game;
        public int single_bet_limit;
        public int double_bet_limit;
        public int triple_bet_limit;
        /// <summary>The most one ticket may stake in all.</summary>
        public int max_ticket;
        /// <summary>Seconds before the draw at which betting closes.</summary>
        public int stop_betting = 5;
        public List<PrizeRecord> prizes = new List<PrizeRecord>();
        public string rules = "";
    }

    public class PrizeRecord
    {
        public int section;
        public int prize;
    }

    public class TicketRecord
    {
        public long id;
        public string user;
        /// <summary>Room code, e.g. TC1.</summary>
        public string game;
        /// <summary>The round (draw) this ticket plays in.</summary>
        public int game_id;
        public string date;
        public string time;
        public string draw_time;
        public List<BetRecord> bets = new List<BetRecord>();
        public int total;
        public int win;
        public bool drawn;
        public bool claimed;
        public bool cancelled;
        public string lucky = "";
        public int power = 1;
        public long start_chips;
        public long end_chips;
    }

    public class BetRecord
    {
        /// <summary>Group id as the client sent it (grouped games), null for single-seat games.</summary>
        public string group;
        public List<string> seats = new List<string>();
        public int stake;
        public int win;
    }
}
