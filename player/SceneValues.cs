// The short table of values that only a scene would hold and the program's code relies on: array
// lengths tied to another count, and values set on objects that come from placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // "Type.field" -> the array's length in the scene.
    static readonly Dictionary<string, int> ArrayLengthTable = new Dictionary<string, int>
    {
        // Spin 2 Win: its four random buttons (2, 4, 6, 8 seats) and six chips.
        { "GameSpinPrint.secLeftRandom", 4 },
        { "GameSpinPrint.selectedChip", 6 },
        // 16 cards: a random button per count (4, 6, 8, 10 cards) and the chips.
        { "GameJoker16C.secLeftRandom", 4 },
        { "GameJoker16C.selectedChip", 6 },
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
}
