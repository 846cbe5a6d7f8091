// The short table of values that only a scene would hold and the program's code relies on: array
// lengths tied to another count, and values set on objects that come from placeholders.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    // "Type.field" -> the array's length in the scene.
    static readonly Dictionary<string, int> ArrayLengthTable = new Dictionary<string, int>
    {
        // Double Chance: chips, the 7 random buttons of sec2RandBetChips, results strip (10 doubles + 10 singles)
        { "GameDC.selectedChip", 6 }, { "GameDC.secLeftRandom", 7 }, { "GameDC.gamePlayHis", 20 }, { "GameDC.spinTime", 10 },
    };

    static partial void RegisterSceneValues()
    {
        foreach (var entry in ArrayLengthTable)
        {
            EngineHost.ArrayLengths[entry.Key] = entry.Value;
        }
        EngineHost.ComponentAdded += OnComponentAdded;
    }

    // A screen's chip buttons in one row ("chips") under it, named and valued by their denominations.
    static void Chips(GameObject game, GameObject[] chips, int[] values)
    {
        var row = new GameObject("chips");
        row.transform.SetParent(game.transform);
        for (int i = 0; i < chips.Length; i++)
        {
            chips[i].name = "chip" + values[i];
            chips[i].transform.SetParent(row.transform);
            chips[i].AddComponent<HoverButton>().chips = values[i];
        }
    }

    static void OnComponentAdded(Component component)
    {
        // Panels the main scene keeps hidden until the code shows them.
        if (component is Header header) header.ClaimPopup.SetActive(false);
        if (component is Aptitude.GameController controller) controller.alertBox.SetActive(false);
        if (component is LobbyCS lobby) lobby.bannerDialog.SetActive(false);
        // Double Chance: the chips in one row with their denominations, the unused box hidden, seats in rows of 10.
        if (component is GameDC dc)
        {
            Chips(dc.gameObject, dc.selectedChip, new[] { 1, 5, 10, 50, 100, 500 });
            dc.insuffBalanceBox.SetActive(false);
            dc.singleBetContainer.AddComponent<UnityEngine.UI.GridLayoutGroup>().constraintCount = 10;
            dc.doubleBetContainer.AddComponent<UnityEngine.UI.GridLayoutGroup>().constraintCount = 10;
        }
    }
}
