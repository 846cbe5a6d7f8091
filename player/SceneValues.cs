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
        // Triple Chance: one random button per count of sec2RandBetChips / sec3RandBetChips; six chips.
        { "Game.secLeftRandom", 7 }, { "Game.secRightRandom", 7 }, { "Game.selectedChip", 6 },
        // Spin 2 Win: its four random buttons (2, 4, 6, 8 seats) and six chips.
        { "GameSpinPrint.secLeftRandom", 4 },
        { "GameSpinPrint.selectedChip", 6 },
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
    }
}
