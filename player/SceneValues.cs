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
        // Tickets: the auto-claim checkbox starts checked (a Toggle's default; init clears it when off), the info panel's texts and buttons sit on its pages.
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
