using Aptitude;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The bar above the lobby and the games: title, balance, round id and status, close-game and mute buttons, the auto-claim
/// checkbox and the claim-all popup, and the blocker that locks it while betting is closed.
/// </summary>
public class Header : MonoBehaviour
{
    public Text titleTxt;
    public Text balanceTxt;
    public Text hidTxt;
    public Text statusTxt;
    public Text lobbyTxt;
    public Button closeGameBtn;
    public Toggle autoClaimCheckBox;
    public GameObject ClaimPopup;
    public GameObject headerButtonBlocker;

    private bool muted;

    void Start()
    {
        autoClaimCheckBox.onValueChanged.AddListener(OnAutoClaimChanged);
    }

    public void SwitchToLobby()
    {
        titleTxt.text = "LOBBY";
        closeGameBtn.gameObject.SetActive(false);
        headerButtonBlocker.SetActive(false);
    }

    public void SwitchToGame(string roomName)
    {
        titleTxt.text = roomName;
        closeGameBtn.gameObject.SetActive(true);
    }

    public void CloseTripleChance()
    {
        UIManager.Instance.CloseGame();
    }

    public void EnableCloseGameBtn(bool enable)
    {
        closeGameBtn.interactable = enable;
    }

    public void ToggleLoobyFontOpacity(bool enable)
    {
        Color color = lobbyTxt.color;
        color.a = enable ? 1f : 0.5f;
        lobbyTxt.color = color;
    }

    public void Mute()
    {
        muted = !muted;
        AudioManager.Instance.Mute(muted);
    }

    /// <summary>
    /// Asks the server to switch auto-claim; the checkbox stays locked until it answers. A change
    /// made by the server's own reply (init) is not sent back.
    /// </summary>
    public void OnAutoClaimChanged(bool isOn)
    {
        if (isOn == UIManager.Instance.AutoClaim)
        {
            return;
        }
        autoClaimCheckBox.interactable = false;
        ISFSObject data = new SFSObject();
        data.PutBool("auto_claim", isOn);
        SFSConnect.Instance.SendExtensionRequest("auto_claim", data);
    }

    /// <summary>
    /// Today's tickets are fetched again, so the claim picks its tickets from the list as it stands.
    /// </summary>
    public void OpenClaimPopup()
    {
        GameController.Instance.loadHistory(PrinterJob.PrintType.CLAIM);
        ClaimPopup.SetActive(true);
    }

    /// <summary>
    /// Claims every won, unclaimed ticket of today; their ids are kept for the claim slips.
    /// </summary>
    public void ClaimAllTickets()
    {
        ClaimPopup.SetActive(false);
        GameController.Instance.allClaimTickets.Clear();
        foreach (GameHistory ticket in GameController.Instance.gameHistory)
        {
            if (ticket.winChips > 0 && !ticket.claimed && !ticket.cancelled)
            {
                GameController.Instance.allClaimTickets.Add(ticket.ticketId);
            }
        }
        SFSConnect.Instance.SendExtensionRequest("claim_today_tickets", new SFSObject());
    }
}
