/*
 * Drives the 52 Cards room FC1 through a PlayerSession, mostly checking Game52C.seatBetDict
 * through Stake, and the texts printed by "show". A seat name is the suit digit followed by the
 * card's value index: "00" shows A, "312" shows K, and "05" is the 6 of suit 0. A row such as AK
 * stakes one seat in each suit (012, 112, 212, 312), and a column such as AH stakes the 13 seats
 * of one suit. Each test builds on the balance, limit and stakes that its earlier steps leave, so
 * the numbers in the asserts follow from the steps before them.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// 52 Cards (FC1, Game52C) through the player: seats "suit digit + value", groups AA AJ AQ AK (a
/// value of every suit) and AH AD AC AS (the 13 cards of a suit), chips 1 5 10 50 100 500.
/// </summary>
public class FiftyTwoCardsTests
{
    const string G = "Canvas/Game52C/";

    // Opens FC1 and waits until betting is open with a few seconds to spare.
    static Game52C Open(PlayerSession s)
    {
        var cards = s.OpenGame("FC1").GetComponent<Game52C>();
        Assert.True(s.WaitFor(() => cards.gameTimeR > 6, 25));
        return cards;
    }

    static string Show(PlayerSession s, string path) => s.Run("show " + G + path);

    /// <summary>
    /// A seat with no stake reads as 0 rather than throwing, so a refused bet can be checked as 0.
    /// </summary>
    static int Stake(Game52C cards, string seat) => cards.seatBetDict.TryGetValue(seat, out int v) ? v : 0;

    [Fact]
    public void OpenBuildsThe52SeatsAndShowsTheInitData()
    {
        using (var s = new PlayerSession())
        {
            var cards = s.OpenGame("FC1").GetComponent<Game52C>();
            Assert.Equal(52, Game52C.betButtons.Count);
            Assert.Contains(G + "betButtonContainer/312/valueTxt: K", Show(s, "betButtonContainer"));
            Assert.Contains(G + "betButtonContainer/00/valueTxt: A", Show(s, "betButtonContainer"));
            string shown = s.Run("show");
            Assert.Contains(G + "Balance: 10000", shown);
            Assert.Contains(G + "txtRoomID: 1FC", shown);
            Assert.Matches(@"Canvas/header/hidTxt: \d+FC\d+", shown);
            Assert.Matches(G + @"txtTimer: 00:\d\d", shown);
            string last = s.Server.FindRoom("FC1").Results[0].Lucky;
            // The latest result's text after its first character is a value index, and CardValueI
            // turns it into the card label shown in history slot 0.
            Assert.Contains(G + "gamePlayHis[0]/child0/child0: " + cards.CardValueI[int.Parse(last.Substring(1))], shown);

            // An init that comes again leaves one countdown running.
            Assert.True(s.WaitFor(() => cards.gameTimeR > 7, 25));
            // The init is sent again through the camera's GameController. Over four seconds the
            // clock must fall by three to five, which it would not do if two countdowns ran.
            s.Run("call \"Main Camera\" GameController SendSpawnRequest");
            s.Run("wait 1");
            int left = cards.gameTimeR;
            s.Run("wait 4");
            Assert.InRange(left - cards.gameTimeR, 3, 5);
        }
    }

    [Fact]
    public void ChipsBetOnCardsAndGroupsWithinTheLimitAndTheBalance()
    {
        using (var s = new PlayerSession())
        {
            var cards = Open(s);
            s.Run("click " + G + "chips/chip100");
            s.Run("click " + G + "betButtonContainer/05");
            s.Run("click " + G + "rowButtonPanel/AK");
            // One click on 05 and one on AK stake 100 on five seats, so 500 is in play.
            Assert.Equal(new[] { 100, 100, 100, 100, 100 }, new[] { "05", "012", "112", "212", "312" }.Select(x => Stake(cards, x)));
            Assert.Contains(G + "rowButtonPanel/AK/valueChipG/child0: 100", Show(s, "rowButtonPanel"));
            Assert.Contains(G + "txtInPlay: 500", Show(s, "txtInPlay"));

            // The seat limit (1000): 100 + 500 fits, 500 more does not; nor does the suit holding 05.
            s.Run("click " + G + "chips/chip500");
            s.Run("click " + G + "betButtonContainer/05");
            // 100 + 500 makes 05 600; another 500 would be 1100, over the limit of 1000, so it is
            // refused.
            s.Run("click " + G + "betButtonContainer/05");
            Assert.Contains("alertDialog/msgTxt: MAXIMUM LIMIT REACHED", s.Run("show Canvas/alertDialog"));
            // AH is suit 0, which holds 05 at 600, so the whole column is refused and 01 stays at
            // 0.
            s.Run("click " + G + "columnButtonPanel/AH");
            Assert.Equal(600, Stake(cards, "05"));
            Assert.Equal(0, Stake(cards, "01"));

            // 13 x 500 for a suit: the first fits in 9000, the second not in 2500.
            s.Run("click " + G + "columnButtonPanel/AD");
            Assert.Equal(500, Stake(cards, "111"));
            s.Run("click " + G + "columnButtonPanel/AC");
            Assert.Equal(0, Stake(cards, "20"));
            Assert.Contains("NOT ENOUGH POINTS", s.Run("show Canvas/alertDialog"));
            Assert.Contains(G + "Balance: 2500", Show(s, "Balance"));
            Assert.Contains(G + "txtInPlay: 7500", Show(s, "txtInPlay"));

            // A typed stake replaces the seat's: 600 -> 900 fits the limit and costs 300.
            s.Run("call " + G + "betButtonContainer/05 Button52C numberSelection");
            s.Run("type " + G + "betButtonContainer/05/inputField 900");
            Assert.Equal(900, Stake(cards, "05"));
            Assert.Contains(G + "Balance: 2200", Show(s, "Balance"));

            // A group stake is held to the limit on its own total: 500, 1000, then refused.
            for (int i = 0; i < 3; i++) cards.SendGroupBetRequest("AK", "AK", cards.OnError);
            Assert.Equal(1000, cards.groupBetDict["AK"]);
            Assert.Contains("alertDialog/msgTxt: MAXIMUM LIMIT REACHED", s.Run("show Canvas/alertDialog"));
        }
    }

    [Fact]
    public void RandomClearUndoDoubleAndKeys()
    {
        using (var s = new PlayerSession())
        {
            var cards = Open(s);
            s.Run("click " + G + "chips/chip10");
            for (int i = 0; i < 4; i++)
            {
                s.Run("click " + G + "secLeftRandom[" + i + "]");
                // Each random click with chip 10 adds five seats at 10, giving 5, 10, 15 and then
                // 20 seats.
                Assert.Equal(5 * (i + 1), cards.seatBetDict.Count(x => x.Value == 10));
            }
            s.Run("click " + G + "clearBtn");
            Assert.Empty(cards.seatBetDict);
            Assert.Contains(G + "Balance: 10000", Show(s, "Balance"));

            // Double: 06 (100 -> 200) is doubled and charged, 05 (600 -> 1200) stays under the limit.
            s.Run("click " + G + "chips/chip100");
            s.Run("click " + G + "betButtonContainer/06");
            s.Run("click " + G + "chips/chip500");
            s.Run("click " + G + "betButtonContainer/05");
            // 05 becomes 500 + 100 = 600. Doubling it would make 1200, over the limit, so only 06
            // doubles, and its extra 100 takes 9300 to 9200 with 800 in play.
            s.Run("click " + G + "chips/chip100");
            s.Run("click " + G + "betButtonContainer/05");
            s.Run("key D");
            Assert.Equal(200, Stake(cards, "06"));
            Assert.Equal(600, Stake(cards, "05"));
            Assert.Contains(G + "Balance: 9200", Show(s, "Balance"));
            Assert.Contains(G + "txtInPlay: 800", Show(s, "txtInPlay"));

            // Undo one chip of 05 (the scene wires it to SendClearSingleBetRequest).
            s.Run("call " + G + " Game52C SendClearSingleBetRequest 100 05");
            Assert.Equal(500, Stake(cards, "05"));
            Assert.Contains(G + "betButtonContainer/05/valueChipG/child0: 500", Show(s, "betButtonContainer/05"));

            // Keyboard: the arrow opens the next seat's entry, a typed stake replaces it; C clears.
            s.Run("key RightArrow");
            s.Run("type " + G + "betButtonContainer/06/inputField 70");
            Assert.Equal(70, Stake(cards, "06"));
            s.Run("key C");
            Assert.Empty(cards.seatBetDict);

            // A random bet of the whole balance (20 x 500) is placed in full, without a warning.
            s.Run("click " + G + "chips/chip500");
            s.Run("click " + G + "secLeftRandom[3]");
            Assert.Equal(20, cards.seatBetDict.Count);
            Assert.Contains(G + "Balance: 0", Show(s, "Balance"));
            Assert.DoesNotContain("alertDialog", s.Run("show"));
        }
    }

    [Fact]
    public void BetSavesTheTicketWithGroupIdsAndSeatsAndRepeatPlacesItAgain()
    {
        using (var s = new PlayerSession())
        {
            var cards = Open(s);
            s.Run("click " + G + "chips/chip10");
            s.Run("click " + G + "betButtonContainer/05");
            s.Run("click " + G + "rowButtonPanel/AK");
            s.Run("key Return");
            Assert.True(s.WaitForShown(G + "txtMsg: TICKET SAVED: "));
            var ticket = s.Server.TicketsOf("demo").Single();
            // The ticket holds one seat per bet, the single 05 as well as the four AK seats, and
            // each bet carries the group id FC_GRP1.
            Assert.Equal(new[] { "05", "012", "112", "212", "312" }, ticket.bets.Select(b => string.Join(",", b.seats)));
            Assert.All(ticket.bets, b => Assert.Equal("FC_GRP1", b.group));
            Assert.Contains(G + "txtMsg: TICKET SAVED: " + ticket.id, Show(s, "txtMsg"));
            Assert.Contains(G + "Balance: 9950", Show(s, "Balance"));
            // The slip is read from the session's slips folder, where exactly one file is
            // expected.
            string slip = File.ReadAllText(Directory.GetFiles(Path.Combine(s.Folder, "slips")).Single());
            Assert.Contains("TICKET ID : " + ticket.id, slip);
            Assert.Contains("FC_GRP1 312 : 10", slip);
            Assert.Empty(cards.seatBetDict);

            // R places the saved ticket's five stakes of 10 again, so 50 is in play.
            s.Run("key R");
            Assert.Equal(5, cards.seatBetDict.Count(x => x.Value == 10));
            Assert.Contains(G + "txtInPlay: 50", Show(s, "txtInPlay"));
        }
    }

    [Fact]
    public void TheClockClosesBettingAndTheDrawMarksTheWinAndPaysIt()
    {
        using (var s = new PlayerSession(roundSeconds: 9))
        {
            var cards = s.OpenGame("FC1").GetComponent<Game52C>();
            s.Run("click Canvas/header/autoClaimCheckBox");
            s.Server.Command("power FC1 3");
            // The power ×3 is set before the round starts, and the client must report it and show
            // the power image before betting.
            Assert.True(s.WaitFor(() => cards.powerSpinValue == 3, 25));
            Assert.True(s.Find(G + "wheel/powerSpinImg").activeSelf);
            s.Server.Command("next FC1 05");
            s.Run("click " + G + "chips/chip10");
            s.Run("click " + G + "betButtonContainer/05");
            s.Run("click " + G + "rowButtonPanel/AK");
            s.Run("click " + G + "betButton");
            Assert.True(s.WaitForShown(G + "txtMsg: TICKET SAVED: "));

            // At 5 s the seats close.
            var seat = s.Find(G + "betButtonContainer/16").GetComponent<UnityEngine.UI.Button>();
            Assert.True(s.WaitFor(() => !seat.interactable));
            Assert.Contains("betButtonContainer/16 is not interactable", s.Run("click " + G + "betButtonContainer/16"));
            Assert.Contains(G + "Balance: 9950", Show(s, "Balance"));

            // 05 (the 6 of suit 0) drawn in a x3 round: 10 x 52 x 3, paid at once (auto-claim).
            Assert.True(s.WaitForShown(G + "txtMsg: YOU WIN", 20));
            Assert.True(s.WaitForShown(G + "Result/child0: 6", 1));
            string shown = Show(s, "");
            Assert.Contains(G + "winTxt: 1560", shown);
            Assert.Contains(G + "gamePlayHis[0]/child0/child0: 6", shown);
            // The auto-claimed 1560 is paid at once: 9950 + 1560 = 11510.
            Assert.Contains(G + "Balance: 11510", shown);
            Assert.Equal("winButton", s.Find(G + "betButtonContainer/05").GetComponent<Animator>().CurrentState);
            Assert.True(s.WaitForShown("winDialogPrefab(Clone)/totalWinTxt: 1560", 6));
        }
    }

    [Fact]
    public void CloseGoesBackToTheLobby()
    {
        using (var s = new PlayerSession())
        {
            s.OpenGame("FC1");
            s.Run("call Canvas/header Header CloseTripleChance");
            Assert.True(s.WaitFor(() => s.Find("Canvas/Game52C") == null));
            Assert.True(s.Find("Canvas/lobby").activeInHierarchy);
            Assert.Contains("Canvas/header/titleTxt: LOBBY", s.Run("show Canvas/header"));
            Assert.Empty(Game52C.betButtons);
            // The server's room list must show FC1 with no players once the client has left.
            Assert.True(s.WaitFor(() => s.Server.Command("rooms").Split('\n').First(l => l.StartsWith("FC1")).Contains("players 0")));
        }
    }
}
