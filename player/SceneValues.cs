// The short table of values that only a scene would hold and the program's code relies on: array
// lengths tied to another count, and values set on objects that come from placeholders.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    // "Type.field" -> the array's length in the scene.
    static readonly Dictionary<string, int> ArrayLengthTable = new Dictionary<string, int>
    {
        // Spin 2 Win: its four random buttons (2, 4, 6, 8 seats) and six chips.
        { "GameSpinPrint.secLeftRandom", 4 },
        { "GameSpinPrint.selectedChip", 6 },
        // 12 cards: the random buttons (4, 6, 8, 10 cards), the chips, the results strip.
        { "GameJoker.secLeftRandom", 4 }, { "GameJoker.selectedChip", 6 }, { "GameJoker.gamePlayHis", 10 },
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
}
