/*
 * Drives the Double Chance room DC1 through a PlayerSession: it opens the game, clicks chips and
 * seats, presses keys and calls methods by path, then checks the texts that "show" prints, the
 * GameDC fields, the server's state and the printed slips. Open waits until the round has enough
 * seconds left for a test's bets to land before betting closes. Bet picks a chip and then clicks
 * seats. A seat name of one character goes to the single board, and any other name goes to the
 * double board. Stakes come off the header balance as soon as they are placed. Later steps in each
 * test rely on the balances that earlier steps leave.
 */
using System.IO;
using Aptitude;
using Sfs2X.Entities.Data;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Double Chance (DC1) through the player: seats "0"-"9" and "00"-"99", a two-digit draw.
/// </summary>
public class DoubleChanceTests
{
    /// <summary>
    /// Every game path starts here, so "show" lines for seats read
    /// "Canvas/GameDC/singleBetContainer/5/valueTxt: N".
    /// </summary>
    const string Dc = "Canvas/GameDC/";

    /// <summary>
    /// Opens DC1 and waits until betting is open with some seconds to go.
    /// </summary>
    static GameDC Open(PlayerSession s, string user = "demo", string password = "demo123", int left = 8)
    {
        // If the remaining time never rises above left within the wait, the test fails here rather
        // than betting into a closed round.
        GameDC dc = s.OpenGame("DC1", user, password).GetComponent<GameDC>();
        Assert.True(s.WaitFor(() => dc.gameTimeR > left, 40));
        return dc;
    }

    static string Show(PlayerSession s) => s.Run("show Canvas");

    /// <summary>
    /// "show" lists every one of the texts (a seat's stake is "...Container/SEAT/valueTxt: N").
    /// </summary>
    static void Shows(PlayerSession s, params string[] texts)
    {
        string shown = Show(s);
        foreach (string text in texts)
        {
            Assert.Contains(text, shown);
        }
    }

    const string Balance = "Canvas/header/balanceTxt: ";

    static void Bet(PlayerSession s, int chip, params string[] seats)
    {
        // The chip is chosen once, so every seat clicked after it gets that stake; a repeated
        // seat, as in Bet(s, 10, "5", "5"), stacks to 20.
        s.Run("click " + Dc + "chips/chip" + chip);
        foreach (string seat in seats)
        {
            s.Run("click " + Dc + (seat.Length == 1 ? "singleBetContainer/" : "doubleBetContainer/") + seat);
        }
    }

    /// <summary>
    /// Uses the same one-character rule as Bet to find the seat, so Seat(s, "5") is the single 5
    /// and Seat(s, "05") is the double 05.
    /// </summary>
    static Image Seat(PlayerSession s, string seat) =>
        s.Find(Dc + (seat.Length == 1 ? "singleBetContainer/" : "doubleBetContainer/") + seat).GetComponent<Image>();

    [Fact]
    public void OpenShowsBalanceRoundTimerAndLastResults()
    {
        using (var s = new PlayerSession())
        {
            GameDC dc = Open(s);
            Assert.Matches(@"Canvas/header/hidTxt: \d+DC\d+", Show(s));
            Assert.Matches(@"GameDC/txtTimer: 00:[0-3]\d", Show(s));
            Assert.InRange(dc.timerBg.fillAmount, 0.8f, 1f);
            // Results[0] is the server's latest two-digit draw: slot 0 of the history shows all of
            // it, and slot 10 shows its second digit, for example "45" gives "gamePlayHis[10]: 5".
            string last = s.Server.FindRoom("DC1").Results[0].Lucky;
            Shows(s, Balance + "10000", "gamePlayHis[0]: " + last, "gamePlayHis[10]: " + last[1], "spinTime[9]: ");
        }
    }

    [Fact]
    public void ChipBetsOnFiveAndZeroFiveAndRefusesPastLimitOrBalance()
    {
        using (var s = new PlayerSession())
        {
            Open(s, "player2", "pass2");
            // player2 starts with 2000, so two stakes of 500 leave 1000.
            Bet(s, 500, "5", "05");
            Shows(s, "singleBetContainer/5/valueTxt: 500", "doubleBetContainer/05/valueTxt: 500", Balance + "1000");

            // The double 05 already holds 500, so even 10 more is over the seat limit, and the
            // stake stays at 500.
            Bet(s, 10, "05");
            Shows(s, "Canvas/alertDialog/msgTxt: " + Constants.MAX_LIMIT_REACHED, "doubleBetContainer/05/valueTxt: 500");

            s.Run("click Canvas/alertDialog/okBtn");
            // The stakes on 6 and 7 use up the last 1000, so the balance is 0 and 4 × 500 = 2000
            // is in play; the stake on 8 is refused and its seat shows no value.
            Bet(s, 500, "6", "7", "8");
            Shows(s, "NOT ENOUGH POINTS AND TOP UP", Balance + "0", "GameDC/txtInPlay: 2000");
            Assert.DoesNotContain("singleBetContainer/8/valueTxt", Show(s));
        }
    }

    [Fact]
    public void KeyboardTypesStakesMovesWithArrowsAndRunsTheKeys()
    {
        using (var s = new PlayerSession())
        {
            Open(s);
            // A stake of 1 on 5 makes 5 the current seat, so RightArrow opens the entry of 6.
            Bet(s, 1, "5");
            s.Run("key RightArrow");
            Assert.Equal("typed into " + Dc + "singleBetContainer/6/inputField", s.Run("type " + Dc + "singleBetContainer/6/inputField 20"));
            s.Run("key LeftArrow");
            // The typed 30 replaces the 1, so after 20 and 40 are placed the balance is 10000 − 30
            // − 20 − 40 = 9910.
            s.Run("type " + Dc + "singleBetContainer/5/inputField 30");
            s.Run("key Tab");
            s.Run("key DownArrow");
            s.Run("type " + Dc + "doubleBetContainer/10/inputField 40");
            Shows(s, "singleBetContainer/5/valueTxt: 30", "singleBetContainer/6/valueTxt: 20",
                "doubleBetContainer/10/valueTxt: 40", Balance + "9910");

            // D doubles every seat, 30/20/40 to 60/40/80, and Return saves a ticket of 180,
            // leaving 9820.
            s.Run("key D");
            Shows(s, "doubleBetContainer/10/valueTxt: 80");
            s.Run("key Return");
            Assert.True(s.WaitForShown("TICKET SAVED: "));
            Shows(s, Balance + "9820");
            // R places the saved ticket again, so seat 6 shows 40. C then hands the 180 back, and
            // the balance is 9820 once more.
            s.Run("key R");
            Shows(s, "singleBetContainer/6/valueTxt: 40");
            s.Run("key C");
            Shows(s, Balance + "9820");
            Assert.DoesNotContain("valueTxt", Show(s));

            s.Run("key I");
            Assert.True(s.Find(Dc + "infoPanel").activeSelf);
            // The first Escape only closes the info panel; the second leaves the game for the
            // lobby.
            s.Run("key Escape");
            Assert.False(s.Find(Dc + "infoPanel").activeSelf);
            s.Run("key Escape");
            Assert.True(s.WaitFor(() => s.Find("Canvas/lobby").activeSelf));
        }
    }

    [Fact]
    public void RandomClearUndoDoubleAndRepeat()
    {
        using (var s = new PlayerSession())
        {
            GameDC dc = Open(s);
            s.Run("click " + Dc + "chips/chip10");
            // With chip 10, secLeftRandom[1] stakes 10 on ten random double seats, and every key
            // has two characters, for a cost of 100.
            s.Run("click " + Dc + "secLeftRandom[1]");
            Assert.Equal(10, dc.seatBetDict.Count);
            Assert.All(dc.seatBetDict.Keys, seat => Assert.Equal(2, seat.Length));
            Assert.Equal(dc.randSpritesEnabled, s.Find(Dc + "secLeftRandom[1]").GetComponent<Image>().sprite);
            Shows(s, Balance + "9900");

            s.Run("click " + Dc + "clearBtn");
            Assert.Empty(dc.seatBetDict);
            Shows(s, Balance + "10000");

            // The seat 5 gets two chips (20) and 05 gets one (10); undoing one chip of 10 on 5
            // brings it back to 10.
            Bet(s, 10, "5", "5", "05");
            s.Run("call " + Dc + " GameDC SendClearSingleBetRequest 10 5");
            Shows(s, "singleBetContainer/5/valueTxt: 10");
            // Doubling makes 5 and 05 20 each, so 40 is staked and 9960 is left.
            s.Run("click " + Dc + "doubleUpBtn");
            Shows(s, "singleBetContainer/5/valueTxt: 20", "doubleBetContainer/05/valueTxt: 20", Balance + "9960");

            s.Run("click " + Dc + "betBtn");
            Assert.True(s.WaitForShown("TICKET SAVED: "));
            Assert.DoesNotContain("valueTxt", Show(s));
            // Repeat places the last ticket again, costing another 40 and leaving 9920.
            s.Run("click " + Dc + "rebetBtn");
            Shows(s, "doubleBetContainer/05/valueTxt: 20", Balance + "9920");
        }
    }

    [Fact]
    public void SubmitSavesTheTicketPrintsItsSlipAndTakesTheServerBalance()
    {
        using (var s = new PlayerSession())
        {
            Open(s);
            // The stakes are 50 on 5 and 2 × 50 on 05. Together they cost 150, so both the client
            // and the server's first user show 9850.
            Bet(s, 50, "5", "05", "05");
            s.Run("click " + Dc + "betBtn");
            Assert.True(s.WaitForShown("TICKET SAVED: "));
            string id = GameController.Instance.ticketID;
            Shows(s, "GameDC/txtMsg: " + Constants.TICKET_SAVED + id, Balance + "9850");
            Assert.Equal(9850L, s.Server.Data.users[0].balance);
            // The slip is found by the ticket id in its file name, and exactly one must exist.
            string slip = File.ReadAllText(Assert.Single(Directory.GetFiles(Scenes.PrinterDir, "*" + id + "-BETSAVED.txt")));
            Assert.Contains("5 : 50", slip);
            Assert.Contains("05 : 100", slip);
            MultiBet ticket = Assert.Single(GameController.Instance.multiBetHistory);
            Assert.Equal(100, ticket.multibetDict["05"]);
        }
    }

    [Fact]
    public void PowerRoundTurnsTheWheelsMarksTheSeatsAndShowsThe2XWin()
    {
        // The reveal outlasts the client's draw (8 s) so the first round's reveal does not take the
        // second round's ticket; the round after the draw is a power round too, keeping the 2X box.
        using (var s = new PlayerSession(roundSeconds: 10, revealSeconds: 9))
        {
            GameDC dc = Open(s, left: 0);
            // The server is set to power ×3 before the round turns over, so the next round opens
            // in power mode.
            s.Server.Command("power DC1 3");
            s.Run("click Canvas/header/autoClaimCheckBox");
            long round = s.Server.FindRoom("DC1").GameId;
            Assert.True(s.WaitFor(() => s.Server.FindRoom("DC1").GameId != round && dc.gameTimeR > 7, 30));
            // The new round's power mode shows at its reset (fault 6).
            Shows(s, Dc + "wheel/powerSpinTxt: 3X");
            s.Server.Command("power DC1 3");
            // The next draw is fixed at 45, and the previous result is kept to check that it moves
            // to history slot 1.
            s.Server.Command("next DC1 45");
            string before = s.Server.FindRoom("DC1").Results[0].Lucky;
            Bet(s, 10, "45", "05");
            s.Run("click " + Dc + "betBtn");
            Assert.True(s.WaitForShown("TICKET SAVED: "));

            // The bet seat 45 gets the winning-number image, and the single 5, the drawn second
            // digit, is marked won even though nothing was staked on it.
            Assert.True(s.WaitFor(() => Seat(s, "45").sprite == dc.myNumberWonImg, 30));
            Assert.Equal(dc.wonImg, Seat(s, "5").sprite);
            Assert.Equal("4", dc.spinScriptCS2.number);
            Assert.Equal("5", dc.spinScriptCS3.number);
            Assert.True(s.WaitFor(() => s.Find(Dc + "windialog2X").activeSelf, 10));
            // The 20 staked leaves 9980, and the auto-claimed 2700 raises it to 12680.
            Shows(s, "windialog2X/winTxt: 2700", "windialog2X/powerSpinTxt: 3X", Balance + "12680",
                "gamePlayHis[0]: 45", "gamePlayHis[10]: 5", "gamePlayHis[1]: " + before);
        }
    }

    [Fact]
    public void CloseGoesBackToTheLobby()
    {
        using (var s = new PlayerSession())
        {
            s.OpenGame("DC1");
            // The header's close method is reached by name, and after it GameDC must be gone and
            // its static seat list empty.
            s.Run("call Canvas/header Header CloseTripleChance");
            Assert.True(s.WaitFor(() => s.Find("Canvas/lobby").activeSelf && s.Find("Canvas/GameDC") == null));
            Shows(s, "Canvas/header/titleTxt: LOBBY");
            Assert.Empty(GameDC.betButtons);
        }
    }

    [Fact]
    public void WinSumsTheSeatOverTicketsLeavesOutTheCancelledOneAndBettingClosesAtFive()
    {
        using (var s = new PlayerSession(roundSeconds: 14))
        {
            GameDC dc = Open(s, left: 9);
            // The draw is fixed at 47. The first ticket (10 on 7) is cancelled later, and the
            // second holds 5 on 7 and 10 on 47.
            s.Server.Command("next DC1 47");
            Bet(s, 10, "7");
            s.Run("click " + Dc + "betBtn");
            Assert.True(s.WaitForShown("TICKET SAVED: "));
            string cancelled = GameController.Instance.ticketID;
            Bet(s, 5, "7", "47", "47");
            s.Run("click " + Dc + "betBtn");
            Assert.True(s.WaitFor(() => GameController.Instance.ticketID != cancelled));
            // The history must list both tickets before the delete request for the first is sent
            // straight to the server.
            s.Run("call " + Dc + " GameDC OnHistoryPressed true");
            Assert.True(s.WaitFor(() => GameController.Instance.gameHistory.Count == 2));
            ISFSObject delete = new SFSObject();
            delete.PutLong("ticket_id", long.Parse(cancelled));
            SFSConnect.Instance.SendExtensionRequest("delete", delete);
            Assert.True(s.WaitForShown(Constants.TICKET_CANCELED));
            Assert.Single(Directory.GetFiles(Scenes.PrinterDir, "*" + cancelled + "-CANCEL.txt"));

            // A stake not sent is handed back when betting closes, and the board takes no more.
            Bet(s, 100, "9");
            // 10000 − 10 − 15 gives 9975, the cancelled 10 comes back (9985), and the unsent 100
            // on 9 takes it to 9885.
            Shows(s, Balance + "9885");
            Assert.True(s.WaitFor(() => dc.gameTimeR <= 5, 15));
            // Once five seconds or fewer are left, the click on seat 3 is expected to add nothing,
            // and the 100 has already gone back (9985).
            s.Run("click " + Dc + "singleBetContainer/3");
            Shows(s, Balance + "9985");
            Assert.Empty(dc.seatBetDict);

            Assert.True(s.WaitFor(() => s.Find(Dc + "betSlotInfoLayer/winDialogPrefab(Clone)").activeSelf, 30));
            // Only the second ticket pays: 5 on 7 wins 45 and 10 on 47 wins 900, for 945 in all.
            Shows(s, "(Clone)/totalWinTxt: 945", "(Clone)/singleWinTxt: 45", "(Clone)/doubleWinTxt: 900", "GameDC/winTxt: 945");
        }
    }

    [Fact]
    public void RandomBetCostingOverHalfTheBalanceIsWholeAndAShortOneIsPartial()
    {
        using (var s = new PlayerSession())
        {
            GameDC dc = Open(s, "player2", "pass2");
            s.Run("click " + Dc + "chips/chip50");
            s.Run("click " + Dc + "secLeftRandom[4]");
            // 25 seats × 50 = 1250 fits in player2's 2000, so all are placed without a warning and
            // 750 is left.
            Assert.Equal(25, dc.seatBetDict.Count);
            Assert.DoesNotContain(Constants.NOT_ENOUGH_POINTS, Show(s));
            Shows(s, Balance + "750");

            s.Run("click " + Dc + "chips/chip100");
            s.Run("click " + Dc + "secLeftRandom[4]");
            // The count falls from 25 to 20, so the earlier seats do not stay. The 2000 balance
            // then covers 20 × 100, and the partial bet warns of too few points.
            Assert.Equal(20, dc.seatBetDict.Count);
            Shows(s, "GameDC/txtMsg: " + Constants.NOT_ENOUGH_POINTS, Balance + "0");
        }
    }

    [Fact]
    public void SecondInitTypedStakeGroupStakeAndARepeatPastTheBalance()
    {
        using (var s = new PlayerSession())
        {
            GameDC dc = Open(s, "player2", "pass2", left: 20);
            // A second init, as after a reconnect, leaves one countdown running.
            GameController.Instance.SendSpawnRequest();
            s.Run("wait 1");
            // Two readings three seconds apart must differ by about three, so a second init has
            // not started a second countdown.
            int left = dc.gameTimeR;
            s.Run("wait 3");
            Assert.InRange(left - dc.gameTimeR, 2, 4);

            // A typed stake replaces the seat's and is checked against the limit (500) alone.
            Bet(s, 100, "05", "05", "05");
            s.Run("key RightArrow");
            s.Run("key LeftArrow");
            // The typed 450 replaces the 300 placed by chips rather than adding to it, so the
            // balance is 2000 − 450 = 1550.
            s.Run("type " + Dc + "doubleBetContainer/05/inputField 450");
            Shows(s, "doubleBetContainer/05/valueTxt: 450", Balance + "1550");

            // The group request with 7 as both names stakes one chip of 100 on the single 7,
            // leaving 1450; 2 × 500 on 1 and 2 then leaves 450.
            s.Run("call " + Dc + " GameDC SendGroupBetRequest 7 7 null");
            Shows(s, "singleBetContainer/7/valueTxt: 100", Balance + "1450");
            Bet(s, 500, "1", "2");
            s.Run("click " + Dc + "betBtn");
            Assert.True(s.WaitForShown("TICKET SAVED: "));
            Assert.Contains("7 : 100", File.ReadAllText(Assert.Single(Directory.GetFiles(Scenes.PrinterDir, "*BETSAVED.txt"))));

            // Repeating 1550 on a balance of 450 is refused.
            s.Run("click " + Dc + "rebetBtn");
            Shows(s, "GameDC/txtMsg: " + Constants.NOT_ENOUGH_POINTS, Balance + "450");
            Assert.Empty(dc.seatBetDict);
        }
    }

    [Fact]
    public void DoubleSkipsSeatsPastTheirLimitOrTheBalance()
    {
        using (var s = new PlayerSession())
        {
            Open(s, "player2", "pass2");
            Bet(s, 100, "6");
            // 100 + 1000 are staked, so 900 is left. On double, 6 goes to 200 (800 left), while 05
            // and 7 are already at the 500 limit and are skipped with the limit message.
            Bet(s, 500, "05", "7");
            s.Run("click " + Dc + "doubleUpBtn");
            Shows(s, "singleBetContainer/6/valueTxt: 200", "doubleBetContainer/05/valueTxt: 500", "singleBetContainer/7/valueTxt: 500",
                "GameDC/txtMsg: " + Constants.MAX_LIMIT_REACHED, Balance + "800");
        }
    }
}
