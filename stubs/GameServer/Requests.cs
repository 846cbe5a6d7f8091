// Stand-in for SmartFoxServer's zone and the game's server extension: login, rooms, logout, ping and the
// extension requests below.
//
// Extension requests (command: parameters -> answer {keys}). A room command works in the request's
// room or, sent without one, in the room the user has joined. Ids may come as Int, Long or Text.
//   PRINTER_SPAWN_ME (room)  {cmd "spawnMe"}                         -> init (see InitParams)
//   PRINTER_BET (room)       {cmd "bet", bets: [{seat Text, bet Int}]                      (TC1, DC1, STW1)
//                                     or [{group_id Text, seats [{seat Text}], bet Int}]}  (JJ1, SC1, FC1, RT1)
//        -> bet_saved {ticket_id Long, balance Long, next_spin Text, bet_data {game_id Int, ticket_id Long,
//                      next_spin Text, ticket_time Text, seats [{seat Text, chips Float, groupId Text}]}}
//           (a grouped bet is one seats entry: its seats joined by ",", its whole stake, its group id)
//         | max_bet {balance Long}        a seat past its limit (TC/DC/STW), or the ticket past the room's max_ticket
//         | bet_not_saved {balance Long}  betting closed, not in a room, no bets (0 stakes are skipped) or bad ones, or the balance short
//   claim_ticket             {ticket_id}  -> claim_ticket {ticket_id Long, balance Long}; ticket_id 0: refused
//                                            (not the user's, not drawn, not won, cancelled or claimed already)
//   delete                   {ticket_id}  -> delete {ticket_id Long, balance Long}, stake refunded; ticket_id 0:
//                                            refused (not the user's, drawn already, or cancelled already)
//   claim_today_tickets      {}           -> claim_today_tickets {balance Long, count Int, ticket_ids [Long]}:
//                                            today's won, unclaimed tickets paid (of the joined room's game; of
//                                            every game when in no room)
//   auto_claim               {auto_claim Bool} (without it: switch) -> auto_claim {auto_claim Bool}
//   paySlip (room)           {}           -> paySlip {sb_pay_slip, db_pay_slip, tb_pay_slip:
//                                            [{seat Text, chip Int, winPrize Int}]}: the user's stakes per seat
//                                            in the room's current round and what each pays if it wins
//                                            (grouped games: every bet in sb_pay_slip, seat = its seats joined)
//   change_password          {old_password, new_password} -> password_change_success | password_change_invalid
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sfs2X.Entities.Data;

namespace GameServer
{
    public partial class Server
    {
        internal void Handle(Session s, SFSObject m)
        {
            string kind = m.GetText("m");
            if (kind == "ping")
            {
                int seq = m.GetInt("seq");
                int lag = Lag;
                SFSObject pong = new SFSObject();
                pong.PutText("m", "pong");
                pong.PutInt("seq", seq);
                // When Lag is positive, the pong is sent after that many milliseconds on a delayed
                // task, outside the lock on Sync, so the client's lag reading grows by Lag;
                // SmartFoxServer answers a lag-monitor ping without such a delay.
                if (lag <= 0) s.Send(pong);
                else
                {
                    Log("<- " + s.Who + " ping, answered in " + lag + " ms");
                    Task.Delay(lag).ContinueWith(_ => s.Send(pong));
                }
                return;
            }
            lock (Sync)
            {
                switch (kind)
                {
                    case "login": Login(s, m); break;
                    case "logout": Logout(s); break;
                    case "join": Join(s, m); break;
                    case "leave":
                        Log("<- " + s.Who + " leave");
                        LeaveRoom(s);
                        break;
                    case "ext": Extension(s, m.GetUtfString("cmd"), m.GetInt("room"), m.GetSFSObject("params") ?? new SFSObject()); break;
                    default: Log("<- " + s.Who + " unknown message " + kind); break;
                }
            }
        }

        private void Login(Session s, SFSObject m)
        {
            string name = (m.GetUtfString("user") ?? "").Trim();
            string password = m.GetUtfString("password") ?? "";
            Log("<- #" + s.Id + " login " + name);
            UserRecord u = Data.users.FirstOrDefault(x => x.name == name);
            string error = name.Length == 0 ? "Please enter your user name"
                : u == null || u.password != password ? "Invalid user name or password" : null;
            if (error != null)
            {
                SFSObject e = new SFSObject();
                e.PutText("m", "login_error");
                e.PutUtfString("message", error);
                e.PutShort("code", (short)(name.Length == 0 ? 1 : 2));
                Log("-> #" + s.Id + " login error: " + error);
                s.Send(e);
                return;
            }
            if (s.User != null) LeaveRoom(s);
            s.User = u;
            SFSObject data = new SFSObject();
            data.PutInt("id", u.id);
            data.PutText("name", u.name);
            data.PutInt("balance", IntBalance(u));
            SFSArray games = new SFSArray();
            foreach (string g in u.games) games.AddText(g);
            data.PutSFSArray("games", games);
            data.PutBool("auto_claim", u.auto_claim);
            SFSObject ok = new SFSObject();
            ok.PutText("m", "login_ok");
            ok.PutInt("id", u.id);
            ok.PutUtfString("name", u.name);
            ok.PutSFSObject("data", data);
            Log("-> " + s.Who + " login " + Session.Short(data));
            s.Send(ok);
        }

        private void Logout(Session s)
        {
            Log("<- " + s.Who + " logout");
            LeaveRoom(s);
            s.User = null;
            SFSObject ok = new SFSObject();
            ok.PutText("m", "logout_ok");
            s.Send(ok);
        }

        private void Join(Session s, SFSObject m)
        {
            GameRoom room = m.ContainsKey("id") ? rooms.FirstOrDefault(r => r.Id == m.GetInt("id"))
                : rooms.FirstOrDefault(r => r.Code == m.GetUtfString("name"));
            string asked = m.ContainsKey("id") ? "#" + m.GetInt("id") : m.GetUtfString("name");
            Log("<- " + s.Who + " join " + asked);
            string error = s.User == null ? "You are not logged in"
                : room == null ? "Room " + asked + " does not exist"
                : !s.User.games.Contains(room.Code) ? "Game " + room.Code + " is not assigned to you" : null;
            if (error != null)
            {
                SFSObject e = new SFSObject();
                e.PutText("m", "join_error");
                e.PutUtfString("message", error);
                e.PutShort("code", (short)(s.User == null ? 1 : room == null ? 19 : 20));
                Log("-> " + s.Who + " join error: " + error);
                s.Send(e);
                return;
            }
            if (s.Room != room)
            {
                s.Room?.Members.Remove(s);
                room.Members.Add(s);
                s.Room = room;
            }
            SFSObject ok = new SFSObject();
            ok.PutText("m", "join_ok");
            ok.PutInt("id", room.Id);
            ok.PutUtfString("name", room.Code);
            Log("-> " + s.Who + " joined " + room.Code);
            s.Send(ok);
        }

        internal void LeaveRoom(Session s)
        {
            GameRoom room = s.Room;
            if (room == null) return;
            room.Members.Remove(s);
            s.Room = null;
            SFSObject ok = new SFSObject();
            ok.PutText("m", "leave_ok");
            ok.PutInt("id", room.Id);
            ok.PutUtfString("name", room.Code);
            s.Send(ok);
        }

        private void Extension(Session s, string cmd, int roomId, ISFSObject p)
        {
            GameRoom room = roomId >= 0 ? rooms.FirstOrDefault(r => r.Id == roomId) : s.Room;
            Log("<- " + s.Who + (room != null ? " [" + room.Code + "] " : " ") + cmd + " " + Session.Short(p));
            UserRecord u = s.User;
            if (u == null)
            {
                Log("   ignored: not logged in");
                return;
            }
            if (room != null && room != s.Room)
            {
                Log("   ignored: not in room " + room.Code);
                return;
            }
            switch (cmd)
            {
                case "PRINTER_SPAWN_ME":
                    if (room == null) { Log("   ignored: no room"); return; }
                    s.SendExt("init", InitParams(room, u), room);
                    break;
                case "PRINTER_BET": Bet(s, u, room, p); break;
                case "claim_ticket": Claim(s, u, room, p); break;
                case "delete": Delete(s, u, room, p); break;
                case "claim_today_tickets": ClaimToday(s, u, room); break;
                case "auto_claim":
                {
                    u.auto_claim = p.ContainsKey("auto_claim") ? p.GetBool("auto_claim") : !u.auto_claim;
                    Changed();
                    SFSObject a = new SFSObject();
                    a.PutBool("auto_claim", u.auto_claim);
                    s.SendExt("auto_claim", a, room);
                    break;
                }
                case "paySlip":
                    if (room == null) { Log("   ignored: no room"); return; }
                    s.SendExt("paySlip", PaySlip(u, room), room);
                    break;
                case "change_password":
                {
                    string oldPassword = p.GetUtfString("old_password") ?? "";
                    string newPassword = p.GetUtfString("new_password") ?? "";
                    bool ok = oldPassword == u.password && newPassword.Length > 0;
                    if (ok)
                    {
                        u.password = newPassword;
                        Changed();
                    }
                    s.SendExt(ok ? "password_change_success" : "password_change_invalid", new SFSObject(), room);
                    break;
                }
                default:
                    Log("   unknown command " + cmd);
                    break;
            }
        }

        private static SFSObject BalanceParams(UserRecord u)
        {
            SFSObject p = new SFSObject();
            p.PutLong("balance", u.balance);
            return p;
        }

        private void Bet(Session s, UserRecord u, GameRoom room, ISFSObject p)
        {
            if (room == null || room.State != RoundState.Betting)
            {
                Log("   refused: " + (room == null ? "not in a room" : "betting closed"));
                s.SendExt("bet_not_saved", BalanceParams(u), room);
                return;
            }
            string game = room.Record.game;
            List<BetRecord> bets = ReadBets(game, p.GetSFSArray("bets"), out string fault);
            if (bets == null)
            {
                Log("   refused: " + fault);
                s.SendExt("bet_not_saved", BalanceParams(u), room);
                return;
            }
            long total = bets.Sum(b => (long)b.stake);
            string over = null;
            if (!Rules.Grouped(game))
            {
                foreach (var seat in bets.GroupBy(b => b.seats[0]))
                {
                    int limit = Rules.Limit(room.Record, seat.Key.Length);
                    if (seat.Sum(b => (long)b.stake) > limit) over = "seat " + seat.Key + " past its limit " + limit;
                }
            }
            if (total > room.Record.max_ticket) over = "ticket " + total + " past the maximum " + room.Record.max_ticket;
            if (over != null)
            {
                Log("   refused: " + over);
                s.SendExt("max_bet", BalanceParams(u), room);
                return;
            }
            if (total > u.balance)
            {
                Log("   refused: balance " + u.balance + " short of " + total);
                s.SendExt("bet_not_saved", BalanceParams(u), room);
                return;
            }

            DateTime now = DateTime.Now;
            TicketRecord t = new TicketRecord
            {
                id = Data.next_ticket_id++,
                user = u.name,
                game = room.Code,
                game_id = room.GameId,
                date = now.ToString("yyyy-MM-dd"),
                time = now.ToString("yyyy-MM-dd HH:mm:ss"),
                draw_time = room.DrawTime,
                bets = bets,
                total = (int)total,
                power = room.Power,
                start_chips = u.balance,
                end_chips = u.balance - total,
            };
            u.balance -= total;
            Data.tickets.Add(t);
            ticketsById[t.id] = t;
            Changed();

            SFSArray seats = new SFSArray();
            foreach (BetRecord b in bets)
            {
                SFSObject o = new SFSObject();
                o.PutText("seat", string.Join(",", b.seats));
                o.PutFloat("chips", b.stake);
                o.PutText("groupId", b.group ?? "");
                seats.AddSFSObject(o);
            }
            SFSObject betData = new SFSObject();
            betData.PutInt("game_id", t.game_id);
            betData.PutLong("ticket_id", t.id);
            betData.PutText("next_spin", t.draw_time);
            betData.PutText("ticket_time", t.time);
            betData.PutSFSArray("seats", seats);
            SFSObject reply = new SFSObject();
            reply.PutLong("ticket_id", t.id);
            reply.PutLong("balance", u.balance);
            reply.PutText("next_spin", t.draw_time);
            reply.PutSFSObject("bet_data", betData);
            s.SendExt("bet_saved", reply, room);
        }

        /// <summary>The ticket's bets, or null with the fault: no bets, a bad seat or stake, or the wrong form.</summary>
        private static List<BetRecord> ReadBets(string game, ISFSArray arr, out string fault)
        {
            fault = null;
            if (arr == null || arr.Count == 0)
            {
                fault = "no bets";
                return null;
            }
            List<BetRecord> bets = new List<BetRecord>();
            for (int i = 0; i < arr.Count; i++)
            {
                ISFSObject o = arr.GetSFSObject(i);
                BetRecord b = new BetRecord();
                try
                {
                    b.stake = o.GetInt("bet");
                    if (Rules.Grouped(game))
                    {
                        b.group = o.GetText("group_id");
                        ISFSArray seats = o.GetSFSArray("seats");
                        for (int k = 0; seats != null && k < seats.Count; k++)
                        {
                            string seat = Rules.Seat(game, seats.GetSFSObject(k).GetText("seat"));
                            if (seat == null || b.seats.Contains(seat)) { fault = "bet " + i + ": bad or repeated seat"; return null; }
                            b.seats.Add(seat);
                        }
                        if (b.group == null) { fault = "bet " + i + ": no group_id"; return null; }
                    }
                    else
                    {
                        string seat = Rules.Seat(game, o.GetText("seat"));
                        if (seat == null) { fault = "bet " + i + ": bad seat " + o.GetText("seat"); return null; }
                        b.seats.Add(seat);
                    }
                }
                catch (Exception e) when (e is InvalidCastException || e is NullReferenceException)
                {
                    fault = "bet " + i + ": " + e.Message;
                    return null;
                }
                if (b.seats.Count == 0) { fault = "bet " + i + ": no seats"; return null; }
                if (b.stake == 0) continue; // a seat undone to 0 stays on the client's board
                if (b.stake <= 0) { fault = "bet " + i + ": stake " + b.stake; return null; }
                bets.Add(b);
            }
            if (bets.Count == 0) fault = "no bets";
            return bets.Count > 0 ? bets : null;
        }

        private static long ReadId(ISFSObject p, string key)
        {
            SFSDataWrapper w = p.GetData(key);
            if (w == null) return 0;
            switch (w.Type)
            {
                case SFSDataType.INT: return (int)w.Data;
                case SFSDataType.LONG: return (long)w.Data;
                case SFSDataType.SHORT: return (short)w.Data;
                case SFSDataType.TEXT:
                case SFSDataType.UTF_STRING: return long.TryParse((string)w.Data, out long id) ? id : 0;
                default: return 0;
            }
        }

        private void Claim(Session s, UserRecord u, GameRoom room, ISFSObject p)
        {
            long id = ReadId(p, "ticket_id");
            ticketsById.TryGetValue(id, out TicketRecord t);
            string refusal = t == null || t.user != u.name ? "no ticket " + id + " of " + u.name
                : t.cancelled ? "cancelled" : !t.drawn ? "not drawn yet" : t.win <= 0 ? "not won"
                : t.claimed ? "claimed already" : null;
            TicketResult(s, u, room, "claim_ticket", t, refusal, () => { t.claimed = true; u.balance += t.win; });
        }

        private void Delete(Session s, UserRecord u, GameRoom room, ISFSObject p)
        {
            long id = ReadId(p, "ticket_id");
            ticketsById.TryGetValue(id, out TicketRecord t);
            string refusal = t == null || t.user != u.name ? "no ticket " + id + " of " + u.name
                : t.cancelled ? "cancelled already" : t.drawn ? "drawn already" : null;
            TicketResult(s, u, room, "delete", t, refusal, () => { t.cancelled = true; u.balance += t.total; });
        }

        // Answers a request on one ticket: refused (ticket_id 0), or done by apply; the balance either way.
        private void TicketResult(Session s, UserRecord u, GameRoom room, string cmd, TicketRecord t, string refusal, Action apply)
        {
            SFSObject reply = new SFSObject();
            if (refusal != null)
            {
                Log("   refused: " + refusal);
                reply.PutLong("ticket_id", 0);
            }
            else
            {
                apply();
                Changed();
                reply.PutLong("ticket_id", t.id);
            }
            reply.PutLong("balance", u.balance);
            s.SendExt(cmd, reply, room);
        }

        private void ClaimToday(Session s, UserRecord u, GameRoom room)
        {
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            SFSArray ids = new SFSArray();
            foreach (TicketRecord t in Data.tickets)
            {
                if (t.user != u.name || t.date != today || (room != null && t.game != room.Code)) continue;
                if (!t.drawn || t.cancelled || t.claimed || t.win <= 0) continue;
                t.claimed = true;
                u.balance += t.win;
                ids.AddLong(t.id);
            }
            if (ids.Count > 0) Changed();
            SFSObject reply = BalanceParams(u);
            reply.PutInt("count", ids.Count);
            reply.PutSFSArray("ticket_ids", ids);
            s.SendExt("claim_today_tickets", reply, room);
        }

        private SFSObject PaySlip(UserRecord u, GameRoom room)
        {
            // seat -> (stake, pays if it wins), per section, over the user's tickets of the current round
            var sections = new SortedDictionary<string, (int chip, int pay)>[4];
            for (int i = 1; i < 4; i++) sections[i] = new SortedDictionary<string, (int, int)>(StringComparer.Ordinal);
            foreach (TicketRecord t in Data.tickets)
            {
                if (t.user != u.name || t.game != room.Code || t.game_id != room.GameId || t.cancelled) continue;
                foreach (BetRecord b in t.bets)
                {
                    var section = sections[Math.Min(3, Rules.Section(room.Record.game, b))];
                    string seat = string.Join(",", b.seats);
                    section.TryGetValue(seat, out var sum);
                    section[seat] = (sum.chip + b.stake, sum.pay + Rules.PayIfWon(room.Record, b, room.Power));
                }
            }
            SFSObject p = new SFSObject();
            string[] keys = { null, "sb_pay_slip", "db_pay_slip", "tb_pay_slip" };
            for (int i = 1; i < 4; i++)
            {
                SFSArray a = new SFSArray();
                foreach (var kv in sections[i])
                {
                    SFSObject o = new SFSObject();
                    o.PutText("seat", kv.Key);
                    o.PutInt("chip", kv.Value.chip);
                    o.PutInt("winPrize", kv.Value.pay);
                    a.AddSFSObject(o);
                }
                p.PutSFSArray(keys[i], a);
            }
            return p;
        }
    }
}
