/*
 * Drives the Spin 2 Win screen through a PlayerSession's text commands (click, key, type, call,
 * wait, show). The assertions read the "path: value" lines that show prints and the fields of the
 * GameSpinPrint component that Open returns. Each fact builds its own session in a using block, so
 * the player and its server are disposed when the fact ends. The seat, chip and button paths all
 * hang off the G prefix. The demo user opens with 10000 points, and the stakes asserted below are
 * worked out from that balance.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Spin 2 Win (STW1) through the player: open, chips and seats, odds/evens and random, clear,
/// remove, double, repeat and keys, status panel, ticket, the round's result, close.
/// Bets are placed in the first round after opening, before the previous draw's reveal can clear them.
/// </summary>
public class SpinToWinTests
{
    /// <summary>
    /// Path prefix of the game screen under the canvas; it keeps its trailing slash, so it is
    /// trimmed wherever the screen object itself is addressed.
    /// </summary>
    const string G = "Canvas/GameS2WPrint/";

    /// <summary>
    /// Logs in and opens room STW1 through the session, then returns the screen's GameSpinPrint so
    /// facts can read its fields directly.
    /// </summary>
    static GameSpinPrint Open(PlayerSession s, string user = "demo", string password = "demo123") =>
        s.OpenGame("STW1", user, password).GetComponent<GameSpinPrint>();

    /// <summary>
    /// Full path of a digit seat, for example Seat("7") gives the seat 7 object under BetContainer.
    /// </summary>
    static string Seat(string seat) => G + "BetContainer/" + seat;

    /// <summary>
    /// Dumps the visible objects under a path, Canvas by default, as one "path: text" line each;
    /// the facts search this string with Contains and Regex.
    /// </summary>
    static string Show(PlayerSession s, string under = "Canvas") => s.Run("show " + under);

    [Fact]
    public void OpeningShowsBalanceRoundTimerAndLastResults()
    {
        // Twenty-second rounds give each fact time for several clicks before betting closes.
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            var game = Open(s);
            string shown = Show(s);
            Assert.Contains(G + "balance: 10000", shown);
            Assert.Matches(new Regex(@"header/hidTxt: \d+SW\d+"), shown);
            Assert.Matches(new Regex(@"txtRoomID: \d*SW\d*"), shown);
            var timer = Regex.Match(shown, @"txtTimer: (\d\d):(\d\d)");
            Assert.True(timer.Success);
            // The loading bar fills as the 90-second clock runs down, compared to two decimals;
            // with 45 s left it should read (90 - 45) / 90 = 0.5.
            Assert.Equal((90 - game.gameTimeR) / 90f, game.loadingBar.fillAmount, 2);
            for (int i = 0; i < 10; i++)
            {
                // Each of the ten history slots shows one digit; the trailing newline proves it is
                // a single character.
                Assert.Matches(new Regex(@"gamePlayHis\[" + i + @"\]/child0: \d\n"), shown);
                // Results of rounds without power carry no multiplier badge.
                Assert.False(game.gamePlayHis[i].transform.GetChild(1).gameObject.activeSelf);
            }
        }
    }

    [Fact]
    public void ChipAndSeatBetsWithTheLimitRefused()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            var game = Open(s);
            // A second init, as after a reconnect, leaves one countdown running.
            Aptitude.GameController.Instance.SendSpawnRequest();
            s.Run("wait 1");
            // The countdown is sampled one second after the extra init so that any second timer
            // would already be running.
            int left = game.gameTimeR;
            s.Run("wait 3");
            // One countdown drops about 3 over the 3-second wait; the range 2..4 leaves room for
            // tick timing, while a doubled countdown would drop about 6.
            Assert.InRange(left - game.gameTimeR, 2, 4);
            s.Run("click " + G + "chips/selectedChip[3]");
            s.Run("wait 0.1");
            // selectedChip[3] is the 50 chip, and the highlight moves to that chip's position.
            Assert.Equal(50, game.curChip);
            Assert.Equal(new Vector3(300, 32, 0), game.chipHighLight.transform.localPosition);
            s.Run("click " + Seat("7"));
            s.Run("click " + Seat("7"));
            s.Run("click " + Seat("2"));
            string shown = Show(s, G);
            Assert.Contains("BetContainer/7/valueTxt: 100", shown);
            Assert.Contains("BetContainer/2/valueTxt: 50", shown);
            Assert.Contains("txtInPlay: 150", shown);
            // Stakes come off the shown balance as they are placed: 100 on seat 7 plus 50 on seat
            // 2 is 150, so 10000 - 150 = 9850.
            Assert.Contains(G + "balance: 9850", shown);

            s.Run("click " + G + "chips/selectedChip[5]");
            s.Run("click " + Seat("7"));
            s.Run("click " + Seat("7"));
            shown = Show(s);
            // selectedChip[5] is 500: the first click takes seat 7 from 100 to 600, and the second
            // would make 1100, so it is refused with the limit alert.
            Assert.Contains("BetContainer/7/valueTxt: 600", shown);
            Assert.Contains("Canvas/alertDialog/msgTxt: MAXIMUM LIMIT REACHED", shown);
            Assert.Contains("txtInPlay: 650", shown);

            // A typed stake replaces the seat's: 900 for 550 is within the limit of 1000.
            s.Run("click Canvas/alertDialog/okBtn");
            // Seat 2 gets another 500, going from 50 to 550 and taking the in-play total to 1150,
            // before the typed value replaces that stake.
            s.Run("click " + Seat("2"));
            // The arrow keys move the selection before typing; the typed value still lands in seat
            // 2's field.
            s.Run("key RightArrow");
            s.Run("key LeftArrow");
            s.Run("type " + Seat("2") + "/inputField 900");
            // A group bet is kept on its seat.
            s.Run("call " + G.TrimEnd('/') + " GameSpinPrint SendGroupBetRequest 3 3 null");
            // In play is 1150 - 550 + 900 = 1500, then the group bet's 500 on seat 3 makes 2000.
            shown = Show(s, G);
            Assert.Contains("BetContainer/2/valueTxt: 900", shown);
            Assert.Contains("BetContainer/3/valueTxt: 500", shown);
            // The dictionary is checked as well as the label, so the stake is known to be recorded
            // and not only drawn.
            Assert.Equal(500, game.seatBetDict["3"]);
            Assert.Contains("txtInPlay: 2000", shown);
        }
    }

    [Fact]
    public void OddsEvensAndRandomButtons()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            var game = Open(s);
            s.Run("click " + G + "chips/selectedChip[2]");
            s.Run("click " + G + "oddsBtn");
            // selectedChip[2] is 10; the odds button places a chip on the five odd digits only.
            Assert.Equal(new[] { "1", "3", "5", "7", "9" }, game.seatBetDict.Keys.OrderBy(k => k));
            s.Run("click " + G + "evensBtn");
            // Evens adds the five even digits without removing the odd ones, so all ten seats hold
            // 10.
            Assert.Equal(10, game.seatBetDict.Count(b => b.Value == 10));
            // A random button replaces the digits' stakes with its own count of seats.
            int[] counts = { 2, 4, 6, 8 };
            for (int i = 0; i < counts.Length; i++)
            {
                s.Run("click " + G + "secLeftRandom[" + i + "]");
                // Each random button replaces the previous board, so the count equals that
                // button's own number of seats and not a running sum.
                Assert.Equal(counts[i], game.seatBetDict.Count);
                Assert.Contains("txtInPlay: " + counts[i] * 10 + "\n", Show(s, G));
            }
            // After the last random button, 8 seats × 10 are on the board, so 10000 - 80 = 9920;
            // the stakes replaced earlier were given back.
            Assert.Contains(G + "balance: 9920", Show(s, G));
        }
    }

    [Fact]
    public void RemoveDoubleSubmitRepeatAndClearByKeys()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            Open(s);
            s.Run("click " + G + "chips/selectedChip[2]");
            s.Run("click " + Seat("3"));
            s.Run("click " + Seat("5"));
            // Calling Remove on seat 3's ButtonSTW takes its 10 off the board, leaving only seat
            // 5's 10 in play.
            s.Run("call " + Seat("3") + " ButtonSTW Remove");
            Assert.DoesNotContain("BetContainer/3/valueTxt", Show(s, G));
            Assert.Contains("txtInPlay: 10\n", Show(s, G));
            // D doubles every stake on the board, so seat 5 goes from 10 to 20.
            s.Run("key D");
            s.Run("wait 0.1");
            Assert.Contains("BetContainer/5/valueTxt: 20", Show(s, G));
            // Return submits the board as a ticket; once it is saved the board is emptied.
            s.Run("key Return");
            Assert.True(s.WaitForShown("txtMsg: TICKET SAVED"));
            Assert.DoesNotContain("BetContainer/5/valueTxt", Show(s, G));
            // Repeat puts the last ticket's stakes back on the board, here 20 on seat 5.
            s.Run("click " + G + "rebetBtn");
            Assert.Contains("BetContainer/5/valueTxt: 20", Show(s, G));
            // C clears the board; the short wait lets the key take effect before the check.
            s.Run("key C");
            s.Run("wait 0.1");
            Assert.DoesNotContain("BetContainer/5/valueTxt", Show(s, G));
            Assert.Contains("txtInPlay: 0\n", Show(s, G));
            // Only the submitted ticket's 20 stays charged; the repeated 20 came back when the
            // board was cleared, so 10000 - 20 = 9980.
            Assert.Contains(G + "balance: 9980", Show(s, G));
        }
    }

    [Fact]
    public void StatusMessageShowsInTheInstructionPanelForAFewSeconds()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            Open(s);
            s.Run("wait 3.5");
            s.Run("click " + G + "chips/selectedChip[5]");
            // With the 500 chip, seat 1 reaches 500 and then 1000; the third click would pass the
            // limit, which raises the message checked next.
            s.Run("click " + Seat("1"));
            s.Run("click " + Seat("1"));
            s.Run("click " + Seat("1"));
            Assert.Contains(G + "instructionPanel/infoTextMsg: MAXIMUM LIMIT REACHED", Show(s, G));
            // After another 3.5 s the instruction panel is hidden, so nothing under that name is
            // shown.
            s.Run("wait 3.5");
            Assert.DoesNotContain("instructionPanel", Show(s, G));
        }
    }

    [Fact]
    public void SubmittedTicketIsSavedPrintedAndCharged()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            Open(s);
            // selectedChip[4] is 100; seats 0 and 8 make a 200-point ticket.
            s.Run("click " + G + "chips/selectedChip[4]");
            s.Run("click " + Seat("0"));
            s.Run("click " + Seat("8"));
            s.Run("click " + G + "betBtn");
            Assert.True(s.WaitForShown("txtMsg: TICKET SAVED: "));
            // The saved ticket's id is read from the status text so the printed slip can be
            // matched to it.
            string id = Regex.Match(Show(s, G), @"TICKET SAVED: (\d+)").Groups[1].Value;
            Assert.Contains("Canvas/header/balanceTxt: 9800", Show(s));
            // The server's user list must show the same 9800 as the header, so the charge was made
            // on the server and not only on screen.
            Assert.Contains("demo balance 9800 ", s.Server.Command("users"));
            // Single fails unless exactly one slip file was printed into the session's slips
            // folder.
            string slip = File.ReadAllText(Directory.GetFiles(Path.Combine(s.Folder, "slips")).Single());
            Assert.Contains("TICKET ID : " + id, slip);
            Assert.Contains("TOTAL     : 200", slip);
        }
    }

    [Fact]
    public void DrawTurnsTheWheelMarksTheDigitShowsTheWinAndTheNextPower()
    {
        // A 12-second round and a 15-second reveal let the draw and the start of the next round
        // fit in the waits below.
        using (var s = new PlayerSession(roundSeconds: 12, revealSeconds: 15))
        {
            var game = Open(s);
            // The newest history digit before the draw is kept to check that it moves down one
            // slot once the result arrives.
            string last = Regex.Match(Show(s, G), @"gamePlayHis\[0\]/child0: (\d)").Groups[1].Value;
            // Auto-claim is switched on so the win is paid into the balance at the draw without a
            // claim.
            s.Run("click Canvas/header/autoClaimCheckBox");
            s.Run("click " + G + "chips/selectedChip[2]");
            s.Run("click " + Seat("4"));
            s.Run("click " + G + "betBtn");
            Assert.True(s.WaitForShown("TICKET SAVED"));
            // The server commands fix this draw's result at 4 and the power multiplier at 3.
            s.Server.Command("next STW1 4");
            s.Server.Command("power STW1 3");
            // Betting closes at 5 s: the blocker is up and a seat takes nothing.
            Assert.True(s.WaitFor(() => game.gameTimeR == 4, 15));
            Assert.True(game.ButtonBlocker.gameObject.activeSelf);
            s.Run("click " + Seat("6"));
            Assert.Empty(game.seatBetDict);

            Assert.True(s.WaitFor(() => game.winDialog.activeInHierarchy, 20));
            string shown = Show(s);
            // A 10 stake on the drawn digit pays 90 here, and auto-claim adds it: 10000 - 10 + 90
            // = 10080.
            Assert.Contains("winDialogPrefab/winTxt: 90", shown);
            Assert.Contains(G + "Result: 4", shown);
            Assert.Contains("Canvas/header/balanceTxt: 10080", shown);
            Assert.Contains("gamePlayHis[0]/child0: 4", shown);
            // The new result takes slot 0 and pushes the previous newest digit into slot 1.
            Assert.Contains("gamePlayHis[1]/child0: " + last, shown);
            Assert.Equal("4", game.spinScriptCS3.number);
            // The drawn seat is marked by turning on its Outline.
            Assert.True(s.Find(Seat("4")).GetComponent<Outline>().enabled);

            // The next round shows its power multiplier (fault 6).
            Assert.True(s.WaitFor(() => game.gameTimeR > 5, 5));
            Assert.Equal(3, game.powerSpinValue);
            Assert.True(game.wheel.GetComponent<WheelSTW>().powerSpinImg.gameObject.activeSelf);
        }
    }

    [Fact]
    public void EscapeClosesTheGameBackToTheLobby()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            Open(s);
            s.Run("click " + G + "chips/selectedChip[1]");
            // Escape closes the game even with a chip selected; the short wait gives the lobby
            // time to appear.
            s.Run("key Escape");
            s.Run("wait 0.2");
            string shown = Show(s);
            Assert.Contains("Canvas/header/titleTxt: LOBBY", shown);
            Assert.Contains("panels: Canvas/lobby", shown);
            Assert.DoesNotContain("GameS2WPrint", shown);
        }
    }

    [Fact]
    public void OddsAndEvensCheckTheLimitOfTheirOwnDigitsOnly()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            var game = Open(s);
            s.Run("click " + G + "chips/selectedChip[5]");
            // Two 500 chips put seat 0 at 1000, the most a seat can hold.
            s.Run("click " + Seat("0"));
            s.Run("click " + Seat("0"));
            s.Run("click " + G + "oddsBtn");
            // Odds still places 500 on each of the five odd digits, as none of them is at the
            // limit: 6 seats and 1000 + 2500 = 3500 in play.
            Assert.Equal(6, game.seatBetDict.Count);
            Assert.Contains("txtInPlay: 3500", Show(s, G));
            s.Run("click " + G + "evensBtn");
            // Evens includes seat 0, which is already full, so the whole button is refused and the
            // count stays 6.
            Assert.Equal(6, game.seatBetDict.Count);
            Assert.Contains("txtMsg: MAXIMUM LIMIT REACHED", Show(s, G));
        }
    }

    [Fact]
    public void RandomBetOfTheWholeBalanceIsFullThenASeatIsRefused()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            // player2 spends its whole balance on four 500 stakes, so it starts with 2000 points.
            var game = Open(s, "player2", "pass2");
            s.Run("click " + G + "chips/selectedChip[5]");
            s.Run("click " + G + "secLeftRandom[1]");
            Assert.Equal(4, game.seatBetDict.Count);
            string shown = Show(s);
            // A random bet that exactly uses up the balance is placed in full and raises no
            // shortage message.
            Assert.Contains(G + "balance: 0", shown);
            Assert.DoesNotContain("NOT ENOUGH POINTS", shown);
            // Picks the first digit that holds no stake, so the next click would be a new seat and
            // not a raise.
            string free = Enumerable.Range(0, 10).Select(i => i.ToString()).First(k => !game.seatBetDict.ContainsKey(k));
            s.Run("click " + Seat(free));
            shown = Show(s);
            Assert.Contains("txtMsg: NOT ENOUGH POINTS", shown);
            Assert.Contains("Canvas/alertDialog/msgTxt: NOT ENOUGH POINTS AND TOP UP", shown);
            // The refused click adds nothing, and the alert asks for a top up.
            Assert.Equal(4, game.seatBetDict.Count);
        }
    }
}
