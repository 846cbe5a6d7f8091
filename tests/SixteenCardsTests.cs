/*
 * Drives the 16-cards screen (GameJoker16C) through PlayerSession and reads its Text and Image
 * components directly. Seats are named by two digits, value then suit, so "23" is value 2, suit 3;
 * "click" on a row or column spreads the chip over its four seats, while "call ... GroupButtonSC
 * GroupBet" places one stake on the group itself. Tests pick chips by index (0 to 5 for 1, 5, 10,
 * 50, 100, 500) and trace balances from 10000 or a transferred amount. Short rounds make the clock
 * part of the tested behaviour.
 */
using System.IO;
using Aptitude;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// 16 cards (SC1) through the player: seats "vs" (value, suit 0-3), rows AH AD AC AS (a suit's four
/// cards), columns AK AQ AJ AA (a value's four cards); chips 1 5 10 50 100 500.
/// </summary>
public class SixteenCardsTests
{
    const string Screen = "Canvas/Game16C/";

    /// <summary>
    /// Throws if the path is missing or has no Text, which fails the test at that point.
    /// </summary>
    static string Text(PlayerSession s, string path) => s.Find(path).GetComponent<Text>().text;

    // The chip badge of a seat or of a row or column button.
    static string Badge(PlayerSession s, string button) => Text(s, button + "/chipVPrefab(Clone)/child0");

    /// <summary>
    /// This is the game screen's own balance, not the header's.
    /// </summary>
    static string Balance(PlayerSession s) => Text(s, Screen + "Balance");

    /// <summary>
    /// Sprites are compared by asset name, such as "CardValueI[2]" for value 2.
    /// </summary>
    static string Sprite(PlayerSession s, string path) => s.Find(path).GetComponent<Image>().sprite.name;

    /// <summary>
    /// Command outputs are ignored; callers read state afterwards.
    /// </summary>
    static void Do(PlayerSession s, params string[] commands)
    {
        foreach (string command in commands) s.Run(command);
    }

    /// <summary>
    /// A new spin id marks the start of the next round; the wait allows up to 20 seconds.
    /// </summary>
    static void WaitForNextRound(PlayerSession s)
    {
        string round = GameController.Instance.spinID;
        Assert.True(s.WaitFor(() => GameController.Instance.spinID != round, 20));
    }

    [Fact]
    public void OpeningShowsBalanceRoundTimerAndLastCards()
    {
        using (var s = new PlayerSession(roundSeconds: 6))
        {
            // With a 6-second round, waiting 7 seconds lets the draw of card 21 finish before the
            // screen opens, so the history starts with value 2, suit 1.
            s.Server.Command("next SC1 21");
            s.Run("wait 7");
            s.OpenGame("SC1");
            string shown = s.Run("show");
            Assert.Contains("Canvas/header/balanceTxt: 10000", shown);
            Assert.Contains(Screen + "Balance: 10000", shown);
            Assert.Matches("Canvas/header/hidTxt: \\d+SC\\d+", shown);
            Assert.Matches(Screen + "txtRoomID: \\d+SC", shown);
            Assert.Matches(Screen + "txtTimer: \\d\\d", shown);
            // The ring can start empty, so its fill is polled until it grows.
            Assert.True(s.WaitFor(() => Timer.Instance.timerImg.fillAmount > 0f, 5));
            Assert.Equal("CardValueI[2]", Sprite(s, Screen + "gamePlayHis[0]/child0"));
            Assert.Equal("CardSuiteI[1]", Sprite(s, Screen + "gamePlayHis[0]/child1"));
            Assert.Matches(Screen + "gamePlayHis\\[0\\]/child3: \\d\\d:\\d\\d:\\d\\d", shown);
        }
    }

    [Fact]
    public void BetsOnCardsRowsAndColumnsWithLimitAndBalanceRefusals()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            // 10000 - 8500 leaves 1500.
            s.Server.Command("transfer_points demo -8500");
            s.OpenGame("SC1");
            s.Run("click selectedChip[5]");
            // A row spread costs four chips: 2000 of 1500 is refused, nothing changes.
            s.Run("click AH");
            // The 500 spread over the AH row is 2000 against 1500. The refusal places nothing, and
            // seat 00 keeps its "Play" badge.
            Assert.Equal("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR", Text(s, "Canvas/alertDialog/msgTxt"));
            Assert.Equal("1500", Balance(s));
            Assert.Equal("Play", Badge(s, "00"));
            Do(s, "click Canvas/alertDialog/okBtn", "click selectedChip[2]", "click AC",
                "call AK GroupButtonSC GroupBet");
            // AC spreads 10 over 02, 12, 22 and 32 (40) and AK takes one 10 as a group stake: 1500
            // - 50 = 1450.
            Assert.Equal("10", Badge(s, "02"));
            Assert.Equal("10", Badge(s, "32"));
            Assert.Equal("10", Badge(s, "AC"));
            Assert.Equal("10", Badge(s, "AK"));
            Assert.Equal("1450", Balance(s));
            Do(s, "click selectedChip[5]", "click 23", "click 23", "click selectedChip[2]", "click 23");
            // Two 500s reach 1000 on 23; the next 10 is refused as over the limit. 1450 - 1000 =
            // 450, and in play is 40 + 10 + 1000 = 1050.
            Assert.Equal("1000", Badge(s, "23"));
            Assert.Equal("MAXIMUM LIMIT REACHED", Text(s, "Canvas/alertDialog/msgTxt"));
            Assert.Equal("450", Balance(s));
            Assert.Equal("1050", Text(s, Screen + "txtInPlay"));
        }
    }

    [Fact]
    public void RandomUndoDoubleClearAndRepeatWithKeys()
    {
        using (var s = new PlayerSession(roundSeconds: 10))
        {
            s.OpenGame("SC1");
            Do(s, "click selectedChip[2]", "click secLeftRandom[0]");
            // The first random button with the 10 chip stakes four seats: 10000 - 40 = 9960, and C
            // returns it all.
            Assert.Equal(4, GameObject.FindObjectOfType<GameJoker16C>().seatBetDict.Count);
            Assert.Equal("9960", Balance(s));
            s.Run("key c");
            Assert.Equal("10000", Balance(s));
            Do(s, "click 23", "click 23", "call Canvas/Game16C GameJoker16C SendClearSingleBetRequest 10 23");
            // Two clicks put 20 on 23 and the direct undo of 10 leaves 10.
            Assert.Equal("10", Badge(s, "23"));
            Do(s, "call AA GroupButtonSC GroupBet", "key d");
            // D doubles both 23 and the AA group stake to 20, so 40 is spent.
            Assert.Equal("20", Badge(s, "23"));
            Assert.Equal("9960", Balance(s));
            s.Run("key Return");
            Assert.True(s.WaitForShown("TICKET SAVED"));
            WaitForNextRound(s);
            // After the round changes, R repeats the saved ticket: 20 on 23 and 20 on AA, 40 in
            // play.
            s.Run("key r");
            Assert.Equal("20", Badge(s, "23"));
            Assert.Equal("20", Badge(s, "AA"));
            Assert.Equal("40", Text(s, Screen + "txtInPlay"));
        }
    }

    [Fact]
    public void SubmittedTicketIsSavedPrintedAndChargedByTheServer()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            s.OpenGame("SC1");
            Do(s, "click selectedChip[2]", "click 23", "call AH GroupButtonSC GroupBet", "click betButton");
            // A fresh session's first ticket id is 1000001 here, and the second is 1000002.
            Assert.True(s.WaitForShown(Screen + "txtMsg: TICKET SAVED: 1000001"));
            Assert.Equal("9980", Balance(s));
            // The server's user list agrees with the screen, so the 20 was charged on the server
            // side.
            Assert.Contains("demo balance 9980", s.Server.Command("users"));
            Assert.Single(GameController.Instance.multiBetHistory);
            string slip = File.ReadAllText(Directory.GetFiles(Path.Combine(s.Folder, "slips"))[0]);
            Assert.Contains("SC_GRP1 23 : 10", slip);
            // The AH group stake prints as one line naming its four seats.
            Assert.Contains("SC_GRP4 00,10,20,30 : 10", slip);
            // In play resets to 0 once the ticket is saved.
            Assert.Equal("0", Text(s, Screen + "txtInPlay"));
            // A board of group bets alone lights Bet too.
            Do(s, "call AK GroupButtonSC GroupBet", "call AS GroupButtonSC GroupBet", "click betButton");
            Assert.True(s.WaitForShown(Screen + "txtMsg: TICKET SAVED: 1000002"));
            Assert.Equal("9960", Balance(s));
        }
    }

    [Fact]
    public void ClockClosesBettingAndAPowerWinShowsItsDialogAndBalance()
    {
        // The reveal takes 12 s on the screen: the next draw must come later.
        using (var s = new PlayerSession(roundSeconds: 7, revealSeconds: 6))
        {
            // The room is put into a 2X power mode before the game opens; the new round shows it.
            s.Server.Command("power SC1 2");
            s.OpenGame("SC1");
            s.Run("click Canvas/header/autoClaimCheckBox");
            WaitForNextRound(s);
            // The new round shows its own power mode.
            Assert.True(s.Find(Screen + "wheel/powerSpinImg").activeSelf);
            s.Server.Command("next SC1 23");
            Do(s, "click selectedChip[2]", "click 23", "click betButton");
            // Seat 12 and Bet are both expected disabled once the clock shuts betting.
            Assert.True(s.WaitFor(() => !s.Find("betButton").GetComponent<Button>().interactable
                && !s.Find("12").GetComponent<Button>().interactable, 8));
            Assert.True(s.WaitForShown(Screen + "windialog2X/powerSpinTxt: 2X", 25));
            // The 10 staked on 23 wins 320 under 2X: 10000 - 10 + 320 = 10310.
            Assert.Contains(Screen + "windialog2X/winTxt: 320", s.Run("show"));
            Assert.Equal("CardValueI[2]", Sprite(s, Screen + "Result/child0"));
            Assert.Equal("CardSuiteI[3]", Sprite(s, Screen + "Result/child1"));
            Assert.True(s.Find(Screen + "highlight/frame").activeSelf);
            Assert.Equal("CardValueI[2]", Sprite(s, Screen + "gamePlayHis[0]/child0"));
            Assert.Equal("10310", Balance(s));
        }
    }

    [Fact]
    public void EscapeClosesTheGameBackToTheLobbyAndItOpensAgain()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            s.OpenGame("SC1");
            s.Run("key Escape");
            // The closed screen is detected by its bet button container being gone.
            Assert.True(s.WaitFor(() => s.Find("Canvas/lobby").activeSelf && s.Find(Screen + "betButtonContainer") == null));
            Assert.Empty(GameJoker16C.betButtons);
            s.Run("call Canvas/lobby LobbyCS gamePlayBtnPressed SC1");
            Assert.True(s.WaitForShown(Screen + "Balance: 10000"));
            Assert.Equal(16, GameJoker16C.betButtons.Count);

            // An init that comes again leaves one countdown running.
            GameJoker16C game = GameObject.FindObjectOfType<GameJoker16C>();
            // Waiting for more than 7 seconds left keeps the 5-second measurement inside one
            // round; two countdowns would take about 8 off.
            Assert.True(s.WaitFor(() => game.gameTimeR > 7, 25));
            Do(s, "call \"Main Camera\" GameController SendSpawnRequest", "wait 1");
            int left = game.gameTimeR;
            s.Run("wait 4");
            Assert.InRange(left - game.gameTimeR, 3, 5);
        }
    }

    [Fact]
    public void DoubleChargesTheSeatsItDoublesAndKeepsOnesAtTheLimit()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            s.OpenGame("SC1");
            // 10 on 33 and two 500s on 00 cost 1010. Double then takes 10 more for 33 and leaves
            // 00 at the 1000 limit, so 10000 - 1020 = 8980.
            Do(s, "click selectedChip[2]", "click 33", "click selectedChip[5]", "click 00", "click 00",
                "click doubleUpBtn");
            Assert.Equal("1000", Badge(s, "00"));
            Assert.Equal("20", Badge(s, "33"));
            Assert.Equal("8980", Balance(s));
            Assert.Equal("1020", Text(s, Screen + "txtInPlay"));
            Assert.Equal("MAXIMUM LIMIT REACHED", Text(s, Screen + "txtMsg"));
            // A group's own stake keeps to the same limit: a third 500 on AS is refused.
            Do(s, "call AS GroupButtonSC GroupBet", "call AS GroupButtonSC GroupBet", "call AS GroupButtonSC GroupBet");
            // Two group stakes of 500 reach 1000 on AS and the third is refused: 8980 - 1000 =
            // 7980.
            Assert.Equal("1000", Badge(s, "AS"));
            Assert.Equal("MAXIMUM LIMIT REACHED", Text(s, "Canvas/alertDialog/msgTxt"));
            Assert.Equal("7980", Balance(s));
        }
    }

    [Fact]
    public void RandomBetsPlaceWhatTheBalanceCoversAndWarnOnlyWhenShort()
    {
        using (var s = new PlayerSession(roundSeconds: 20))
        {
            // 10000 - 9900 leaves 100.
            s.Server.Command("transfer_points demo -9900");
            s.OpenGame("SC1");
            // Six cards at 10 cost 60, which 100 covers, so no alert.
            Do(s, "click selectedChip[2]", "click secLeftRandom[1]");
            Assert.False(s.Find("Canvas/alertDialog").activeSelf);
            // Ten cards replace the six: their 60 comes back first.
            s.Run("click secLeftRandom[3]");
            Assert.False(s.Find("Canvas/alertDialog").activeSelf);
            Assert.Equal("0", Balance(s));
            Assert.Equal(10, GameObject.FindObjectOfType<GameJoker16C>().seatBetDict.Count);
            // Four cards at 50 need 200. The 100 from the ten seats comes back first, which covers
            // only two, so two seats are placed, the balance is 0, and the alert shows.
            Do(s, "click selectedChip[3]", "click secLeftRandom[0]");
            Assert.True(s.Find("Canvas/alertDialog").activeSelf);
            Assert.Equal(2, GameObject.FindObjectOfType<GameJoker16C>().seatBetDict.Count);
            Assert.Equal("0", Balance(s));
        }
    }
}
