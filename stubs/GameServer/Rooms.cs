// Stand-in for the game server's room extension: each room's round clock (reset, stop_betting, lucky with
// every ticket of the round settled, reset again after the reveal) and the messages it pushes.
using System;
using System.Collections.Generic;
using System.Linq;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public enum RoundState { Betting, Closed, Reveal }

    public class Result
    {
        public string Lucky { get; }
        public int Bonus { get; }
        public string Time { get; }

        public Result(string lucky, int bonus, string time)
        {
            Lucky = lucky;
            Bonus = bonus;
            Time = time;
        }
    }

    public class GameRoom
    {
        public const int ResultCount = 10;
        public const string TimeFormat = "HH:mm:ss";

        public int Id { get; }
        public RoomRecord Record { get; }
        public string Code => Record.code;
        public RoundState State { get; internal set; }
        /// <summary>The round's id (game_id / gid); it also stands on its tickets.</summary>
        public int GameId { get; internal set; }
        public int SpinNo { get; internal set; }
        public DateTime DrawAt { get; internal set; }
        public DateTime RevealEnd { get; internal set; }
        /// <summary>The round's power value: 1 normally, 2-5 in a power round.</summary>
        public int Power { get; internal set; } = 1;
        /// <summary>The last draws, newest first.</summary>
        public List<Result> Results { get; } = new List<Result>();
        public string DrawTime => DrawAt.ToString(TimeFormat);

        internal string ForcedLucky;
        internal int ForcedPower;
        internal readonly List<Session> Members = new List<Session>();

        public GameRoom(int id, RoomRecord record)
        {
            Id = id;
            Record = record;
        }
    }

    public partial class Server
    {
        private int StopSeconds(GameRoom r) => Settings.StopBettingSeconds ?? r.Record.stop_betting;

        private void StartRound(GameRoom r, DateTime now)
        {
            r.GameId = Data.next_game_id++;
            r.SpinNo++;
            if (r.ForcedPower > 0) r.Power = r.ForcedPower;
            else r.Power = rnd.NextDouble() < Settings.PowerChance ? rnd.Next(2, 6) : 1;
            r.ForcedPower = 0;
            r.DrawAt = now.AddSeconds(Settings.RoundSeconds);
            r.State = RoundState.Betting;
            Changed();
        }

        private void Tick(GameRoom r, DateTime now)
        {
            switch (r.State)
            {
                case RoundState.Betting:
                    if (now >= r.DrawAt.AddSeconds(-StopSeconds(r)))
                    {
                        r.State = RoundState.Closed;
                        SFSObject p = new SFSObject();
                        p.PutInt("sec", Math.Max(0, (int)Math.Ceiling((r.DrawAt - now).TotalSeconds)));
                        foreach (Session s in r.Members) s.SendExt("stop_betting", p, r);
                    }
                    break;
                case RoundState.Closed:
                    if (now >= r.DrawAt) Draw(r, now);
                    break;
                case RoundState.Reveal:
                    if (now >= r.RevealEnd)
                    {
                        StartRound(r, now);
                        foreach (Session s in r.Members) s.SendExt("reset", ResetParams(r), r);
                    }
                    break;
            }
        }

        private class RoundWin
        {
            public int Win;
            public readonly int[] Sections = new int[4];
        }

        /// <summary>Draws the lucky value, settles every ticket of the round and tells each member.</summary>
        private void Draw(GameRoom r, DateTime now)
        {
            string lucky = r.ForcedLucky ?? Rules.Draw(r.Record.game, rnd);
            r.ForcedLucky = null;
            Dictionary<string, RoundWin> wins = new Dictionary<string, RoundWin>();
            foreach (TicketRecord t in Data.tickets.Where(t => t.game == r.Code && t.game_id == r.GameId && !t.cancelled && !t.drawn))
            {
                t.drawn = true;
                t.lucky = lucky;
                t.power = r.Power;
                t.win = 0;
                if (!wins.TryGetValue(t.user, out RoundWin w)) wins[t.user] = w = new RoundWin();
                foreach (BetRecord b in t.bets)
                {
                    b.win = Rules.Payout(r.Record, b, lucky, r.Power);
                    t.win += b.win;
                    w.Sections[Math.Min(3, Rules.Section(r.Record.game, b))] += b.win;
                }
                w.Win += t.win;
                UserRecord u = Data.users.FirstOrDefault(x => x.name == t.user);
                if (t.win > 0 && u != null && u.auto_claim)
                {
                    u.balance += t.win;
                    t.claimed = true;
                }
            }
            r.Results.Insert(0, new Result(lucky, r.Power, r.DrawTime));
            if (r.Results.Count > GameRoom.ResultCount) r.Results.RemoveRange(GameRoom.ResultCount, r.Results.Count - GameRoom.ResultCount);
            r.State = RoundState.Reveal;
            r.RevealEnd = now.AddSeconds(Settings.RevealSeconds);
            Changed();

            foreach (Session s in r.Members)
            {
                SFSObject p = new SFSObject();
                p.PutText("tc", lucky);
                p.PutBool("psa", r.Power > 1);
                if (s.User != null && wins.TryGetValue(s.User.name, out RoundWin w) && w.Win > 0)
                {
                    p.PutInt("win", w.Win);
                    p.PutInt("single_bet_won", w.Sections[1]);
                    p.PutInt("double_bet_won", w.Sections[2]);
                    p.PutInt("triple_bet_won", w.Sections[3]);
                }
                p.PutInt("balance", s.User != null ? IntBalance(s.User) : 0);
                p.PutInt("gid", r.GameId);
                p.PutSFSArray("lucky_nos", ResultArray(r));
                p.PutInt("psv", r.Power);
                s.SendExt("lucky", p, r);
            }
        }

        internal static int IntBalance(UserRecord u) => (int)Math.Clamp(u.balance, int.MinValue, int.MaxValue);

        private static SFSArray ResultArray(GameRoom r)
        {
            SFSArray a = new SFSArray();
            foreach (Result res in r.Results)
            {
                SFSObject o = new SFSObject();
                o.PutText("lucky_no", res.Lucky);
                o.PutInt("bonus", res.Bonus);
                o.PutText("time", res.Time);
                a.AddSFSObject(o);
            }
            return a;
        }

        private static SFSArray PrizeArray(GameRoom r)
        {
            SFSArray a = new SFSArray();
            foreach (PrizeRecord pr in r.Record.prizes)
            {
                SFSObject o = new SFSObject();
                o.PutInt("prize", pr.prize);
                o.PutInt("section", pr.section);
                a.AddSFSObject(o);
            }
            return a;
        }

        private void PutRoundSettings(SFSObject p, GameRoom r)
        {
            p.PutText("rules", r.Record.rules ?? "");
            p.PutInt("single_bet_limit", r.Record.single_bet_limit);
            p.PutInt("double_bet_limit", r.Record.double_bet_limit);
            p.PutInt("triple_bet_limit", r.Record.triple_bet_limit);
            p.PutBool("power_spin_mode", r.Power > 1);
            if (r.Power > 1) p.PutInt("power_spin_value", r.Power);
            p.PutSFSArray("prize_chips", PrizeArray(r));
            p.PutText("next_spin", r.DrawTime);
            p.PutLong("game_id", r.GameId);
            p.PutInt("spin_no", r.SpinNo);
        }

        private SFSObject ResetParams(GameRoom r)
        {
            SFSObject p = new SFSObject();
            p.PutInt("sec", Settings.RoundSeconds);
            PutRoundSettings(p, r);
            return p;
        }

        /// <summary>The answer to PRINTER_SPAWN_ME: the room as it stands for this user.</summary>
        private SFSObject InitParams(GameRoom r, UserRecord u)
        {
            SFSObject p = new SFSObject();
            p.PutInt("id", u.id);
            p.PutInt("balance", IntBalance(u));
            // Stakes stay on the client until the ticket is sent, and a sent ticket is already paid
            // for, so the server holds nothing in play.
            p.PutInt("inPlay", 0);
            bool started = r.State != RoundState.Reveal;
            p.PutInt("sec", started ? Math.Max(0, (int)Math.Ceiling((r.DrawAt - DateTime.Now).TotalSeconds)) : 0);
            PutRoundSettings(p, r);
            p.PutBool("auto_claim", u.auto_claim);
            p.PutSFSArray("result", ResultArray(r));
            p.PutBool("started", started);
            return p;
        }
    }
}
