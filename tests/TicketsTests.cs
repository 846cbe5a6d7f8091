/*
 * Places tickets on the Triple Chance and Double Chance screens, then works with them through
 * today's history, the ticket page, the claim popup and the auto-claim checkbox. Each case is
 * checked three ways: the server's ticket data, the header balance, and the slip files printed
 * into the session folder. PlaceTickets waits for a round with enough betting time left before
 * clicking. WaitForDraw and ShowTicket then follow a ticket through its draw and its history row.
 * Every claim, cancel and auto-claim is checked by its message and by the slip named after the
 * ticket id.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Aptitude;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tickets from a game screen: today's history, claim, cancel, claim all, auto-claim, the pay slip
/// and their slips (Triple Chance TC1 and Double Chance DC1).
/// </summary>
public class TicketsTests
{
    /// <summary>
    /// Root paths of the two game screens; helper methods tell the rooms apart by comparing with
    /// TC.
    /// </summary>
    const string TC = "Canvas/Game90", DC = "Canvas/GameDC";

    /// <summary>
    /// The caller owns the returned session and disposes it with using; rounds last 12 s, so draws
    /// come quickly.
    /// </summary>
    static PlayerSession Open(string room, string user = "demo", string password = "demo123")
    {
        var session = new PlayerSession(roundSeconds: 12);
        session.OpenGame(room, user, password);
        return session;
    }

    /// <summary>
    /// Waits for a round with at least 3 s of betting left, then places each ticket (its seats
    /// separated by spaces) by tapping its seats and Bet; returns the saved tickets' ids.
    /// </summary>
    static string[] PlaceTickets(PlayerSession s, string screen, params string[] tickets)
    {
        // Any screen other than TC is treated as Double Chance, room DC1.
        string room = screen == TC ? "TC1" : "DC1";
        Assert.True(s.WaitFor(() =>
        {
            // The room line from the server's rooms command must be in its Betting phase with at
            // least 8 s on its countdown; otherwise the wait goes on, for at most 20 s.
            Match m = Regex.Match(s.Server.Command("rooms"), room + @" round \d+ #\d+ Betting draw \S+ \((\d+) s\)");
            return m.Success && int.Parse(m.Groups[1].Value) >= 8;
        }, 20));
        s.Run("wait 0.3");
        return tickets.Select(seats =>
        {
            // The last ticket id is remembered so that a new id, and not an older one, marks this
            // ticket as saved.
            string last = GameController.Instance.ticketID;
            // Seats are split on single spaces, so "3 47" puts seats 3 and 47 on one ticket.
            foreach (string seat in seats.Split(' '))
            {
                s.Run("click " + seat);
            }
            s.Run("click " + screen + "/betBtn");
            // The ids come back in the order the tickets were given, as each submit waits up to 5
            // s for its own id.
            Assert.True(s.WaitFor(() => GameController.Instance.ticketID != last, 5));
            return GameController.Instance.ticketID;
        }).ToArray();
    }

    /// <summary>
    /// Waits up to 20 s for the server to mark this ticket as drawn.
    /// </summary>
    static void WaitForDraw(PlayerSession s, string ticketId) =>
        Assert.True(s.WaitFor(() => s.Server.Data.tickets.Any(t => t.id.ToString() == ticketId && t.drawn), 20));

    /// <summary>
    /// Opens today's tickets as the screen's history button does and taps the ticket's row.
    /// </summary>
    static GameHistory ShowTicket(PlayerSession s, string screen, string ticketId)
    {
        // Triple Chance's screen component is Game and Double Chance's is GameDC; false is passed
        // to OnHistoryPressed.
        s.Run("call " + screen + " " + (screen == TC ? "Game" : "GameDC") + " OnHistoryPressed false");
        // History rows are named after their ticket ids, so the row is found by that id.
        Assert.True(s.WaitFor(() => s.Find(screen + "/infoPanel/historyPage/historyContent/" + ticketId) != null));
        s.Run("click " + ticketId);
        Assert.Contains("TICKET ID : " + ticketId, s.Run("show " + screen + "/infoPanel/ticketPage"));
        // Returns the client's history entry for the ticket; First throws if the list lacks it.
        return GameController.Instance.gameHistory.First(t => t.ticketId.ToString() == ticketId);
    }

    /// <summary>
    /// Reads the header balance as an int; a label that is not a whole number throws.
    /// </summary>
    static int Balance(PlayerSession s) => int.Parse(s.Find("Canvas/header/balanceTxt").GetComponent<Text>().text);

    /// <summary>
    /// The printed slips of a kind, as "ticket-KIND.txt", sorted.
    /// </summary>
    static string[] Slips(PlayerSession s, string kind) =>
        Directory.Exists(Path.Combine(s.Folder, "slips"))
            ? Directory.GetFiles(Path.Combine(s.Folder, "slips"), "*-" + kind + ".txt").Select(f => Path.GetFileName(f).Substring(5)).OrderBy(f => f).ToArray()
            : new string[0];

    [Fact]
    public void HistoryListsTodaysTicketsAndARowShowsItsTicket()
    {
        using (var s = Open("TC1"))
        {
            // Two tickets: one on seat 5, and one on seats 3 and 47.
            string[] ids = PlaceTickets(s, TC, "5", "3 47");
            GameHistory ticket = ShowTicket(s, TC, ids[1]);
            string shown = s.Run("show " + TC + "/infoPanel");
            Assert.Contains("historyContent/" + ids[0] + "/child0: " + ids[0], shown);
            Assert.Contains("historyContent/" + ids[1] + "/child0: " + ids[1], shown);
            // The ticket text lists each seat with the current chip on its own line, written as
            // escaped \n in the shown dump.
            Assert.Contains("\\n3 : " + UIManager.Instance.curChip + "\\n47 : " + UIManager.Instance.curChip, shown);
            // Two seats of one chip each make playedChips twice the chip.
            Assert.Equal(2 * UIManager.Instance.curChip, ticket.playedChips);

            // A ticket of the next draw leaves the first draw's tickets their own draw time.
            WaitForDraw(s, ids[0]);
            // A ticket in the next draw reloads the history list, which is why the first ticket's
            // draw time is checked again afterwards.
            ShowTicket(s, TC, PlaceTickets(s, TC, "7")[0]);
            Assert.Equal(s.Server.Data.tickets.First(t => t.id.ToString() == ids[0]).draw_time,
                GameController.Instance.gameHistory.First(t => t.ticketId.ToString() == ids[0]).drawTime);
        }
    }

    [Fact]
    public void ClaimingAWonTicketPaysItAndPrintsItsClaimSlip()
    {
        using (var s = Open("TC1"))
        {
            string id = PlaceTickets(s, TC, "5")[0];
            // The forced result 105 ends in 5, so the single-seat ticket on 5 wins; winChips > 0
            // confirms it.
            s.Server.Command("next TC1 105");
            WaitForDraw(s, id);
            GameHistory ticket = ShowTicket(s, TC, id);
            int before = Balance(s);
            Assert.True(ticket.winChips > 0);
            s.Run("click " + TC + "/infoPanel/ticketPage/claimBtn");
            // Claiming adds exactly the ticket's winChips to the header balance.
            Assert.True(s.WaitFor(() => Balance(s) == before + ticket.winChips));
            Assert.Contains(TC + "/txtMsg: TICKET CLAIMED", s.Run("show " + TC + "/txtMsg"));
            Assert.Equal(new[] { id + "-CLAIM.txt" }, Slips(s, "CLAIM"));
        }
    }

    [Fact]
    public void ClaimingAnUnwonOrAClaimedTicketIsRefused()
    {
        using (var s = Open("DC1"))
        {
            string[] ids = PlaceTickets(s, DC, "7", "42");
            // Result 42 makes the double-seat ticket on 42 the winner and the ticket on 7 the
            // loser.
            s.Server.Command("next DC1 42");
            string lost = ids[0], won = ids[1];
            WaitForDraw(s, won);
            int balance = Balance(s);
            // A refused claim answers ticket id 0; the won ticket's claim comes between the two.
            string[] claims = { lost, won, won };
            for (int i = 0; i < claims.Length; i++)
            {
                ShowTicket(s, DC, claims[i]);
                s.Run("click " + DC + "/infoPanel/ticketPage/claimBtn");
                // Only the second pass (i = 1) is the first claim of the won ticket; the lost
                // ticket and the second claim are refused.
                bool refused = i != 1;
                Assert.True(s.WaitFor(() => GameController.Instance.ticketID == (refused ? "0" : won)));
                Assert.Contains(DC + "/txtMsg: " + (refused ? "INVALID CLAIM" : "TICKET CLAIMED"), s.Run("show " + DC + "/txtMsg"));
                // The balance is re-read only after the accepted claim; each refused claim must
                // leave it unchanged.
                if (!refused) balance = Balance(s);
                Assert.Equal(balance, Balance(s));
            }
            // The refused claims print nothing, so there is one claim slip, for the won ticket.
            Assert.Equal(new[] { won + "-CLAIM.txt" }, Slips(s, "CLAIM"));
        }
    }

    [Fact]
    public void CancellingAnUndrawnTicketRefundsItAndPrintsThatTicketsSlip()
    {
        using (var s = Open("DC1"))
        {
            int start = Balance(s);
            // Two tickets of one chip each are placed; only the first is cancelled.
            string first = PlaceTickets(s, DC, "2", "42")[0];
            int stake = UIManager.Instance.curChip;
            ShowTicket(s, DC, first);
            s.Run("click " + DC + "/infoPanel/ticketPage/cancelBtn");
            Assert.True(s.WaitForShown(DC + "/txtMsg: TICKET CANCELLED"));
            // Cancelling refunds only the first ticket's stake, so the balance is the start less
            // the second ticket's chip.
            Assert.Equal(start - stake, Balance(s));
            Assert.Equal(new[] { first + "-CANCEL.txt" }, Slips(s, "CANCEL"));
            // The history reloads after the cancel, and the cancelled ticket's row reads
            // CANCELLED.
            Assert.True(s.WaitForShown("historyContent/" + first + "/child0: " + first));
            Assert.Contains("CANCELLED", s.Run("show " + DC + "/infoPanel/historyPage/historyContent/" + first));
        }
    }

    [Fact]
    public void ClaimAllPaysTodaysWonTicketsAndPrintsTheirSlips()
    {
        using (var s = Open("TC1"))
        {
            // Tickets on single 5 and double 05 both win against 105.
            string[] ids = PlaceTickets(s, TC, "5", "05");
            s.Server.Command("next TC1 105");
            WaitForDraw(s, ids[1]);
            int before = Balance(s);
            s.Run("call Canvas/header Header OpenClaimPopup");
            s.Run("wait 0.5");
            s.Run("call Canvas/header Header ClaimAllTickets");
            Assert.True(s.WaitForShown(TC + "/txtMsg: ALL TICKETS CLAIMED"));
            // The total paid is the sum of win over every ticket the server holds, here just these
            // two.
            int won = s.Server.Data.tickets.Sum(t => t.win);
            Assert.True(won > 0);
            Assert.Equal(before + won, Balance(s));
            // The two all-claim slips may be printed one after the other, so the count is awaited
            // before the names are compared.
            Assert.True(s.WaitFor(() => Slips(s, "ALL_CLAIM").Length == 2));
            Assert.Equal(new[] { ids[0] + "-ALL_CLAIM.txt", ids[1] + "-ALL_CLAIM.txt" }, Slips(s, "ALL_CLAIM"));
        }
    }

    [Fact]
    public void AutoClaimWaitsForTheServerThenPaysAWonTicketAtTheDrawWithItsSlip()
    {
        using (var s = Open("TC1"))
        {
            Toggle box = s.Find("Canvas/header/autoClaimCheckBox").GetComponent<Toggle>();
            Assert.False(box.isOn);
            s.Run("click Canvas/header/autoClaimCheckBox");
            // The checkbox is locked between the click and the server's answer, then unlocked once
            // AUTO CLAIM ENABLED shows.
            Assert.False(box.interactable);
            Assert.True(s.WaitForShown(TC + "/txtMsg: AUTO CLAIM ENABLED"));
            Assert.True(box.interactable);

            string id = PlaceTickets(s, TC, "5", "8")[0];
            s.Server.Command("next TC1 105");
            // The balance is read before the draw so the later check sees exactly the auto-claimed
            // win being added.
            int before = Balance(s);
            WaitForDraw(s, id);
            int win = s.Server.Data.tickets.Single(t => t.id.ToString() == id).win;
            Assert.True(s.WaitFor(() => Balance(s) == before + win));
            Assert.True(s.WaitFor(() => Slips(s, "AUTO_CLAIM").Length > 0, 20));
            // Only the won ticket on 5 gets an auto-claim slip; the ticket on 8 loses against 105.
            Assert.Equal(new[] { id + "-AUTO_CLAIM.txt" }, Slips(s, "AUTO_CLAIM"));

            s.Run("click Canvas/header/autoClaimCheckBox");
            Assert.True(s.WaitForShown(TC + "/txtMsg: AUTO CLAIM DISABLED"));
        }
    }

    [Fact]
    public void AUserWithAutoClaimOnSeesItsCheckboxChecked()
    {
        using (var s = Open("TC1", "lowball", "low"))
        {
            // The lowball user has auto-claim on from login, so the checkbox is ticked without a
            // click.
            Assert.True(UIManager.Instance.AutoClaim);
            Assert.True(s.Find("Canvas/header/autoClaimCheckBox").GetComponent<Toggle>().isOn);
        }
    }

    [Fact]
    public void PaySlipShowsThisRoundsSeats()
    {
        using (var s = Open("DC1"))
        {
            PlaceTickets(s, DC, "7 42");
            int chip = UIManager.Instance.curChip;
            s.Run("call " + DC + " GameDC InfoBtnPressed");
            s.Run("click " + DC + "/infoPanel/paySlipBtn");
            // The pay slip groups this round's seats by kind: 7 under SINGLE, 42 under DOUBLE,
            // each with the chip.
            Assert.True(s.WaitForShown("paySlipPage/paySlipTxt: SINGLE\\n7 : " + chip + " : "));
            Assert.Contains("DOUBLE\\n42 : " + chip + " : ", s.Run("show " + DC + "/infoPanel"));
        }
    }
}
