/*
 * Plays Triple Chance through the session's commands: bare names such as "5", "05" and "005" pick
 * the single, double and triple seat with that number, and "selectedChip[n]" picks a chip. The
 * facts check the labels that show prints, the Game component's fields and the server's user and
 * room data. They cover stakes and limits, typed values and keyboard moves, board buttons,
 * submitting and slips, the round clock, the draw with its wins and power multiplier, and closing
 * and reopening. The demo user starts at 10000 and lowball at 50, which the balances asserted
 * below work out from.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aptitude;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Triple Chance (TC1, Game) through the player: chips are selectedChip[0..5] = 1, 5, 10, 50, 100,
/// 500; the room's limits are 1000 / 500 / 200 and its prizes 9 / 90 / 900.
/// </summary>
public class TripleChanceTests
{
    /// <summary>
    /// Logs in and opens room TC1, then returns the Game component on the opened screen.
    /// </summary>
    static Game Open(PlayerSession s, string user = "demo", string password = "demo123") =>
        s.OpenGame("TC1", user, password).GetComponent<Game>();

    static string Shown(PlayerSession s, string path) => s.Run("show " + path);

    static void Play(PlayerSession s, params string[] commands)
    {
        foreach (string command in commands) s.Run(command);
    }

    /// <summary>
    /// Path of the UI object that currently has keyboard focus, used to follow the arrow and Tab
    /// keys.
    /// </summary>
    static string Selected => EngineHost.GetPath(EventSystem.current.currentSelectedGameObject);

    /// <summary>
    /// Opens the game again from the lobby (the player is logged in already).
    /// </summary>
    static Game Reopen(PlayerSession s)
    {
        // Calls the lobby's play handler for TC1 and waits for the message label to be shown,
        // which marks the screen as open.
        s.Run("call Canvas/lobby LobbyCS gamePlayBtnPressed TC1");
        Assert.True(s.WaitForShown("Canvas/Game90/txtMsg: "));
        return UIManager.Instance.game.GetComponent<Game>();
    }

    [Fact]
    public void OpensWithTheInitData()
    {
        using (var s = new PlayerSession())
        {
            // The last three-digit result is taken from the server's room line before opening, so
            // the first history slot can be compared with it.
            string last = Regex.Match(s.Server.Command("rooms"), @"TC1 .* last (\d{3})").Groups[1].Value;
            Game game = Open(s);
            string shown = Shown(s, "Canvas");
            Assert.Contains("Canvas/header/balanceTxt: 10000", shown);
            Assert.Matches(@"hidTxt: \d+TC\d+", shown);
            Assert.Contains("Canvas/Game90/gamePlayHis[0]/child1: " + last, shown);
            Assert.Contains("Canvas/Game90/txtMsg: PLACE YOUR CHIPS", shown);
            int timer = int.Parse(Regex.Match(shown, @"txtTimer: (\d+)").Groups[1].Value);
            // The timer should fall by 2 within 4 s; D2 keeps the leading zero, so 09 becomes 07.
            Assert.True(s.WaitForShown("txtTimer: " + (timer - 2).ToString("D2"), 4));

            // An init that comes again leaves one countdown running.
            Play(s, "call \"Main Camera\" GameController SendSpawnRequest", "wait 1");
            timer = game.gameTimeR;
            Play(s, "wait 4");
            // Over 4 s a single countdown drops about 4; the range 3..5 allows for tick timing,
            // while two countdowns would drop about 8.
            Assert.InRange(timer - game.gameTimeR, 3, 5);
        }
    }

    [Fact]
    public void ChipsBetOnTheThreeSectionsWithinLimitAndBalance()
    {
        using (var s = new PlayerSession())
        {
            Game game = Open(s);
            // selectedChip[2] is 10, placed once on each section: 30 in play and 10000 - 30 =
            // 9970.
            Play(s, "click selectedChip[2]", "click 5", "click 05", "click 005");
            Assert.Contains("singleBetContainer/5/valueTxt: 10", Shown(s, "5"));
            Assert.Contains("doubleBetContainer/05/valueTxt: 10", Shown(s, "05"));
            Assert.Contains("InnerFrame/005/valueTxt: 10", Shown(s, "005"));
            Assert.Contains("txtInPlay: 30", Shown(s, "txtInPlay"));
            Assert.Contains("balanceTxt: 9970", Shown(s, "balanceTxt"));

            // A 500 chip on 005 would make 510, over the triple limit of 200, so the seat keeps
            // its 10.
            Play(s, "click selectedChip[5]", "click 005");
            Assert.Contains("msgTxt: MAXIMUM LIMIT REACHED", Shown(s, "Canvas/alertDialog"));
            Assert.Contains("txtMsg: MAXIMUM LIMIT REACHED", Shown(s, "txtMsg"));
            Assert.Equal(10, game.seatBetDict["005"]);

            // The server takes 9500 off, leaving 470.
            s.Server.Command("transfer_points demo -9500");
            Assert.True(s.WaitForShown("balanceTxt: 470"));
            // 510 on seat 5 would be within the single limit of 1000, but the 500 chip is more
            // than the 470 left, so it is refused for points.
            Play(s, "click Canvas/alertDialog/okBtn", "click 5");
            Assert.Contains("msgTxt: NOT ENOUGH POINTS", Shown(s, "Canvas/alertDialog"));
            Assert.Contains("txtInPlay: 30", Shown(s, "txtInPlay"));
            Assert.Equal(10, game.seatBetDict["5"]);
        }
    }

    [Fact]
    public void TypedStakesWithArrowsAndTab()
    {
        using (var s = new PlayerSession())
        {
            Game game = Open(s);
            // A typed stake replaces the seat's: 25 after 990 is within the limit of 1000.
            Play(s, "click 5", "type 5/inputField 990", "type 5/inputField 25", "key RightArrow");
            Assert.EndsWith("singleBetContainer/6/inputField", Selected);
            Play(s, "type 6/inputField 30", "key Tab");
            // Tab moves focus from the single seats to the first triple seat, 000.
            Assert.EndsWith("000Pan/InnerFrame/000/inputField", Selected);
            Play(s, "key DownArrow");
            // DownArrow moves within the triple grid from 000 to 010.
            Assert.EndsWith("000Pan/InnerFrame/010/inputField", Selected);
            Play(s, "type 010/inputField 7", "key Tab", "key DownArrow");
            // From the triple seat, Tab and then DownArrow reach double seat 10.
            Assert.EndsWith("doubleBetContainer/10/inputField", Selected);
            Play(s, "key Tab");
            Assert.EndsWith("singleBetContainer/0/inputField", Selected);
            Assert.Equal(new[] { 25, 30, 7 }, new[] { game.seatBetDict["5"], game.seatBetDict["6"], game.seatBetDict["010"] });
            // 25 + 30 + 7 = 62 in play.
            Assert.Contains("txtInPlay: 62", Shown(s, "txtInPlay"));
        }
    }

    [Fact]
    public void RandomClearUndoDoubleAndRepeat()
    {
        using (var s = new PlayerSession())
        {
            Game game = Open(s);
            // panSwitcher 4 opens the triple tab of numbers from 400 to 499, so the right random
            // button places triple seats starting with 4.
            Play(s, "click selectedChip[2]", "call RightPanel tripleNumberPanelSwitch panSwitcher 4",
                "click secLeftRandom[0]", "click secRightRandom[1]");
            Assert.Equal(5, game.seatBetDict.Keys.Count(k => k.Length == 2));
            Assert.Equal(10, game.seatBetDict.Keys.Count(k => k.Length == 3 && k[0] == '4'));
            // 5 double seats and 10 triple seats at 10 each make 150.
            Assert.Contains("txtInPlay: 150", Shown(s, "txtInPlay"));

            Play(s, "click clearBtn");
            Assert.Empty(game.seatBetDict);
            // Clear gives every board stake back, so the balance returns to 10000.
            Assert.Contains("balanceTxt: 10000", Shown(s, "balanceTxt"));

            // Seat 5 gets 20 and 05 gets 10; the direct call then removes the 10 on 05, leaving
            // only seat 5.
            Play(s, "click 5", "click 5", "click 05", "call Canvas/Game90 Game SendClearSingleBetRequest 10 05");
            Assert.DoesNotContain("valueTxt", Shown(s, "05"));
            Play(s, "click doubleUpBtn");
            // Doubling takes seat 5 from 20 to 40.
            Assert.Contains("valueTxt: 40", Shown(s, "5"));
            Play(s, "click betBtn");
            Assert.True(s.WaitForShown("txtMsg: TICKET SAVED"));

            Play(s, "click clearBtn", "click rebetBtn");
            Assert.Contains("valueTxt: 40", Shown(s, "5"));
            Assert.Single(game.seatBetDict);
            // The ticket charged 40 and the repeated board holds another 40: 10000 - 80 = 9920.
            Assert.Contains("balanceTxt: 9920", Shown(s, "balanceTxt"));
        }
    }

    [Fact]
    public void ReturnSubmitsTheTicketAndPrintsItsSlip()
    {
        using (var s = new PlayerSession())
        {
            Open(s);
            Play(s, "click selectedChip[2]", "click 5", "key Return");
            // The first ticket in a fresh server gets id 1000001, and its slip is named with that
            // id.
            Assert.True(s.WaitForShown("txtMsg: TICKET SAVED: 1000001"));
            string slip = Directory.GetFiles(Scenes.PrinterDir, "*-1000001-BETSAVED.txt").Single();
            Assert.Contains("5 : 10", File.ReadAllText(slip));
            Assert.Contains("demo balance 9990", s.Server.Command("users"));
            Assert.Contains("balanceTxt: 9990", Shown(s, "balanceTxt"));

            Play(s, "click selectedChip[5]", "click 5");
            // The server balance falls to 90, below the 500 on the board, so the submit ends in
            // the network alert and the header shows the server's 90.
            s.Server.Command("transfer_points demo -9900");
            Play(s, "key Return");
            Assert.True(s.WaitForShown("msgTxt: Slow Network Connection"));
            Assert.Contains("balanceTxt: 90", Shown(s, "balanceTxt"));
        }
    }

    [Fact]
    public void TheClockWarnsClosesAndRefundsUnsentStakes()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            Game game = Open(s);
            Play(s, "click selectedChip[2]", "click 5");
            // The LAST CHANCE warning comes before betting closes in a 20-second round.
            Assert.True(s.WaitForShown("txtMsg: LAST CHANCE", 10));
            Assert.True(s.WaitFor(() => game.gameTimeR <= 4, 12));
            // When betting closes, stakes not yet sent are taken off the board and refunded, and
            // later clicks are ignored.
            Assert.Empty(game.seatBetDict);
            Assert.Contains("txtInPlay: 0", Shown(s, "txtInPlay"));
            Assert.Contains("balanceTxt: 10000", Shown(s, "balanceTxt"));
            Play(s, "click 5");
            Assert.Empty(game.seatBetDict);

            Play(s, "call Canvas/header Header CloseTripleChance");
            Reopen(s);
            // Reopening while betting is closed shows NO MORE PLAY instead of PLACE YOUR CHIPS.
            Assert.Contains("txtMsg: NO MORE PLAY", Shown(s, "txtMsg"));
        }
    }

    [Fact]
    public void TheResultStopsTheWheelsMarksTheWinsAndPays()
    {
        using (var s = new PlayerSession(roundSeconds: 12, revealSeconds: 10))
        {
            // The result 472 and power 3 are set before opening, so the first draw uses them.
            s.Server.Command("next TC1 472");
            s.Server.Command("power TC1 3");
            Game game = Open(s, "lowball", "low");
            // The 5 chip on single 2, double 72 and triple 472 matches every section of 472.
            Play(s, "click selectedChip[1]", "click 2", "click 72", "call RightPanel tripleNumberPanelSwitch panSwitcher 4",
                "click 472", "click betBtn");
            Assert.True(s.WaitForShown("txtMsg: TICKET SAVED"));
            // Prizes of 9, 90 and 900 on 5 give 45 + 450 + 4500 = 4995.
            Assert.True(s.WaitForShown("winDialogTC/winTxt: 4995", 25));
            // The three wheels stop on 4, 7 and 2, which read in order as 472.
            Assert.Equal("472", game.spinScriptCS.number + game.spinScriptCS2.number + game.spinScriptCS3.number);
            Assert.True(s.WaitForShown("WinTxt: 4500", 1));
            string shown = Shown(s, "Canvas");
            Assert.Contains("WinTxt: 45\n", shown);
            Assert.Contains("WinTxt: 450\n", shown);
            Assert.Contains("Canvas/Game90/gamePlayHis[0]/child1: 472", shown);
            foreach (string seat in new[] { "2", "72", "472" })
                Assert.Same(game.myNumberWonImg, game.GetSeatBySeatNo(seat).GetComponent<Image>().sprite);
            // lowball starts at 50: 50 - 15 + 4995 = 5030.
            Assert.True(s.WaitForShown("balanceTxt: 5030", 2));

            Assert.True(s.WaitForShown("txtMsg: PLACE YOUR CHIPS", 5));
            // The power of 3 shows on the wheel in the round after the draw.
            Assert.Contains("powerSpinTxt: 3X", Shown(s, "wheel"));
        }
    }

    [Fact]
    public void CloseByHeaderOrEscapeAndOpenAgain()
    {
        using (var s = new PlayerSession())
        {
            Open(s);
            Play(s, "call Canvas/header Header CloseTripleChance");
            Assert.True(s.WaitFor(() => s.Find("Canvas/Game90") == null && s.Find("Canvas/lobby").activeSelf, 2));
            Reopen(s);
            Play(s, "click 5", "key Escape");
            Assert.True(s.WaitFor(() => s.Find("Canvas/Game90") == null && s.Find("Canvas/lobby").activeSelf, 2));
            Game game = Reopen(s);
            Assert.Contains("txtMsg: PLACE YOUR CHIPS", Shown(s, "txtMsg"));
            Play(s, "click 7");
            // A reopened screen starts back on the 1 chip.
            Assert.Equal(1, game.seatBetDict["7"]);
        }
    }

    // Fault 4: a random bet costing over half of the balance was reported PARTIAL once charged.
    [Fact]
    public void RandomBetsFullAndPartialOnTheOpenTab()
    {
        using (var s = new PlayerSession())
        {
            Game game = Open(s);
            // 15 seats at 500 cost 7500, which leaves 2500 and needs no message.
            Play(s, "click selectedChip[5]", "click secLeftRandom[2]");
            Assert.Equal(15, game.seatBetDict.Count);
            Assert.DoesNotContain(Constants.NOT_ENOUGH_POINTS, Shown(s, "txtMsg"));
            Assert.Contains("balanceTxt: 2500", Shown(s, "balanceTxt"));

            Play(s, "call RightPanel tripleNumberPanelSwitch panSwitcher 4", "click selectedChip[4]", "click secRightRandom[5]");
            // With the 100 chip only 25 triple seats fit in 2500, so the bet is cut short, the
            // balance reaches 0 and the shortage is reported.
            Assert.Equal(25, game.seatBetDict.Keys.Count(k => k.Length == 3 && k[0] == '4'));
            Assert.Contains("txtMsg: NOT ENOUGH POINTS", Shown(s, "txtMsg"));
            Assert.Contains("balanceTxt: 0", Shown(s, "balanceTxt"));
        }
    }

    [Fact]
    public void DoubleKeepsLimitsAndTheBalance()
    {
        using (var s = new PlayerSession())
        {
            Game game = Open(s);
            // The 100 chip puts 200 on triple 005 (its limit) and 100 on seat 5.
            Play(s, "click selectedChip[4]", "click 005", "click 005", "click 5", "click doubleUpBtn");
            Assert.Equal(200, game.seatBetDict["005"]);
            // Doubling raises seat 5 to 200, but 005 would pass 200 and stays put; 10000 - 400 =
            // 9600.
            Assert.Equal(200, game.seatBetDict["5"]);
            Assert.Contains("txtMsg: MAXIMUM LIMIT REACHED", Shown(s, "txtMsg"));
            Assert.Contains("balanceTxt: 9600", Shown(s, "balanceTxt"));

            s.Server.Command("transfer_points demo -9550");
            Assert.True(s.WaitForShown("balanceTxt: 50"));
            // Doubling seat 5 would cost 200 against the 50 left, so nothing changes.
            Play(s, "click doubleUpBtn");
            Assert.Equal(200, game.seatBetDict["5"]);
            Assert.Contains("msgTxt: NOT ENOUGH POINTS", Shown(s, "Canvas/alertDialog"));
            Assert.Contains("balanceTxt: 50", Shown(s, "balanceTxt"));
        }
    }

    [Fact]
    public void RepeatReplacesTheBoardWithTheLastTicket()
    {
        using (var s = new PlayerSession())
        {
            Game game = Open(s);
            Play(s, "click selectedChip[2]", "click 5", "click 05", "key Return");
            Assert.True(s.WaitForShown("txtMsg: TICKET SAVED"));
            Play(s, "click 7", "key R");
            // R replaces the board with the last ticket, so seat 7 is dropped and its stake
            // refunded.
            Assert.Equal(new[] { "05", "5" }, game.seatBetDict.Keys.OrderBy(k => k));
            Assert.DoesNotContain("valueTxt", Shown(s, "7"));
            // The ticket charged 20 and the repeated board holds 20: 10000 - 40 = 9960.
            Assert.Contains("balanceTxt: 9960", Shown(s, "balanceTxt"));
        }
    }

    // Fault 5: a triple win read the seat's stake after the board was emptied. All three boxes
    // show the power multiplier.
    [Fact]
    public void WinBoxesWithThePowerMultiplier()
    {
        using (var s = new PlayerSession())
        {
            Game game = Open(s);
            Play(s, "click selectedChip[2]", "click 2", "click 72", "call RightPanel tripleNumberPanelSwitch panSwitcher 4",
                "click 472", "click betBtn");
            Assert.True(s.WaitForShown("txtMsg: TICKET SAVED"));
            // The power value is set on the component directly, and HighlightWonNumber is then
            // called with result 472.
            game.powerSpinValue = 3;
            Play(s, "call Canvas/Game90 Game HighlightWonNumber 472 0 0 0 0", "wait 0.6");
            string boxes = Shown(s, "betSlotInfoLayer");
            // 10 × 9 × 3 = 270, 10 × 90 × 3 = 2700 and 10 × 900 × 3 = 27000.
            Assert.Contains("WinTxt: 270\n", boxes);
            Assert.Contains("WinTxt: 2700\n", boxes);
            Assert.Contains("WinTxt: 27000\n", boxes);
        }
    }

    // Fault 7: the cancel slip was printed for the last saved ticket instead of the cancelled one.
    [Fact]
    public void CancelSlipIsTheCancelledTicket()
    {
        using (var s = new PlayerSession())
        {
            Open(s);
            Play(s, "click selectedChip[2]", "click 5", "key Return");
            Assert.True(s.WaitForShown("TICKET SAVED: 1000001"));
            Play(s, "click 6", "key Return");
            Assert.True(s.WaitForShown("TICKET SAVED: 1000002"));
            Play(s, "call Canvas/Game90 Game OnHistoryPressed");
            // The history is loaded with both tickets before the cancel request is sent.
            Assert.True(s.WaitFor(() => GameController.Instance.gameHistory.Count == 2));
            ISFSObject cancel = new SFSObject();
            cancel.PutLong("ticket_id", 1000001);
            // The cancel is sent straight to the server as a delete request for the first ticket,
            // not through the ticket page.
            SFSConnect.Instance.SendExtensionRequest("delete", cancel);
            Assert.True(s.WaitForShown("TICKET CANCELLED"));
            // Only one cancel slip is printed, and it is named after the first ticket, 1000001.
            Assert.EndsWith("-1000001-CANCEL.txt", Assert.Single(Directory.GetFiles(Scenes.PrinterDir, "*-CANCEL.txt")));
        }
    }
}
