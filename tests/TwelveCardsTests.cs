/*
 * Drives the JJ1 card game end to end through a PlayerSession, which scripts clicks, keys and
 * calls against the UI and gives the tests its server for setting up rounds and reading tickets.
 * Each test opens its own session with 12-second rounds and disposes of it, so no balance or
 * ticket carries over between tests. The helpers open the game with enough betting time left, run
 * command lists in order, and read the alert text and card sprite names that the assertions
 * compare. The balance and in-play sums checked below follow from the chip values and the stakes
 * placed.
 */
using System.IO;
using System.Linq;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// 12 cards (JJ1, GameJoker) through the player: cards "vs" (value 0-2, suit 0-3), rows AH AD AC AS
/// (a suit) and columns AK AQ AJ (a value); chips selectedChip[0..5] are 10 20 50 100 500 1000.
/// </summary>
public class TwelveCardsTests
{
    // Opens JJ1 with time left to bet: a join in the last seconds waits for the next round.
    static GameJoker Open(PlayerSession session, string user = "demo", string password = "demo123")
    {
        GameJoker jj = session.OpenGame("JJ1", user, password).GetComponent<GameJoker>();
        string round = GameController.Instance.spinID;
        // With fewer than 8 seconds left, the helper waits up to 20 seconds for a new spinID so
        // that a test's bets are not cut off when betting closes; the assertion fails the test if
        // no new round starts.
        if (jj.gameTimeR < 8) Assert.True(session.WaitFor(() => GameController.Instance.spinID != round, 20));
        return jj;
    }

    /// <summary>
    /// Commands run one after another, so a chip selection must come before the clicks that use it.
    /// </summary>
    static void Play(PlayerSession session, params string[] commands)
    {
        foreach (string command in commands) session.Run(command);
    }

    /// <summary>
    /// An empty string means no alert is showing, so tests can assert that no alert appeared
    /// without checking for null.
    /// </summary>
    static string Alert() => UIManager.Instance.alertDialog.activeSelf ? UIManager.Instance.alertDialog.GetComponent<AlertDialog>().msgTxt.text : "";

    /// <summary>
    /// Child 0 of a result card holds the value image and child 1 holds the suit image, as the
    /// CardValueI and CardSuiteI checks below show.
    /// </summary>
    static string Sprite(Transform card, int child) => card.GetChild(child).GetComponent<Image>().sprite.name;

    [Fact]
    public void OpensWithBalanceRoundTimerAndTheLastResultsAsCards()
    {
        using (var session = new PlayerSession(roundSeconds: 12))
        {
            GameJoker jj = session.OpenGame("JJ1").GetComponent<GameJoker>();
            Assert.Equal("10000", jj.Balance.text);
            Assert.Contains("JJ", GameController.Instance.spinID);
            // The server's newest result, Results[0], is a two-character card that must match the
            // first history slot: its first character is the value and its second is the suit.
            string lucky = session.Server.FindRoom("JJ1").Results[0].Lucky;
            Assert.Equal("CardValueI[" + lucky[0] + "]", Sprite(jj.gamePlayHis[0], 0));
            Assert.Equal("CardSuiteI[" + lucky[1] + "]", Sprite(jj.gamePlayHis[0], 1));
            string timer = jj.txtTimer.text;
            Assert.True(session.WaitFor(() => jj.txtTimer.text != timer, 3));

            // An init that comes again leaves one countdown running.
            Assert.True(session.WaitFor(() => jj.gameTimeR > 7, 20));
            Play(session, "call \"Main Camera\" GameController SendSpawnRequest", "wait 1");
            int left = jj.gameTimeR;
            session.Run("wait 4");
            // One countdown drops about 4 over 4 seconds; a second timer started by the repeated
            // init would roughly double the drop, past the range of 3 to 5.
            Assert.InRange(left - jj.gameTimeR, 3, 5);
        }
    }

    [Fact]
    public void BetsOnACardAGroupAndARowOrColumnSpreadOverItsCardsWithinLimitAndBalance()
    {
        using (var session = new PlayerSession(roundSeconds: 12))
        {
            GameJoker jj = Open(session);
            // Trace at 100 a chip: 01 gets 100, AD is recorded once as a 100 group stake, and AK
            // puts 100 on each of 00 to 03, so 01 reaches 200 and 600 is in play.
            Play(session, "click selectedChip[3]", "click 01", "call AD GroupButtonJJ GroupBet", "click AK");
            Assert.Equal(200, jj.seatBetDict["01"]);
            Assert.Equal(new[] { 100, 200, 100, 100 }, new[] { "00", "01", "02", "03" }.Select(s => jj.seatBetDict[s]));
            Assert.Equal(100, jj.groupBetDict["AD"]);
            Assert.Contains("AK/chipVPrefab(Clone)/child0: 100", session.Run("show AK"));
            Assert.Equal("600", jj.txtInPlay.text);
            Assert.Equal("9400", jj.Balance.text);

            Play(session, "click selectedChip[5]", "click 01");
            // Adding 1000 to 01's 200 would pass the seat limit, so the bet is refused and 01
            // stays at 200.
            Assert.Equal(Constants.MAX_LIMIT_REACHED, Alert());
            // Repeating the AD group bet at 1000 leaves it at 100.
            session.Run("call AD GroupButtonJJ GroupBet");
            Assert.Equal(100, jj.groupBetDict["AD"]);
            Play(session, "click AQ", "click AJ");
            // AQ and AJ each put 1000 on four cards: 9400 - 8000 = 1400.
            Assert.Equal("1400", jj.Balance.text);
            session.Run("click AH");
            // AH needs 4000 against a balance of 1400, so it places nothing, not even a part, and
            // the balance is unchanged.
            Assert.StartsWith(Constants.NOT_ENOUGH_POINTS, Alert());
            Assert.Equal(200, jj.seatBetDict["01"]);
            Assert.Equal("1400", jj.Balance.text);

            // A typed stake replaces the card's: 200 -> 900 fits the limit and costs 700.
            Play(session, "call 01 ButtonJJ numberSelection", "type 01/inputField 900");
            Assert.Equal(900, jj.seatBetDict["01"]);
            Assert.Equal("700", jj.Balance.text);
        }
    }

    [Fact]
    public void RandomClearUndoDoubleRepeatAndTheKeyboard()
    {
        using (var session = new PlayerSession(roundSeconds: 12))
        {
            GameJoker jj = Open(session);
            int[] counts = { 4, 6, 8, 10 };
            for (int i = 0; i < 4; i++)
            {
                session.Run("click secLeftRandom[" + i + "]");
                // Each random click replaces the earlier pick instead of adding to it, since the
                // count is exact and the balance drops by only count × 10.
                Assert.Equal(counts[i], jj.seatBetDict.Count(k => k.Value == 10));
                Assert.Equal((10000 - counts[i] * 10).ToString(), jj.Balance.text);
            }
            session.Run("click clearBtn");
            Assert.Empty(jj.seatBetDict);
            Assert.Equal("10000", jj.Balance.text);

            // With the 50 chip, 12 reaches 100 and 13 reaches 50; removing 50 from each leaves 12
            // at 50 and keeps 13 in the dictionary with 0.
            Play(session, "click selectedChip[2]", "click 12", "click 12", "click 13",
                "call GameJJ_PS GameJoker SendClearSingleBetRequest 50 12",
                "call GameJJ_PS GameJoker SendClearSingleBetRequest 50 13");
            Assert.Equal(50, jj.seatBetDict["12"]);
            Assert.Equal(0, jj.seatBetDict["13"]);
            // Doubling skips the zero stake, so only 50 more is spent: 10000 - 100 = 9900.
            session.Run("click doubleUpBtn");
            Assert.Equal(100, jj.seatBetDict["12"]);
            Assert.Equal("9900", jj.Balance.text);

            // Keyboard: a selected card takes the shortcuts; Return sends the ticket (the undone card's 0
            // stake too), R repeats it.
            Play(session, "click 12", "key D");
            Assert.Equal(300, jj.seatBetDict["12"]);
            session.Run("key Return");
            Assert.True(session.WaitFor(() => jj.txtMsg.text.StartsWith(Constants.TICKET_SAVED)));
            Play(session, "click 20", "key R");
            // Repeat throws away the unsent 50 on 20 and places the last ticket's 300 again: 9700
            // - 300 = 9400.
            Assert.Equal(300, jj.seatBetDict["12"]);
            Assert.False(jj.seatBetDict.ContainsKey("20"));
            Assert.Equal("9400", jj.Balance.text);
            session.Run("key C");
            Assert.Empty(jj.seatBetDict);
            // Clearing refunds only the unsent 300; the submitted ticket's 300 stays spent.
            Assert.Equal("9700", jj.Balance.text);
        }
    }

    [Fact]
    public void SubmitsTheTicketWithItsGroupsPrintsItAndTakesTheServersBalance()
    {
        using (var session = new PlayerSession(roundSeconds: 12))
        {
            GameJoker jj = Open(session);
            Play(session, "click selectedChip[3]", "click 01", "call AD GroupButtonJJ GroupBet", "click betButton");
            Assert.True(session.WaitFor(() => jj.txtMsg.text.StartsWith(Constants.TICKET_SAVED)));
            var ticket = session.Server.TicketsOf("demo").Single();
            Assert.Equal(Constants.TICKET_SAVED + ticket.id, jj.txtMsg.text);
            // A single card is sent as GRP1 and the AD row as GRP3 over 01, 11 and 21 with one 100
            // stake, which is why only 200 leaves the balance.
            Assert.Equal(new[] { "GRP1:01:100", "GRP3:01,11,21:100" },
                ticket.bets.Select(b => b.group + ":" + string.Join(",", b.seats) + ":" + b.stake));
            Assert.Equal("9800", jj.Balance.text);
            Assert.Equal("0", jj.txtInPlay.text);
            // Printing writes exactly one slip file into the session folder's slips directory.
            string slip = File.ReadAllText(Directory.GetFiles(Path.Combine(session.Folder, "slips")).Single());
            Assert.Contains("TICKET ID : " + ticket.id, slip);
            Assert.Contains("GRP3 01,11,21 : 100", slip);
        }
    }

    [Fact]
    public void TheClockClosesBettingThenTheCardWinsAndTheNextRoundShowsItsPower()
    {
        using (var session = new PlayerSession(roundSeconds: 12))
        {
            GameJoker jj = Open(session, "lowball", "low");
            // The server is told to draw card 01 next with power 3, so the payout and the power
            // image are fixed in advance.
            session.Server.Command("next JJ1 01");
            session.Server.Command("power JJ1 3");
            Play(session, "click 01", "call AD GroupButtonJJ GroupBet", "click betButton");
            Assert.True(session.WaitFor(() => jj.txtMsg.text.StartsWith(Constants.TICKET_SAVED)));
            session.Run("click 02");
            // With 10 chips, the ticket costs 20 and the unsent 02 bet costs 10, leaving 20, so
            // this user started with 50.
            Assert.Equal("20", jj.Balance.text);
            Assert.True(session.WaitFor(() => jj.gameTimeR <= 4, 12));
            // When betting closes, the unsent 02 stake returns (20 + 10 = 30) and later clicks
            // place nothing.
            Assert.Equal("30", jj.Balance.text);
            session.Run("click 02");
            Assert.Empty(jj.seatBetDict);

            string round = GameController.Instance.spinID;
            Assert.True(session.WaitFor(() => GameController.Instance.spinID != round, 12));
            // The win is credited when the new round starts: 30 + 160 = 190.
            Assert.Equal("190", jj.Balance.text);
            Assert.True(jj.wheel.GetComponent<WheelJJ>().powerSpinImg.gameObject.activeSelf);
            // Power 3 shows as sprite index 2.
            Assert.Equal("powerValSprite[2]", jj.wheel.GetComponent<WheelJJ>().powerSpinImg.sprite.name);

            Assert.True(session.WaitFor(() => jj.winDialogJJ.gameObject.activeSelf, 14));
            Assert.Equal("160", jj.winDialogJJ.winTxt.text);
            Assert.Equal("CardValueI[0]", Sprite(jj.Result, 0));
            Assert.Equal("CardSuiteI[1]", Sprite(jj.Result, 1));
            Assert.Equal("CardValueI[0]", Sprite(jj.gamePlayHis[0], 0));
            Assert.Equal("CardSuiteI[1]", Sprite(jj.gamePlayHis[0], 1));
            // Only the winning card gets a SpriteChangeJJ highlight; the losing card with a bet
            // gets none.
            Assert.Single(session.Find("01/image").GetComponents<SpriteChangeJJ>());
            Assert.Empty(session.Find("02/image").GetComponents<SpriteChangeJJ>());
            Assert.Equal(Constants.YOU_WIN, jj.txtMsg.text);
        }
    }

    [Fact]
    public void ClosesBackToTheLobby()
    {
        using (var session = new PlayerSession(roundSeconds: 12))
        {
            session.OpenGame("JJ1");
            // The short wait lets the game object be destroyed before the lobby and the static
            // button list are checked.
            Play(session, "call Canvas/header Header CloseTripleChance", "wait 0.1");
            Assert.True(session.Find("Canvas/lobby").activeInHierarchy);
            Assert.Null(session.Find("GameJJ_PS"));
            // betButtons is static, so it has to be emptied on close or the next game opened would
            // keep the old entries.
            Assert.Empty(GameJoker.betButtons);
        }
    }

    // Faults of the rules: a random bet over half the balance, a double past a seat's limit, a repeat
    // of a ticket's group stakes.
    [Fact]
    public void RandomOverHalfTheBalanceDoublePastTheLimitAndRepeatOfGroups()
    {
        using (var session = new PlayerSession(roundSeconds: 12))
        {
            GameJoker jj = Open(session);
            Play(session, "click selectedChip[5]", "click secLeftRandom[2]");
            Assert.Equal(8, jj.seatBetDict.Count);
            Assert.Equal("", Alert());
            // The random pick at 1000 takes 8 cards even though that is more than half the
            // balance: 10000 - 8000 = 2000, and no alert is shown.
            Assert.Equal("2000", jj.Balance.text);
            session.Run("click clearBtn");

            // 00 gets 500 + 100 = 600, 01 gets 100 and the AS group gets 100 before doubling.
            Play(session, "click selectedChip[4]", "click 00", "click selectedChip[3]", "click 00", "click 01",
                "call AS GroupButtonJJ GroupBet", "click doubleUpBtn");
            // Doubling 00 to 1200 would pass the seat limit, so 00 stays at 600, while 01 and AS
            // double to 200.
            Assert.Equal(600, jj.seatBetDict["00"]);
            Assert.Equal(200, jj.seatBetDict["01"]);
            Assert.Equal(200, jj.groupBetDict["AS"]);
            // 10000 - (600 + 200 + 200) = 9000.
            Assert.Equal("9000", jj.Balance.text);

            session.Run("click betButton");
            Assert.True(session.WaitFor(() => jj.txtMsg.text.StartsWith(Constants.TICKET_SAVED)));
            session.Run("click rebetBtn");
            Assert.Equal(200, jj.groupBetDict["AS"]);
            // Rebet places the whole last ticket again, the AS group stake included: 9000 - 1000 =
            // 8000.
            Assert.Equal("8000", jj.Balance.text);
        }
    }
}
