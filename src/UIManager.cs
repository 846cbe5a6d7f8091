/*
 * Holds the main scene's panels and, while a room is open, the one game screen it built for it.
 * OpenGame turns a room name into a pack asset and a screen type, copies the asset under this
 * object, adds the screen and keeps it as centre; CloseGame undoes that and shows the lobby again.
 * Between the two, the per-game calls and server replies are forwarded to centre or its info
 * panel, and each forward does nothing while there is none. The static Instance is looked up with
 * FindObjectOfType and cached once found.
 */
using System.Collections.Generic;
using Aptitude;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene's panels and the open game screen. Server replies that GameController receives
/// reach the open screen through here; a room join opens its screen from the downloaded pack.
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// The kind of game the open screen plays; OpenGame sets it from the room name and CloseGame
    /// leaves it as it was.
    /// </summary>
    public enum GameType
    {
        JEETO,
        DOUBLE_CHANCE_P,
        GameS2W_P,
        GameJJ,
        GameJJ16C,
        GameJJ52C,
        RT1,
        AB1
    }

    public GameObject login;
    public GameObject signupPanel;
    public GameObject lobby;
    public GameObject header;
    public GameObject bulletinBoard;
    public GameObject alertDialog;
    public GameObject passwordDialog;
    public GameObject frontPanel;
    public GameObject retryConPanel;
    public GameObject balanceCoinAnim;
    public ParticleSystem winPS;
    public Image lobbyTab;
    public Sprite lobbyTabOn;
    public Sprite lobbyTabOff;
    public PrinterJob printJob;

    public bool Print;
    public bool claimPrint;
    public bool cancelPrint;
    public bool AutoClaim;
    /// <summary>
    /// True only from OpenGame's success until CloseGame.
    /// </summary>
    public bool GameActive;
    public INPUT_TYPE inputType;
    public GameType gameType;

    /// <summary>
    /// Both are set by OpenGame and back to null after CloseGame, so callers must check them in the
    /// lobby.
    /// </summary>
    public GameObject game { get; private set; }
    public GameObject infoPanel { get; private set; }
    private GameCentre centre;

    private static UIManager uiManager;

    public static UIManager Instance
    {
        get
        {
            if (uiManager == null)
            {
                // When no UIManager is in the scene this stays null and the search is repeated on
                // the next call.
                uiManager = FindObjectOfType<UIManager>();
            }
            return uiManager;
        }
    }

    public int curChip
    {
        // Reads 0 with no screen open, and a value set then is dropped.
        get { return centre != null ? centre.curChip : 0; }
        set { if (centre != null) centre.curChip = value; }
    }

    public int gameTime
    {
        get { return centre != null ? centre.gameTimeR : 0; }
    }

    public Dictionary<string, int> seatBetDict
    {
        // With no screen a new empty dictionary is returned on every read, so anything written to
        // it is lost.
        get { return centre != null ? centre.seatBetDict : new Dictionary<string, int>(); }
    }

    /// <summary>
    /// Opens the screen of the joined room from its pack's prefab: the screen component is added to
    /// the copy, then set up, and the game's replies are listened to before asking for its state.
    /// </summary>
    public void OpenGame(string roomName)
    {
        string asset;
        System.Type screen;
        // A room name with no case here gets the alert and nothing is opened or changed apart from
        // gameType on success.
        switch (roomName)
        {
            case "TC1": gameType = GameType.JEETO; asset = "Game90"; screen = typeof(Game); break;
            case "DC1": gameType = GameType.DOUBLE_CHANCE_P; asset = "GameDC"; screen = typeof(GameDC); break;
            case "STW1": gameType = GameType.GameS2W_P; asset = "GameS2WPrint"; screen = typeof(GameSpinPrint); break;
            case "JJ1": gameType = GameType.GameJJ; asset = "GameJJ_PS"; screen = typeof(GameJoker); break;
            case "SC1": gameType = GameType.GameJJ16C; asset = "Game16C"; screen = typeof(GameJoker16C); break;
            case "FC1": gameType = GameType.GameJJ52C; asset = "Game52C"; screen = typeof(Game52C); break;
            case "RT1": gameType = GameType.RT1; asset = "GameR"; screen = typeof(GameR); break;
            default:
                ShowAlertDialog(roomName + " is not available");
                return;
        }
        // A null asset means the game's pack is not loaded; the room stays unopened and the lobby
        // stays shown.
        GameObject prefab = AssetLoader.Instance.GetAsset(asset);
        if (prefab == null)
        {
            ShowAlertDialog(roomName + " is not downloaded");
            return;
        }
        game = Instantiate(prefab, transform);
        // Gives the copy the asset's name instead of the name Instantiate gives a copy.
        game.name = asset;
        // The cast needs every screen type listed above to derive from GameCentre, otherwise it
        // throws after the copy was already made.
        centre = (GameCentre)game.AddComponent(screen);
        // Every screen keeps its own info panel; the header and GameManager ask for it here.
        infoPanel = (GameObject)screen.GetField("infoPanel").GetValue(centre);
        GameActive = true;
        lobby.SetActive(false);
        header.GetComponent<Header>().SwitchToGame(roomName);
        // Init runs before the listener is added, so the screen is set up for the room before the
        // first reply to the spawn request can reach it.
        centre.Init(roomName);
        GameController.Instance.AddListener();
        GameController.Instance.SendSpawnRequest();
    }

    /// <summary>
    /// Leaves the room and goes back to the lobby.
    /// </summary>
    public void CloseGame()
    {
        // Removed first so that replies arriving during the teardown no longer go to the closing
        // screen.
        GameController.Instance.RemoveListener();
        if (centre != null)
        {
            // Stakes not yet sent go back to the balance.
            GameController.Instance.balance += centre.inplay;
            UpdateBalance(GameController.Instance.balance);
            centre.StopGame();
            SFSConnect.Instance.LeaveRoom();
            // Off at once, so the screen's chips stop updating before they go at the frame's end.
            game.SetActive(false);
            Destroy(game);
        }
        // These steps also run when no game is open, so calling CloseGame from the lobby only
        // resets the flags and shows the lobby.
        AudioManager.Instance.Mute(false);
        game = null;
        centre = null;
        infoPanel = null;
        GameActive = false;
        lobby.SetActive(true);
        header.GetComponent<Header>().SwitchToLobby();
    }

    public void EnableHeader(bool enable)
    {
        header.SetActive(enable);
    }

    public void RestLoginAndLobby(bool login, bool lobby)
    {
        this.login.SetActive(login);
        this.lobby.SetActive(lobby);
    }

    public void SwapLobbyTabSprite(bool lobby)
    {
        lobbyTab.sprite = lobby ? lobbyTabOn : lobbyTabOff;
    }

    public void ShowAlertDialog(string msg)
    {
        // The dialog is turned on first and then given its text, with its button enabled.
        alertDialog.SetActive(true);
        alertDialog.GetComponent<AlertDialog>().SetText(msg);
        alertDialog.GetComponent<AlertDialog>().ButtonEnable(true);
    }

    public void ShowBalanceCoinAnim()
    {
        // Turned on before Play, since an Animator on an inactive object does not run the state.
        balanceCoinAnim.SetActive(true);
        balanceCoinAnim.GetComponent<Animator>().Play("BalanceCoins");
    }

    public void PlayWinPS(Transform target, int betType)
    {
        // The one particle system is moved to the target each time, so a new call takes over from
        // one still playing.
        winPS.transform.position = target.position;
        winPS.Play();
    }

    public void UpdateTxtColor(Image target, Color32 color)
    {
        target.color = color;
    }

    public void UpdateBalance(int bal)
    {
        // Only the shown text changes; GameController.balance is not touched here.
        header.GetComponent<Header>().balanceTxt.text = bal.ToString();
    }

    public void UpdateHID(string spinID)
    {
        header.GetComponent<Header>().hidTxt.text = spinID;
    }

    /// <summary>
    /// Shown by the open screen, or in the header when no game is open.
    /// </summary>
    public void UpdateStatusMsg(string msg)
    {
        if (centre != null)
        {
            centre.UpdateStatusMsg(msg);
        }
        else
        {
            header.GetComponent<Header>().statusTxt.text = msg;
        }
    }

    public void PopulatePaySlip(ISFSArray paySlip, int betType)
    {
        // Each slot object supplies a "seat" text and "chip" and "winPrize" ints; the list is
        // built even when there is no info panel to show it.
        List<PayslipSlot> slots = new List<PayslipSlot>();
        foreach (ISFSObject slot in paySlip)
        {
            slots.Add(new PayslipSlot(slot.GetText("seat"), slot.GetInt("chip"), slot.GetInt("winPrize")));
        }
        // Unity's bool conversion also treats a destroyed panel as missing.
        if (infoPanel)
        {
            infoPanel.GetComponent<InfoPanel>().ShowPaySlip(betType, slots);
        }
    }

    /// <summary>
    /// This and the forwards below are ignored when no screen, or for the info calls no info panel,
    /// is open, so replies that come in while in the lobby are dropped.
    /// </summary>
    public void GameHistoryItemClick(string name)
    {
        if (centre != null) centre.GameHistoryItemClicked(name);
    }

    public void OnInfoPressed()
    {
        if (infoPanel) infoPanel.GetComponent<InfoPanel>().OnInfoPressed();
    }

    public void OnCloseInfoDialog()
    {
        if (infoPanel) infoPanel.GetComponent<InfoPanel>().OnCloseInfoDialog();
    }

    public void OnHistoryPressed(bool useDate)
    {
        if (centre != null) centre.OnHistoryPressed(useDate);
    }

    public void EnablePlayButton(ButtonType buttonType, bool enable)
    {
        if (centre != null) centre.EnablePlayButton(buttonType, enable);
    }

    public void CloseWinDialog()
    {
        if (centre != null) centre.CloseWinDialog();
    }

    public void StopGame()
    {
        if (centre != null) centre.StopGame();
    }

    public void ClearGame()
    {
        if (centre != null) centre.ClearGame();
    }

    public void UpdateGameTimer(int seconds, bool hide)
    {
        if (centre != null) centre.UpdateGameTimer(seconds, hide);
    }

    public void UpdateInPlayChips(int inplay)
    {
        if (centre != null) centre.UpdateInPlayChips(inplay);
    }

    public void UpdateInitResponse(string userName, int bal, int inplay, string roomID, int gameTime, string rules, int singleBetLimit,
        int doubleBetLimit, int tripleBetLimit, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted,
        string spinID, string nextSpin)
    {
        // The screen's Init response has no user name parameter, so userName is not passed on.
        if (centre != null) centre.UpdateInitResponse(bal, inplay, roomID, gameTime, rules, singleBetLimit, doubleBetLimit,
            tripleBetLimit, powerSpinM, powerSpinV, spinHistory, gameStarted, spinID, nextSpin);
    }

    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, TotalWinAmount totalWinA,
        List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {
        if (centre != null) centre.UpdateLuckyResponse(luckyNumber, hasWin, winAmount, totalWinA, spinHistory, bal, gID, powerSpinM, powerSpinV);
    }

    public void UpdateResetResponse(string roomID, int gameTime, bool powerM, int powerV, string spinID, string nextSpin)
    {
        if (centre != null) centre.UpdateResetResponse(roomID, gameTime, powerM, powerV, spinID, nextSpin);
    }

    public void UpdateStopBettingResponse()
    {
        if (centre != null) centre.UpdateStopBettingResponse();
    }

    public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
    {
        if (centre != null) centre.UpdateBettingResponse(dt, bal, betInplay);
    }

    public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
    {
        if (centre != null) centre.UpdateDoubleResponse(bal, betInplay, seatsChipsDoubeArr);
    }

    public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
    {
        if (centre != null) centre.UpdateRebetResponse(seatsChipsArr, bal, betInplay);
    }

    public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
    {
        if (centre != null) centre.UpdateClrSbResponse(bal, seatNo, lastBet, betInplay);
    }

    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
    {
        if (centre != null) centre.UpdateBetArrResponse(bets, betInplay, bal);
    }

    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
        if (centre != null) centre.UpdateClrMbResponse(undobets, bal, betInplay);
    }

    public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
    {
        if (centre != null) centre.UpdateRandomBetResponse(randomBets, bal, betInplay);
    }

    public void UpdateBetSavedResponse(GameHistory ticketData, int balance, string ticketID, string nextSpinHis)
    {
        // The saved ticket and its id go to the screen, which handles the balance and next-spin
        // history it is given.
        if (centre != null) centre.UpdateBetSavedResponse(ticketData, balance, ticketID, nextSpinHis);
    }

    public void UpdateClaimTicketResponse(string ticketID, int bal)
    {
        if (centre != null) centre.UpdateClaimTicketResponse(ticketID, bal);
    }

    public void UpdateDeleteResponse(string tid, int balance)
    {
        if (centre != null) centre.UpdateDeleteResponse(tid, balance);
    }
}
