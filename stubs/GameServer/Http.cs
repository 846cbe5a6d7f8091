// Stand-in for the back-office web API and the content-pack host: raw HTTP/1.1 on 127.0.0.1, reached by
// the client as its HTTP proxy, so request lines may be absolute ("GET http://host/path HTTP/1.1") or
// origin-form; answered by path whatever the host.
//   /admin_office/api/getVersion.php          -> {"P","D","M"} from the data file
//   /admin_office/api/printerGameResult.php   -> the user's tickets of a game for the day (see History)
//   a path under /packs/ or ending in a pack name (stw1, tc1, dc1, jj1, jj2, fc1, rt1, ab1) -> blank body
//   anything else                              -> 404
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using LitJson;

namespace GameServer
{
    public partial class Server
    {
        private static readonly string[] Packs = { "stw1", "tc1", "dc1", "jj1", "jj2", "fc1", "rt1", "ab1" };

        private void AcceptHttp()
        {
            while (running)
            {
                TcpClient c;
                try { c = httpListener.AcceptTcpClient(); }
                catch (Exception) { return; }
                new Thread(() => ServeHttp(c)) { IsBackground = true, Name = "http" }.Start();
            }
        }

        private void ServeHttp(TcpClient c)
        {
            using (c)
            {
                try
                {
                    NetworkStream stream = c.GetStream();
                    StreamReader reader = new StreamReader(stream, Encoding.ASCII);
                    string requestLine = reader.ReadLine();
                    if (string.IsNullOrEmpty(requestLine)) return;
                    string header;
                    // Headers are read up to the blank line and dropped, and no request body is
                    // ever read. Every answer carries "Connection: close" and the socket is
                    // disposed after one reply, so each request needs its own connection, whereas
                    // an HTTP/1.1 server may keep one open.
                    while (!string.IsNullOrEmpty(header = reader.ReadLine())) { }

                    string[] parts = requestLine.Split(' ');
                    int status;
                    string type = "application/json", body;
                    // Only GET and HEAD are served. CONNECT, which a client sends through an HTTP
                    // proxy to reach an https URL, gets 405 here, where an HTTP proxy would open a
                    // tunnel to the host.
                    if (parts.Length < 2 || (parts[0] != "GET" && parts[0] != "HEAD"))
                    {
                        status = 405;
                        type = "text/plain";
                        body = "method not allowed\n";
                    }
                    else
                    {
                        (status, type, body) = Route(parts[1]);
                    }
                    Log("<- http " + parts[0] + " " + (parts.Length > 1 ? parts[1] : "") + " -> " + status);
                    byte[] bytes = Encoding.UTF8.GetBytes(body);
                    string reason = status == 200 ? "OK" : status == 404 ? "Not Found" : "Method Not Allowed";
                    string head = "HTTP/1.1 " + status + " " + reason + "\r\n"
                        + "Content-Type: " + type + (type.StartsWith("application/octet") ? "" : "; charset=utf-8") + "\r\n"
                        + "Content-Length: " + bytes.Length + "\r\n"
                        + "Connection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    if (parts[0] != "HEAD") stream.Write(bytes, 0, bytes.Length);
                    stream.Flush();
                }
                catch (IOException) { }
            }
        }

        private (int, string, string) Route(string target)
        {
            string path = target, query = "";
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || target.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                int slash = target.IndexOf('/', target.IndexOf("//", StringComparison.Ordinal) + 2);
                path = slash < 0 ? "/" : target.Substring(slash);
            }
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                query = path.Substring(q + 1);
                path = path.Substring(0, q);
            }
            Dictionary<string, string> args = new Dictionary<string, string>();
            foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = Uri.UnescapeDataString((eq < 0 ? pair : pair.Substring(0, eq)).Replace('+', ' '));
                args[key] = eq < 0 ? "" : Uri.UnescapeDataString(pair.Substring(eq + 1).Replace('+', ' '));
            }

            if (path == "/admin_office/api/getVersion.php")
            {
                JsonWriter w = new JsonWriter();
                lock (Sync)
                {
                    w.WriteObjectStart();
                    w.WritePropertyName("P"); w.Write(Data.version.P);
                    w.WritePropertyName("D"); w.Write(Data.version.D);
                    w.WritePropertyName("M"); w.Write(Data.version.M);
                    w.WriteObjectEnd();
                }
                return (200, "application/json", w.ToString());
            }
            if (path == "/admin_office/api/printerGameResult.php")
            {
                return (200, "application/json", History(args));
            }
            string last = path.Substring(path.LastIndexOf('/') + 1).ToLowerInvariant();
            int dot = last.IndexOf('.');
            if (dot >= 0) last = last.Substring(0, dot);
            if (path.StartsWith("/packs/", StringComparison.Ordinal) || Packs.Contains(last))
            {
                return (200, "application/octet-stream", "\n");
            }
            return (404, "text/plain", "not found\n");
        }

        /// <summary>
        /// printerGameResult.php?username=&amp;game=TC1&amp;fromDate=&amp;toDate=&amp;time=: the user's tickets of
        /// that game from the day of fromDate to the day of toDate (milliseconds since 1970 of local
        /// midnight, as the client writes them; today when absent), newest first, as GameController.loadData
        /// reads them: {"data":[{ticketId, playedChips, winChips, claimed, gameId, stokezPoints (double),
        /// luckyNo, bonusSpinVal, ticketTime, cancelled, bonusSpin, startChips, endChips,
        /// bets:[{seatNo, chips, prize}], groupBets:[{group, seatNo, chips, prize (double)}]}], "totalCount":n}.
        /// </summary>
        private string History(Dictionary<string, string> args)
        {
            args.TryGetValue("username", out string user);
            args.TryGetValue("game", out string game);
            DateTime today = DateTime.Now.Date;
            DateTime from = Day(args, "fromDate") ?? today, to = Day(args, "toDate") ?? today;
            List<TicketRecord> list;
            JsonWriter w = new JsonWriter();
            lock (Sync)
            {
                list = Data.tickets.Where(t => t.user == user && string.Equals(t.game, game, StringComparison.OrdinalIgnoreCase)
                        && DateTime.TryParseExact(t.date, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)
                        && d >= from && d <= to)
                    .OrderByDescending(t => t.id).ToList();
                w.WriteObjectStart();
                w.WritePropertyName("data");
                w.WriteArrayStart();
                foreach (TicketRecord t in list)
                {
                    bool grouped = Rules.Grouped(RoomGame(t.game));
                    w.WriteObjectStart();
                    w.WritePropertyName("ticketId"); w.Write((int)t.id);
                    w.WritePropertyName("playedChips"); w.Write(t.total);
                    w.WritePropertyName("winChips"); w.Write(t.win);
                    w.WritePropertyName("claimed"); w.Write(t.claimed);
                    w.WritePropertyName("gameId"); w.Write(t.game_id);
                    w.WritePropertyName("stokezPoints"); w.Write(0.0);
                    w.WritePropertyName("luckyNo"); w.Write(t.lucky ?? "");
                    w.WritePropertyName("bonusSpinVal"); w.Write(t.power);
                    w.WritePropertyName("ticketTime"); w.Write(t.time);
                    w.WritePropertyName("cancelled"); w.Write(t.cancelled);
                    w.WritePropertyName("bonusSpin"); w.Write(t.power > 1);
                    w.WritePropertyName("startChips"); w.Write((int)t.start_chips);
                    w.WritePropertyName("endChips"); w.Write((int)t.end_chips);
                    w.WritePropertyName("bets");
                    w.WriteArrayStart();
                    if (!grouped)
                    {
                        foreach (BetRecord b in t.bets)
                        {
                            w.WriteObjectStart();
                            w.WritePropertyName("seatNo"); w.Write(b.seats[0]);
                            w.WritePropertyName("chips"); w.Write(b.stake);
                            w.WritePropertyName("prize"); w.Write(b.win);
                            w.WriteObjectEnd();
                        }
                    }
                    w.WriteArrayEnd();
                    w.WritePropertyName("groupBets");
                    w.WriteArrayStart();
                    if (grouped)
                    {
                        foreach (BetRecord b in t.bets)
                        {
                            w.WriteObjectStart();
                            w.WritePropertyName("group"); w.Write(b.group ?? "");
                            w.WritePropertyName("seatNo"); w.Write(string.Join(",", b.seats));
                            w.WritePropertyName("chips"); w.Write(b.stake);
                            w.WritePropertyName("prize"); w.Write((double)b.win);
                            w.WriteObjectEnd();
                        }
                    }
                    w.WriteArrayEnd();
                    w.WriteObjectEnd();
                }
                w.WriteArrayEnd();
                w.WritePropertyName("totalCount"); w.Write(list.Count);
                w.WriteObjectEnd();
            }
            return w.ToString();
        }

        private string RoomGame(string code) => rooms.FirstOrDefault(r => r.Code == code)?.Record.game ?? "";

        private static DateTime? Day(Dictionary<string, string> args, string key)
        {
            if (!args.TryGetValue(key, out string v) || !long.TryParse(v, out long ms)) return null;
            return new DateTime(1970, 1, 1).AddMilliseconds(ms).Date;
        }
    }
}
