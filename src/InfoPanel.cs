using System.Collections;
using System.Collections.Generic;
using System.Text;
using Aptitude;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A screen's info panel: the rules page, today's tickets of this game with one ticket's details,
/// and the pay slip. The shown ticket can be claimed or cancelled; the server answers whether it may.
/// </summary>
public class InfoPanel : MonoBehaviour
{
    public GameObject infoPage;
    public GameObject historyPage;
    public Transform historyContent;
    public GameObject historyItemPrefab;
    public Text historyMsgTxt;
    public GameObject ticketPage;
    public Text ticketTxt;
    public GameObject paySlipPage;
    public Text paySlipTxt;
    public Button claimBtn;
    public Button cancelBtn;
    public Button paySlipBtn;

    /// <summary>
    /// How long the ticket list waits for its download.
    /// </summary>
    public float historyTimeout = 10f;

    private IEnumerator waitForHistory;
    private int shownTicketId;
    private readonly SortedDictionary<int, List<PayslipSlot>> paySlip = new SortedDictionary<int, List<PayslipSlot>>();

    void Awake()
    {
        claimBtn.onClick.AddListener(() => SendTicketRequest("claim_ticket"));
        cancelBtn.onClick.AddListener(() => SendTicketRequest("delete"));
        paySlipBtn.onClick.AddListener(() => GameController.Instance.SendPaySlipRequest());
    }

    /// <summary>
    /// Opens the panel on the rules page.
    /// </summary>
    public void OnInfoPressed()
    {
        ShowPage(infoPage);
    }

    /// <summary>
    /// Opens the panel on today's tickets of this game. The list is downloaded again each time
    /// (useDate asks for a refresh of the open list; today is the only date there is yet).
    /// </summary>
    public void OnHistoryPressed(bool useDate)
    {
        ShowPage(historyPage);
        ClearHistoryRows();
        historyMsgTxt.text = "LOADING...";
        if (waitForHistory != null)
        {
            StopCoroutine(waitForHistory);
        }
        // loadData sets totalPages when the download is parsed, so a negative value marks it as
        // still coming. CLAIM is a print type that loadData does not print for.
        GameController.Instance.totalPages = -1;
        GameController.Instance.loadHistory(PrinterJob.PrintType.CLAIM);
        waitForHistory = WaitForHistory();
        StartCoroutine(waitForHistory);
    }

    /// <summary>
    /// Shows the ticket whose row was tapped: its draw, bets, played and won points and its state.
    /// </summary>
    public void GHClicked(string ticketId)
    {
        GameHistory ticket = null;
        foreach (GameHistory history in GameController.Instance.gameHistory)
        {
            if (history.ticketId.ToString() == ticketId)
            {
                ticket = history;
            }
        }
        if (ticket == null)
        {
            return;
        }

        shownTicketId = ticket.ticketId;
        StringBuilder details = new StringBuilder();
        details.AppendLine("TICKET ID : " + ticket.ticketId);
        details.AppendLine("GAME ID : " + ticket.gameId);
        details.AppendLine("TICKET TIME : " + ticket.ticketTime);
        details.AppendLine("DRAW TIME : " + ticket.drawTime);
        details.AppendLine("RESULT : " + ticket.luckyNo);
        ticket.AppendBets(details);
        details.AppendLine("PLAYED : " + ticket.playedChips);
        details.AppendLine("WON : " + ticket.winChips);
        details.Append("STATUS : " + TicketState(ticket));
        ticketTxt.text = details.ToString();
        ticketPage.SetActive(true);
    }

    public void OnCloseInfoDialog()
    {
        if (waitForHistory != null)
        {
            StopCoroutine(waitForHistory);
            waitForHistory = null;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The server's pay slip comes as one call per bet type (1 single, 2 double, 3 triple); the
    /// page lists every type received, one row per seat: seat, stake and prize.
    /// </summary>
    public void ShowPaySlip(int betType, List<PayslipSlot> slots)
    {
        paySlip[betType] = slots;
        StringBuilder rows = new StringBuilder();
        foreach (KeyValuePair<int, List<PayslipSlot>> section in paySlip)
        {
            rows.AppendLine(BetTypeName(section.Key));
            foreach (PayslipSlot slot in section.Value)
            {
                rows.AppendLine(slot.seat + " : " + slot.chip + " : " + slot.winPrize);
            }
        }
        paySlipTxt.text = rows.ToString().TrimEnd();
        ShowPage(paySlipPage);
    }

    /// <summary>
    /// claim_ticket or delete for the shown ticket; the reply reaches the screen through GameController.
    /// </summary>
    private void SendTicketRequest(string cmd)
    {
        ISFSObject data = new SFSObject();
        data.PutLong("ticket_id", shownTicketId);
        SFSConnect.Instance.SendExtensionRequest(cmd, data);
    }

    private void ShowPage(GameObject page)
    {
        gameObject.SetActive(true);
        infoPage.SetActive(page == infoPage);
        historyPage.SetActive(page == historyPage);
        paySlipPage.SetActive(page == paySlipPage);
        ticketPage.SetActive(false);
    }

    private IEnumerator WaitForHistory()
    {
        float waited = 0f;
        while (GameController.Instance.totalPages < 0)
        {
            if (waited > historyTimeout)
            {
                historyMsgTxt.text = "HISTORY NOT AVAILABLE";
                waitForHistory = null;
                yield break;
            }
            waited += Time.deltaTime;
            yield return null;
        }
        ListHistory();
        waitForHistory = null;
    }

    /// <summary>
    /// One row per ticket, named by its ticket id: tapping it reaches GHClicked through
    /// GameHistoryItem and the screen.
    /// </summary>
    private void ListHistory()
    {
        ClearHistoryRows();
        List<GameHistory> tickets = GameController.Instance.gameHistory;
        historyMsgTxt.text = tickets.Count > 0 ? string.Empty : "NO TICKETS TODAY";
        foreach (GameHistory ticket in tickets)
        {
            GameObject row = Instantiate(historyItemPrefab, historyContent);
            row.name = ticket.ticketId.ToString();
            row.SetActive(true);
            GameHistoryItem item = row.GetComponent<GameHistoryItem>();
            row.GetComponent<Button>().onClick.AddListener(item.selectButton);
            row.transform.GetChild(0).GetComponent<Text>().text = ticket.ticketId + "  " + ticket.ticketTime + "  "
                + ticket.playedChips + "  " + ticket.winChips + "  " + TicketState(ticket);
        }
    }

    private void ClearHistoryRows()
    {
        foreach (Transform row in historyContent)
        {
            Destroy(row.gameObject);
        }
    }

    private static string TicketState(GameHistory ticket)
    {
        if (ticket.cancelled)
        {
            return "CANCELLED";
        }
        if (ticket.claimed)
        {
            return "CLAIMED";
        }
        return ticket.winChips > 0 ? "WON" : "PLAYED";
    }

    private static string BetTypeName(int betType)
    {
        switch (betType)
        {
            case 1: return "SINGLE";
            case 2: return "DOUBLE";
            case 3: return "TRIPLE";
            default: return "BET TYPE " + betType;
        }
    }
}
