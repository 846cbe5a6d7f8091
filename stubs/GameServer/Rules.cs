// Stand-in for the game server's game rules: seat formats, lucky draws and payouts per game kind.
//   TC  seats "0"-"9", "00"-"99", "000"-"999"; lucky 3 digits; a seat wins when the lucky number ends
//       with it (last digit, last two, all three); pays stake x prize of its section (seat length).
//   DC  seats "0"-"9", "00"-"99"; lucky 2 digits; same rule and pay.
//   STW seats "0"-"9"; lucky 1 digit; pays stake x prize of section 1.
//   JJ  seats "vs", v 0-2, s 0-3 (12 cards); SC "vs", v 0-3, s 0-3 (16); FC suit 0-3 + value 0-12
//       unpadded, e.g. "012", "30" (52); RT "0"-"37", 37 being 00 (the client may send "00").
//       A bet covers one or more seats and wins when they hold the lucky value; it pays
//       stake x board / seats in the bet, the board being 12, 16, 52 and 36 (roulette) seats.
// Every win is then multiplied by the round's power value (1 when it is not a power round).
using System;

namespace GameServer
{
    public static class Rules
    {
        public static readonly string[] Kinds = { "TC", "DC", "STW", "JJ", "SC", "FC", "RT" };

        public static bool Grouped(string game) => game == "JJ" || game == "SC" || game == "FC" || game == "RT";

        public static int Board(string game)
        {
            switch (game)
            {
                case "JJ": return 12;
                case "SC": return 16;
                case "FC": return 52;
                case "RT": return 36;
                default: return 0;
            }
        }

        /// <summary>The seat in its canonical form, or null when the game has no such seat.</summary>
        public static string Seat(string game, string seat)
        {
            if (string.IsNullOrEmpty(seat)) return null;
            switch (game)
            {
                case "TC": return Digits(seat) && seat.Length <= 3 ? seat : null;
                case "DC": return Digits(seat) && seat.Length <= 2 ? seat : null;
                case "STW": return Digits(seat) && seat.Length == 1 ? seat : null;
                case "JJ": return seat.Length == 2 && Digits(seat) && seat[0] <= '2' && seat[1] <= '3' ? seat : null;
                case "SC": return seat.Length == 2 && Digits(seat) && seat[0] <= '3' && seat[1] <= '3' ? seat : null;
                case "FC":
                    if (seat.Length < 2 || !Digits(seat) || seat[0] > '3') return null;
                    int v = int.Parse(seat.Substring(1));
                    return v <= 12 && v.ToString() == seat.Substring(1) ? seat : null;
                case "RT":
                    if (seat == "00") return "37";
                    if (!Digits(seat)) return null;
                    int n = int.Parse(seat);
                    return n <= 37 && n.ToString() == seat ? seat : null;
                default: return null;
            }
        }

        private static bool Digits(string s)
        {
            foreach (char c in s) if (c < '0' || c > '9') return false;
            return s.Length > 0;
        }

        public static string Draw(string game, Random rnd)
        {
            switch (game)
            {
                case "TC": return rnd.Next(1000).ToString("D3");
                case "DC": return rnd.Next(100).ToString("D2");
                case "STW": return rnd.Next(10).ToString();
                case "JJ": return rnd.Next(3).ToString() + rnd.Next(4);
                case "SC": return rnd.Next(4).ToString() + rnd.Next(4);
                case "FC": return rnd.Next(4).ToString() + rnd.Next(13);
                case "RT": return rnd.Next(38).ToString();
                default: throw new ArgumentException("unknown game " + game);
            }
        }

        /// <summary>Section of a bet: its seat length for TC/DC/STW, 1 for the grouped games.</summary>
        public static int Section(string game, BetRecord bet) => Grouped(game) ? 1 : bet.seats[0].Length;

        public static bool Wins(string game, BetRecord bet, string lucky)
        {
            if (Grouped(game)) return bet.seats.Contains(lucky);
            string seat = bet.seats[0];
            return seat.Length <= lucky.Length && lucky.EndsWith(seat, StringComparison.Ordinal);
        }

        /// <summary>What the bet pays if it wins, with the power value applied.</summary>
        public static int PayIfWon(RoomRecord room, BetRecord bet, int power)
        {
            long pay;
            if (Grouped(room.game))
            {
                pay = (long)bet.stake * Board(room.game) / bet.seats.Count;
            }
            else
            {
                int section = room.game == "STW" ? 1 : bet.seats[0].Length;
                pay = (long)bet.stake * Prize(room, section);
            }
            return (int)Math.Min(int.MaxValue, pay * Math.Max(1, power));
        }

        public static int Payout(RoomRecord room, BetRecord bet, string lucky, int power) =>
            Wins(room.game, bet, lucky) ? PayIfWon(room, bet, power) : 0;

        public static int Prize(RoomRecord room, int section)
        {
            foreach (PrizeRecord p in room.prizes) if (p.section == section) return p.prize;
            return 0;
        }

        /// <summary>The stake limit of a single-seat game's seat, by its length.</summary>
        public static int Limit(RoomRecord room, int section) =>
            section == 1 ? room.single_bet_limit : section == 2 ? room.double_bet_limit : room.triple_bet_limit;
    }
}
