// The short table of values that only a scene would hold and the program's code relies on: array
// lengths tied to another count, and values set on objects that come from placeholders.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    // "Type.field" -> the array's length in the scene.
    static readonly Dictionary<string, int> ArrayLengthTable = new Dictionary<string, int>
    {
        // 52 Cards (Game52C): one random button per count of sec2RandBetChips, six chips.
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
        // 52 Cards (Game52C): the chips in their panel, the value groups (A, J, Q, K of every suit) and the suits.
        if (component is Game52C cards)
        {
            int[] chips = { 1, 5, 10, 50, 100, 500 };
            for (int i = 0; i < chips.Length; i++)
            {
                cards.selectedChip[i].name = "chip" + chips[i];
                cards.selectedChip[i].transform.SetParent(cards.transform.Find("chips"));
                cards.selectedChip[i].GetComponent<HoverButton>().chips = chips[i];
            }
            string[] groups = { "AA", "AJ", "AQ", "AK", "AH", "AD", "AC", "AS" };
            int[] tabs = { 0, 10, 11, 12, 0, 1, 2, 3 };
            for (int i = 0; i < groups.Length; i++)
            {
                var group = (i < 4 ? cards.rowButtonPanel : cards.columnButtonPanel).Find(groups[i]).GetComponent<GroupBtn52C>();
                group.row = i < 4;
                group.tab = tabs[i];
            }
        }
    }
}
