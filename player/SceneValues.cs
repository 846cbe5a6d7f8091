// The short table of values that only a scene would hold and the program's code relies on: array
// lengths tied to another count, and values set on objects that come from placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // "Type.field" -> the array's length in the scene.
    static readonly Dictionary<string, int> ArrayLengthTable = new Dictionary<string, int>
    {
        // Roulette: 38 seats ("37" is 00) and five chips.
        { "GameR.BetButtons", 38 },
        { "GameR.selectedChip", 5 },
        // Triple Chance: one random button per count of sec2RandBetChips / sec3RandBetChips; six chips.
        { "Game.secLeftRandom", 7 }, { "Game.secRightRandom", 7 }, { "Game.selectedChip", 6 },
        // Spin 2 Win: its four random buttons (2, 4, 6, 8 seats) and six chips.
        { "GameSpinPrint.secLeftRandom", 4 },
        { "GameSpinPrint.selectedChip", 6 },
        // 12 cards: the random buttons (4, 6, 8, 10 cards), the chips, the results strip.
        { "GameJoker.secLeftRandom", 4 }, { "GameJoker.selectedChip", 6 }, { "GameJoker.gamePlayHis", 10 },
        // 16 cards: a random button per count (4, 6, 8, 10 cards) and the chips.
        { "GameJoker16C.secLeftRandom", 4 },
        { "GameJoker16C.selectedChip", 6 },
        // Double Chance: the chips, the 7 random buttons (sec2RandBetChips), results strip (10 doubles + 10 singles).
        { "GameDC.selectedChip", 6 }, { "GameDC.secLeftRandom", 7 }, { "GameDC.gamePlayHis", 20 }, { "GameDC.spinTime", 10 },
        // 52 cards: a random button per count (5, 10, 15, 20 cards) and the chips.
        { "Game52C.secLeftRandom", 4 }, { "Game52C.selectedChip", 6 },
    };

    static partial void RegisterSceneValues()
    {
        foreach (var entry in ArrayLengthTable)
        {
            EngineHost.ArrayLengths[entry.Key] = entry.Value;
        }
        EngineHost.ComponentAdded += OnComponentAdded;
    }

    static void OnComponentAdded(Component component)
    {
        // Panels the main scene keeps hidden until the code shows them.
        if (component is Header header) header.ClaimPopup.SetActive(false);
        if (component is Aptitude.GameController controller) controller.alertBox.SetActive(false);
        if (component is LobbyCS lobby) lobby.bannerDialog.SetActive(false);
        // Tickets: the auto-claim checkbox starts checked (a Toggle's default; init clears it when off),
        // the info panel's texts and buttons sit on its pages.
        if (component is Header claimHeader) claimHeader.autoClaimCheckBox.isOn = true;
        if (component is InfoPanel info)
        {
            info.historyContent.SetParent(info.historyPage.transform);
            info.historyMsgTxt.transform.SetParent(info.historyPage.transform);
            info.ticketTxt.transform.SetParent(info.ticketPage.transform);
            info.claimBtn.transform.SetParent(info.ticketPage.transform);
            info.cancelBtn.transform.SetParent(info.ticketPage.transform);
            info.paySlipTxt.transform.SetParent(info.paySlipPage.transform);
        }
        // Roulette: the board, its group buttons, the chips, the result tray.
        if (component is GameR roulette) BuildRouletteTable(roulette);
        // Triple Chance: the chips in one bar with their denominations; the right panel holds the
        // triple panel, both with the tab switch (it shows only the current tab from the first frame);
        // the double board and each triple tab are grids ten seats wide; the insufficient-balance boxes hidden.
        if (component is Game tc)
        {
            int[] chips = { 1, 5, 10, 50, 100, 500 };
            for (int i = 0; i < chips.Length; i++)
            {
                tc.selectedChip[i].transform.SetParent(tc.transform.Find("chips"));
                tc.selectedChip[i].GetComponent<HoverButton>().chips = chips[i];
            }
            tc.rightPanel.name = "RightPanel";
            tc.tripleBetContainer.name = "TripleBetPanel";
            tc.tripleBetContainer.transform.SetParent(tc.rightPanel.transform);
            tc.rightPanel.AddComponent<tripleNumberPanelSwitch>();
            tc.tripleBetContainer.AddComponent<tripleNumberPanelSwitch>();
            tc.doubleBetContainer.AddComponent<GridLayoutGroup>().constraintCount = 10;
            for (int i = 0; i < 10; i++)
                tc.tripleBetContainer.transform.Find((i * 100).ToString("000") + "Pan/InnerFrame").gameObject.AddComponent<GridLayoutGroup>().constraintCount = 10;
            tc.insuffBalanceBox.SetActive(false);
            tc.insuffBalanceBoxR.SetActive(false);
        }
        // Spin 2 Win: the seats' container is found as "BetContainer", a seat's first child is its number,
        // the chips (their denominations) side by side in one bar, the status line in the instruction panel.
        if (component is GameSpinPrint stw)
        {
            stw.singleBetContainer.name = "BetContainer";
            int[] chips = { 1, 5, 10, 50, 100, 500 };
            for (int i = 0; i < chips.Length; i++)
            {
                stw.selectedChip[i].GetComponent<HoverButton>().chips = chips[i];
                stw.selectedChip[i].transform.SetParent(stw.transform.Find("chips"));
                stw.selectedChip[i].transform.localPosition = new Vector3(100 * i, 0, 0);
            }
            stw.infoTextMsg.transform.SetParent(stw.instructionPanel.transform);
        }
        if (component is ButtonSTW seat) seat.transform.Find("number").SetAsFirstSibling();
        if (component is GameJoker16C sixteen) SixteenCards(sixteen);
        if (component is Game52C fiftyTwo) FiftyTwoCards(fiftyTwo);
        // 12 cards: the cards "vs" (value 0-2, suit 0-3), each with its image second (the won card's
        // flash); rows (a suit) and columns (a value) with the cards they connect, not placeholders (the
        // screen tells them from cards by a card's component); the chips in a panel of their own.
        if (component is GameJoker jj)
        {
            for (int v = 0; v < 3; v++)
            {
                for (int s = 0; s < 4; s++)
                {
                    Transform card = jj.betButtonContainer.Find(v + "" + s);
                    card.Find("back");
                    card.Find("image");
                }
                JJGroup(jj.columnButtonPanel, "A" + "KQJ"[v], false, v, new[] { v + "0", v + "1", v + "2", v + "3" });
            }
            for (int s = 0; s < 4; s++) JJGroup(jj.rowButtonPanel, "A" + "HDCS"[s], true, s, new[] { "0" + s, "1" + s, "2" + s });
            Transform chips = jj.transform.Find("chipPanel");
            int[] denominations = { 10, 20, 50, 100, 500, 1000 };
            for (int i = 0; i < denominations.Length; i++)
            {
                jj.selectedChip[i].transform.SetParent(chips);
                jj.selectedChip[i].GetComponent<HoverButton>().chips = denominations[i];
            }
        }
        // Double Chance: the chips in a row "chips", named and valued by their denominations; the unused
        // box hidden; seats in rows of 10.
        if (component is GameDC dc)
        {
            int[] chips = { 1, 5, 10, 50, 100, 500 };
            for (int i = 0; i < chips.Length; i++)
            {
                dc.selectedChip[i].name = "chip" + chips[i];
                dc.selectedChip[i].transform.SetParent(dc.transform.Find("chips"));
                dc.selectedChip[i].GetComponent<HoverButton>().chips = chips[i];
            }
            dc.insuffBalanceBox.SetActive(false);
            dc.singleBetContainer.AddComponent<GridLayoutGroup>().constraintCount = 10;
            dc.doubleBetContainer.AddComponent<GridLayoutGroup>().constraintCount = 10;
        }
    }

    static void JJGroup(Transform panel, string name, bool row, int tab, string[] cards)
    {
        GameObject button = new GameObject(name);
        button.transform.SetParent(panel);
        button.AddComponent<UnityEngine.UI.Button>();
        GroupButtonJJ group = button.AddComponent<GroupButtonJJ>();
        group.row = row;
        group.tab = tab;
        group.ConnectButtons = cards;
    }

    static readonly int[] RouletteChips = { 10, 50, 100, 500, 1000 };

    static void BuildRouletteTable(GameR game)
    {
        // Seats "1"-"36" three to a row, then "0" and "37"; BetButtons stays in number order.
        game.buttonContainer.gameObject.AddComponent<GridLayoutGroup>().constraintCount = 3;
        for (int i = 0; i < game.BetButtons.Length; i++)
        {
            int n = (i + 1) % game.BetButtons.Length;
            game.BetButtons[n].name = n.ToString();
            game.BetButtons[n].transform.SetParent(game.buttonContainer);
        }
        foreach (ButtonConnecter.GroupBetType type in Enum.GetValues(typeof(ButtonConnecter.GroupBetType)))
        {
            var group = new GameObject(type.ToString(), typeof(Button));
            group.transform.SetParent(game.midButtonContainer);
            var connecter = group.AddComponent<ButtonConnecter>();
            connecter._groupBetTypes = type;
            connecter.ConnectButtons = Enumerable.Range(1, 36).Where(n => Covers(game, type, n)).Select(n => n.ToString()).ToArray();
        }
        // The chips in a row of their own, 100 apart, hover image and outline off until picked.
        var chips = new GameObject("chips").transform;
        chips.SetParent(game.transform);
        for (int i = 0; i < game.selectedChip.Length; i++)
        {
            game.selectedChip[i].transform.SetParent(chips);
            game.selectedChip[i].transform.localPosition = new Vector3(i * 100, 0, 0);
            game.selectedChip[i].AddComponent<Image>().enabled = false;
            game.selectedChip[i].AddComponent<Outline>().enabled = false;
            game.selectedChip[i].AddComponent<HoverButton>().chips = RouletteChips[i];
        }
        UnityEngine.Object.Destroy(game.chipHightLight.gameObject);
        game.chipHightLight = new GameObject("chipHightLight").transform;
        // The drawn number and its image share the tray that is lowered while the wheel spins.
        var tray = new GameObject("resultPanel").transform;
        tray.SetParent(game.transform);
        game.Result.transform.SetParent(tray);
        game.winNumberI.transform.SetParent(tray);
    }

    static bool Covers(GameR game, ButtonConnecter.GroupBetType type, int n)
    {
        switch (type)
        {
            case ButtonConnecter.GroupBetType.C1: case ButtonConnecter.GroupBetType.C2: case ButtonConnecter.GroupBetType.C3:
                return (n - 1) % 3 == type - ButtonConnecter.GroupBetType.C1;
            case ButtonConnecter.GroupBetType.R1: case ButtonConnecter.GroupBetType.R2: case ButtonConnecter.GroupBetType.R3:
                return (n - 1) / 12 == type - ButtonConnecter.GroupBetType.R1;
            case ButtonConnecter.GroupBetType.FH: return n <= 18;
            case ButtonConnecter.GroupBetType.SH: return n > 18;
            case ButtonConnecter.GroupBetType.RED: return game.redButtonID.Contains(n.ToString());
            case ButtonConnecter.GroupBetType.BLACK: return game.blackButtonID.Contains(n.ToString());
            case ButtonConnecter.GroupBetType.ODD: return n % 2 == 1;
            default: return n % 2 == 0;
        }
    }

    // 16 cards: chips under one parent (HoverButton resets its siblings), seats "vs", rows AH-AS, columns AK-AA.
    static readonly int[] SixteenChips = { 1, 5, 10, 50, 100, 500 };
    static readonly string[] SixteenRows = { "AH", "AD", "AC", "AS" };
    static readonly string[] SixteenColumns = { "AK", "AQ", "AJ", "AA" };

    static void SixteenCards(GameJoker16C game)
    {
        Transform chips = game.transform.Find("chips");
        for (int i = 0; i < SixteenChips.Length; i++)
        {
            game.selectedChip[i].transform.SetParent(chips);
            game.selectedChip[i].AddComponent<HoverButton>().chips = SixteenChips[i];
        }
        for (int i = 0; i < 16; i++) game.betButtonContainer.Find(i / 4 + "" + i % 4);
        for (int i = 0; i < 4; i++)
        {
            SixteenGroup(game.rowButtonPanel, SixteenRows[i], true, i);
            SixteenGroup(game.columnButtonPanel, SixteenColumns[i], false, i);
        }
    }

    // Not a placeholder: asked whether it is a seat (GetComponent<ButtonSC>), it must say no.
    static void SixteenGroup(Transform panel, string name, bool row, int tab)
    {
        var group = Child(panel.gameObject, name);
        group.AddComponent<Button>();
        var script = group.AddComponent<GroupButtonSC>();
        script.row = row;
        script.tab = tab;
        script.ConnectButtons = new string[4];
        for (int i = 0; i < 4; i++) script.ConnectButtons[i] = row ? i + "" + tab : tab + "" + i;
    }

    // 52 cards: chips under one parent; rows AA AJ AQ AK (a value of every suit), columns AH AD AC AS
    // (the 13 cards of a suit), not placeholders (the arrow keys ask a neighbour for its Button52C).
    static readonly int[] FiftyTwoChips = { 1, 5, 10, 50, 100, 500 };
    static readonly string[] FiftyTwoGroups = { "AA", "AJ", "AQ", "AK", "AH", "AD", "AC", "AS" };
    static readonly int[] FiftyTwoTabs = { 0, 10, 11, 12, 0, 1, 2, 3 };

    static void FiftyTwoCards(Game52C game)
    {
        Transform chips = game.transform.Find("chips");
        for (int i = 0; i < FiftyTwoChips.Length; i++)
        {
            game.selectedChip[i].name = "chip" + FiftyTwoChips[i];
            game.selectedChip[i].transform.SetParent(chips);
            game.selectedChip[i].GetComponent<HoverButton>().chips = FiftyTwoChips[i];
        }
        for (int i = 0; i < FiftyTwoGroups.Length; i++)
        {
            var group = Child((i < 4 ? game.rowButtonPanel : game.columnButtonPanel).gameObject, FiftyTwoGroups[i]);
            group.AddComponent<Button>();
            var script = group.AddComponent<GroupBtn52C>();
            script.row = i < 4;
            script.tab = FiftyTwoTabs[i];
        }
    }
}
