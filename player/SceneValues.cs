// The short table of values that only a scene would hold and the program's code relies on: array
// lengths tied to another count, and values set on objects that come from placeholders.
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    // "Type.field" -> the array's length in the scene.
    static readonly Dictionary<string, int> ArrayLengthTable = new Dictionary<string, int>
    {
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
    }
}
