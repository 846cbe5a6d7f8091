/*
 * Drives the Roulette 36 screen only through PlayerSession's console commands ("click", "key",
 * "type", "call", "show", "wait") and server commands, then checks what "show" prints and the
 * public state of GameR, GameController and AudioManager. Each test builds its own session, so
 * server data, PlayerPrefs and the slips folder start fresh and are deleted on dispose. Open logs
 * in and returns once the server's init has set a spin id. Most tests use a 40-second round so
 * that betting stays open while they run; the draw tests shorten it and wait on the clock.
 */
using System;
using System.IO;
using System.Linq;
using Aptitude;
using Sfs2X.Entities.Data;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Roulette 36 (GameR) through the player: open, chips and bets, the board's buttons, the ticket,
/// the round and the draw, closing; then the screen's own rules.
/// </summary>
public class RouletteTests
{
    /// <summary>
    /// OpenGame asserts that login, lobby and init all happened, so any later failure is about the
    /// game screen itself.
    /// </summary>
    static GameR Open(PlayerSession session) => session.OpenGame("RT1").GetComponent<GameR>();

    /// <summary>
    /// "show" with a path narrows the listing to that subtree; assertions match substrings of lines
    /// like "Canvas/GameR/balanceTxt: 10000".
    /// </summary>
    static string Shown(PlayerSession session, string path) => session.Run("show " + path);

    [Fact]
    public void OpensWithTheInitData()
    {
        using (var session = new PlayerSession(roundSeconds: 40))
        {
            var game = Open(session);
            string shown = session.Run("show");
            Assert.Contains("Canvas/GameR/balanceTxt: 10000", shown);
            Assert.Contains("Canvas/header/hidTxt: " + GameController.Instance.spinID, shown);
            Assert.Contains("RT", GameController.Instance.spinID);
            Assert.Contains("Canvas/GameR/txtMsg: PLACE YOUR CHIPS", shown);
            Assert.Contains("Canvas/GameR/gamePlayHis[0]/child0: ", shown);
            Assert.Contains("Canvas/GameR/TimerTxt: " + game.gameTimeR, shown);
            // The ring fills from a 90-second scale: with 30 s left the fill is (90 - 30) / 90 =
            // 0.667, compared to three decimals.
            Assert.Equal((90 - game.gameTimeR) / 90f, game.TimerImage.fillAmount, 3);

            // An init that comes again leaves one countdown running.
            session.Run("call \"Main Camera\" GameController SendSpawnRequest");
            // The one-second pause lets the second init arrive before the reference value is read.
            // If two countdowns ran, four seconds would take about 8 off gameTimeR and fall
            // outside 3 to 5.
            session.Run("wait 1");
            int timer = game.gameTimeR;
            session.Run("wait 4");
            Assert.InRange(timer - game.gameTimeR, 3, 5);
        }
    }

    [Fact]
    public void ChipsBetOnNumbersAndGroupsWithinLimitAndBalance()
    {
        using (var session = new PlayerSession(roundSeconds: 40))
        {
            var game = Open(session);
            session.Run("click Canvas/GameR/chips/selectedChip[2]");
            // Chip index 2 is the 100 chip; the other chip values are not assumed here.
            Assert.Equal(100, game.curChip);
            Assert.True(game.selectedChip[2].GetComponent<Outline>().enabled);
            session.Run("wait 0.1");
            Assert.Equal(game.selectedChip[2].transform.localPosition, game.chipHightLight.localPosition);
            // Fourteen stakes of 100 follow: seats 17 and 37 plus the twelve groups, so 1400 is in
            // play and 10000 - 1400 = 8600 remains.
            session.Run("click 17");
            session.Run("click 37");
            foreach (var group in new[] { "C1", "C2", "C3", "R1", "R2", "R3", "FH", "SH", "RED", "BLACK", "ODD", "EVEN" })
            {
                session.Run("click " + group);
                Assert.Contains("midButtonContainer/" + group + "/valueTxt: 100", Shown(session, group));
            }
            string shown = Shown(session, "Canvas/GameR");
            Assert.Contains("buttonContainer/17/valueTxt: 100", shown);
            Assert.Contains("buttonContainer/37/valueTxt: 100", shown);
            Assert.Contains("txtInPlay: 1400", shown);
            Assert.Contains("balanceTxt: 8600", shown);

            session.Run("click Canvas/GameR/chips/selectedChip[4]");
            // Chip 4 on top of the 100 already on 17 exceeds the seat limit, and the same chip on
            // RED is refused too, leaving RED at 100.
            session.Run("click 17");
            Assert.Contains("txtMsg: MAXIMUM LIMIT REACHED", Shown(session, "Canvas/GameR"));
            session.Run("click RED");
            Assert.Equal(100, game.groupBetDict["RED"]);
            session.Server.Command("transfer_points demo -8000");
            // 8600 - 8000 = 600, so chip 4 on seat 5 is more than the balance. The refusal adds no
            // seat and leaves in play at 1400.
            Assert.True(session.WaitFor(() => GameController.Instance.balance == 600));
            session.Run("click 5");
            shown = Shown(session, "Canvas/GameR");
            Assert.Contains("txtMsg: NOT ENOUGH POINTS", shown);
            Assert.DoesNotContain("buttonContainer/5/valueTxt", shown);
            Assert.Contains("txtInPlay: 1400", shown);
            // The chip picked before has its outline and image off again.
            Assert.False(game.selectedChip[2].GetComponent<Outline>().enabled);
            Assert.False(game.selectedChip[2].GetComponent<Image>().enabled);
        }
    }

    [Fact]
    public void UndoDoubleClearRepeatMuteAndKeys()
    {
        using (var session = new PlayerSession(roundSeconds: 40))
        {
            var game = Open(session);
            session.Run("click 17");
            // The first chip is 10. RightArrow moves the input focus from 17 to 18, where the
            // stakes are typed.
            session.Run("key RightArrow");
            // A typed stake replaces the seat's: 50 after 990 is within the limit of 1000.
            session.Run("type Canvas/GameR/buttonContainer/18/inputField 990");
            session.Run("type Canvas/GameR/buttonContainer/18/inputField 50");
            Assert.Equal(50, game.seatBetDict["18"]);
            // DownArrow moves the input field to the button at index 21 of BetButtons.
            session.Run("key DownArrow");
            Assert.True(game.BetButtons[21].GetComponent<BetButton>().inputField.gameObject.activeInHierarchy);
            session.Run("click RED");
            // Before D the stakes are 17:10, 18:50, RED:10 (70 spent, 9930 left); D doubles each,
            // so 140 is spent and 9860 remains.
            session.Run("key D");
            string shown = Shown(session, "Canvas/GameR");
            Assert.Contains("17/valueTxt: 20", shown);
            Assert.Contains("18/valueTxt: 100", shown);
            Assert.Contains("RED/valueTxt: 20", shown);
            Assert.Contains("balanceTxt: 9860", shown);

            // A seat undone to nothing leaves the ticket.
            session.Run("call Canvas/GameR GameR SendClearSingleBetRequest 20 17");
            // 20 off 17 removes it, 10 off RED leaves 10, so 100 + 10 = 110 is staked and 9890
            // remains; saving the ticket does not move the balance again.
            session.Run("call Canvas/GameR GameR SendClearSingleBetRequest 10 RED true");
            session.Run("key Return");
            Assert.True(session.WaitForShown("TICKET SAVED"));
            Assert.Contains("balanceTxt: 9890", Shown(session, "Canvas/GameR"));
            session.Run("click 5");
            // Seat 5 takes 10 (9880) and C clears it, giving 9890 back.
            session.Run("key C");
            Assert.Contains("balanceTxt: 9890", Shown(session, "Canvas/GameR"));
            // R repeats the saved ticket, 18:100 and RED:10 without 17, taking another 110: 9890 -
            // 110 = 9780.
            session.Run("key R");
            shown = Shown(session, "Canvas/GameR");
            Assert.DoesNotContain("17/valueTxt", shown);
            Assert.Contains("18/valueTxt: 100", shown);
            Assert.Contains("RED/valueTxt: 10", shown);
            Assert.Contains("balanceTxt: 9780", shown);

            session.Run("click Canvas/GameR/muteBtn");
            Assert.Contains("muteBtn/child0: Sound Off", Shown(session, "Canvas/GameR/muteBtn"));
            Assert.True(AudioManager.Instance.effectsSource.mute);
        }
    }

    [Fact]
    public void SubmitSavesTheTicketWithGroupIdsAndPrintsIt()
    {
        using (var session = new PlayerSession(roundSeconds: 40))
        {
            Open(session);
            // Six stakes of 10 give 9940 and a slip total of 60. Each bet kind prints its own
            // group id and the numbers it covers.
            session.Run("click 37");
            session.Run("click C2");
            session.Run("click R1");
            session.Run("click ODD");
            session.Run("click BLACK");
            session.Run("click FH");
            session.Run("click Canvas/GameR/betButton");
            Assert.True(session.WaitForShown("txtMsg: TICKET SAVED: " + GameController.Instance.ticketID, 5));
            Assert.Contains("balanceTxt: 9940", Shown(session, "Canvas/GameR"));
            // Single throws unless exactly one slip file was written for the one submitted ticket.
            string slip = File.ReadAllText(Directory.GetFiles(Path.Combine(session.Folder, "slips")).Single());
            Assert.Contains("R_GRP1 37 : 10", slip);
            Assert.Contains("R_GRPC12 2,5,8,11,14,17,20,23,26,29,32,35 : 10", slip);
            Assert.Contains("R_GRPR12 1,2,3,4,5,6,7,8,9,10,11,12 : 10", slip);
            Assert.Contains("R_GRPO 1,3,5,", slip);
            Assert.Contains("R_GRPB 2,4,6,8,10,11,13,", slip);
            Assert.Contains("R_GRP1-18 1,2,3,", slip);
            Assert.Contains("TOTAL     : 60", slip);
        }
    }

    [Fact]
    public void BettingClosesAtTenSecondsAndTheDrawPaysTheWinner()
    {
        using (var session = new PlayerSession(roundSeconds: 22, revealSeconds: 12))
        {
            var game = Open(session);
            // The server is told the next draw for RT1; the result and wheel checks below expect
            // 17.
            session.Server.Command("next RT1 17");
            // Auto-claim is switched on so the winnings are expected in the balance without a
            // claim step.
            session.Run("click Canvas/header/autoClaimCheckBox");
            session.Run("click 17");
            session.Run("click RED");
            session.Run("key Return");
            Assert.True(session.WaitForShown("TICKET SAVED"));
            // Seat 20 is staked after the save and stays unsubmitted; at the ten-second mark it is
            // gone and its 10 is back, so the balance is 9980 from the saved 17 and RED.
            session.Run("click 20");
            Assert.True(session.WaitFor(() => game.gameTimeR == 10, 15));
            session.Run("wait 0.1");
            string shown = Shown(session, "Canvas/GameR");
            Assert.Contains("txtMsg: NO MORE PLAY", shown);
            Assert.Contains("balanceTxt: 9980", shown);
            Assert.DoesNotContain("20/valueTxt", shown);

            // 360 is 36 times the 10 on 17, and RED adds nothing: 9980 + 360 = 10340. The long
            // timeout covers the wait to the draw plus the reveal.
            Assert.True(session.WaitForShown("winDialog/winTxt: 360", 22));
            Assert.True(session.WaitForShown("resultPanel/Result: 17", 4));
            shown = Shown(session, "Canvas/GameR");
            Assert.Contains("gamePlayHis[0]/child0: 17", shown);
            Assert.Contains("winText: 360", shown);
            Assert.Contains("balanceTxt: 10340", shown);
            Assert.Equal(Color.yellow, game.Result.color);
            Assert.Equal("17", game.wheel.GetComponent<WheelR1>().luckyNo);
            Assert.True(game.winMarker.activeSelf);
            // The effect clip checked is the BLACK one, played after the result of 17.
            Assert.True(session.WaitFor(() => AudioManager.Instance.effectsSource.clip == AudioManager.Instance.effectClips[(int)Effects.BLACK], 2));
        }
    }

    [Fact]
    public void JoiningWithTenSecondsOrLessLeftCannotBet()
    {
        using (var session = new PlayerSession(roundSeconds: 14))
        {
            session.LogIn();
            Assert.True(session.WaitFor(() => session.Find("Canvas/lobby").activeInHierarchy));
            // The room list is polled until RT1 reports Closed, so the game opens after betting
            // has shut for the round.
            Assert.True(session.WaitFor(() => session.Server.Command("rooms").Split('\n').Any(l => l.StartsWith("RT1 ") && l.Contains(" Closed ")), 12));
            session.Run("call Canvas/lobby LobbyCS gamePlayBtnPressed RT1");
            Assert.True(session.WaitForShown("txtMsg: NO MORE PLAY"));
            session.Run("click 17");
            Assert.DoesNotContain("17/valueTxt", Shown(session, "Canvas/GameR"));
        }
    }

    [Fact]
    public void EscapeClosesTheGameBackToTheLobby()
    {
        using (var session = new PlayerSession(roundSeconds: 40))
        {
            Open(session);
            session.Run("click 17");
            session.Run("key Escape");
            // Success needs both the lobby shown and the GameR object gone.
            Assert.True(session.WaitFor(() => session.Find("Canvas/lobby").activeInHierarchy && session.Find("Canvas/GameR") == null));
            // The unsubmitted stake on 17 is back in the header balance after closing.
            Assert.Contains("Canvas/header/balanceTxt: 10000", Shown(session, "Canvas/header"));
            // betButtons is static, so it is checked empty after closing and refilled with 38
            // entries on reopening, not doubled.
            Assert.Empty(GameR.betButtons);
            session.Run("call Canvas/lobby LobbyCS gamePlayBtnPressed RT1");
            Assert.True(session.WaitForShown("txtMsg: PLACE YOUR CHIPS"));
            Assert.Equal(38, GameR.betButtons.Count);
        }
    }

    [Fact]
    public void RandomBetOverHalfTheBalanceIsFull()
    {
        using (var session = new PlayerSession(roundSeconds: 40))
        {
            var game = Open(session);
            // 10000 - 9940 leaves 60. The first random bet places 50 (five seats of 10 with the
            // first chip) and returns FULL; the throwing handler turns any reported error into a
            // failure.
            session.Server.Command("transfer_points demo -9940");
            Assert.True(session.WaitFor(() => GameController.Instance.balance == 60));
            Assert.Equal(RandomBet.FULL, game.GenRandomBet(1, 5, e => throw e));
            Assert.Equal(10, GameController.Instance.balance);

            // A chip that neither the balance nor the refunded seats cover places nothing.
            session.Run("click Canvas/GameR/chips/selectedChip[4]");
            // The second handler swallows errors, since refusals are expected with the larger
            // chip.
            Assert.Equal(RandomBet.NONE, game.GenRandomBet(1, 5, e => { }));
            Assert.Equal(10, GameController.Instance.balance);
        }
    }

    [Fact]
    public void CancelPrintsTheCancelledTicket()
    {
        using (var session = new PlayerSession(roundSeconds: 40))
        {
            Open(session);
            session.Run("click 17");
            session.Run("click Canvas/GameR/betButton");
            Assert.True(session.WaitForShown("TICKET SAVED"));
            string first = GameController.Instance.ticketID;
            session.Run("click 18");
            session.Run("click Canvas/GameR/betButton");
            // The second submit is done once the ticket id changes from the first.
            Assert.True(session.WaitFor(() => GameController.Instance.ticketID != first));
            session.Run("click Canvas/GameR/infoBtn");
            // The info button loads the game history; two entries confirm both tickets are known
            // before one is cancelled.
            Assert.True(session.WaitFor(() => GameController.Instance.gameHistory.Count == 2));
            var request = new SFSObject();
            request.PutLong("ticket_id", long.Parse(first));
            // The delete request goes straight to the server with the first ticket id as a long,
            // the way the screen would cancel it.
            SFSConnect.Instance.SendExtensionRequest("delete", request);
            string slips = Path.Combine(session.Folder, "slips");
            // The slips folder already holds the two saved tickets; only one new file name
            // containing CANCEL, built from the first ticket id, is expected.
            Assert.True(session.WaitFor(() => Directory.GetFiles(slips, "*CANCEL*").Length == 1));
            Assert.Contains(first + "-CANCEL", Directory.GetFiles(slips, "*CANCEL*")[0]);
        }
    }
}
