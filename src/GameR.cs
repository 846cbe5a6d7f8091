/*
 * Runs the client side of a timed roulette table with the numbers 0, 00 and 1 to 36: it takes
 * chips on single seats and group buttons, debits them from the shared GameController balance at
 * once and counts them in inPlay until they are sent or refunded. Server replies arrive through
 * the Update*Response methods and set the balance, the room, the timer and the round's state. A
 * countdown coroutine ticks gameTime down each second, closes betting at 10 seconds and refunds
 * unsent chips. SendAllBetRequest sends every stake as one "PRINTER_BET" request and keeps a copy
 * for Repeat. When a result arrives, the wheel spins once the countdown reaches zero, and the
 * number, the win and the history appear about 9 seconds later. Init must run before any other
 * member, because it creates the stake dictionaries.
 */
using Aptitude;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameR : MonoBehaviour, GameCentre
{
    /// <summary>
    /// Shared by every instance because it is static. ClrAction clears each registered button and
    /// adds up any stake seatBetDict still holds for its seat.
    /// </summary>
    public static List<BetButton> betButtons = new List<BetButton>();
    /// <summary>
    /// Group buttons that ClrAction clears. Their seats are looked up in seatBetDict when ClrAction
    /// sums the stakes.
    /// </summary>
    public static List<ButtonConnecter> grpBetButtons = new List<ButtonConnecter>();
    public float SpinTime = 15f; 

    /// <summary>
    /// Keyed by position from 0 in the order the server listed the spins; ShowSpinHistory uses the
    /// key as the row index into gamePlayHis.
    /// </summary>
    private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
    /// <summary>
    /// Every bet, clear, double and repeat request acts only in COUNTDOWN. StartCountdown switches
    /// to STOP_BETTING at 10 seconds and to STOP_COUNTDOWN at 0, which ends its loop.
    /// </summary>
    private GameState gameState;
    /// <summary>
    /// Seconds left in the round. StartCountdown lowers it through UpdateGameTimer, which never
    /// lets it go below 0, and WaitForGameOver waits for it to reach 0.
    /// </summary>
    private int gameTime;
    /// <summary>
    /// Result numbers are compared with these strings to colour the history rows and the result
    /// text red and to play the RED effect.
    /// </summary>
    public string[] redButtonID = new string[] { "1", "3", "5", "7", "9",
        "12", "14", "16", "18", "19", "21", "23", "25", "27", "30", "32", "34", "36" };
    /// <summary>
    /// Numbers in this list are shown in yellow in the history and in the result text, and they
    /// play the BLACK effect.
    /// </summary>
    public string[] blackButtonID = new string[] { "2", "4", "6", "8", "10", "11", "13", "15", "17",
        "20", "22", "24", "26", "28", "29", "31", "33", "35"};
    /// <summary>
    /// Both entries are shown green. Elsewhere "00" travels as "37" wherever the number has to be
    /// parsed as an int.
    /// </summary>
    public string[] greenButtonID = new string[] { "0", "00" };

    /// <summary>
    /// RevealResult indexes this array with powerSpinValue - 1, so a value of 1 picks the first
    /// sprite.
    /// </summary>
    public Sprite[] powerSpinImages;
    public Image powerspinImage, winNumberI;
    public Sprite[] winImages, selectChipsSprites;
    public Text splitIndicator, version;
    /// <summary>
    /// RevealResult indexes this array with the result number, and "00" becomes 37, so the entries
    /// must follow number order with 00 at index 37. DisableInputFields and Clear visit each entry.
    /// </summary>
    public Button[] BetButtons;
    /// <summary>
    /// Only the first entry is read, by Init and Reset, to choose the chip value a round starts
    /// with.
    /// </summary>
    public GameObject[] selectedChip;
    public GameObject betChipPrefab;
    public Text txtRoomID, TimerTxt, txtMsg, txtInPlay, Result, balanceTxt;
    public Sprite muteEnabled, muteDisabled;
    [Header("Bet Button Container")]
    public Transform buttonContainer, leftButtonContainer, midButtonContainer,
        rightButtonContainer;

    [Space]
    public Button clearBtn, repeatBtn, betButton, doubleBtn, infoBtn, refreshBtn,
        exitBtn, muteBtn, takeBtn;
    /// <summary>
    /// SetChipHighLightPos moves this under whichever chip was picked.
    /// </summary>
    public Transform chipHightLight;
    /// <summary>
    /// True while sound is on: the first press of the mute button sets it false and shows "Sound
    /// Off".
    /// </summary>
    public bool MuteB = false;
    public Transform[] gamePlayHis;
    public Image TimerImage, TimerAnimImage;
    public GameObject wheel, infoPanel, winMarker, instructionPanel;
    public Image ButtonBlocker;
    public Text winNameText, winText;
    public float GameTimer = 0;
    public Text nextSpinTxt;
    public GameObject spinWheelCtrl;
    [HideInInspector]
    public SpinWheelRoulette spinScriptCS;
	public WindialogR winDialog;
    /// <summary>
    /// The running coroutines are kept so that a new init, reset or result can stop the old one
    /// before starting another.
    /// </summary>
    private IEnumerator countdownTimerCo, waitForGame;
    /// <summary>
    /// Guards the read-modify-write of gameTime in UpdateGameTimer.
    /// </summary>
    readonly object lock_ = new object();
    public string websiteUrl = "http://games.example/";
    /// <summary>
    /// Single-seat id to chips staked this round. It stays null until Init, so no other member may
    /// run before Init.
    /// </summary>
    public Dictionary<string, int> seatBetDict { get; set; }
    /// <summary>
    /// Group button name to chips staked. The keys must be names of scene objects that carry a
    /// ButtonConnecter, because SendAllBetRequest looks them up with GameObject.Find.
    /// </summary>
    public Dictionary<string, int> groupBetDict { get; set; }
    /// <summary>
    /// A copy of the last submitted single-seat stakes. Repeat restores it, and the next submission
    /// that holds any single stakes replaces it.
    /// </summary>
    public Dictionary<string, int> previousBet { get; set; }
    public Dictionary<string, int> previousGroupBet { get; set; }
    [HideInInspector]
    public int curChip { get; set; }
    /// <summary>
    /// Chips taken from the balance this round and not yet sent or refunded. A clear without betClr
    /// returns them to the balance.
    /// </summary>
    public int inPlay { get; set; }
    /// <summary>
    /// The GameCentre interface's inplay reads and writes the same value as inPlay.
    /// </summary>
    int GameCentre.inplay { get => inPlay; set => inPlay = value; }
    public int gameTimeR { get => gameTime; set => gameTime = value; }
    public bool powerSpinMode { get; set; }
    public int powerSpinValue { get; set; }

    /// <summary>
    /// Returns null when no Result label is assigned, using Unity's check for a destroyed or
    /// missing object.
    /// </summary>
    public Transform GetResult()
    {
        Transform result = null;
        if (Result)
        {
            result = Result.transform;
        }

        return result;
    }

    public bool startG { get; set; }

    /// <summary>
    /// Creates the four stake dictionaries, wires each button to its handler, selects the default
    /// chip and hides the ball, the win label, the info panel and the win dialog. Repeat, Double,
    /// Clear and Bet start disabled until there are stakes to act on.
    /// </summary>
    public void Init(string gID)
    {
        seatBetDict = new Dictionary<string, int>();
        groupBetDict = new Dictionary<string, int>();
        previousBet = new Dictionary<string, int>();
        previousGroupBet = new Dictionary<string, int>();
        EnableWinLabel(false);
        winMarker.SetActive(false);
        version.text = "V " + Application.version;
        clearBtn.onClick.AddListener(ClearBtnPressed);
        repeatBtn.onClick.AddListener(RepeatBtnpressed);
        doubleBtn.onClick.AddListener(DoubleBtnPressed);
        infoBtn.onClick.AddListener(InfoBtnPressed);
        refreshBtn.onClick.AddListener(RefreshBtnPressed);
        muteBtn.onClick.AddListener(MutebtnPressed);
        betButton.onClick.AddListener(BetButtonPressed);
        // The first chip selector supplies the starting chip value and is shown as selected.
        curChip = selectedChip[0].GetComponent<HoverButton>().chips;
        selectedChip[0].GetComponent<HoverButton>().SelectChip(curChip);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnablePlayButton(ButtonType.BET, false);
        // Alpha 0 hides the power spin image until RevealResult shows it for a bonus.
        powerspinImage.color = new Color(255, 255, 255, 0);
        MuteB = true;
        // The wheel controller must have a SpinWheelRoulette component, because StartWheelRotation
        // uses this reference.
        spinScriptCS = spinWheelCtrl.GetComponent<SpinWheelRoulette>();
        infoPanel.SetActive(false);
        wheel.GetComponent<WheelR1>().ball.gameObject.SetActive(false);
        EnableWinLabel(false);
        winDialog.gameObject.SetActive(false);
        // Resets each bet button's input field and lets it re-check its bet.
        DisableInputFields();
    }
    //method to open website
    public void OpenUrl()
    {
        Application.OpenURL(websiteUrl);
    }
    /// <summary>
    /// Refunds the chips still in play during the countdown, wipes the board and disables Clear
    /// until a new stake is placed.
    /// </summary>
    public void ClearBtnPressed()
    {
        DisableInputFields();
        SendClearRequest();
        EnablePlayButton(ButtonType.CLEAR, false);
    }
    public void RefreshBtnPressed()
    {
    }
    public void SplitIndicatorTxtUpdate(string data)
    {
        splitIndicator.text = data;
    }
    public void InfoBtnPressed()
    {
        // Opens the info panel's history with the date filter off.
        infoPanel.GetComponent<InfoPanel>().OnHistoryPressed(false);
    }

    /// <summary>
    /// Shows the blinking timer overlay and hides it after blinkTimer seconds. Invoke finds the
    /// method by its string name, so renaming DisableTimerBlink without changing this string stops
    /// the hide.
    /// </summary>
    public void EnableTimerBlink(int blinkTimer)
    {
        TimerAnimImage.gameObject.SetActive(true);
        Invoke("DisableTimerBlink", blinkTimer);
    }

    public void DisableTimerBlink()
    {
        TimerAnimImage.gameObject.SetActive(false);
    }


    /// <summary>
    /// Any failure reaches OnError and is shown as a points shortage.
    /// </summary>
    public void RepeatBtnpressed()
    {
        SendRebetRequest(OnError);
    }

    public void DoubleBtnPressed()
    {
        SendDoubleRequest(OnError);
    }

    // Enable or Disable Game Sound
    public void MutebtnPressed()
    {
        UIManager.Instance.header.GetComponent<Header>().Mute();

        MuteB = !MuteB;
        if (MuteB)
        {
            muteBtn.GetComponent<Image>().sprite = muteEnabled;
            muteBtn.transform.GetChild(0).GetComponent<Text>().text = "Sound On";
        }
        else
        {
            muteBtn.GetComponent<Image>().sprite = muteDisabled;
            muteBtn.transform.GetChild(0).GetComponent<Text>().text = "Sound Off";
        }
    }

    /// <summary>
    /// The order matters: SendAllBetRequest reads seatBetDict and groupBetDict before
    /// SendClearRequest empties them. With betClr set, the clear zeroes inPlay without a refund,
    /// because those chips now belong to the sent bet.
    /// </summary>
    public void BetButtonPressed()
    {
        SendAllBetRequest();
        SendClearRequest(betClr: true);
    }

    public void UpdateResult(string data)
    {
        Result.text = data;
    }

    /// <summary>
    /// Only sets the interactable flag of the matching button. Any type not listed leaves every
    /// button as it was.
    /// </summary>
    public void EnablePlayButton(ButtonType buttonType, bool enable)
    {
        switch (buttonType)
        {
            case ButtonType.CLEAR:
                {
                    clearBtn.interactable = enable;
                }
                break;
            case ButtonType.DOUBLE:
                {
                    doubleBtn.interactable = enable;
                }
                break;
            case ButtonType.BET:
                {
                    betButton.interactable = enable;
                }
                break;
            case ButtonType.REPEAT:
                {
                    Debug.Log(enable + " enable");
                    repeatBtn.interactable = enable;
                }
                break;
            case ButtonType.INFO:
                {
                    infoBtn.interactable = enable;
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Shows NOT_ENOUGH_POINTS whatever the exception is, so a MaxLimitReachedException also
    /// appears as a points shortage.
    /// </summary>
    private void OnError(Exception obj)
    {
        UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
    }

    public int singleBetWinChips { get; set; }
    public int doubleBetWinChips { get; set; }
    public int tripleBetWinChips { get; set; }
    public int totalBetWinChips { get; set; }

    /// <summary>
    /// number must name an active object in the scene, because the result of GameObject.Find is
    /// dereferenced and a missing object throws. The win label shows totalWin when it is above zero
    /// and is emptied otherwise.
    /// </summary>
    public void HighLightWonNumber(string number, int totalWin, int singleWin, int doubleWin, int tripleWin)
    {
        totalBetWinChips = 0;
        GameObject winningChip = GameObject.Find(number).gameObject;
        totalBetWinChips = totalWin;
        if (totalBetWinChips > 0)                       //Update balance and exp if player won
        {
            winText.text = totalBetWinChips.ToString();
        }
        else
        {
            winText.text = string.Empty;
        }
    }

    /// <summary>
    /// Payout odds for a bet covering length numbers: 1 gives 35, 2 gives 17, 3 gives 11, 12 gives
    /// 2 and 18 gives 1. Any count not listed gives 0.
    /// </summary>
    private int winPrizes(int length)
    {
        int win = 0;
        switch (length)
        {
            case 1:
                win = 35;
                break;
            case 2:
                win = 17;
                break;
            case 3:
                win = 11;
                break;
            case 4:
                win = 8;
                break;
            case 5:
                win = 6;
                break;
            case 6:
                win = 5;
                break;
            case 12:
                win = 2;
                break;
            case 18:
                win = 1;
                break;
        }
        return win;
    }

    /// <summary>
    /// Writes one history row: the number in its colour and the draw time. "37" is shown as "00",
    /// and an index past the last row is ignored.
    /// </summary>
    public void UpdateGamePlayHistory(int index, string data, int bonus, string time)
    {
        if (data == "37")
            data = "00";

        if (index >= gamePlayHis.Length)
            return;

        // Black numbers turn the row yellow. A value in no list, such as a blank row from
        // ClearHistory, keeps the colour it had before.
        for (int i = 0; i < blackButtonID.Length; i++)
        {
            if (data == blackButtonID[i])
            {
                gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.yellow;
            }
        }

        for (int i = 0; i < redButtonID.Length; i++)
        {
            if (data == redButtonID[i])
            {
                gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.red;
            }
        }

        if (data == "0" || data == "00")
        {
            gamePlayHis[index].GetChild(0).GetComponent<Text>().color = Color.green;

        }

        if (index < gamePlayHis.Length)
        {
            gamePlayHis[index].GetChild(0).GetComponent<Text>().text = data;
            gamePlayHis[index].GetChild(1).GetComponent<Text>().text = time;
        }
    }

    /// <summary>
    /// Keyboard input is read only in KEYBOARD mode. When focus leaves an InputField, or nothing is
    /// selected, the bet input fields are closed each frame. Shortcuts work only while a control is
    /// selected and betting is open.
    /// </summary>
    private void Update()
    {
        // Input is handled only when UIManager's inputType is KEYBOARD.
        if (UIManager.Instance.inputType == INPUT_TYPE.KEYBOARD)
        {
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                if (!EventSystem.current.currentSelectedGameObject.gameObject.GetComponent<InputField>())
                {
                    DisableInputFields();
                }

                if (gameState == GameState.COUNTDOWN)
                {
                    UpdateKeyMapping();
                }
            }
            else
            {
                DisableInputFields();
            }

        }
    }

    private void UpdateKeyMapping()
    {
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            Selectable leftObj = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
            if (leftObj != null)
            {
                if( leftObj.GetComponent<BetButton>())
                {
                    leftObj.GetComponent<BetButton>().numberSelection();
                }
            }


        }
        else if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            Selectable rightObj = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
            if (rightObj != null)
            {
                if (rightObj.GetComponent<BetButton>())
                {
                    rightObj.GetComponent<BetButton>().numberSelection();
                }
            }

        }
        else if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            Selectable upObj = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
            if (upObj != null)
            {
                if (upObj.GetComponent<BetButton>())
                {
                    upObj.GetComponent<BetButton>().numberSelection();
                }
            }
                
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            Selectable downObj = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
            if (downObj != null)
            {
                if (downObj.GetComponent<BetButton>())
                {
                    downObj.GetComponent<BetButton>().numberSelection();
                }
            }

        }
        else if (Input.GetKeyUp(KeyCode.C))
        {
            ClearBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.D))
        {
            DoubleBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.R))
        {
            RepeatBtnpressed();
        }
        else if (Input.GetKeyUp(KeyCode.I))
        {
            InfoBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.Return))
        {
            BetButtonPressed();
        }
        else if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape closes the info panel if it is open and leaves the table only when it is
            // already closed.
            if (infoPanel.activeSelf)
            {
                infoPanel.SetActive(false);
            }
            else
            {
                Quit();
            }
        }
    }

    /// <summary>
    /// Every entry of BetButtons must carry a BetButton component, or the GetComponent result is
    /// null and the call throws.
    /// </summary>
    public void DisableInputFields()
    {
        foreach (var btn in BetButtons)
        {
            btn.GetComponent<BetButton>().DisableInputField();
            btn.GetComponent<BetButton>().CheckForBet();
        }
    }

    /// <summary>
    /// Updates the header and the local label only. Callers change GameController's stored balance
    /// themselves before calling this.
    /// </summary>
    public void UpdateBalance(int balance)
    {
        UIManager.Instance.UpdateBalance(balance);
        balanceTxt.text = balance.ToString();
    }

    public void EnableWinLabel(bool enable)
    {
        winText.enabled = enable;
        winNameText.enabled = enable;
    }

    /// <summary>
    /// The image fills as time runs out on a 90-second scale. With 60 seconds left the fill is (90
    /// - 60) / 90, about 0.33, and at 0 it is full.
    /// </summary>
    public void TimerProgress(int progress)
    {
        float elapsedTime = 90 - progress;
        TimerImage.fillAmount = elapsedTime / 90;
    }

    public void CloseWinDialog()
    {
    }

    public void CancelTweens()
    {
    }

    public void ShowPowerModeAfterSpin(bool powerSpinMode, int powerSpinValue)
    {
    }

    public void ShowPowerModeOnReset(bool powerSpinMode, int powerSpinValue)
    {
    }

    public void ShowPowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue)
    {
    }

    public void ScalePowerModeOnSpin(bool powerSpinMode, int powerSpinValue)
    {
    }

    public void UpdateStatusMsg(string data)
    {
        // The message shows until the instruction panel hides, 3 seconds after the latest call.
        txtMsg.text = data;
        ShowInstructionPanel();
    }

    private void ShowInstructionPanel()
    {
        instructionPanel.SetActive(true);
        // The panel hides 3 seconds after the latest message; an earlier message's hide is dropped.
        CancelInvoke(nameof(hideIns));
        Invoke(nameof(hideIns), 3);
    }

    private void hideIns()
    {
        instructionPanel.SetActive(false);
    }

    /// <summary>
    /// The tray is the parent of the win number image. DisableUI slides it down and RevealResult
    /// slides it back up.
    /// </summary>
    public GameObject GetWinImageTray
    {
        get
        {
            return winNumberI.transform.parent.gameObject;
        }
    }

    private void Quit()
    {
        // Leaving the table goes through the header's close handler.
        UIManager.Instance.header.GetComponent<Header>().CloseTripleChance();
    }

	/// <summary>
	/// Shows the amount and hides the dialog after 3 seconds. An earlier pending hide is not
	/// cancelled, so it can close a dialog that was shown again inside its 3 seconds.
	/// </summary>
	public void ShowWindialog(string win)
	{
		winDialog.gameObject.SetActive(true);
		winDialog.SetWinAmount(win);
		Invoke("DisableWinD", 3);
	}

	private void DisableWinD()
	{
		winDialog.gameObject.SetActive(false);
	}

	public void UpdateWonChips(string chips)
    {
        winText.text = chips;
    }

    /// <summary>
    /// Moves the highlight under the chosen chip's parent and places it 4.3 local units below that
    /// chip.
    /// </summary>
    public void SetChipHighLightPos(Transform chip)
    {
        chipHightLight.parent = chip.parent;
        chipHightLight.localPosition = new Vector3(chip.localPosition.x, chip.localPosition.y - 4.3f, chip.localPosition.z);
    }

    public void UpdateNextSpinTxt(string nextSpin)
    {
        nextSpinTxt.text = nextSpin;
    }

    public void OnHistoryPressed(bool useDate = false)
    {
        infoPanel.GetComponent<InfoPanel>().OnHistoryPressed(useDate);
    }

    public void GameHistoryItemClicked(string ticketId)
    {
        infoPanel.GetComponent<InfoPanel>().GHClicked(ticketId);
    }

    public void UpdateRoomID(string roomid)
    {
        if (roomid.Length >= 2)
        {
            int div = roomid.Length / 2;
            string half1 = roomid.Substring(0, div);
            string half2 = roomid.Substring(div, (roomid.Length - div));
            roomid = half1 + string.Empty + half2;
        }
        else
        {
            roomid = roomid + string.Empty;
        }

        txtRoomID.text = roomid;
    }

    /// <summary>
    /// At exactly 25 seconds this starts a 25-second blink, plays the final-chance effect and shows
    /// the last-chance message. Every call writes the seconds as a plain integer and updates the
    /// fill.
    /// </summary>
    public void UpdateTimer(int sec)
    {
        if (sec == 25)
        {
            EnableTimerBlink(sec);
            AudioManager.Instance.PlayEffects(Effects.FINAL_CHANCE);
            UpdateStatusMsg(Constants.LAST_CHANCE);
        }
        TimerTxt.text = sec.ToString("D");
        TimerProgress(sec);
    }

    public void UpdateInPlayChips(int inp)
    {
        txtInPlay.text = Convert.ToString(inp);
    }

    /// <summary>
    /// Only STOP_BETTING and COUNTDOWN produce a message; STOP_COUNTDOWN changes nothing.
    /// STOP_BETTING also raises the input blockers, and COUNTDOWN lowers them.
    /// </summary>
    public void UpdateMsg()
    {
        switch (gameState)
        {
            case GameState.STOP_BETTING:
                UpdateStatusMsg(Constants.NO_MORE_PLAY);
                EnableBlocker(true);
                break;
            case GameState.COUNTDOWN:
                UpdateStatusMsg(Constants.PLACE_YOUR_CHIPS);
                AudioManager.Instance.PlayEffects(Effects.PLACE_BETS);
                EnableBlocker(false);
                break;
        }
    }

    /// <summary>
    /// Blocks the header's buttons as well as the table, so no header action runs while the blocker
    /// is up.
    /// </summary>
    public void EnableBlocker(bool enabled)
    {
        UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(enabled);
        ButtonBlocker.gameObject.SetActive(enabled);
    }

    /// <summary>
    /// Clears every registered button and adds up the stakes seatBetDict still holds for their
    /// seats. Clear calls this before it empties the dictionaries, so the sum reflects the board
    /// before the wipe. When the sum is zero or less, Clear and Double are disabled. Info is
    /// disabled only when the round's time is over.
    /// </summary>
    public void ClrAction(bool timeOver = false)
    {
        int sum = 0;
        foreach (var item in betButtons)
        {
            item.clear();
            if (seatBetDict.ContainsKey(item.seat))
            {
                sum += seatBetDict[item.seat];
            }
        }

        foreach (var item in grpBetButtons)
        {
            item.clear();
            if (seatBetDict.ContainsKey(item.seat))
            {
                sum += seatBetDict[item.seat];
            }
        }



        if (sum <= 0)
        {
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
        }

        if (timeOver)
        {
            EnablePlayButton(ButtonType.INFO, false);
        }
        else
        {
            EnablePlayButton(ButtonType.INFO, true);
        }
    }

    #region "*** Event Response Update ***"

    /// <summary>
    /// Example: balance 100, inPlay 50, charge 120 during the countdown. 100 is less than 120, but
    /// 150 covers it, so the alert shows, the clear refunds 50 to make 150, and 30 remains.
    /// </summary>
    public void UpdateAdjustPointResponse(int data)
    {
        // The charge is taken directly when the balance covers it. If only the balance plus
        // in-play covers it while betting, the board is cleared first so in-play returns to the
        // balance. When neither holds, the balance stays as it was.
        if (Aptitude.GameController.Instance.balance >= data)
        {
            Aptitude.GameController.Instance.balance -= data;
        }
        else if (Aptitude.GameController.Instance.balance < data && gameState == GameState.COUNTDOWN &&
            Aptitude.GameController.Instance.balance + inPlay >= data)
        {
            UIManager.Instance.ShowAlertDialog("Insufficient Balance..\nContact admin.");
            // Must run before the subtraction so that the refunded in-play chips are in the
            // balance when the charge is taken.
            SendClearRequest();
            Aptitude.GameController.Instance.balance -= data;
        }
        else
        {
            return;
        }

        UpdateBalance(Aptitude.GameController.Instance.balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
    }

    /// <summary>
    /// The win is added to the stored balance and then shown.
    /// </summary>
    public void UpdateTransferPointResponse(int data) //Received when winning chips update the Balance
    {
        Aptitude.GameController.Instance.balance += data;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been added to your balance.");
    }

    /// <summary>
    /// Sets up a table that is joined mid-round: it empties the stakes and history, loads the
    /// server's spins, sets the state from the seconds left, shows the balance, room and timer, and
    /// restarts the countdown.
    /// </summary>
    public void UpdateInitResponse(int bal, int inplay, string roomID, int gameTime,
        string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit,
        bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory,
        bool gameStarted, string spinID, string nextSpin)
    {
        int count = 0;
        seatBetDict.Clear();
        previousBet.Clear();

        this.gameTime = gameTime;
        // With 25 seconds or fewer left, the timer blinks for the rest of the round; with more
        // time left, the wheel starts its idle spin.
        if (gameTime <= 25)
        {
            EnableTimerBlink(gameTime);
        }
        else if (gameTime > 5)
        {
            wheel.GetComponent<WheelR1>().StartWheelSpin(8);
        }
        seatBetDict.Clear();
        groupBetDict.Clear();
        spinHistoryDict.Clear();
        previousBet.Clear();
        previousGroupBet.Clear();

        // History entries are keyed 0, 1, 2 and so on in list order, which is the row order
        // ShowSpinHistory uses.
        foreach (SpinHistory spin_H in spinHistory)
        {
            spinHistoryDict.Add(count, spin_H);
            count++;
        }
        ShowSpinHistory();

        // With 10 seconds or less left on joining, betting is already closed.
        if (gameTime <= 10)      //Stop Betting
        {
            gameState = GameState.STOP_BETTING;
            DisableUI();
        }
        else
            gameState = GameState.COUNTDOWN;

        UpdateBalance(bal);
        UpdateRoomID(roomID);
        UpdateTimer(gameTime);
        UpdateInPlayChips(inplay);
        UpdateMsg();
        powerSpinMode = powerSpinM;
        // powerSpinValue falls back to 1 when power spin is off. RevealResult uses it as a sprite index
        // minus 1.
        if (powerSpinMode)
            powerSpinValue = powerSpinV;
        else
            powerSpinValue = 1;

        // The balance is stored only after the first UpdateBalance(bal), and the labels are
        // refreshed again below.
        Aptitude.GameController.Instance.balance = bal;

        UpdateBalance(bal);
        UpdateNextSpinTxt(nextSpin);
        UIManager.Instance.UpdateHID(spinID);

        // An init that comes again, e.g. after a reconnect, stops the running countdown first.
        if (countdownTimerCo != null)
            StopCoroutine(countdownTimerCo);
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    /// <summary>
    /// Keeps only the latest result: a result already waiting for the countdown to end is stopped
    /// and replaced. Power spin values are taken as sent, and RevealResult resets the value to 1
    /// when the mode is off.
    /// </summary>
    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount,
        TotalWinAmount totalWinA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {
        powerSpinValue = powerSpinV;
        powerSpinMode = powerSpinM;

        UpdateSpinHistory(spinHistory);
        if (waitForGame != null)
            StopCoroutine(waitForGame);

        waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinA.singleWin,
            totalWinA.doubleWin, totalWinA.tripleWin, hasWin, bal);
        StartCoroutine(waitForGame);
    }

    public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
    {

    }

    /// <summary>
    /// UIUpdate already stores bal and shows it. The lines after it set the same balance and
    /// in-play values again.
    /// </summary>
    public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
    {
        UIUpdate(dt, bal, betInplay);
        Aptitude.GameController.Instance.balance = bal;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
    }

    /// <summary>
    /// Each element holds one key, the seat, and its int value is the doubled stake. Remove and
    /// then Add replaces the entry whether it existed or not.
    /// </summary>
    public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
    {
        if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
        {
            foreach (SFSObject obj in seatsChipsDoubeArr)
            {
                string[] keys = obj.GetKeys();
                string seat = keys[0];
                int chips = obj.GetInt(seat);
                UpdateChipsOnSeat(seat, chips);
                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chips);
            }
        }
        Aptitude.GameController.Instance.balance = bal;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
    }

    public void UpdateClearResponse(int bal, int betInplay)
    {

    }

    public void UpdateStopResponse(string cmd, SFSObject obj)
    {

    }

    public void UpdateBonusResponse(bool powerMode, int powerValue)
    {

    }

    /// <summary>
    /// Starts a new round: stops the old countdown, shows the new spin id, offers Repeat when a
    /// submitted bet was saved, sets COUNTDOWN with the new time, clears the board and the stakes,
    /// and starts the countdown again once all state is set.
    /// </summary>
    public void UpdateResetResponse(string roomID, int gameTime, bool powerM, int powerV, string spinID, string nextSpin)
    {
        if (countdownTimerCo != null)
            StopCoroutine(countdownTimerCo);
        countdownTimerCo = StartCountdown();
        Debug.Log(spinID + " new Spin id");
        UIManager.Instance.UpdateHID(spinID);
        // Repeat becomes available only when a previous bet was submitted this session, single or
        // group.
        if (previousBet.Count > 0 || previousGroupBet.Count > 0)
            EnablePlayButton(ButtonType.REPEAT, enable: true);

        gameState = GameState.COUNTDOWN;
        this.gameTime = gameTime;

        // inPlay is zeroed without a refund. Unsent chips were refunded at the 10-second mark of
        // the countdown, and sent ones were zeroed by the Bet button.
        inPlay = 0;
        Debug.Log(nextSpin + " next spin");
        UpdateNextSpinTxt(nextSpin);
        startG = true;
        Clear();
        UpdateMsg();
        powerSpinMode = powerM;
        // When power spin is off, powerSpinValue keeps its earlier value until RevealResult resets
        // it.
        if (powerSpinMode)
            powerSpinValue = powerV;
        Debug.Log("reset powerSpinMode: " + powerSpinMode);
        Debug.Log("reset powerSpinValue: " + powerSpinValue);
        ClrAction();
        winMarker.SetActive(false);
        UpdateRoomID(roomID);
        Aptitude.GameController.Instance.lagProcessed = false;
        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
        seatBetDict.Clear();
        groupBetDict.Clear();
        UIManager.Instance.CloseWinDialog();
        UpdateInPlayChips(inPlay);
        UpdateTimer(gameTime);
        // With COUNTDOWN set and inPlay at 0, this adds nothing to the balance and wipes the board
        // once more.
        SendClearRequest();
        UpdateTimer(gameTime);
        // The countdown loop needs COUNTDOWN and a positive gameTime, so it is started only after
        // both are set above.
        StopCoroutine(countdownTimerCo);
        StartCoroutine(countdownTimerCo);
    }

    public void UpdateHistoryResponse(string cmd, SFSObject obj)
    {

    }

    /// <summary>
    /// A ticket id of "0" means the save failed. Otherwise the id is shown, and the ticket is
    /// printed when printing is on. The balance label is refreshed, but GameController's stored
    /// balance is not changed here.
    /// </summary>
    public void UpdateBetSavedResponse(GameHistory ticketData, int balance, string ticketID, string nextSpinHis)
    {
        if (ticketID == "0")
        {
            UpdateStatusMsg(Constants.TICKET_SAVED_FAILED);
        }
        else
        {
            UpdateStatusMsg(Constants.TICKET_SAVED + ticketID);

            if (UIManager.Instance.Print)
            {
                UIManager.Instance.printJob.CreateData(ticketData, PrinterJob.PrintType.BETSAVED);
            }
        }

        UpdateBalance(balance);
    }

    /// <summary>
    /// A ticket id of "0" means the claim was rejected. On success each history entry with a
    /// matching ticket id is printed when claim printing is on, and an open info panel reloads its
    /// history with the date filter.
    /// </summary>
    public void UpdateClaimTicketResponse(string ticketID, int bal)
    {
        if (ticketID == "0")
        {
            UpdateStatusMsg(Constants.INVALID_CLAIM);
        }
        else
        {
            Aptitude.GameController.Instance.balance = bal;
            UpdateBalance(bal);
            UpdateStatusMsg(Constants.TICKET_CLAIMED);
            if (UIManager.Instance.Print && UIManager.Instance.claimPrint)
            {
                foreach (var item in Aptitude.GameController.Instance.gameHistory)
                {
                    if (item.ticketId.ToString() == ticketID)
                    {
                        UIManager.Instance.printJob.CreateData(item, PrinterJob.PrintType.CLAIM);
                    }
                }
            }
        }

        if (UIManager.Instance.infoPanel.activeSelf)
        {
            UIManager.Instance.OnHistoryPressed(true);
        }
    }

    public void UpdateAutoClaimResponse(string cmd, SFSObject obj)
    {

    }

    public void UpdateClaimTodayTicketResponse(string cmd, SFSObject obj)
    {

    }

    public void UpdateNotClaimedResponse(string cmd, SFSObject obj)
    {

    }

    /// <summary>
    /// A ticket id of "0" means the cancel failed. On success the balance is stored, the history
    /// reloads and matching tickets print. Either way the last multi-bet entry with this ticket id
    /// is removed.
    /// </summary>
    public void UpdateDeleteResponse(string tid, int balance)
    {
        if (tid == "0")
        {
            UpdateStatusMsg(Constants.TICKET_CANCEL_FAILED);
        }
        else
        {
            Aptitude.GameController.Instance.balance = balance;
            UpdateBalance(balance);
            UpdateStatusMsg(Constants.TICKET_CANCELED);
            if (UIManager.Instance.infoPanel.activeSelf)
            {
                UIManager.Instance.OnHistoryPressed(true);
            }
            if (UIManager.Instance.Print && UIManager.Instance.cancelPrint)
            {
                foreach (var item in Aptitude.GameController.Instance.gameHistory)
                {
                    if (item.ticketId.ToString() == tid)
                    {
                        UIManager.Instance.printJob.CreateData(item, PrinterJob.PrintType.CANCEL);

                    }
                }
            }
        }
        Debug.Log(balance);
        Debug.Log(tid + " delete ticket");
        MultiBet multi = null;
        // The last matching entry is removed. With no match, multi stays null and Remove finds
        // nothing to remove.
        foreach (var item in Aptitude.GameController.Instance.multiBetHistory)
        {
            if (item.ticketID == tid)
            {
                multi = item;
            }
        }
        Aptitude.GameController.Instance.multiBetHistory.Remove(multi);
    }

    /// <summary>
    /// Each element carries "seat" and "bet", and the stake shown and stored is replaced by the
    /// server's value.
    /// </summary>
    public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
    {
        if (seatsChipsArr != null && seatsChipsArr.Count > 0)
        {
            foreach (SFSObject obj in seatsChipsArr)
            {
                string seat = obj.GetText("seat");
                int chips = obj.GetInt("bet");
                UpdateChipsOnSeat(seat, chips);
                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chips);
            }
        }
        Aptitude.GameController.Instance.balance = bal;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
    }

    /// <summary>
    /// lastBet is the seat's remaining stake after one chip was undone. Zero or less clears the
    /// seat's UI and drops its entry; a positive value replaces the stake and steps the button
    /// back. The label shows the stored balance, not bal.
    /// </summary>
    public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
    {
        if (lastBet <= 0)
        {
            revertUISelectionSystem(seatNo);
        }

        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);

        if (seatBetDict.ContainsKey(seatNo) && lastBet <= 0)
        {
            seatBetDict.Remove(seatNo);
        }
        if (lastBet > 0)
        {
            seatBetDict.Remove(seatNo);
            seatBetDict.Add(seatNo, lastBet);
            OnUndo(seatNo, lastBet);
        }
    }

    /// <summary>
    /// The same seat and bet replacement as the rebet reply, followed by a refresh of the group
    /// info display.
    /// </summary>
    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
    {
        if (bets != null && bets.Count > 0)
        {
            foreach (SFSObject obj in bets)
            {
                int chips = obj.GetInt("bet");
                string seat = obj.GetText("seat");
                UpdateChipsOnSeat(seat, chips);
                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chips);
            }
        }
        Aptitude.GameController.Instance.balance = bal;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
        GroupBtnScript.RefreshInfoUI();
    }

    /// <summary>
    /// Seats that come back with 0 chips are removed, not kept at zero. When no stake remains,
    /// Clear, Double and Bet are disabled.
    /// </summary>
    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
        if (undobets != null && undobets.Count > 0)
        {
            foreach (SFSObject obj in undobets)
            {
                int chips = obj.GetInt("bet");
                string seat = obj.GetText("seat");

                UpdateChipsOnSeat(seat, chips);

                seatBetDict.Remove(seat);

                if (chips > 0)
                {
                    seatBetDict.Add(seat, chips);
                }

            }
        }
        Aptitude.GameController.Instance.balance = bal;

        Debug.Log("OnExtensionResponse : clrmb Ack..... " + betInplay);
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
        GroupBtnScript.RefreshInfoUI();
        if (seatBetDict.Count <= 0)
        {
            EnablePlayButton(ButtonType.CLEAR, enable: false);
            EnablePlayButton(ButtonType.DOUBLE, enable: false);
            EnablePlayButton(ButtonType.BET, enable: false);
        }
    }

    /// <summary>
    /// Replaces each listed seat's stake with the server's value and shows the balance and in-play
    /// chips it sent.
    /// </summary>
    public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
    {
        if (randomBets != null && randomBets.Count > 0)
        {
            foreach (SFSObject obj in randomBets)
            {
                int chips = obj.GetInt("bet");
                string seat = obj.GetText("seat");
                UpdateChipsOnSeat(seat, chips);
                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chips);
            }
        }
        Aptitude.GameController.Instance.balance = bal;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay); 
    }

    public void UpdatePaySlipResponse(string cmd, SFSObject obj)
    {

    }

    public void UpdateBetResponse(int bal, int betInplay)
    {

    }

    /// <summary>
    /// Closes betting with the blockers raised but without the NO_MORE_PLAY message.
    /// </summary>
    public void UpdateStopBettingResponse()
    {
        DisableUI(false);
    }

    public void UpdateBetNotSavedResponse()
    {

    }

    #endregion

    #region "*** Send Requests  ***"
    /// <summary>
    /// Ticks once a second while the state is STOP_BETTING or COUNTDOWN and time remains. Example:
    /// started at 15, it reaches 10 after five ticks and closes betting. The loop ends when
    /// gameTime reaches 0 or StopGame sets STOP_COUNTDOWN.
    /// </summary>
    public IEnumerator StartCountdown()
    {

        while (gameTime > 0 && (gameState == GameState.STOP_BETTING || gameState == GameState.COUNTDOWN))
        {
            yield return new WaitForSeconds(1.0f);
            UpdateGameTimer(1, false);
            UpdateTimer(gameTime);
            // Fires once, on the tick that reaches exactly 25.
            if (gameTime <= 25 && gameTime == 25)
            {
                AudioManager.Instance.PlayEffects(Effects.FINAL_CHANCE);
                UpdateStatusMsg(Constants.LAST_CHANCE);
            }
            // At exactly 10 seconds betting closes: the wheel stops, chips still in play go back
            // to the balance, the stakes are dropped and the board is cleared with timeOver set,
            // which disables Info.
            if (gameTime <= 10 && gameTime == 10)
            {
                gameState = GameState.STOP_BETTING;
                AudioManager.Instance.PlayEffects(Effects.NO_MORE_BET);
                UpdateStatusMsg(Constants.NO_MORE_PLAY);
                wheel.GetComponent<WheelR1>().StopWheelSpin();
                Aptitude.GameController.Instance.balance += inPlay;
                seatBetDict.Clear();
                inPlay = 0;
                UpdateInPlayChips(inPlay);
                UpdateBalance(Aptitude.GameController.Instance.balance);
                Clear(true);
            }
            // Leaving the allowed states ends the loop at its next check.
            if (gameTime <= 0)
                gameState = GameState.STOP_COUNTDOWN;
        }
    }

    /// <summary>
    /// hide is not read. Example: gameTime 1 minus 3 seconds is held at 0.
    /// </summary>
    public void UpdateGameTimer(int seconds, bool hide)
    {
        lock (lock_)
        {
            gameTime -= seconds;
            if (gameTime < 0)
            {
                gameTime = 0;
            }
        }
    }

    /// <summary>
    /// Adds curChip to the seat's stake and debits it from the balance at once. Example: chip 10 on
    /// a seat holding 30 gives 40, the balance drops by 10 and inPlay rises by 10. Validation runs
    /// before any change, so a throw leaves everything as it was.
    /// </summary>
    public void SendBetRequest(string seat, Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {

                ValidateSingleBet(curChip, seat);

                inPlay += curChip;
                Aptitude.GameController.Instance.balance  -= curChip;
                UpdateBalance(Aptitude.GameController.Instance.balance);
                UpdateInPlayChips(inPlay);

                int totalChipsOnSeat = 0;
                if (seatBetDict.ContainsKey(seat))
                {
                    totalChipsOnSeat = seatBetDict[seat];
                }

                totalChipsOnSeat += curChip;
                seatBetDict[seat] = totalChipsOnSeat;

                UpdateChipsOnSeat(seat, totalChipsOnSeat);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Sets the seat's stake to currentBet. Example: stake 30 and new value 50: 20 is validated, 30
    /// is refunded and 50 is debited, a net cost of 20.
    /// </summary>
    public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                // The old stake is replaced below, so only the difference is validated: the check
                // adds the old stake back for the limit and tests the balance with the rest.
                ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);

                if (seatBetDict.ContainsKey(seat))
                {
                    inPlay -= seatBetDict[seat];
                    Aptitude.GameController.Instance.balance += seatBetDict[seat];
                }
                inPlay += currentBet;
                Aptitude.GameController.Instance.balance -= currentBet;
                UpdateBalance(Aptitude.GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
                seatBetDict[seat] = currentBet;

                UpdateChipsOnSeat(seat, currentBet);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// The stake is kept in groupBetDict under seat, while the chips shown are updated on the
    /// object named GroupName. The click sound plays even when betting is closed.
    /// </summary>
    public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
    {

        AudioManager.Instance.PlayMusic(Music.BUTTON);
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {

                int amount = curChip;

                ValidateSingleBet(curChip, seat, true);

                inPlay += amount;
                Aptitude.GameController.Instance.balance  -= amount;
                UpdateBalance(Aptitude.GameController.Instance.balance);
                UpdateInPlayChips(inPlay);

                int totalChipsOnSeat = 0;
                if (groupBetDict.ContainsKey(seat))
                {
                    totalChipsOnSeat = groupBetDict[seat];
                }

                totalChipsOnSeat += amount;
                groupBetDict[seat] = totalChipsOnSeat;

                UpdateChipsOnSeat(GroupName, totalChipsOnSeat);
            }
            catch (Exception e)
            {
                Debug.Log("single Bet request" + e.ToString());
                onError(e);
            }
        }
    }

    public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                ISFSArray betArray = new SFSArray();

                int chips = curChip;
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Copies the current stakes into previousBet and previousGroupBet for Repeat; an empty
    /// dictionary keeps its old copy. It then sends all stakes in one "PRINTER_BET" request. The
    /// balance is not changed here, because the chips were debited when they were placed.
    /// </summary>
    public void SendAllBetRequest()
    {
        ISFSArray betArray = new SFSArray();

        if (seatBetDict.Count > 0)
        {
            EnablePlayButton(ButtonType.REPEAT, enable: true);
            EnablePlayButton(ButtonType.BET, enable: false);
            previousBet.Clear();
            foreach (var item in seatBetDict)
            {
                previousBet.Add(item.Key, item.Value);
            }
        }

        if (groupBetDict.Count>0) {
            EnablePlayButton(ButtonType.REPEAT, enable: true);
            EnablePlayButton(ButtonType.BET, enable: false);
            previousGroupBet.Clear();
            foreach (var item in groupBetDict)
            {
                previousGroupBet.Add(item.Key,item.Value);
            }
        }

        if(groupBetDict.Count > 0 || seatBetDict.Count > 0)
        {
            // Each single seat goes as its own entry with group_id "R_GRP1" and a one-seat list.
            foreach (var item in seatBetDict)
            {
                ISFSObject betObj = new SFSObject();

                ISFSObject subObj = new SFSObject();
                ISFSArray subArr = new SFSArray();

                subObj.PutText("group_id", "R_GRP1");
                betObj.PutText("seat", item.Key);
                subArr.AddSFSObject(betObj);

                subObj.PutSFSArray("seats", subArr);
                subObj.PutInt("bet", item.Value);
                betArray.AddSFSObject(subObj);
            
            }


            if (groupBetDict.Count>0)
            {
                foreach (var item in groupBetDict)
                {
                    // The group's key must be the name of a scene object with a ButtonConnecter,
                    // or Find returns null and the lookup throws.
                    ButtonConnecter groupButton = GameObject.Find(item.Key).GetComponent<ButtonConnecter>();

                    ISFSObject subObj = new SFSObject();
                    ISFSArray subArr = new SFSArray();

                    if (groupButton.ConnectButtons.Length==12)
                    {
                        if (groupButton._groupBetTypes == ButtonConnecter.GroupBetType.C1 ||
                            groupButton._groupBetTypes == ButtonConnecter.GroupBetType.C2 ||
                            groupButton._groupBetTypes == ButtonConnecter.GroupBetType.C3)
                        {
                            subObj.PutText("group_id", "R_GRPC12");

                        }
                        else if (groupButton._groupBetTypes == ButtonConnecter.GroupBetType.R1 ||
                            groupButton._groupBetTypes == ButtonConnecter.GroupBetType.R2 ||
                            groupButton._groupBetTypes == ButtonConnecter.GroupBetType.R3)
                        {
                            subObj.PutText("group_id", "R_GRPR12");

                        }
                    }
                    else if (groupButton.ConnectButtons.Length == 18)
                    {
                        if (groupButton._groupBetTypes == ButtonConnecter.GroupBetType.FH)
                        {
                            subObj.PutText("group_id", "R_GRP1-18");

                        }else if (groupButton._groupBetTypes == ButtonConnecter.GroupBetType.SH)
                        {
                            subObj.PutText("group_id", "R_GRP19-36");

                        }
                        else if (groupButton._groupBetTypes == ButtonConnecter.GroupBetType.RED)
                        {
                            subObj.PutText("group_id", "R_GRPR");

                        }
                        else if (groupButton._groupBetTypes == ButtonConnecter.GroupBetType.BLACK)
                        {
                            subObj.PutText("group_id", "R_GRPB");

                        }
                        else if (groupButton._groupBetTypes == ButtonConnecter.GroupBetType.ODD)
                        {
                            subObj.PutText("group_id", "R_GRPO");

                        }
                        else if (groupButton._groupBetTypes == ButtonConnecter.GroupBetType.EVEN)
                        {
                            subObj.PutText("group_id", "R_GRPE");

                        }
                    }
                    else
                    {
                        // Groups of other sizes get "R_GRP" followed by their seat count; a 2-seat
                        // group becomes "R_GRP2".
                        subObj.PutText("group_id", "R_GRP" + groupButton.ConnectButtons.Length);
                    }
                    // The seats are listed from the button's ConnectButtons, so the server gets
                    // every number the group covers.
                    foreach (var seat in groupButton.ConnectButtons)
                    {
                        ISFSObject betObj = new SFSObject();
                        betObj.PutText("seat", seat);
                        subArr.AddSFSObject(betObj);
                    }

                    subObj.PutSFSArray("seats", subArr);
                    subObj.PutInt("bet", item.Value);
                    betArray.AddSFSObject(subObj);

                }
            }


            SFSObject sfObj = new SFSObject();

            sfObj.PutSFSArray("bets", betArray);
            sfObj.PutUtfString("cmd", "bet");

            Aptitude.SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", sfObj);

            Debug.Log("Printer bet");
        }
        else
        {
            Debug.Log("No Bets Found");
        }
    }

    /// <summary>
    /// Replaces the random bets of a section: the seats that held the old ones are cleared, their
    /// chips are refunded, and each new bet is applied if it stays within the limit for its seat's
    /// string length. The total applied is debited once. A seat over its limit is skipped and a
    /// max-limit message is shown.
    /// </summary>
    public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            if (betArray.Count > 0)
            {
                foreach (string seat in prevBetSeatList)
                {
                    seatBetDict.Remove(seat);
                    UpdateChipsOnSeat(seat, 0);
                }
            }
            ISFSObject objOut = new SFSObject();
            objOut.PutSFSArray("bets", betArray);
            objOut.PutInt("section", section);
            objOut.PutInt("tab_index", tripleBetTabIndex);
            objOut.PutUtfString("cmd", "randomBet");

            Aptitude.GameController.Instance.balance += prevRandBets;
            inPlay -= prevRandBets;

            int randBetChip = 0;

            bool maxLimitReached = false;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject obj in betArray)
                {
                    bool isLimitReached = false;

                    int chips = obj.GetInt("bet");
                    string seat = obj.GetText("seat");
                    // One-character seats use the single limit, two-character seats the double
                    // limit and three-character seats the triple limit. Longer seats are not
                    // checked.
                    switch (seat.Length)
                    {
                        case 1:
                            if (chips > Aptitude.GameController.Instance.singleBetLimit)
                            {
                                isLimitReached = true;
                            }
                            break;
                        case 2:
                            if (chips > Aptitude.GameController.Instance.doubleBetLimit)
                            {
                                isLimitReached = true;
                            }
                            break;
                        case 3:
                            if (chips > Aptitude.GameController.Instance.tripleBetLimit)
                            {
                                isLimitReached = true;
                            }
                            break;
                    }
                    if (!isLimitReached)
                    {
                        seatBetDict[seat] = chips;
                        UpdateChipsOnSeat(seat, chips);
                        randBetChip += chips;
                    }
                    else
                    {
                        maxLimitReached = isLimitReached;
                    }
                }
            }

            Aptitude.GameController.Instance.balance  -= randBetChip;
            inPlay += randBetChip;
            UpdateBalance(Aptitude.GameController.Instance.balance);
            UpdateInPlayChips(inPlay);
            if (maxLimitReached)
                UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
        }
    }

    /// <summary>
    /// Acts only during the countdown. With betClr the chips were already sent, so inPlay is zeroed
    /// without a refund. Otherwise they go back to the balance, for example balance 200 and inPlay
    /// 50 become 250. Both paths wipe the board and both stake dictionaries.
    /// </summary>
    public void SendClearRequest(bool betClr = false)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            ISFSObject objOut = new SFSObject();
            objOut.PutUtfString("cmd", "clear");
            if (betClr)
            {
                inPlay = 0;
                UpdateInPlayChips(inPlay);
                UpdateBalance(Aptitude.GameController.Instance.balance);

            }
            else
            {
                Aptitude.GameController.Instance.balance += inPlay;
                inPlay = 0;
                UpdateInPlayChips(inPlay);
                UpdateBalance(Aptitude.GameController.Instance.balance);
            }

            Clear();
        }
    }

    /// <summary>
    /// Undoes lastBet chips from one seat or group and refunds them, whatever the game state.
    /// Example: stake 30, lastBet 10 leaves 20, and the button steps back to 20. When lastBet is
    /// positive the key must exist in the chosen dictionary, or the indexer throws after the
    /// refund.
    /// </summary>
    public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
    {

        SFSObject sendObj = new SFSObject();

        sendObj.PutText("seatno", seat);

        sendObj.PutInt("lastbet", lastBet);
        sendObj.PutUtfString("cmd", "clrsb");

        Aptitude.GameController.Instance.balance += lastBet;
        inPlay -= lastBet;

        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(inPlay);

        if (lastBet > 0)
        {
            if (Group)
            {
                int totalChipsOnSeat = groupBetDict[seat];
                Debug.Log(totalChipsOnSeat + " netCHip" + seat + " " + groupBetDict[seat]);
                totalChipsOnSeat -= lastBet;
                groupBetDict[seat] = totalChipsOnSeat;
                // An emptied stake is dropped, as in the clrsb reply, so no zero bet is sent.
                if (totalChipsOnSeat <= 0) groupBetDict.Remove(seat);
                OnUndo(seat, totalChipsOnSeat);
            }
            else
            {
                int totalChipsOnSeat = seatBetDict[seat];
                totalChipsOnSeat -= lastBet;
                seatBetDict[seat] = totalChipsOnSeat;
                if (totalChipsOnSeat <= 0) seatBetDict.Remove(seat);
                OnUndo(seat, totalChipsOnSeat);
            }
        }
    }

    public void SendUndoGroupBetRequest(ISFSArray betArray)
    {

    }

    /// <summary>
    /// Doubles as many stakes as fit. Seats are taken in dictionary order, single stakes first,
    /// while the running total of their stakes stays within the balance. Example: stakes 20 then 50
    /// with balance 60: 20 fits and 70 does not, so only the first doubles to 40, 20 is charged and
    /// the points message shows.
    /// </summary>
    public void SendDoubleRequest(Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                ValidateDoubleBet();
                ISFSObject objOut = new SFSObject();

                objOut.PutUtfString("cmd", "double");

                int chipsRequired = 0;

                List<string> seatNoForDouble = new List<string>();

                // The running total only grows, so once it passes the balance no later seat is
                // added.
                foreach (var item in seatBetDict)
                {
                    chipsRequired += item.Value;
                    if (chipsRequired <= Aptitude.GameController.Instance.balance)
                    {
                        seatNoForDouble.Add(item.Key);
                    }
                }

                foreach (var item in groupBetDict)
                {
                    chipsRequired += item.Value;
                    if (chipsRequired <= Aptitude.GameController.Instance.balance)
                    {
                        seatNoForDouble.Add(item.Key);
                    }
                }

                Debug.Log("chipsRequired after: " + chipsRequired);

                int doubleChipSum = 0;
                bool maxLimitReached = false;
                foreach (string seat in seatNoForDouble)
                {
                    bool isLimitReached = false;

                    int chips = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        chips = seatBetDict[seat];
                    }
                    else
                    {
                        chips = groupBetDict[seat];
                    }
                    // Every seat, group stakes included, is checked against singleBetLimit.
                    // Doubling costs the original stake once more, so doubleChipSum adds chips,
                    // not doubledChips.
                    int doubledChips = chips * 2;
                    Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: "
                        + Aptitude.GameController.Instance.tripleBetLimit);
                    if (doubledChips > Aptitude.GameController.Instance.singleBetLimit)
                    {
                        isLimitReached = true;
                    }
                    if (!isLimitReached)
                    {
                        UpdateChipsOnSeat(seat, doubledChips);
                        if (isGroupKey(seat))
                            groupBetDict[seat] = doubledChips;
                        else
                            seatBetDict[seat] = doubledChips;

                        doubleChipSum += chips;
                    }
                    else
                    {
                        maxLimitReached = isLimitReached;
                    }
                }

                Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + Aptitude.GameController.Instance.balance);
                // This message shows whenever the full total does not fit, even if some seats were
                // doubled.
                if (chipsRequired > Aptitude.GameController.Instance.balance)
                {
                    UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                }
                if (maxLimitReached)
                {
                    UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                }
                Aptitude.GameController.Instance.balance -= doubleChipSum;
                inPlay += doubleChipSum;
                UpdateBalance(Aptitude.GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
            }
            catch (Exception exp)
            {
                onError(exp);
            }
        }
    }

    /// <summary>
    /// Repeats the last submitted bet. The current stakes are refunded by the clear, the saved
    /// stakes are restored, and their total is debited once. Example: saved 40 and 60, current
    /// stake 30, balance 80: the clear gives 110, and the rebet leaves 10.
    /// </summary>
    public void SendRebetRequest(Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {

                int rebetChipSum = 0;

                ValidateRebet();

                SendClearRequest();
                foreach (var item in previousBet)
                {

                    int Chips = item.Value;
                    string seatNo = item.Key;
                    UpdateChipsOnSeat(seatNo, Chips);
                    seatBetDict[seatNo] = Chips;


                    rebetChipSum += Chips;

                }
                Debug.Log(previousGroupBet.Count + " previous rebeat count");
                foreach (var item in previousGroupBet)
                {
                    int Chips = item.Value;
                    string seatNo = item.Key;
                    UpdateChipsOnSeat(seatNo, Chips);
                    groupBetDict[seatNo] = Chips;


                    rebetChipSum += Chips;

                }

                Aptitude.GameController.Instance.balance  -= rebetChipSum;
                inPlay += rebetChipSum;
                UpdateBalance(Aptitude.GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
            }
            catch (Exception exp)
            {
                onError(exp);
            }
        }
    }


    #endregion

    #region "*** Validations ***"
    /// <summary>
    /// The balance is checked against the new chip alone. The limit is checked against the seat's
    /// existing stake (with groupB, the group's in groupBetDict) plus the new chip. Example: limit
    /// 100, stake 80 and chip 25 give 105, which throws MaxLimitReachedException.
    /// </summary>
    public void ValidateSingleBet(int bet, string seat, bool groupB = false)
    {
        int totBet = bet;
        Dictionary<string, int> stakes = groupB ? groupBetDict : seatBetDict;
        if (totBet > Aptitude.GameController.Instance.balance)
        {
            throw new NotEnoughCoinsException();
        }
        if (stakes.ContainsKey(seat))
        {
            totBet += stakes[seat];
        }
        if (totBet > Aptitude.GameController.Instance.singleBetLimit)
        {
            throw new MaxLimitReachedException();
        }
    }

    /// <summary>
    /// Needs five chips' worth of balance, then checks the chip against seats "0" to "9" and
    /// rethrows the first failure.
    /// </summary>
    private void ValidateOEBet(int section, bool row, int tab, string name)
    {
        int chips = curChip * 5;
        if (chips > Aptitude.GameController.Instance.balance)
        {
            throw new NotEnoughCoinsException();
        }
        List<string> seatNos = new List<string>();
        seatNos.Clear();
        for (int i = 0; i < 10; i++)
        {
            string seatNo = null;
            if (name == "E")
            {
                seatNo = i.ToString();
                seatNos.Add(seatNo);
            }
            else
            {
                seatNo = i.ToString();
                seatNos.Add(seatNo);
            }
        }
        foreach (var seatNo in seatNos)
        {
            try
            {
                ValidateSingleBet(curChip, seatNo);
            }
            catch (Exception exp)
            {
                Debug.Log(exp.ToString());
                throw exp;
            }
        }
    }

    public void ValidateMultiBet(int section, bool row, int tab, string name)
    {
        int chips = curChip * 10;
    }

    /// <summary>
    /// Rehearses a random bet without changing state. It picks the section's seats, where section 3
    /// takes the current tab's block of 100, so tab 2 covers indices 200 to 299. It draws
    /// randBetChip distinct seats and counts how many chips fit within the balance plus the chips
    /// already on the section. It throws when none fit. section must be 1 to 6, and randBetChip
    /// must not exceed the section's seat count.
    /// </summary>
    public void ValidateRandBet(int section, int randBetChip)
    {
        List<string> seatNos = null;
        List<string> randomBets = new List<string>();
        int start_block = 0, end_block = 0;
        if (section == 1)
        {
            start_block = 0;
            end_block = Aptitude.GameController.Instance.section1Slots.Count;
            seatNos = new List<string>(Aptitude.GameController.Instance.section1Slots);
        }
        else if (section == 2)
        {
            start_block = 0;
            end_block = Aptitude.GameController.Instance.section2Slots.Count;
            seatNos = new List<string>(Aptitude.GameController.Instance.section2Slots);
        }
        else if (section == 3)
        {
            start_block = Aptitude.GameController.Instance.tripleBetTabIndex * 100;
            end_block = (Aptitude.GameController.Instance.tripleBetTabIndex + 1) * 100;
            seatNos = new List<string>();
            for (int i = start_block; i < end_block; i++)
            {
                seatNos.Add(Aptitude.GameController.Instance.section3Slots[i]);
            }
        }
        else if (section == 4)
        {
            start_block = 0;
            end_block = Aptitude.GameController.Instance.section4Slots.Count;
            seatNos = new List<string>(Aptitude.GameController.Instance.section4Slots);
        }
        else if (section == 5)
        {
            start_block = 0;
            end_block = Aptitude.GameController.Instance.section5Slots.Count;
            seatNos = new List<string>(Aptitude.GameController.Instance.section5Slots);
        }
        else if (section == 6)
        {
            start_block = 0;
            end_block = Aptitude.GameController.Instance.section6Slots.Count;
            seatNos = new List<string>(Aptitude.GameController.Instance.section6Slots);
        }

        int prevRandomBetChips = 0;
        foreach (string seat in seatNos)
        {
            if (seatBetDict.ContainsKey(seat))
            {
                prevRandomBetChips += seatBetDict[seat];
            }
        }

        // Random.Range with int arguments excludes its maximum, and each pick is removed, so the
        // seats drawn are distinct.
        for (int i = 0; i < randBetChip; i++)
        {
            int randIndex = UnityEngine.Random.Range(0, seatNos.Count);
            string pickedSeat = seatNos[randIndex];
            randomBets.Add(pickedSeat);
            seatNos.Remove(pickedSeat);
        }

        // Example: balance 25, 10 already on the section, chip 10 and four draws: running sums 10,
        // 20, 30 and 40 against 35 let three fit.
        int chipSum = 0, chipCount = 0;
        foreach (string seatNo in randomBets)
        {
            chipSum += curChip;
            if (chipSum <= Aptitude.GameController.Instance.balance + prevRandomBetChips)
            {
                chipCount += 1;
            }
        }

        if (chipCount <= 0)
        {
            throw new NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Uses the same running total as SendDoubleRequest and throws only when not even the first
    /// stake fits. With no stakes at all it also throws, so Double on an empty board reports a
    /// points shortage.
    /// </summary>
    public void ValidateDoubleBet()
    {
        int chipsRequired = 0;

        List<string> seatNoForDouble = new List<string>();

        foreach (var item in seatBetDict)
        {
            chipsRequired += item.Value;
            if (chipsRequired <= Aptitude.GameController.Instance.balance)
            {
                seatNoForDouble.Add(item.Key);
            }
        }

        foreach (var item in groupBetDict)
        {
            chipsRequired += item.Value;
            if (chipsRequired <= Aptitude.GameController.Instance.balance)
            {
                seatNoForDouble.Add(item.Key);
            }
        }

        if (seatNoForDouble.Count <= 0)
        {
            throw new NotEnoughCoinsException();
        }

    }

    public void ValidateRebet()
    {
        int chipsRequired = 0;

        foreach (var item in seatBetDict)
        {
            chipsRequired += item.Value;
        }

        int previousBetValue = 0;

        foreach (var item in previousBet)
        {
            previousBetValue += item.Value;
        }

        foreach (var item in groupBetDict)
        {
            chipsRequired += item.Value;
        }

        if (previousGroupBet.Count >= 1)
        {
            foreach (var item in previousGroupBet)
            {
                previousBetValue += item.Value;
            }
        }

        // The previous round's total is compared with the balance plus the current stakes, which
        // the clear in SendRebetRequest refunds.
        if (previousBetValue > Aptitude.GameController.Instance.balance + chipsRequired)
        {
            throw new NotEnoughCoinsException();
        }
    }
    #endregion

    #region "*** UI ***"
    /// <summary>
    /// Stores the server's stake for the seat and shows the balance and in-play chips. A
    /// three-character seat lives on a tabbed panel whose first digit selects the tab, so "245" is
    /// found as InnerFrame/245 on tab 2.
    /// </summary>
    public void UIUpdate(ISFSObject dt, int bal, int betInplay)
    {
        int chips = dt.GetInt("bet");
        int section = dt.GetInt("section");
        string seatNo = dt.GetText("seatno");

        Aptitude.GameController.Instance.balance = bal;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);


        seatBetDict[seatNo] = chips;
        if (seatNo.Length == 3)
        {
            string act;
            act = Convert.ToString(Math.Floor(Convert.ToInt32(seatNo) / 100.0f) * 100);
            int tabid = Convert.ToInt32(seatNo.Substring(0, 1));
            tripleNumberPanelSwitch panelSwitch = GameObject.Find("RightPanel").GetComponent<tripleNumberPanelSwitch>();
            GameObject tabPanel = panelSwitch.GetTabById(tabid);
            UISetup seatButton = tabPanel.transform.Find("InnerFrame/" + seatNo).GetComponent<UISetup>();
            seatButton.valueUpdates(chips, false);
        }
        else
        {
            if (GameObject.Find(seatNo).GetComponent<UISetup>())
            {
                UISetup seatButton = GameObject.Find(seatNo).GetComponent<UISetup>();
                seatButton.valueUpdates(chips, false);
            }
        }
    }

    /// <summary>
    /// "0", "37" and "1" to "36" count as single seats; any other key is treated as a group, which
    /// decides the dictionary a doubled stake is written to.
    /// </summary>
    private bool isGroupKey(string key)
    {
        if (key == "0" || key == "37" || key == "1" || key == "2"
            || key == "3" || key == "4" || key == "5" || key == "6" || key == "7"
            || key == "8" || key == "9" || key == "10" || key == "11" || key == "12"
            || key == "13" || key == "14" || key == "15" || key == "16" || key == "17"
            || key == "18" || key == "19" || key == "20" || key == "21" || key == "22"
            || key == "23" || key == "24" || key == "25" || key == "26" || key == "27"
            || key == "28" || key == "29" || key == "30" || key == "31" || key == "32"
            || key == "33" || key == "34" || key == "35" || key == "36")
            return false;

        return true;
    }
    /// <summary>
    /// Closes betting. With notification, UpdateMsg shows NO_MORE_PLAY and raises the blockers;
    /// without it, only the blockers go up. The result label, win label, wheel and info panel are
    /// reset, and Clear, Double, Info and Repeat are disabled.
    /// </summary>
    private void DisableUI(bool notification = true)
    {
        DisableInputFields();
        gameState = GameState.STOP_BETTING;
        if (notification)
            UpdateMsg();
        else
            EnableBlocker(enabled: true);

        // Moves the result tray down to -250 over 1 second. RevealResult brings it back up to -35.
        LeanTween.moveLocalY(GetWinImageTray, -250, 1f);
        Result.transform.parent.gameObject.SetActive(false);
        Result.text = string.Empty;
        EnableWinLabel(false);
        wheel.GetComponent<WheelR1>().ResetWheel();
        infoPanel.GetComponent<InfoPanel>().OnCloseInfoDialog();
        EnablePlayButton(ButtonType.CLEAR, enable: false);
        EnablePlayButton(ButtonType.DOUBLE, enable: false);
        EnablePlayButton(ButtonType.INFO, enable: false);
        EnablePlayButton(ButtonType.REPEAT, enable: false);
    }

    /// <summary>
    /// Replaces the stored history without drawing it. Highlight redraws the rows 9 seconds into
    /// the spin, so the new history appears with the result.
    /// </summary>
    private void UpdateSpinHistory(List<SpinHistory> dt)
    {
        spinHistoryDict.Clear();
        int count = 0;
        foreach (SpinHistory obj in dt)
        {
            spinHistoryDict.Add(count, obj);
            count++;
        }
    }

    private string gameTypeID()
    {
        return "RT";
    }

    public void ShowSpinHistory()
    {
        foreach (var spin in spinHistoryDict)
        {
            UpdateGamePlayHistory(spin.Key, spin.Value.luckyNo, spin.Value.bonusSpin, spin.Value.drawTime);
        }
    }

    /// <summary>
    /// ClrAction runs first so that it still sees the stakes. Then every bet button and every
    /// ButtonConnecter that FindObjectsOfType returns, which are the active ones, is cleared, and
    /// both stake dictionaries are emptied.
    /// </summary>
    public void Clear(bool timeOver = false)
    {
        ClrAction(timeOver);

        for (int i = 0; i < BetButtons.Length; i++)
        {
            BetButtons[i].GetComponent<BetButton>().clear();

        }

        ButtonConnecter[] groupButtons = FindObjectsOfType<ButtonConnecter>();
        for (int i = 0; i < groupButtons.Length; i++)
        {
            groupButtons[i].clear();
        }

        seatBetDict.Clear();
        groupBetDict.Clear();
    }

    /// <summary>
    /// Checks gameTime once per frame, so the wheel starts only after the countdown reaches 0. The
    /// win text is set to the amount or emptied.
    /// </summary>
    private IEnumerator WaitForGameOver(string lucky, int winAmount, int singleWin, int doubleWin, int tripleWin,
        bool hasWin, int bal)
    {
        Debug.Log("WaitForGameOver");
        while (gameTime > 0)
            yield return null;
        if (hasWin)
        {
            UpdateWonChips(winAmount.ToString());
        }
        else
        {
            winText.text = string.Empty;
        }
        // The server's balance is stored here, but the labels are refreshed only at the end of
        // RevealResult.
        Aptitude.GameController.Instance.balance = bal;
        Debug.Log(Aptitude.GameController.Instance.balance + " balance");
        StartWheelRotation(lucky, winAmount, singleWin, doubleWin, tripleWin);
    }

    /// <summary>
    /// Places one chip of curChip on each of chip randomly drawn seats of a section and passes them
    /// to SendRandomBetRequest. The draw is made again after validation, so the seats bet can
    /// differ from the ones ValidateRandBet counted. Validation errors go to onError, and the
    /// result is then NONE.
    /// </summary>
    public Aptitude.RandomBet GenRandomBet(int section , int chip , Action<Exception> onError)
    {
        int chipSum = 0;

        ISFSArray betArray = new SFSArray();

        int prevRandomBetChips = 0;
        try
        {
            ValidateRandBet(section, chip);

            List<string> seatNos = null;
            List<string> randomBets = new List<string>();

            int start_block = 0, end_block = 0;
            if (section == 1)
            {
                start_block = 0;
                end_block = Aptitude.GameController.Instance.section1Slots.Count;
                seatNos = new List<string>(Aptitude.GameController.Instance.section1Slots);
            }
            else if (section == 2)
            {
                start_block = 0;
                end_block = Aptitude.GameController.Instance.section2Slots.Count;
                seatNos = new List<string>(Aptitude.GameController.Instance.section2Slots);
            }
            else if (section == 3)
            {
                start_block = Aptitude.GameController.Instance.tripleBetTabIndex * 100;
                end_block = (Aptitude.GameController.Instance.tripleBetTabIndex + 1) * 100;
                seatNos = new List<string>();
                for (int i = start_block; i < end_block; i++)
                {
                    seatNos.Add(Aptitude.GameController.Instance.section3Slots[i]);
                }
            }
            else if (section == 4)
            {
                start_block = 0;
                end_block = Aptitude.GameController.Instance.section4Slots.Count;
                seatNos = new List<string>(Aptitude.GameController.Instance.section4Slots);
            }
            else if (section == 5)
            {
                start_block = 0;
                end_block = Aptitude.GameController.Instance.section5Slots.Count;
                seatNos = new List<string>(Aptitude.GameController.Instance.section5Slots);
            }
            else if (section == 6)
            {
                start_block = 0;
                end_block = Aptitude.GameController.Instance.section6Slots.Count;
                seatNos = new List<string>(Aptitude.GameController.Instance.section6Slots);
            }

            // prevSeats records which seats of the section hold chips, so SendRandomBetRequest can
            // clear them before the new bets go on.
            List<string> prevSeats = new List<string>();
            foreach (string seat in seatNos)
            {
                if (seatBetDict.ContainsKey(seat))
                {
                    prevRandomBetChips += seatBetDict[seat];
                    prevSeats.Add(seat);
                }
            }

            for (int i = 0; i < chip; i++)
            {
                int randIndex = UnityEngine.Random.Range(0, seatNos.Count);
                string pickedSeat = seatNos[randIndex];
                randomBets.Add(pickedSeat);
                seatNos.Remove(pickedSeat);
            }

            // Example: balance 25, nothing on the section, chip 10 and three seats: sums 10 and 20
            // fit and 30 does not. Two entries go out, and chipSum 30 differs from 20, which gives
            // PARTIAL.
            foreach (string seatNo in randomBets)
            {
                chipSum += curChip;
                if (chipSum <= Aptitude.GameController.Instance.balance + prevRandomBetChips)
                {


                    SFSObject data = new SFSObject();

                    data.PutText("seat", seatNo);
                    data.PutInt("bet", curChip);
                    betArray.AddSFSObject(data);
                }
            }
            SendRandomBetRequest(section: section, betArray: betArray, tripleBetTabIndex: Aptitude.GameController.Instance.tripleBetTabIndex,
                prevRandBets: prevRandomBetChips, prevBetSeatList: prevSeats, reqChips: chipSum, prevBet: prevRandomBetChips);

        }
        catch (Exception exp)
        {
            onError(exp);
        }
        // FULL means every drawn seat fit, PARTIAL means some did, and NONE means none did, as
        // when validation throws.
        if (betArray.Count > 0 && chipSum == betArray.Count * curChip)
        {
            return Aptitude.RandomBet.FULL;
        }
        else
        {
            if (betArray.Count > 0)
            {
                return Aptitude.RandomBet.PARTIAL;
            }
            else
            {
                return Aptitude.RandomBet.NONE;
            }
        }
    }

    /// <summary>
    /// Clears the seat's UISetup when it has one. Otherwise "50", "100" and "200" to "900" pick
    /// index 0 to 9 of notResBtns, and any other seat falls back to 0. seatNo must name a scene
    /// object, or the lookup throws.
    /// </summary>
    private void revertUISelectionSystem(string seatNo)
    {
        if (GameObject.Find(seatNo).GetComponent<UISetup>())
        {
            UISetup seatButton = GameObject.Find(seatNo).GetComponent<UISetup>();
            seatButton.clear();
        }
        else
        {
            int notResBtnIndex = 0;
            if (seatNo == "50")
            {
                notResBtnIndex = 0;
            }
            else if (seatNo == "100")
            {
                notResBtnIndex = 1;
            }
            else if (seatNo == "200")
            {
                notResBtnIndex = 2;
            }
            else if (seatNo == "300")
            {
                notResBtnIndex = 3;
            }
            else if (seatNo == "400")
            {
                notResBtnIndex = 4;
            }
            else if (seatNo == "500")
            {
                notResBtnIndex = 5;
            }
            else if (seatNo == "600")
            {
                notResBtnIndex = 6;
            }
            else if (seatNo == "700")
            {
                notResBtnIndex = 7;
            }
            else if (seatNo == "800")
            {
                notResBtnIndex = 8;
            }
            else if (seatNo == "900")
            {
                notResBtnIndex = 9;
            }

            UISetup seatButton = Aptitude.GameController.Instance.notResBtns[notResBtnIndex].GetComponent<UISetup>();
            seatButton.clear();
        }
    }

    /// <summary>
    /// Prefers a BetButton and falls back to a ButtonConnecter. An object with neither is left
    /// alone, but a missing object makes the lookup throw.
    /// </summary>
    private void OnUndo(string seatNo, int chip)
    {
        if (GameObject.Find(seatNo).GetComponent<BetButton>())
        {
            BetButton seatButton = GameObject.Find(seatNo).GetComponent<BetButton>();
            Debug.Log(seatButton.name + " undoButton");
            seatButton.OnUndo(chip);
        }
        else if (GameObject.Find(seatNo).GetComponent<ButtonConnecter>())
        {
            ButtonConnecter groupButton = GameObject.Find(seatNo).GetComponent<ButtonConnecter>();
            Debug.Log(groupButton.seat + " undoButton group " + chip);
            groupButton.OnUndo(chip);
        }
    }

    /// <summary>
    /// Hides the win label and shows chip on the seat's BetButton or, failing that, its
    /// ButtonConnecter. seatNo must name a scene object.
    /// </summary>
    private void UpdateChipsOnSeat(string seatNo, int chip)
    {
        EnableWinLabel(false);
        if (GameObject.Find(seatNo).GetComponent<BetButton>())
        {
            BetButton seatButton = GameObject.Find(seatNo).GetComponent<BetButton>();
            seatButton.valueUpdates(chip, false);
        }
        else if (GameObject.Find(seatNo).GetComponent<ButtonConnecter>())
        {
            ButtonConnecter groupButton = GameObject.Find(seatNo).GetComponent<ButtonConnecter>();
            groupButton.valueUpdates(chip, false);
        }
    }

    private void HandleHistory(ISFSObject dt)
    {
        Debug.Log(dt);
    }

    /// <summary>
    /// "00" becomes 37 for the int parse and the spin script, while the wheel sequence gets the
    /// number as sent. Two 9-second timers start here: Highlight for the win and history, and
    /// RevealResult through showResultTxt.
    /// </summary>
    public void StartWheelRotation(string luckyNo, int totalWon, int single, int doubleW, int triple)
    {
        string useNumber = luckyNo;
        if (luckyNo == "00")
            useNumber = "37";

        int rot = int.Parse(useNumber);
        spinScriptCS.temp = rot;
        spinScriptCS.startRotationImmediate(rot.ToString(), 1);
        wheel.GetComponent<WheelR1>().SpinWheelSeq1(luckyNo, totalWon);
        AudioManager.Instance.wheelSpinSound.Play();
        Debug.Log("wheelSpinning");
        Result.text = " ";
        showResultTxt(useNumber, totalWon);
        StartCoroutine(Highlight(rot.ToString(), string.Empty, string.Empty, totalWon, single, doubleW, triple));

       
    }

    /// <summary>
    /// After 9 seconds of scaled time it shows the win amount and label when there is a win and
    /// redraws the history.
    /// </summary>
    private IEnumerator Highlight(string outer, string mid, string inner, int totalWon,
        int single, int doubleW, int triple)
    {
        yield return new WaitForSeconds(9f);
        HighLightWonNumber(outer, totalWon, single, doubleW, triple);
        if (totalWon > 0)
        {
            UpdateWonChips(totalWon.ToString());
            EnableWinLabel(true);
        }
        ShowSpinHistory();
    }

    /// <summary>
    /// Colours the result by number and sets its text while keeping it hidden. RevealResult shows
    /// it later.
    /// </summary>
    private void showResultTxt(string number, int totalWon)
    {
        if (number == "37")
        {
            Debug.Log("37");
            number = "00";
        }

        for (int i = 0; i < blackButtonID.Length; i++)
        {
            if (number == blackButtonID[i])
            {
                Result.color = Color.yellow;
            }
        }

        for (int i = 0; i < redButtonID.Length; i++)
        {
            if (number == redButtonID[i])
            {
                Result.color = Color.red;
            }
        }

        if (number == "0" || number == "00" || number == "37")
        {
            Result.color = Color.green;
        }

        Result.gameObject.SetActive(false);
        Result.text = number;
        EnableWinLabel(false);
        StartCoroutine(RevealResult(number, totalWon));
    }

    /// <summary>
    /// Waits 9 real seconds, so a paused time scale does not delay it. With no win it clears the
    /// board. It then slides the tray up and puts the marker 18 units above the winning button.
    /// After one more second it plays the colour effect, shows the power spin image for a bonus,
    /// pops the result in and refreshes the balance labels from the stored balance.
    /// </summary>
    private IEnumerator RevealResult(string number, int totalWon)
    {
        yield return new WaitForSecondsRealtime(9f);
        if (totalWon <= 0)
        {
            ClearBtnPressed();
        }
        // From here on 00 is 37, so the sound, the BetButtons index and the green check below all
        // use 37.
        if (number == "00")
            number = "37";
        AudioManager.Instance.PlayNumberSounds(int.Parse(number));
        powerspinImage.color = new Color(255,255,255,0);
        LeanTween.moveLocalY(GetWinImageTray, -35f, 1f).setOnComplete(() =>
        {
            winMarker.SetActive(true);
            Result.transform.parent.gameObject.SetActive(true);
            if (number == "00")
                number = "37";
            winMarker.transform.parent = BetButtons[int.Parse(number)].transform;
            winMarker.transform.localPosition = new Vector3(0, 18, 0);
            // Setting Transform.parent keeps the world position, so the marker stays over the
            // winning number after it moves to the container's parent.
            winMarker.transform.parent = buttonContainer.parent;
        });
        AudioManager.Instance.wheelSpinSound.Stop();
        
            yield return new WaitForSeconds(1f);
        
     

        for (int i = 0; i < blackButtonID.Length; i++)
        {
            if (number == blackButtonID[i])
            {

                AudioManager.Instance.PlayEffects(Effects.BLACK);
            }
        }

        for (int i = 0; i < redButtonID.Length; i++)
        {
            if (number == redButtonID[i])
            {
                AudioManager.Instance.PlayEffects(Effects.RED);
            }
        }

        if (number == "0" || number == "37")
        {
            AudioManager.Instance.PlayEffects(Effects.GREEN);
        }

        // When power spin is off, the value falls back to 1. When it is on, the sprite for
        // powerSpinValue is shown only if the player has the bonus.
        if (!powerSpinMode)
            powerSpinValue = 1;
        else
        {
         
            if (Aptitude.GameController.Instance.playerBonus)
            {
                powerspinImage.sprite = powerSpinImages[powerSpinValue - 1];
                powerspinImage.color = new Color (255, 255, 255, 255);
            }
        }

        AudioManager.Instance.wheelSpinSound.Stop();
        LeanTween.cancel(Result.gameObject);
        // Scales the result to zero at once and then grows it to full size over 0.3 seconds.
        LeanTween.scale(Result.gameObject, new Vector3(0, 0, 0), 0f).setOnComplete(() =>
        {
            Result.gameObject.SetActive(true);
            LeanTween.scale(Result.gameObject, new Vector3(1f, 1f, 1f), .3f);
            Debug.Log(number + " res");
        });

        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(inPlay);
    }

    /// <summary>
    /// Blanks the text of the first 10 history rows; rows past gamePlayHis are ignored. The row
    /// colours stay as they were.
    /// </summary>
    public void ClearHistory()
    {
        for (int i = 0; i < 10; i++)
        {
            UpdateGamePlayHistory(i, string.Empty, 1, string.Empty);
        }
        spinHistoryDict.Clear();
    }

    /// <summary>
    /// Mutes audio and ends the countdown loop at its next check.
    /// </summary>
    public void StopGame()
    {
        AudioManager.Instance.Mute(true);
        gameState = GameState.STOP_COUNTDOWN;
    }

    /// <summary>
    /// Restores the first chip's value. The name matches Unity's editor Reset message, so the
    /// editor also calls it when the component is reset.
    /// </summary>
    public void Reset()
    {
        if (selectedChip != null)
        {
            curChip = selectedChip[0].GetComponent<HoverButton>().chips;
        }
    }
    /// <summary>
    /// Clears the history, then the board and stakes, then the chip, in that order.
    /// </summary>
    public void ClearGame()
    {
        ClearHistory();
        Clear();
        Reset();
    }
    #endregion
}
