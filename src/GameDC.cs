/*
 * Runs one betting table screen: it builds a 10-slot single-digit grid and a 100-slot two-digit
 * grid, keeps the chips staked per seat in seatBetDict, and moves chips between the shared
 * GameController balance and inPlay as the player bets. Player actions (buttons, keyboard, random,
 * row and column bets) validate first and then change the local board. Bet sends the whole board
 * as one PRINTER_BET request and keeps a copy for Repeat. The Update*Response methods apply server
 * results over the local values. A countdown coroutine moves the state from COUNTDOWN to
 * STOP_BETTING at five seconds and to STOP_COUNTDOWN at zero. A pending result waits for zero,
 * then spins the wheels, highlights the drawn number, works out wins from multiBetHistory and
 * shows a win dialog; Init must run first because it creates the dictionaries and wires the
 * buttons.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;
using UnityEngine.UI;
using Sfs2X;
using System;
using UnityEngine.EventSystems;
using Sfs2X.Core;
using Aptitude;

/// <summary>
/// A MonoBehaviour for the table screen; GameCentre.inplay is implemented explicitly over inPlay,
/// so callers through the interface and through the class see the same value.
/// </summary>
public class GameDC : MonoBehaviour, GameCentre
{
    /// <summary>
    /// Static, so every GameDC shares one list; DisableInputFields and ClrAction walk all of it,
    /// and ClrAction looks up each entry's seat in seatBetDict.
    /// </summary>
    public static List<ButtonDC> betButtons = new List<ButtonDC>();
    /// <summary>
    /// Current phase, set by StartCountdown, UpdateInitResponse, UpdateResetResponse, DisableUI and
    /// StopGame; the bet, double, rebet, random and clear request methods act only while it is
    /// COUNTDOWN.
    /// </summary>
    private GameState gameState;
    /// <summary>
    /// Seconds left in the round; StartCountdown lowers it by one each second through
    /// UpdateGameTimer, and WaitForGameOver waits until it reaches 0.
    /// </summary>
    private int gameTime;

    /// <summary>
    /// Slot sprites: red and green for ordinary slots, wonImg for a drawn number the player had no
    /// stake on, myNumberWonImg for a drawn number the player had staked.
    /// </summary>
    public Sprite redImg, greenImg, redSelectedImg, greenSelectedImg, wonImg, myNumberWonImg;
    public GameObject singleBetSlotPrefab;
    public GameObject doubleBetSlotPrefab;
    /// <summary>
    /// Seat name to the chips staked on it this round, the local picture of the board; every bet,
    /// undo, double, rebet and server seat response rewrites entries here.
    /// </summary>
    public Dictionary<string, int> seatBetDict { get; set; }
    /// <summary>
    /// Copy of seatBetDict taken when Bet is pressed; Repeat lays it back on the board, and
    /// UpdateResetResponse enables Repeat only when it holds entries.
    /// </summary>
    public Dictionary<string, int> previousBet { get; set; }
    public GameObject betSlotInfoPrefab , totalPlayInfoPrefab;
    public GameObject betSlotInfoRPrefab, totalPlayInfoRPrefab;
    /// <summary>
    /// Overlay instances created by InitSlotInfo under betSlotInfoLayer and destroyed in OnDestroy;
    /// the two win overlays show number, stake and win for a winning single and double slot.
    /// </summary>
    public GameObject betSlotInfoUI { get; private set; }
    public GameObject totalPlayInfoUI { get; private set; }
    public GameObject betSlotInfoRUI { get; private set; }
    public GameObject totalPlayInfoRUI { get; private set; }
    public GameObject winSingleBetSlotInfoUI { get; private set; }
    public GameObject winDoubleBetSlotInfoUI { get; private set; }
    public GameObject rowSelectRightPrefab, rowSelectLeftPrefab, colSelectUpPrefab;
    public GameObject betSlotInfoLayer;
    public GameObject singleBetContainer;
    public GameObject doubleBetContainer;
    /// <summary>
    /// Chip value that each click stakes; Init and Reset take it from the first selectedChip entry.
    /// </summary>
    [HideInInspector]
    public int curChip { get; set; }
    public Sprite randSpritesDisabled;
    public Sprite randSpritesEnabled;
    /// <summary>
    /// Chips already taken off balance but not yet submitted with Bet; each local bet action moves
    /// the same amount between balance and this total.
    /// </summary>
    public int inPlay { get; set; }
    public Button clearBtn, rebetBtn, infoBtn, doubleUpBtn, betBtn;
    public Sprite BtnEnabled;
    public Button[] secLeftRandom;
    public GameObject insuffBalanceBox, insuffBalanceBoxR, wheel;

    /// <summary>
    /// Read and write access to gameTime for other code.
    /// </summary>
    public int gameTimeR {
        get {
            return gameTime;
        }

        set {
            gameTime = value;
        }
    }

    public Text winTxt;
    /// <summary>
    /// Explicit GameCentre member that reads and writes inPlay.
    /// </summary>
    int GameCentre.inplay
    {
        get
        {
            return inPlay;
        }

        set
        {
            inPlay = value;
        }
    }

    public GameObject highlight;
    /// <summary>
    /// Cached in Init from infoBtn for EnableInfoAnimation.
    /// </summary>
    private Animator infoAnimator;
    public Text txtInPlay, txtTimer, txtMsg, txtRoomID;
    public Image ButtonBlocker, buttonBlocker2;

    public Text nextSpin, Result;
    public Text[] gamePlayHis, spinTime;
    public GameObject[] selectedChip;
    public GameObject chipHighLight;
    public Text currentDate, currentTime;
    
    /// <summary>
    /// When powerSpinMode is true, HighlightWonNumber multiplies wins by powerSpinValue;
    /// UpdateInitResponse sets the value to 1 when the mode is off.
    /// </summary>
    public bool powerSpinMode { get; set; }
    public int powerSpinValue { get; set; }

    public GameObject lastGameHistoryPrefab;
    [HideInInspector]
    public GameObject lastGameHistory;


    public GameObject winDialog { get; set; }
    [HideInInspector]
    public GameObject spinWheelCtrl2;
    [HideInInspector]
    public SpinWheelnew spinScriptCS2;
    [HideInInspector]
    public GameObject spinWheelCtrl3;
    [HideInInspector]
    public SpinWheelnew spinScriptCS3;
    public Animator blinkAnimator;

    /// <summary>
    /// Wins filled in by HighlightWonNumber for the win dialog; totalBetWinChips ends as the
    /// totalWin passed in and also decides whether the dialog opens and coins are thrown.
    /// </summary>
    public int singleBetWinChips { get; set; }
    public int doubleBetWinChips { get; set; }
    public int totalBetWinChips { get; set; }

    /// <summary>
    /// Guards the decrement and clamp of gameTime in UpdateGameTimer.
    /// </summary>
    private readonly object lock_ = new object();
    /// <summary>
    /// Draw history keyed by position 0, 1, 2 and so on; ShowSpinHistory writes entry k to
    /// gamePlayHis[k] and to gamePlayHis[k + 10].
    /// </summary>
    private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
    /// <summary>
    /// Running coroutines are kept so a new countdown or result wait can stop the earlier one
    /// before it starts.
    /// </summary>
    private IEnumerator countdownTimerCo, waitForGame;
    /// <summary>
    /// Paired by index with secLeftRandom in initRandomBetUI; each value is the number of distinct
    /// seats a random bet draws, not a chip value.
    /// </summary>
    private int[] sec2RandBetChips = new int[] { 5, 10, 15, 20, 25, 50, 75 };
    public GameObject infoPanel,winDialogPrefab,windialog2X;
    public Image leftTxt;
    public GameObject winDialogTint;
    public Image timerBg;
    public Text gameVersion;

    void UpdateGameVersion()
    {
        // Shows "V " followed by the build's Application.version.
        gameVersion.text = "V " + Application.version;
    }

    void Start()
    {
        // The version label is filled but kept hidden, and the win label stays hidden until a draw
        // shows a win.
        gameVersion.gameObject.SetActive(false);
        UpdateGameVersion();
        EnableWinLabel(false);
    }
    void Update()
    {

        // Keyboard mode only: when focus is not on an input field, every slot input field is
        // closed, and the key shortcuts run only while something is selected and betting is open.
        if (UIManager.Instance.inputType == INPUT_TYPE.KEYBOARD)
        {
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                if (!EventSystem.current.currentSelectedGameObject.gameObject.GetComponent<InputField>())
                    DisableInputFields();
                if (gameState == GameState.COUNTDOWN)
                    UpdateKeyMapping();
            }
            else
            {
                DisableInputFields();
            }
        }
        // The clock is redrawn every frame; "hh" with "tt" gives a 12-hour time with the AM/PM
        // designator.
        currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
        currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
    }

    void UpdateKeyMapping()
    {

        // Tab jumps between the two grids: from a one-character seat it selects slot "00", from a
        // two-character seat it selects slot "0". The focused object is a child of the slot, so
        // the ButtonDC is looked up on its parent.
        if (Input.GetKeyUp(KeyCode.Tab))
        {
            if (EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<ButtonDC>())
            {
                ButtonDC button = EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<ButtonDC>();
                switch (button.seat.Length)
                {
                    case 1:
                        GameObject.Find("00").GetComponent<ButtonDC>().numberSelection();
                        break;
                    case 2:
                        GameObject.Find("0").GetComponent<ButtonDC>().numberSelection();
                        break;
                }
            }
        }
        else if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            // Arrow keys follow Unity's selectable navigation from the focused object and select
            // the neighbour only when it is a slot with a ButtonDC.
            Selectable curSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
            Selectable leftSelected = curSelectable.FindSelectableOnLeft();
            if (leftSelected != null && leftSelected.GetComponent<ButtonDC>())
                leftSelected.GetComponent<ButtonDC>().numberSelection();
        }
        else if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            Selectable curSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
            Selectable rightSelected = curSelectable.FindSelectableOnRight();
            if (rightSelected != null && rightSelected.GetComponent<ButtonDC>())
                rightSelected.GetComponent<ButtonDC>().numberSelection();
        }
        else if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            Selectable curSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
            Selectable upSelected = curSelectable.FindSelectableOnUp();
            if (upSelected != null && upSelected.GetComponent<ButtonDC>())
                upSelected.GetComponent<ButtonDC>().numberSelection();
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            Selectable curSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>();
            Selectable downSelected = curSelectable.FindSelectableOnDown();
            if (downSelected != null && downSelected.GetComponent<ButtonDC>())
                downSelected.GetComponent<ButtonDC>().numberSelection();
        }
        else if (Input.GetKeyUp(KeyCode.C))
        {
            // Letter shortcuts call the same handlers as the on-screen buttons but play no click
            // sound.
            ClearBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.D))
        {
            DoubleBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.R))
        {
            RepeatBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.I))
        {
            InfoBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.Return))
        {
            BetBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.Escape))
        {
            // Escape closes the info panel when it is open; otherwise it leaves the game through
            // the header.
            if(infoPanel.activeSelf)
            {
                infoPanel.SetActive(false);
            }
            else
            {
                Quit();
            }
        }
    }

    private void Quit()
    {
        UIManager.Instance.header.GetComponent<Header>().CloseTripleChance();   
    }

    public void DisableInputFields()
    {
        // Closes the input field on every slot registered in betButtons.
        foreach (ButtonDC b in betButtons)
        {
            b.DisableInputField();
        }
    }

    public void Init(string gID)
    {
        // Both dictionaries are created here, so Init has to run before any bet, response or clear
        // that uses them.
        seatBetDict = new Dictionary<string, int>();
        previousBet = new Dictionary<string, int>();

        HighlightReset();
        EnableWinLabel(false);
        InitSingleBetContainer();
        InitDoubleBetContainer();
        infoPanel.SetActive(false);
        // Each listener plays a sound, then calls the same handler the keyboard shortcut uses.
        clearBtn.onClick.AddListener(() =>
       {
           AudioManager.Instance.PlayMusic(Music.UNDO);
           ClearBtnPressed();
       });
        rebetBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayMusic(Music.BUTTON);
            RepeatBtnPressed();
        });

        doubleUpBtn.onClick.AddListener(() =>
       {
           AudioManager.Instance.PlayMusic(Music.BUTTON);
           DoubleBtnPressed();
       });
        infoBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayMusic(Music.BUTTON);
            InfoBtnPressed();
        });
        betBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayMusic(Music.BUTTON);
            BetBtnPressed();
        });

        // The table opens with Clear, Repeat, Double and Bet disabled; later bets and responses
        // turn them on.
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.BET, false);

        highlight.SetActive(false);
        infoAnimator = infoBtn.GetComponent<Animator>();
        InitSlotInfo();
        // The left random buttons are wired as section 2, each drawing the seat count at the same
        // index in sec2RandBetChips.
        initRandomBetUI(secLeftRandom, sec2RandBetChips, 2);
        // The chip value defaults to the first entry of selectedChip, which is also shown as
        // selected.
        curChip = selectedChip[0].GetComponent<HoverButton>().chips;
        selectedChip[0].GetComponent<HoverButton>().SelectChip(curChip);
        // The wheel's children must be named "midWheel" and "innerWheel"; their SpinWheelnew
        // scripts turn the two wheels for each draw.
        spinWheelCtrl2 = wheel.transform.Find("midWheel").gameObject;
        spinScriptCS2 = (SpinWheelnew)spinWheelCtrl2.GetComponent(typeof(SpinWheelnew));
        spinWheelCtrl3 = wheel.transform.Find("innerWheel").gameObject;
        spinScriptCS3 = (SpinWheelnew)spinWheelCtrl3.GetComponent(typeof(SpinWheelnew));
        // The win dialog is created once and hidden; ShowWinDialog fills and shows it, and
        // CloseWinDialog hides it again.
        winDialog = Instantiate(winDialogPrefab);
        winDialog.GetComponent<WinDialog>().EnableDialog(false);
        winDialog.transform.SetParent(betSlotInfoLayer.transform);
        winDialog.transform.localScale = new Vector3(1f, 1f, 1f);
        windialog2X.GetComponent<Windialog2X>().EnableDialog(false);
        DisableInputFields();
    }

    public void InitSlotInfo()
    {
        // SetParent keeps world scale by default, so each overlay's local scale is reset to 1
        // after it is parented under betSlotInfoLayer; all six start inactive.
        betSlotInfoUI = Instantiate(betSlotInfoPrefab);
        betSlotInfoUI.SetActive(false);
        betSlotInfoUI.transform.SetParent(betSlotInfoLayer.transform);
        betSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
        // The win overlays use the same prefab as betSlotInfoUI, so they need the same NumberTxt,
        // PlayForTxt and WinTxt children that HighlightWonNumber looks up.
        winSingleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
        winSingleBetSlotInfoUI.SetActive(false);
        winSingleBetSlotInfoUI.transform.SetParent(betSlotInfoLayer.transform);
        winSingleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

        winDoubleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
        winDoubleBetSlotInfoUI.SetActive(false);
        winDoubleBetSlotInfoUI.transform.SetParent(betSlotInfoLayer.transform);
        winDoubleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

        
        totalPlayInfoUI = Instantiate(totalPlayInfoPrefab);
        totalPlayInfoUI.SetActive(false);
        totalPlayInfoUI.transform.SetParent(betSlotInfoLayer.transform);
        totalPlayInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

        

        
        betSlotInfoRUI = Instantiate(betSlotInfoRPrefab);
        betSlotInfoRUI.SetActive(false);
        betSlotInfoRUI.transform.SetParent(betSlotInfoLayer.transform);
        betSlotInfoRUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);


        totalPlayInfoRUI = Instantiate(totalPlayInfoRPrefab);
        totalPlayInfoRUI.SetActive(false);
        totalPlayInfoRUI.transform.SetParent(betSlotInfoLayer.transform);
        totalPlayInfoRUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
    }

    public void UpdateNextSpinTxt(string data)
    {
        nextSpin.text = data;
    }

    void initRandomBetUI(Button[] randButtons, int[] secRandBetChips, int section)
    {
        // The chip and button are copied into locals on each pass because a lambda that captured i
        // would see the loop's final value, which is past the end of the array. Button i pairs
        // with chip i, so secRandBetChips must be at least as long as randButtons.
        for (int i = 0; i < randButtons.Length; i++)
        {
            int randomChip = secRandBetChips[i];
            Button randButton = randButtons[i];
            randButtons[i].onClick.AddListener(() =>
            {
                RandBet(section, randomChip, randButton);
            });
        }
    }

    // Player Buttons
    public void RandBet(int section, int randomChip, Button button)
    {
        // GenRandomBet draws and stakes the seats and reports how many fitted; the result sets
        // isBet and isPartialBet below.
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        Aptitude.RandomBet randomBetResult = GenRandomBet(section, randomChip, OnError);


        bool isBet = false;
        bool isPartialBet = false;
        switch (randomBetResult)
        {
            case Aptitude.RandomBet.FULL:
                isBet = true;
                break;
            case Aptitude.RandomBet.PARTIAL:
                isBet = true;
                isPartialBet = true;
                break;
            case Aptitude.RandomBet.NONE:
                isBet = false;
                break;
        }

        if (isBet)
        {
            // A placed random bet first resets every left random button to the disabled sprite,
            // then marks the pressed one enabled, so only the last one used shows as active. Any
            // section other than 2 calls OnClearRightRandom, which changes nothing.
            if (section == 2)
            {
                OnClearLeftRandom();
            }
            else
            {
                OnClearRightRandom();
            }
            // Each listed chip value gets the same enabled sprite; a value outside the list leaves
            // the sprite as it was.
            switch (randomChip)
            {
                case 5:
                    button.GetComponent<Image>().sprite = randSpritesEnabled;
                    break;
                case 10:
                    button.GetComponent<Image>().sprite = randSpritesEnabled;
                    break;
                case 15:
                    button.GetComponent<Image>().sprite = randSpritesEnabled;
                    break;
                case 20:
                    button.GetComponent<Image>().sprite = randSpritesEnabled;
                    break;
                case 25:
                    button.GetComponent<Image>().sprite = randSpritesEnabled;
                    break;
                case 50:
                    button.GetComponent<Image>().sprite = randSpritesEnabled;
                    break;
                case 75:
                    button.GetComponent<Image>().sprite = randSpritesEnabled;
                    break;
                case 100:
                    button.GetComponent<Image>().sprite = randSpritesEnabled;
                    break;
            }
        }

        // Shown when no seat or only some seats could be staked; on NONE it replaces any status
        // message OnError has set.
        if (!isBet || isPartialBet)
        {
            Debug.Log("show warning");
            UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
        }
    }

    public void OnError(Exception e)
    {
        // A bet over a seat's limit and any other exception, such as NotEnoughCoinsException, get
        // different status and alert texts.
        if (e is MaxLimitReachedException)
        {
            UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
            UIManager.Instance.alertDialog.SetActive(true);
            UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText(Constants.MAX_LIMIT_REACHED);
        }
        else
        {
            UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            UIManager.Instance.alertDialog.SetActive(true);
            UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
        }
    }

    public void OnClearLeftRandom()
    {
        // Resets every left random button to the disabled sprite.
        foreach (Button b in secLeftRandom)
        {
            b.GetComponent<Image>().sprite = randSpritesDisabled;
        }
    }

    public void OnClearRightRandom()
    {
        
    }

    //UI Methods
    public void InitSingleBetContainer()
    {
        // Rebuilds the single-digit grid: old children are destroyed, then ten slots named "0" to
        // "9" are made, with odd numbers red and even numbers green. GameObject.Find and
        // HighlightWonNumber locate slots by these names. Destroy takes effect at the end of the
        // frame, so until then the old slots still exist beside the new ones.
        foreach (Transform child in singleBetContainer.transform)
        {
            Destroy(child.gameObject);
        }
        for (int i = 0; i < 10; i++)
        {
            var singleSlot = Instantiate(singleBetSlotPrefab);
            singleSlot.transform.SetParent(singleBetContainer.transform);
            singleSlot.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            if (i % 2 != 0)
            {
                singleSlot.GetComponent<ButtonDC>().redBtn = true;
                singleSlot.GetComponent<Image>().sprite = redImg;
            }
            else
            {
                singleSlot.GetComponent<Image>().sprite = greenImg;
            }
            singleSlot.GetComponent<ButtonDC>().DisableInputField();
            singleSlot.transform.GetChild(0).GetComponent<Text>().text = i.ToString();
            // Single slots get a larger label font and no outline.
            singleSlot.transform.GetChild(0).GetComponent<Text>().fontSize = 40;
            singleSlot.transform.GetChild(0).GetComponent<Outline>().enabled = false;
            singleSlot.name = i.ToString();
        }
    }

    public void InitDoubleBetContainer()
    {
        foreach (Transform child in doubleBetContainer.transform)
        {
            Destroy(child.gameObject);
        }
        // Starts empty so the toggle at i = 0 turns it to "red" for the first row.
        string color = string.Empty;
        for (int i = 0; i < 100; i++)
        {
            // color toggles every ten slots. Rows starting at 00, 20, 40… have red odd numbers, and
            // the other rows have red even numbers, which makes a checkerboard: 00 green, 01 red,
            // 10 red, 11 green.
            if (i % 10 == 0)
            {
                color = color == string.Empty ? "red" : string.Empty;
            }
            var doubleSlot = Instantiate(doubleBetSlotPrefab);
            doubleSlot.transform.SetParent(doubleBetContainer.transform);
            doubleSlot.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);
            if (color == string.Empty)
            {
                if (i % 2 == 0)
                {
                    doubleSlot.GetComponent<ButtonDC>().redBtn = true;
                    doubleSlot.GetComponent<Image>().sprite = redImg;
                }
                else
                {
                    doubleSlot.GetComponent<Image>().sprite = greenImg;
                }
            }
            else
            {
                if (i % 2 == 0)
                {
                    doubleSlot.GetComponent<Image>().sprite = greenImg;
                }
                else
                {
                    doubleSlot.GetComponent<ButtonDC>().redBtn = true;
                    doubleSlot.GetComponent<Image>().sprite = redImg;
                }
            }
            doubleSlot.GetComponent<ButtonDC>().DisableInputField();
            doubleSlot.transform.GetChild(0).GetComponent<Text>().text = i.ToString();
            doubleSlot.transform.GetChild(0).GetComponent<Outline>().enabled = false;
            // Named with two digits, so slot 5 is "05" and matches two-character seat strings,
            // while its label shows "5".
            doubleSlot.name = i.ToString("D2");
        }
    }

    public GameObject GetSeatBySeatNo(string seatNo)
    {
        // Finds by object name among active objects, so seat strings must match slot names such as
        // "7" or "07".
        return GameObject.Find(seatNo);
    }

    // win msg
    public void HighlightWonNumber(string number, int totalWin)
    {
        // Clears the win totals of the previous draw before they are worked out again.
        singleBetWinChips = 0;
        doubleBetWinChips = 0;
        totalBetWinChips = 0;

        //handle double wins
        string doubleNumber = number.Substring(1, 2);

        //handle single drill wins
        string singleNumber = number.Substring(2, 1);

        // Doublebet
        GameObject winDoubleBetSlot = doubleBetContainer.transform.Find(doubleNumber).gameObject;

        // Single bet
        GameObject winSingleBetSlot = singleBetContainer.transform.Find(singleNumber).gameObject;

        // With number "447" from Highlight, the lines above find double slot "47" and single slot
        // "7"; number needs at least three characters for those substrings.
        GameController gameController = GameController.Instance;

        bool foundSingleBetWin = false;
        bool foundDoubleBetWin = false;

        // Wins are multiplied by powerSpinValue only in power mode, otherwise by 1.
        int powerModeValue = 1;
        if (powerSpinMode)
        {
            powerModeValue = powerSpinValue;
        }

        // Rebuilds seatBetDict as the sum of every submitted ticket in multiBetHistory, so a seat
        // bet on two tickets counts both stakes, e.g. 5 and 10 on "47" give 15. The same pass
        // notes whether any ticket staked the drawn single or double seat.
        seatBetDict.Clear();
        foreach (MultiBet mbet in gameController.multiBetHistory) {
            foreach (KeyValuePair<string, int> betRecord in mbet.multibetDict)
            {
                if (seatBetDict.ContainsKey(betRecord.Key))
                {
                    int prev = seatBetDict[betRecord.Key];
                    int curr = prev + betRecord.Value;
                    seatBetDict.Remove(betRecord.Key);
                    seatBetDict.Add(betRecord.Key, curr);
                }
                else
                {
                    seatBetDict.Add(betRecord.Key, betRecord.Value);
                }

                if (betRecord.Key.Equals(doubleNumber))
                {
                    foundDoubleBetWin = true;
                }
                if (betRecord.Key.Equals(singleNumber))
                {
                    foundSingleBetWin = true;
                }
            }
        }

        // Puts the overlay slightly up and right of the winning slot.
        Vector3 offset = new Vector3(0.5f, 0.7f, 0f);
        if (foundSingleBetWin)
        {
            // Win = stake × betPriceMap price for the seat's length × power value; with 4 chips on
            // "7", a price of 9 and power value 2, WinTxt shows 72. With no price for that length
            // the slot still turns to myNumberWonImg, but no overlay or win is shown.
            string singleSeat = winSingleBetSlot.GetComponent<ButtonDC>().seat;
            int singleWinPlayChips = seatBetDict[singleSeat];
            winSingleBetSlot.GetComponent<Image>().sprite = myNumberWonImg;

            int singleBetPrice = 0;
            if (gameController.betPriceMap.ContainsKey(singleSeat.Length))
            {
                singleBetPrice = gameController.betPriceMap[singleSeat.Length];
                winSingleBetSlotInfoUI.SetActive(true);
                winSingleBetSlotInfoUI.transform.position = winSingleBetSlot.transform.position + offset;
                winSingleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = singleSeat;
                winSingleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = singleWinPlayChips.ToString();
                winSingleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = (singleWinPlayChips * singleBetPrice * powerModeValue).ToString();
                totalBetWinChips += (singleWinPlayChips * singleBetPrice * powerModeValue);
                singleBetWinChips = singleWinPlayChips * singleBetPrice * powerModeValue;
            }

            // PlayWinPS gets 1 for the single grid here and 2 for the double grid below.
            UIManager.Instance.PlayWinPS(winSingleBetSlot.transform, 1);
        }
        else
        {
            // A drawn number with no stake only gets wonImg.
            winSingleBetSlot.GetComponent<Image>().sprite = wonImg;
        }

        // Same calculation for the two-digit seat: 3 chips on "47" with a price of 90 outside
        // power mode give 270.
        if (foundDoubleBetWin)
        {
            string doubleSeat = winDoubleBetSlot.GetComponent<ButtonDC>().seat;
            int doubleWinPlayChips = seatBetDict[doubleSeat];
            winDoubleBetSlot.GetComponent<Image>().sprite = myNumberWonImg;

            int doubleBetPrice = 0;
            if (gameController.betPriceMap.ContainsKey(doubleSeat.Length))
            {
                doubleBetPrice = gameController.betPriceMap[doubleSeat.Length];
                winDoubleBetSlotInfoUI.SetActive(true);
                winDoubleBetSlotInfoUI.transform.position = winDoubleBetSlot.transform.position + offset;
                winDoubleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = doubleSeat;
                winDoubleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = doubleWinPlayChips.ToString();
                winDoubleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = (doubleWinPlayChips * doubleBetPrice * powerModeValue).ToString();
                totalBetWinChips += doubleWinPlayChips * doubleBetPrice * powerModeValue;
                doubleBetWinChips = doubleWinPlayChips * doubleBetPrice * powerModeValue;
            }

            UIManager.Instance.PlayWinPS(winDoubleBetSlot.transform, 2);
        }
        else
        {
            winDoubleBetSlot.GetComponent<Image>().sprite = wonImg;
        }


        // The dialog total and the later coin check use the totalWin passed in, which replaces the
        // sum built above; singleBetWinChips and doubleBetWinChips keep the values worked out
        // here.
        totalBetWinChips = totalWin;

        // A positive win sets the status, plays the win sound and coin animation, and opens the
        // dialog three seconds later.
        if (totalBetWinChips > 0)
        {
            Debug.Log("wins");
            UpdateStatusMsg(Constants.YOU_WIN);
            AudioManager.Instance.PlayEffects(Effects.WIN);
            UIManager.Instance.ShowBalanceCoinAnim();
            StartCoroutine(ShowWinDialog());
        }
        else
        {
            // empty win field
            winTxt.text = String.Empty;
        }
        // After the evaluation the blockers and header lock are lifted, Info and the close button
        // are enabled again, and the round's tickets and stakes are discarded so the next round
        // starts empty.
        buttonBlocker2.gameObject.SetActive(false);
        UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(false);
        EnablePlayButton(ButtonType.INFO, true);
        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
        gameController.multiBetHistory.Clear();
        seatBetDict.Clear();
    }
    private IEnumerator HighlightWonTripleSeat(GameObject panelTab,string number,bool tripleBetWon)
    {
        // Waits half a second, then marks the given seat inside panelTab's "InnerFrame" with
        // wonImg.
        yield return new WaitForSeconds(.5f);
        GameObject seatObj = panelTab.transform.Find("InnerFrame").Find(number).gameObject;
        seatObj.GetComponent<Image>().sprite = wonImg;
        
    }
    private IEnumerator ShowWinDialog()
    {
        // The dialog opens three seconds after the win evaluation: a power value above 1 picks the
        // 2X dialog with the multiplier, otherwise the normal dialog gets the total, single and
        // double wins. It closes itself seven seconds later.
        yield return new WaitForSeconds(3f);
        if (powerSpinValue > 1)
        {
            Windialog2X w2x = windialog2X.GetComponent<Windialog2X>();
            w2x.SetWinData(totalBetWinChips.ToString(), powerSpinValue);
            w2x.EnableDialog(true);
        }
        else
        {
            WinDialog win = winDialog.GetComponent<WinDialog>();
            win.SetWinData(totalBetWinChips.ToString(), singleBetWinChips.ToString(), doubleBetWinChips.ToString(), string.Empty);
            win.EnableDialog(true);
        }
        Invoke("CloseWinDialog", 7f);

    }

    public void CloseWinDialog()
    {
        // Picks the dialog by powerSpinValue just as ShowWinDialog did, so the value must not
        // change between the two calls.
        if(powerSpinValue > 1)
        {
            windialog2X.GetComponent<Windialog2X>().EnableDialog(false);
        }
        else
        {
            winDialog.GetComponent<WinDialog>().EnableDialog(false);
        }
    }

    public void EnablePlayButton(ButtonType bttonType, bool enable)
    {
        // Enabling swaps in the BtnEnabled sprite and makes the button interactable; disabling
        // only turns interactable off and leaves the sprite.
        switch (bttonType)
        {
            case ButtonType.CLEAR:
                if (enable)
                    clearBtn.GetComponent<Image>().sprite = BtnEnabled;
                clearBtn.interactable = enable;
                break;
            case ButtonType.DOUBLE:
                if (enable)
                    doubleUpBtn.GetComponent<Image>().sprite = BtnEnabled;
                doubleUpBtn.interactable = enable;
                break;
            case ButtonType.INFO:
                if (enable)
                    infoBtn.GetComponent<Image>().sprite = BtnEnabled;
                infoBtn.interactable = enable;
                break;
            case ButtonType.REPEAT:
                if (enable)
                    rebetBtn.GetComponent<Image>().sprite = BtnEnabled;
                rebetBtn.interactable = enable;
                break;
            case ButtonType.BET:
                if (enable)
                    betBtn.GetComponent<Image>().sprite = BtnEnabled;
                betBtn.interactable = enable;
                break;
        }
    }

    public void EnableInfoAnimation(bool enable)
    {
        // CrossFade with a duration of 0 switches the Info button's animation state at once.
        if (enable)
            infoAnimator.CrossFade("InfoBtnAnimation", 0f);
        else
            infoAnimator.CrossFade("InfoIdleAnimation", 0f);
    }

    public void EnableWinLabel(bool enable)
    {
        winTxt.gameObject.SetActive(enable);
    }

    public void UpdateGamePlayHistory(int index, string data, int bonus, string time = "")
    {
        // The time goes to spinTime only when it is not blank and index fits that array, so the
        // digit row written at index + 10 never gets a time.
        gamePlayHis[index].text = data;
        if (time != null && !time.Trim().Length.Equals(0) && index < spinTime.Length)
        {
            spinTime[index].text = time;
        }
    }

    public void UpdatePlayForChips(string chips)
    {
        txtInPlay.text = chips;
    }

    public void UpdateWonChips(string chips)
    {
        winTxt.text = chips;
    }

    public void ClearBtnPressed()
    {
        // Closes the slot inputs, then returns the stakes to balance and clears the board;
        // SendClearRequest does nothing outside COUNTDOWN.
        DisableInputFields();
        SendClearRequest();
    }

    public void RepeatBtnPressed()
    {
        SendRebetRequest(OnError);
    }

    public void InfoBtnPressed()
    {
        infoPanel.GetComponent<InfoPanel>().OnInfoPressed();
    }

    public void DoubleBtnPressed()
    {
        SendDoubleRequest(OnError);
    }

    private void BetBtnPressed()
    {
        // The board is sent while seatBetDict still holds it; then SendClearRequest(true) wipes
        // the board and inPlay without handing the chips back, since they now belong to the
        // submitted bet.
        SendAllBetRequest();
        SendClearRequest(true);
    }

    public void UpdateStatusMsg(string msg)
    {
        // CancelInvoke restarts the hide timer, so each message stays five seconds after the
        // latest one.
        txtMsg.text = msg;
        CancelInvoke("HideMsg");
        Invoke("HideMsg", 5f);
        Blink();
    }

    public void Blink()
    {
        blinkAnimator.gameObject.SetActive(true);
        blinkAnimator.Play("blinkanim");
    }

    public void UpdateTimerBar(float time)
    {
        // fillAmount runs from 0 (start of round) to 1 (time up).
        timerBg.fillAmount = time;
    }

    private void HideMsg()
    {
        txtMsg.text = string.Empty;
    }

    void OnDestroy()
    {
        // The overlays and win dialog were created separately under betSlotInfoLayer, so they are
        // destroyed along with this component.
        Destroy(winDialog);
        Destroy(betSlotInfoUI);
        Destroy(winSingleBetSlotInfoUI);
        Destroy(winDoubleBetSlotInfoUI);
        Destroy(totalPlayInfoUI);
        Destroy(betSlotInfoRUI);
        Destroy(totalPlayInfoRUI);
    }

    public void UpdatePowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue)
    {
        // These four methods hand the power-mode display to WheelDC; note each passes value before
        // mode, while UpdatePowerModeOnSpin itself takes them in that order too.
        wheel.GetComponent<WheelDC>().ShowPowerModeBeforeSpin(powerSpinValue, powerSpinMode);
    }

    public void UpdatePowerModeAfterSpin(bool powerSpinMode, int powerSpinValue)
    {
        wheel.GetComponent<WheelDC>().ShowPowerModeAfterSpin(powerSpinValue, powerSpinMode);
    }

    public void UpdatePowerModeOnRest(bool powerSpinMode, int powerSpinValue)
    {
        wheel.GetComponent<WheelDC>().ShowPowerModeOnReset(powerSpinValue, powerSpinMode);
    }

    public void UpdatePowerModeOnSpin(int powerSpinValue, bool powerSpinMode)
    {
        wheel.GetComponent<WheelDC>().ScalePowerModeOnSpin(powerSpinValue, powerSpinMode);
    }

    public void OnHistoryPressed(bool useDate = false)
    {
        infoPanel.GetComponent<InfoPanel>().OnHistoryPressed(useDate);
    }

    public void UpdateResult(string data)
    {      
        Result.text = data;
    }

    public void GameHistoryItemClicked(string ticketId)
    {
        infoPanel.GetComponent<InfoPanel>().GHClicked(ticketId);
    }

    public void ResetHighlight()
    {
        highlight.GetComponent<HighlightDC>().Reset();
    }

    public void UpdateRoomID(string roomid)
    {
        // Puts "DC" in the middle of the id: "1234" becomes "12DC34", "12345" becomes "12DC345",
        // and the one-character id "7" becomes "7DC".
        if (roomid.Length >= 2)
        {
            int mid = roomid.Length / 2; //get the middle of the String
            string[] parts = { roomid.Substring(0, mid), roomid.Substring(mid, roomid.Length - mid) };
            roomid = parts[0] + "DC" + parts[1];
        }
        else
        {
            roomid = roomid + "DC";
        }
        txtRoomID.text = roomid;
    }

    public void UpdateTimer(int sec)
    {
        string mm, ss;
        // sec / 60 is integer division before Floor; 75 seconds gives "01:15".
        mm = Mathf.Floor(sec / 60).ToString("00");
        ss = Mathf.Floor(sec % 60).ToString("00");
        txtTimer.text = mm + ":" + ss;

        // The bar assumes a 180-second round: with 75 seconds left, (180 − 75) / 180 ≈ 0.58 is
        // filled.
        float elapsed = 180 - sec;
        UpdateTimerBar(elapsed / 180);


        // From 6 to 15 seconds the timer is yellow, at 5 or less red, and from 16 to 180 white
        // text on a green bar; above 180 the colours stay as they were.
        if((sec <= 15) && (sec > 5))
        {
            txtTimer.color = Color.yellow;
            timerBg.color = Color.yellow;
        }
        else if(sec <= 5)
        {
            txtTimer.color = Color.red;
            timerBg.color = Color.red;
        }
        else if(sec <= 180)
        {
            txtTimer.color = Color.white;
            timerBg.color = Color.green;
        }
    }

    public void UpdateInPlayChips(int inp)
    {
        txtInPlay.text = Convert.ToString(inp);
    }

    // Different Game Process Messages

    public void UpdateMsg()
    {
        // Only STOP_BETTING and COUNTDOWN change anything: stopping locks the board and turns the
        // bar red, counting down unlocks it and plays the place-bets sound.
        switch (gameState)
        {
            case GameState.STOP_BETTING:
                UpdateStatusMsg(Constants.NO_MORE_PLAY);
                EnableBlocker(true);
                timerBg.color = Color.red;
                break;
            case GameState.COUNTDOWN:
                UpdateStatusMsg(Constants.PLACE_YOUR_CHIPS);
                AudioManager.Instance.PlayEffects(Effects.PLACE_BETS);
                EnableBlocker(false);
                break;
        }
    }

    

    public void EnableBlocker(bool enabled)
    {
        // Locks or unlocks the header and the board; buttonBlocker2 is optional and skipped when
        // unassigned.
        UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(enabled);
		ButtonBlocker.gameObject.SetActive (enabled);

        if (buttonBlocker2)
            buttonBlocker2.gameObject.SetActive(enabled);
    }

    public void ClrAction(bool timeOver = false)
    {
        // Sums the stakes of every registered slot found in seatBetDict before the caller empties
        // it; e.g. 10 on "3" and 5 on "47" give 15, which leaves Clear, Double and Bet as they
        // were. Only a total of zero disables them.
        int inplayAmountToReturn = 0;
        foreach (ButtonDC betBtn in betButtons)
        {
            betBtn.clear();
            if (seatBetDict.ContainsKey(betBtn.seat))
            {
                inplayAmountToReturn += seatBetDict[betBtn.seat];
            }
        }
        OnClearLeftRandom();
        OnClearRightRandom();

        if (inplayAmountToReturn <= 0)
        {
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.BET, false);
        }
        // Info stays off when the clear comes from time running out.
        if (timeOver)
        {
            EnablePlayButton(ButtonType.INFO, false);
        }
        else
        {
            EnablePlayButton(ButtonType.INFO, true);
        }

    }

    // Update Game Rounds

    public void UpdateAdjustPointResponse(int data)
    {
        // If the balance covers the amount it is deducted directly. If only balance plus stakes
        // cover it, the stakes are cleared first, which only COUNTDOWN allows. Otherwise nothing is
        // deducted.
        if (Aptitude.GameController.Instance.balance >= data)
        {
            // Example: balance 100, inPlay 50, data 120 during COUNTDOWN goes to the second
            // branch; SendClearRequest returns 50 to make 150, then 120 is taken, leaving 30.
            Aptitude.GameController.Instance.balance -= data;
        }
        else if (gameState == GameState.COUNTDOWN && Aptitude.GameController.Instance.balance < data && Aptitude.GameController.Instance.balance + inPlay >= data)
        {
            UIManager.Instance.ShowAlertDialog("Insufficient Balance..\nContact admin.");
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

    public void UpdateTransferPointResponse(int data)
    {
        // Adds the transferred amount and reports it, whatever the game state.
        Aptitude.GameController.Instance.balance += data;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been added to your balance.");
    }

    public void UpdateInitResponse(int bal, int inplay, string roomID, int gameTime, string rules, int singleBetLimit,
        int doubleBetLimit, int tripleBetLimit, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted, string spinID,string nextSpin)
    {
        // Clears all local round state before the server's snapshot is applied.
        int count = 0;
        seatBetDict.Clear();
        previousBet.Clear();
        spinHistoryDict.Clear();

        foreach (SpinHistory sh in spinHistory)
        {
            string spinNumber = sh.luckyNo;
            spinHistoryDict.Add(count, sh);
            // Only the first entry positions the wheels, at once and without animation: "47" puts
            // 4 on the mid wheel and 7 on the inner wheel.
            if (count == 0)
            {
                int midNo = Convert.ToInt32(spinNumber.Substring(0, 1));
                int innerNo = Convert.ToInt32(spinNumber.Substring(1, 1));
                spinScriptCS2.temp = midNo;
                spinScriptCS3.temp = innerNo;
                spinScriptCS2.startRotationImmediate(spinNumber.Substring(0, 1), 2);
                spinScriptCS3.startRotationImmediate(spinNumber.Substring(1, 1), 3);
                
            }
            count++;
        }

        ShowSpinHistory();

        this.gameTime = gameTime;
        // Joining with five seconds or less left lands straight in STOP_BETTING with the board
        // locked; otherwise betting is open and the Info button animates.
        if ((gameTime <= 5))
        {
            gameState = GameState.STOP_BETTING;
            DisableUI();
        }
        else
        {
            EnableInfoAnimation(true);

            gameState = GameState.COUNTDOWN;
        }
        UpdateBalance(bal);
        UpdateRoomID(roomID);
        UpdateTimer(gameTime);
        UpdateInPlayChips(inplay);
        UpdateMsg();

        // The power value is forced to 1 when the mode is off, so later multipliers and the dialog
        // choice treat the draw as normal.
        powerSpinMode = powerSpinM;
        if (powerSpinMode)
        {
            powerSpinValue = powerSpinV;
        }
        else
        {
            powerSpinValue = 1;
        }
        UpdatePowerModeBeforeSpin(powerSpinMode, powerSpinValue);

        Aptitude.GameController.Instance.balance = bal;
        UpdateBalance(bal);
        UpdateNextSpinTxt(nextSpin);
        UIManager.Instance.UpdateHID(spinID);
        // Stops any running countdown before starting a new one, so a single coroutine lowers
        // gameTime.
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, TotalWinAmount totalWinA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {

        // Power values are stored now, before the wheels spin, because Highlight and
        // HighlightWonNumber read them.
        powerSpinValue = powerSpinV;
        powerSpinMode = powerSpinM;


        UpdateSpinHistory(spinHistory);
        // A newer result replaces any result still waiting for the countdown to end; the coroutine
        // also carries the server balance.
        if (waitForGame != null)
            StopCoroutine(waitForGame);
        waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinA.singleWin, totalWinA.doubleWin, totalWinA.tripleWin, hasWin, bal);
        StartCoroutine(waitForGame);

    }

    public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateBettingResponse(ISFSObject dt,int bal,int betInplay)
    {
        // UIUpdate already writes balance and in-play; the lines after it write them again.
        UIUpdate(dt,bal,betInplay);
        Aptitude.GameController.Instance.balance = bal;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
    }

    public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
    {
        if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
        {
            // Each object here holds one key, the seat, mapped to its doubled stake; the other
            // responses use "seat" and "bet" keys instead.
            foreach (ISFSObject dt in seatsChipsDoubeArr)
            {
                string[] keys = dt.GetKeys();
                string seatNo = keys[0];
                int chipsBet = dt.GetInt(seatNo);
                UpdateChipsOnSeat(seatNo, chipsBet);
                // Remove then Add sets the entry whether or not the seat was present before.
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chipsBet);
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

    public void UpdateResetResponse(string roomID, int gameTime, bool powerM, int powerV, string spinID, string nextSpin)
    {
        // Stops the old countdown and creates a fresh one; it is started at the end, after
        // gameTime and the state are set, since StartCountdown exits at once unless gameTime is
        // above 0 and the state is COUNTDOWN or STOP_BETTING.
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        countdownTimerCo = StartCountdown();
        Debug.Log(spinID + " new Spin id");
        UIManager.Instance.UpdateHID(spinID);
        // Repeat is offered only when a board was submitted with Bet earlier.
        if (previousBet.Count > 0)
            EnablePlayButton(ButtonType.REPEAT, true);
        gameState = GameState.COUNTDOWN;
        this.gameTime = gameTime;
        inPlay = 0;
        UpdateMsg();
        UpdatePowerModeOnRest(powerM, powerV);

        // Clears the slot displays while seatBetDict still has last round's entries; it is emptied
        // a few lines further down.
        ClrAction();
        UpdateNextSpinTxt(nextSpin);
        // Hides the previous draw's win overlays and turns the left text white again.
        winSingleBetSlotInfoUI.SetActive(false);
        winDoubleBetSlotInfoUI.SetActive(false);
        UIManager.Instance.UpdateTxtColor(leftTxt, new Color32(255, 255, 255, 255));
        UpdateRoomID(roomID);
        GameController.Instance.lagProcessed = false;
        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
        EnableInfoAnimation(true);
        highlight.GetComponent<HighlightDC>().StopHighlightAnim();
        seatBetDict.Clear();
        UIManager.Instance.CloseWinDialog();
        // Kept after CloseWinDialog, which picks the last draw's dialog by its power value.
        powerSpinMode = powerM;
        powerSpinValue = powerV;
        UpdateInPlayChips(inPlay);
        UpdateTimer(gameTime);

        StopCoroutine(countdownTimerCo);
        StartCoroutine(countdownTimerCo);
    }

    public void UpdateHistoryResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateBetSavedResponse(GameHistory ticketData,int balance,string ticketID,string nextSpinHis)
    {
        // A ticket id of "0" means the save failed; otherwise the ticket is printed when printing
        // is on.
        if (ticketID == "0")
            UpdateStatusMsg(Constants.TICKET_SAVED_FAILED);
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

    public void UpdateClaimTicketResponse(string ticketID, int bal)
    {
        // "0" means an invalid claim; on success the balance is set and every matching history
        // entry is printed when claim printing is on.
        if (ticketID == "0")
            UpdateStatusMsg(Constants.INVALID_CLAIM);
        else
        {
            Aptitude.GameController.Instance.balance = bal;
            UpdateBalance(bal);
            UpdateStatusMsg(Constants.TICKET_CLAIMED);
            if (UIManager.Instance.Print && UIManager.Instance.claimPrint)
            {
                foreach (GameHistory gh in Aptitude.GameController.Instance.gameHistory)
                {
                    if (gh.ticketId.ToString() == ticketID)
                    {
                        UIManager.Instance.printJob.CreateData(gh, PrinterJob.PrintType.CLAIM);
                    }
                }
            }
        }
        // Refreshes the history list when the info panel is open, so the claimed ticket's state
        // shows.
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

    public void UpdateDeleteResponse(string tid, int balance)
    {
        // "0" means the cancel failed; the balance is still logged and multiBetHistory still
        // searched in either case.
        if(tid == "0")
            UpdateStatusMsg(Constants.TICKET_CANCEL_FAILED);
        else
        {
            Aptitude.GameController.Instance.balance = balance;
            UpdateBalance(balance);
            UpdateStatusMsg(Constants.TICKET_CANCELED);
            if(UIManager.Instance.infoPanel.activeSelf)
            {
                UIManager.Instance.OnHistoryPressed(true);
            }
            if(UIManager.Instance.Print && UIManager.Instance.cancelPrint)
            {
                foreach(GameHistory gh in Aptitude.GameController.Instance.gameHistory)
                {
                    if (gh.ticketId.ToString() == tid)
                    {
                        UIManager.Instance.printJob.CreateData(gh, PrinterJob.PrintType.CANCEL);
                    }
                }
            }
        }
        Debug.Log(balance);
        Debug.Log(tid + " delete ticket");

        // Takes the last ticket with a matching ID and removes it, so HighlightWonNumber no longer
        // counts its stakes; with no match Remove gets null and the list stays as it was.
        MultiBet delTicket = null;
        foreach (MultiBet mBet in Aptitude.GameController.Instance.multiBetHistory)
        {
            if (mBet.ticketID == tid)
            {
                delTicket = mBet;
            }
        }
        Aptitude.GameController.Instance.multiBetHistory.Remove(delTicket);
    }

    public void UpdateRebetResponse(ISFSArray seatsChipsArr,int bal,int betInplay)
    {
        if (seatsChipsArr != null && seatsChipsArr.Count > 0)
        {
            foreach (ISFSObject dt in seatsChipsArr)
            {
                // Each entry sets a seat's stake to the repeated amount sent by the server.
                string seatNo = dt.GetText("seat");
                int chipsBet = dt.GetInt("bet");
                UpdateChipsOnSeat(seatNo, chipsBet);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chipsBet);
            }
        }

        Aptitude.GameController.Instance.balance = bal;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
    }

    public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
    {
        // A lastBet of 0 or less clears the slot and forgets the seat; a positive lastBet becomes
        // the seat's stake and the slot shows the undo.
        if (lastBet <= 0)
            revertUISelectionSystem(seatNo);

        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
        if (seatBetDict.ContainsKey(seatNo) && lastBet <= 0)
            seatBetDict.Remove(seatNo);

        if (lastBet > 0)
        {
            seatBetDict.Remove(seatNo);
            seatBetDict.Add(seatNo, lastBet);
            OnUndo(seatNo, lastBet);
        }
    }

    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
    {
        if (bets != null && bets.Count > 0)
        {
            foreach (ISFSObject dt in bets)
            {
                // Server values overwrite the local stakes, then the group info display is
                // refreshed.
                int betAmount = dt.GetInt("bet");
                string seatNo = dt.GetText("seat");
                UpdateChipsOnSeat(seatNo, betAmount);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, betAmount);
            }

        }

        Aptitude.GameController.Instance.balance = bal;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
        GroupBtnScript.RefreshInfoUI();
    }

    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
        if (undobets != null && undobets.Count > 0)
        {
            foreach (ISFSObject dt in undobets)
            {
                // A stake of 0 or less removes the seat; when no seat remains, Clear, Double and
                // Bet are disabled.
                int chipsBet = dt.GetInt("bet");
                string seatNo = dt.GetText("seat");
                UpdateChipsOnSeat(seatNo, chipsBet);
                seatBetDict.Remove(seatNo);
                if(chipsBet > 0)
                    seatBetDict.Add(seatNo, chipsBet);
            }

        }

        Aptitude.GameController.Instance.balance = bal;

        Debug.Log("OnExtensionResponse : clrmb Ack..... " + betInplay);
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
        GroupBtnScript.RefreshInfoUI();
        if (seatBetDict.Count <= 0)
        {
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.BET, false);
        }
    }

    public void UpdateBalance(int balance)
    {
        // The balance display is kept in UIManager.
        UIManager.Instance.UpdateBalance(balance);
    }

    public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
    {
        if (randomBets != null && randomBets.Count > 0)
        {


            foreach (ISFSObject dt in randomBets)
            {

                // The server's accepted random stakes replace the local ones seat by seat.
                int chipsBet = dt.GetInt("bet");
                string seatNo = dt.GetText("seat");

                UpdateChipsOnSeat(seatNo, chipsBet);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chipsBet);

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

    public void UpdateStopBettingResponse()
    {
        // Locks the board without the stop message, through DisableUI(false).
        DisableUI(false);
    }

	public void UpdateBetNotSavedResponse(){
	}


    public IEnumerator StartCountdown()
    {

        // Runs while time remains and the state is COUNTDOWN or STOP_BETTING: each second it
        // lowers gameTime by one and redraws the timer, and at 15 the last-chance warning plays.
        while (gameTime > 0 && (gameState == GameState.STOP_BETTING || gameState == GameState.COUNTDOWN))
        {
            yield return new WaitForSeconds(1f);
            UpdateGameTimer(1, false);
            UpdateTimer(gameTime);
            if (gameTime == 15)
            {
                AudioManager.Instance.PlayEffects(Effects.FINAL_CHANCE);
                UpdateStatusMsg(Constants.LAST_CHANCE);
            }
            // At five seconds left every unsubmitted stake goes back to balance and the board is
            // cleared with timeOver, which also disables Info.
            if (gameTime == 5)
            {
                Aptitude.GameController.Instance.balance += inPlay;
                seatBetDict.Clear();
                inPlay = 0;
                UpdateInPlayChips(inPlay);
                UpdateBalance(Aptitude.GameController.Instance.balance);
                Clear(true);
            }
            // The state checks come after the decrement, so at 5 the state is already
            // STOP_BETTING, and at 0 STOP_COUNTDOWN ends the loop and lets WaitForGameOver go on.
            if (gameTime <= 5)
                gameState = GameState.STOP_BETTING;
            if (gameTime <= 0)
                gameState = GameState.STOP_COUNTDOWN;
        }
    }



    // Update Times and Messages
    public void UpdateGameTimer(int seconds, bool hide)
    {
        lock (lock_)
        {
            // Subtracts and clamps at 0 under lock_, so gameTime never goes negative.
            gameTime -= seconds;

            if (gameTime < 0)
                gameTime = 0;
        }
    }

    public void SendBetRequest(string seat, Action<Exception> onError) //0 to 9
    {
        // Adds one curChip to the seat. ValidateSingleBet throws before anything changes, so a
        // refused bet leaves balance, inPlay and the board untouched. Example: "47" holds 10 and
        // the chip is 5: 5 is checked against balance and 15 against the double limit, then
        // balance drops by 5, inPlay rises by 5 and the seat shows 15.
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                int singleChipBet = curChip;

                ValidateSingleBet(singleChipBet, seat);
                inPlay += singleChipBet;
                Aptitude.GameController.Instance.balance -= singleChipBet;
                UpdateBalance(Aptitude.GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
                int totalChipsOnSeat = 0;
                if (seatBetDict.ContainsKey(seat))
                {
                    totalChipsOnSeat = seatBetDict[seat];
                }
                totalChipsOnSeat += singleChipBet;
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

    //local function
    public void SendBetRequest(string seat, int currentBet, Action<Exception> onError) //0 to 9
    {
        // Sets the seat to an absolute amount instead of adding to it. Example: the seat holds 10
        // and currentBet is 25: validation sees 15 new chips (25 against the limit), then 10 is
        // returned and 25 charged, a net charge of 15.
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                // Only the difference is new: the limit check adds the old stake back to it.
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

    public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
    {
        // The click sound plays even when betting is closed.
        AudioManager.Instance.PlayMusic(Music.BUTTON);

        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                // Validated and staked on seat, but the amount is drawn on the object named
                // GroupName.
                int singleChipBet = curChip;
                ValidateSingleBet(curChip, seat, true);
                inPlay += singleChipBet;
                Aptitude.GameController.Instance.balance -= singleChipBet;
                UpdateBalance(Aptitude.GameController.Instance.balance);
                UpdateInPlayChips(inPlay);

                int totalChipsOnSeat = 0; //current bet
                if (seatBetDict.ContainsKey(seat))
                {
                    totalChipsOnSeat = seatBetDict[seat];
                }
                totalChipsOnSeat += singleChipBet;
                seatBetDict[seat] = totalChipsOnSeat;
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
                // Stakes curChip on ten seats of one row or column; ValidateMultiBet checks all
                // ten first, so either all go on or none.
                int totalMultiChipsRequired = 0;

                int totalChipsOnSeat = curChip;
                string seat = null;

                ValidateMultiBet(section, row, tab, name);
                for (int i = 0; i < 10; i++)
                {
                    seat = null;

                    // Row seats are name × 10 + i and column seats i × 10 + name; section 3 adds
                    // tab × 100 and uses three digits. Row "3" in section 2 gives "30" to "39",
                    // column "3" gives "03" to "93", and row "3" on tab 2 gives "230" to "239".
                    // ValidateMultiBet must use the same mapping.
                    if (row)
                    {
                        if (section == 2)
                        {
                            seat = (i + Convert.ToInt32(name) * 10).ToString("D2");
                        }
                        else if (section == 3)
                        {
                            int tabOffset = tab == 0 ? 0 : tab * 100;
                            seat = (tabOffset + (i + Convert.ToInt32(name) * 10)).ToString("D3");
                        }
                    }
                    else
                    {
                        if (section == 2)
                        {
                            seat = (i * 10 + Convert.ToInt32(name)).ToString("D2");
                        }
                        else if (section == 3)
                        {
                            int tabOffset = tab == 0 ? 0 : tab * 100;
                            seat = (tabOffset + (i * 10 + Convert.ToInt32(name))).ToString("D3");
                        }
                    }

                    totalChipsOnSeat = curChip;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        totalChipsOnSeat += seatBetDict[seat];
                    }
                    UpdateChipsOnSeat(seat, totalChipsOnSeat);
                    seatBetDict[seat] = totalChipsOnSeat;
                    totalMultiChipsRequired += curChip;
                }
                // Charged once for all ten seats, curChip × 10.
                Aptitude.GameController.Instance.balance -= totalMultiChipsRequired;
                inPlay += totalMultiChipsRequired;

                UpdateBalance(Aptitude.GameController.Instance.balance);
                UpdateInPlayChips(inPlay);

                GroupBtnScript.RefreshInfoUI();

            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    public void SendAllBetRequest()
    {
        // Builds one {seat, bet} object per staked seat and sends them all as "PRINTER_BET" with
        // cmd "bet".
        ISFSArray seatChipArray = new SFSArray();

        // With a non-empty board the current stakes become previousBet for Repeat, and Bet is
        // disabled.
        if (seatBetDict.Count > 0)
        {
            EnablePlayButton(ButtonType.REPEAT, true);
            EnablePlayButton(ButtonType.BET, false);
            previousBet.Clear();
            foreach (var item in seatBetDict)
            {
                previousBet.Add(item.Key, item.Value);
            }
        }

        foreach (KeyValuePair<string, int> keyPair in seatBetDict)
        {
            ISFSObject myObj = new SFSObject();
            myObj.PutText("seat", keyPair.Key);
            myObj.PutInt("bet", keyPair.Value);
            seatChipArray.AddSFSObject(myObj);
        }


        ISFSObject dt = new SFSObject();

        dt.PutSFSArray("bets", seatChipArray);
        dt.PutUtfString("cmd", "bet");

        SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", dt);
    }

    public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            // Seats that held stakes in this section before the draw are wiped from the board, but
            // only when the new draw has seats.
            if (betArray.Count > 0)
            {

                foreach (string seatNo in prevBetSeatList)
                {
                    seatBetDict.Remove(seatNo);
                    UpdateChipsOnSeat(seatNo, 0);
                }
            }

            ISFSObject myObj = new SFSObject();
            myObj.PutSFSArray("bets", betArray);
            myObj.PutInt("section", section);
            myObj.PutInt("tab_index", tripleBetTabIndex);
            myObj.PutUtfString("cmd", "randomBet");

            // The section's previous random stakes are returned before the new ones are charged,
            // so a redraw replaces them instead of adding.
            Aptitude.GameController.Instance.balance += prevRandBets;
            inPlay -= prevRandBets;

            int chipsRequired = 0;
            bool maxLimitReached = false;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (ISFSObject dt in betArray)
                {
                    bool maxLimit = false;
                    int chipsBet = dt.GetInt("bet");
                    string seatNo = dt.GetText("seat");
                    // Each drawn seat is checked against the limit for its length; a seat over the
                    // limit is skipped and reported, the rest are staked and charged, e.g. three
                    // seats at 5 each charge 15.
                    switch (seatNo.Length)
                    {
                        case 1:
                            if (chipsBet > Aptitude.GameController.Instance.singleBetLimit)
                                maxLimit = true;
                            break;
                        case 2:
                            if (chipsBet > Aptitude.GameController.Instance.doubleBetLimit)
                                maxLimit = true;
                            break;
                        case 3:
                            if (chipsBet > Aptitude.GameController.Instance.tripleBetLimit)
                                maxLimit = true;
                            break;
                    }
                    if (!maxLimit)
                    {
                        seatBetDict[seatNo] = chipsBet;
                        UpdateChipsOnSeat(seatNo, chipsBet);
                        chipsRequired += chipsBet;
                    }
                    else
                    {
                        maxLimitReached = maxLimit;
                    }
                }

            }
            Aptitude.GameController.Instance.balance -= chipsRequired;
            inPlay += chipsRequired;
            UpdateBalance(Aptitude.GameController.Instance.balance);
            UpdateInPlayChips(inPlay);
            if (maxLimitReached)
            {
                UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
            }
        }
    }

    public void SendClearRequest(bool betClr = false)
    {
        // Acts only during COUNTDOWN.
        if (gameState == GameState.COUNTDOWN)
        {
            ISFSObject dt = new SFSObject();

            dt.PutUtfString("cmd", "clear");

            // betClr, used after Bet, zeroes inPlay without a refund because the chips went into
            // the submitted ticket; otherwise inPlay goes back to balance first.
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

            // Clear resets the slot displays and empties seatBetDict.
            Clear();
        }
    }

    public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
    {
        ISFSObject dt = new SFSObject();



        dt.PutText("seatno", seat);
        dt.PutInt("lastbet", lastBet);
        dt.PutUtfString("cmd", "clrsb");


        // Returns lastBet to balance and in-play without checking the state, so it also acts
        // outside COUNTDOWN.
        Aptitude.GameController.Instance.balance += lastBet;
        inPlay -= lastBet;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(inPlay);

        if (lastBet > 0)
        {

            // For a single seat the stake drops by lastBet, e.g. 15 with lastBet 5 leaves 10,
            // shown through OnUndo; the seat must be in seatBetDict or the indexer throws. A group
            // undo changes only the totals.
            if (!Group)
            {
                int existingBet = seatBetDict[seat];
                existingBet -= lastBet;

                seatBetDict[seat] = existingBet;
                OnUndo(seat, existingBet);
            }
        }
    }

    public void SendUndoGroupBetRequest(ISFSArray betArray)
    {
        ISFSObject dt = new SFSObject();


        dt.PutSFSArray("undobets", betArray);
        dt.PutUtfString("cmd", "clrmb");
        int existingBet;

        int totalchipsreduced = 0;

        // Example: seat "47" holds 10 and 10 is undone, leaving 0, so the seat is removed and
        // OnUndo gets 0; balance rises and inPlay falls by the sum of all undone chips.
        if (betArray != null && betArray.Count > 0)
        {
            foreach (ISFSObject obj in betArray)
            {
                int chipsBet = obj.GetInt("bet");
                string seatNo = obj.GetText("seat");

                totalchipsreduced += chipsBet;

                // Every seat in betArray must already be in seatBetDict. Stakes are reduced, and an
                // emptied seat is removed.
                existingBet = seatBetDict[seatNo];
                existingBet -= chipsBet;

                seatBetDict[seatNo] = existingBet;
                if (existingBet <= 0) seatBetDict.Remove(seatNo);
                OnUndo(seatNo, existingBet);
            }

        }


        Aptitude.GameController.Instance.balance += totalchipsreduced;
        inPlay -= totalchipsreduced;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(inPlay);

        GroupBtnScript.RefreshInfoUI();

        if (seatBetDict.Count <= 0)
        {
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.BET, false);

        }
    }

    public void SendDoubleRequest(Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                // ValidateDoubleBet throws when not even the first seat can be doubled; the
                // exception goes to onError and nothing changes.
                ValidateDoubleBet();
                ISFSObject dt = new SFSObject();
                dt.PutUtfString("cmd", "double");
                int chipsRequired = 0;
               
                List<string> seatnos = new List<string>();
                // Seats are taken in the dictionary's enumeration order while the running total of
                // stakes stays within balance; once the total passes it, no later seat is taken.
                // Example: balance 30 and stakes 10, 15, 10 give totals 10, 25, 35, so the first
                // two are doubled.
                foreach (KeyValuePair<string, int> vPair in seatBetDict)
                {
                    chipsRequired = chipsRequired + vPair.Value;

                    if (chipsRequired <= Aptitude.GameController.Instance.balance)
                    {
                        seatnos.Add(vPair.Key);
                    }
                }

                Debug.Log("chipsRequired after: " + chipsRequired);
                int totalDoubledBetChips = 0;
                bool maxLimitReached = false;
                foreach (string seat in seatnos)
                {
                    bool maxLimit = false;
                    int existingChip = 0;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        existingChip = seatBetDict[seat];
                    }
                    // A seat whose doubled stake passes its length's limit keeps its stake; only
                    // seats actually doubled add their old stake to the charge.
                    int doubledChips = existingChip * 2;
                    Debug.Log("doubledChips: " + doubledChips +",tripleBetLimit: "+ Aptitude.GameController.Instance.tripleBetLimit);
                    switch (seat.Length)
                    {
                        case 1:
                            if (doubledChips > Aptitude.GameController.Instance.singleBetLimit)
                                maxLimit = true;
                            break;
                        case 2:
                            if (doubledChips > Aptitude.GameController.Instance.doubleBetLimit)
                                maxLimit = true;
                            break;
                        case 3:
                            if (doubledChips > Aptitude.GameController.Instance.tripleBetLimit)
                                maxLimit = true;
                            break;
                    }
                    if (!maxLimit)
                    {
                        UpdateChipsOnSeat(seat, doubledChips);
                        seatBetDict[seat] = doubledChips;
                        totalDoubledBetChips += existingChip;
                    }
                    else
                    {
                        maxLimitReached = maxLimit;
                    }
                }
                Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + Aptitude.GameController.Instance.balance);
                // chipsRequired is the total of all stakes, so the warning shows when not every
                // seat fitted; a limit message set after it replaces it on screen.
                if (chipsRequired > Aptitude.GameController.Instance.balance)
                {
                    UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                }
                if (maxLimitReached)
                    UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                Aptitude.GameController.Instance.balance -= totalDoubledBetChips;
                inPlay += totalDoubledBetChips;

                UpdateBalance(Aptitude.GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    public void SendRebetRequest(Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                int currentBetChips = 0;
                List<string> outSeatList = new List<string>();
                List<string> clearSeatList = new List<string>();
                int previousBetChips = 0;
                // ValidateRebet counts the current stakes as returnable: balance 50, board 20 and
                // previous 35 pass because 35 ≤ 70.
                ValidateRebet();
                foreach (KeyValuePair<string, int> vPair in seatBetDict)
                {
                    currentBetChips += vPair.Value;
                    outSeatList.Add(vPair.Key);
                }

                // Current stakes go back first, so balance 50 becomes 70; then the previous board
                // is laid and charged, leaving 35.
                foreach (string seat in outSeatList)
                {
                    seatBetDict[seat] = 0;
                    UpdateChipsOnSeat(seat, 0);
                }
                Aptitude.GameController.Instance.balance += currentBetChips;
                inPlay -= currentBetChips;

                seatBetDict.Clear();

                foreach (KeyValuePair<string, int> vPair in previousBet)
                {
                    int seatBetChips = vPair.Value;
                    string seatNumber = vPair.Key;
                    UpdateChipsOnSeat(seatNumber, seatBetChips);

                    seatBetDict[seatNumber] = seatBetChips;
                    previousBetChips += seatBetChips;
                }
                
                Aptitude.GameController.Instance.balance -= previousBetChips;
                inPlay += previousBetChips;

                UpdateBalance(Aptitude.GameController.Instance.balance);
                UpdateInPlayChips(inPlay);


            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    // Validations
    public void ValidateSingleBet(int bet, string seat, bool groupB = false)
    {
        // Checks only the new chips against balance, then new plus existing chips against the
        // limit for the seat's length. Example: single limit 100, seat "3" holds 90, bet 20: 20
        // passes the balance check, then 110 > 100 throws MaxLimitReachedException. Seats of other
        // lengths get no limit check.
        int chipsRequired = bet;

        if (chipsRequired > Aptitude.GameController.Instance.balance)
        {
            throw new NotEnoughCoinsException();
        }
        if (seatBetDict.ContainsKey(seat))
        {
            chipsRequired += seatBetDict[seat];
        }
        switch (seat.Length)
        {
            case 1:
                if (chipsRequired > Aptitude.GameController.Instance.singleBetLimit)
                {
                    throw new MaxLimitReachedException();
                }
                break;
            case 2:
                if (chipsRequired > Aptitude.GameController.Instance.doubleBetLimit)
                {
                    throw new MaxLimitReachedException();
                }
                break;
            case 3:
                if (chipsRequired > Aptitude.GameController.Instance.tripleBetLimit)
                {
                    throw new MaxLimitReachedException();
                }
                break;
        }
    }

    private void ValidateOEBet(int section, bool row, int tab, string name)
    {
        // Needs five chips' worth of balance, then checks curChip against each seat "0" to "9",
        // which the loop produces for any name.
        int totalOddEvenChipsRequired = curChip * 5;

        if (totalOddEvenChipsRequired > Aptitude.GameController.Instance.balance)
        {
            throw new NotEnoughCoinsException();
        }

        List<string> slots = new List<string>();
        for (int i = 0; i < 10; i++)
        {
            string seat = null;
            if (name == "E")
            {
                seat = i.ToString();
                slots.Add(seat);
            }
            else
            {
                seat = i.ToString();
                slots.Add(seat);
            }
        }

        foreach (string seat in slots)
        {
            try
            {
                ValidateSingleBet(curChip, seat);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                throw e;
            }
        }
    }

    public void ValidateMultiBet(int section, bool row, int tab, string name)
    {
        // The whole ten-seat charge is checked against balance first, then each seat against its
        // limit, with the same seat mapping as SendBetArrayRequest.
        int totalMultiChipsRequired = curChip * 10;

        string seat = null;

        if (totalMultiChipsRequired > Aptitude.GameController.Instance.balance)
        {
            throw new NotEnoughCoinsException();
        }

        for (int i = 0; i < 10; i++)
        {
            seat = null;

            if (row)
            {
                if (section == 2)
                {
                    seat = (i + Convert.ToInt32(name) * 10).ToString("D2");
                }
                else if (section == 3)
                {
                    int tabOffset = tab == 0 ? 0 : tab * 100;
                    seat = (tabOffset + (i + Convert.ToInt32(name) * 10)).ToString("D3");
                }
            }
            else
            {
                if (section == 2)
                {
                    seat = (i * 10 + Convert.ToInt32(name)).ToString("D2");
                }
                else if (section == 3)
                {
                    int tabOffset = tab == 0 ? 0 : tab * 100;
                    seat = (tabOffset + (i * 10 + Convert.ToInt32(name))).ToString("D3");
                }
            }

            try
            {
                ValidateSingleBet(curChip, seat);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                throw e;
            }
        }
    }

    public void ValidateRandBet(int section, int randBetChip)
    {
        // Draws randBetChip distinct seats the same way GenRandomBet does but only counts the
        // affordable ones; since each costs curChip, it throws only when one chip exceeds balance
        // plus the section's current stakes.
        List<string> randBetSlotList = null;

        List<string> randSet = new List<string>();
        int startIndex = 0;
        int endIndex = 0;
        if (section == 1)
        {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section1Slots.Count;
            randBetSlotList = new List<string>(Aptitude.GameController.Instance.section1Slots);
        }
        else if (section == 2)
        {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section2Slots.Count;
            randBetSlotList = new List<string>(Aptitude.GameController.Instance.section2Slots);
        }
        else if (section == 3)
        {
            // Section 3 uses the current tab's block of 100 entries in section3Slots, e.g. tab 2
            // gives indices 200 to 299.
            startIndex = Aptitude.GameController.Instance.tripleBetTabIndex * 100;
            endIndex = (Aptitude.GameController.Instance.tripleBetTabIndex + 1) * 100;

            randBetSlotList = new List<string>();
            for (int i = startIndex; i < endIndex; i++)
            {
                randBetSlotList.Add(Aptitude.GameController.Instance.section3Slots[i]);
            }
        }
        else if (section == 4)
        {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section4Slots.Count;
            randBetSlotList = new List<string>(Aptitude.GameController.Instance.section4Slots);
        }
        else if (section == 5)
        {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section5Slots.Count;
            randBetSlotList = new List<string>(Aptitude.GameController.Instance.section5Slots);
        }
        else if (section == 6)
        {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section6Slots.Count;
            randBetSlotList = new List<string>(Aptitude.GameController.Instance.section6Slots);
        }

        int prevRandomPoints = 0;
        foreach (string seat in randBetSlotList)
        {
            if (seatBetDict.ContainsKey(seat))
            {
                prevRandomPoints += seatBetDict[seat];
            }
        }
        // Random.Range with ints excludes the upper bound, and each drawn seat is removed from the
        // list, so no seat is drawn twice.
        for (int i = 0; i < randBetChip; i++)
        {
            int randIndex = UnityEngine.Random.Range(0, randBetSlotList.Count);
            string addedSeat = randBetSlotList[randIndex];
            randSet.Add(addedSeat);
            randBetSlotList.Remove(addedSeat);
        }


        int chipsRequired = 0;
        int okSeats = 0;
        foreach (string seat in randSet)
        {
            chipsRequired += curChip;
            if (chipsRequired <= (Aptitude.GameController.Instance.balance + prevRandomPoints))
            {
                okSeats++;

            }
        }

        if(okSeats <= 0)
        {
            throw new NotEnoughCoinsException();
        }
    }

    public void ValidateDoubleBet()
    {
        // Running total in the dictionary's order, as in SendDoubleRequest; it throws only when
        // the board is empty or its first seat's stake already exceeds balance.
        int doubleChipsRequired = 0;
        List<string> okSeats = new List<string>();

        foreach (KeyValuePair<string, int> betPair in seatBetDict)
        {
            doubleChipsRequired = doubleChipsRequired + betPair.Value;
            if (doubleChipsRequired <= Aptitude.GameController.Instance.balance)
            {
                okSeats.Add(betPair.Key);
            }
        }

        if (okSeats.Count <= 0)
        {
            throw new NotEnoughCoinsException();
        }
    }

    public void ValidateRebet()
    {
        int currentBetChips = 0;
        int previousBetChips = 0;


        // Sums the stakes on the board and on the previous board for the check below.
        foreach (KeyValuePair<string, int> betPair in seatBetDict)
        {
            currentBetChips = currentBetChips + betPair.Value;
        }

        foreach (KeyValuePair<string, int> betPair in previousBet)
        {
            previousBetChips = previousBetChips + betPair.Value;
        }

        // The board's stakes are handed back before the repeat is charged, so they count too.
        if (previousBetChips > Aptitude.GameController.Instance.balance + currentBetChips)
        {
            throw new NotEnoughCoinsException();
        }
    }

    public void UIUpdate(ISFSObject dt, int bal, int betInplay)
    {
        // Applies one server seat result: balance and in-play first, then the seat's stake and its
        // slot display.
        int betAmount = dt.GetInt("bet");
        int section = dt.GetInt("section");
        string seatNo = dt.GetText("seatno");

        Aptitude.GameController.Instance.balance = bal;
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(betInplay);

        seatBetDict[seatNo] = betAmount;

        // Three-digit seats live on tabbed panels: the first digit picks the tab under
        // "RightPanel", so "347" goes to tab 3, slot "InnerFrame/347"; other seats are found by
        // name.
        if (seatNo.Length == 3)
        {
            string panelName = Convert.ToString(Math.Floor(Convert.ToInt32(seatNo) / 100f) * 100);
            int panelIndex = Convert.ToInt32(seatNo.Substring(0, 1));
            tripleNumberPanelSwitch panelSwitch = GameObject.Find("RightPanel").GetComponent<tripleNumberPanelSwitch>();
            
            GameObject tripleBetTab = panelSwitch.GetTabById(panelIndex);
            ButtonDC button = tripleBetTab.transform.Find("InnerFrame/" + seatNo).GetComponent<ButtonDC>();
            button.valueUpdates(betAmount);
        }
        else
        {
            if (GameObject.Find(seatNo).GetComponent<ButtonDC>())
            {
                ButtonDC button = GameObject.Find(seatNo).GetComponent<ButtonDC>();
                button.valueUpdates(betAmount);
            }
        }



    }

    private void DisableUI(bool notification = true)
    {
        // The state is set before UpdateMsg so it shows the stop message and locks the board; with
        // notification false only the blockers go on. All play buttons and the close button are
        // disabled and the left text turns red.
        DisableInputFields();
        gameState = GameState.STOP_BETTING;
        AudioManager.Instance.PlayEffects(Effects.NO_MORE_BET);

        if (notification)
            UpdateMsg();
        else
            EnableBlocker(true);

        UIManager.Instance.UpdateTxtColor(leftTxt, new Color32(255, 0, 0, 255));
        UIManager.Instance.OnCloseInfoDialog();
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.INFO, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnablePlayButton(ButtonType.BET, false);
        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(false);
        EnableInfoAnimation(false);
    }

    private void UpdateSpinHistory(List<SpinHistory> dt)
    {
        // Replaces the history with the server's list, keyed by position; Highlight draws it later
        // through ShowSpinHistory.
        spinHistoryDict.Clear();
        int count = 0;
        foreach (SpinHistory sh in dt)
        {
            spinHistoryDict.Add(count, sh);
            count++;
        }
    }

    private string gameTypeID()
    {
        // Returns the fixed tag "DC", the same text UpdateRoomID inserts.
        return "DC";
    }

    public void ShowSpinHistory()
    {
        // For luckyNo "47", cell k shows "47" with the draw time and cell k + 10 shows "7" without
        // one.
        foreach (KeyValuePair<int, SpinHistory> entry in spinHistoryDict)
        {
            string spinNumber = entry.Value.luckyNo;
            string time = entry.Value.drawTime;

            string spinLuckyNumber = spinNumber.Substring(0, 2);
            string spinLuckyDigit = spinNumber.Substring(1, 1);

            UpdateGamePlayHistory(entry.Key, spinLuckyNumber, entry.Value.bonusSpin, time);

            UpdateGamePlayHistory(entry.Key + 10, spinLuckyDigit, entry.Value.bonusSpin);
        }
    }

    //Clear Other States
    public void Clear(bool timeOver = false)
    {

        // Clears slot displays first, because ClrAction reads seatBetDict, then empties it.
        ClrAction(timeOver);
        seatBetDict.Clear();
    }

    private IEnumerator WaitForGameOver(string lucky, int winAmount, int singleWin, int doubleWin, int tripleWin, bool hasWin, int bal)
    {
        Debug.Log("WaitForGameOver");
        // Polls every frame until StartCountdown brings gameTime to 0; while gameTime stays above
        // 0 the result keeps waiting.
        while (gameTime > 0)
        {
            yield return null;
        }

        if (hasWin)
        {
            winTxt.text = winAmount.ToString();
        }
        else
        {
            winTxt.text = string.Empty;
        }
        // The server balance is applied before the wheels spin; RevealResult updates the display
        // later.
        Aptitude.GameController.Instance.balance = bal;
        Debug.Log(Aptitude.GameController.Instance.balance + " balance");
        HighlightReset();
        this.StartWheelRotation(lucky, winAmount, singleWin, doubleWin, tripleWin);
    }

    private void HighlightReset()
    {
        highlight.GetComponent<HighlightDC>().Reset();
    }

    private IEnumerator UpdateWin(int win)
    {
        // Blanks the win text, then shows the win after 11 seconds.
        winTxt.text = string.Empty;
        yield return new WaitForSeconds(11f);
        winTxt.text = win.ToString();
    }

    //Random

    public RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
    {
        // Draws chip distinct seats from the section and stakes curChip on each affordable one
        // through SendRandomBetRequest, then reports how many fitted.
        int totalRandomBetChipsRequired = 0;
        ISFSArray randomBets = new SFSArray();

        int prevRandomPoints = 0;
        // Captured before the request charges anything, for the return check below.
        int balance = Aptitude.GameController.Instance.balance;
        try
        {
            ValidateRandBet(section, chip);
            List<string> randBetSlotList = null;

            List<string> randSet = new List<string>();

            int startIndex = 0;
            int endIndex = 0;
            if (section == 1)
            {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section1Slots.Count;
                randBetSlotList = new List<string>(Aptitude.GameController.Instance.section1Slots);
            }
            else if (section == 2)
            {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section2Slots.Count;
                randBetSlotList = new List<string>(Aptitude.GameController.Instance.section2Slots);
            }
            else if (section == 3)
            {
                startIndex = Aptitude.GameController.Instance.tripleBetTabIndex * 100;
                endIndex = (Aptitude.GameController.Instance.tripleBetTabIndex + 1) * 100;

                randBetSlotList = new List<string>();
                for (int i = startIndex; i < endIndex; i++)
                {
                    randBetSlotList.Add(Aptitude.GameController.Instance.section3Slots[i]);
                }
            }
            else if (section == 4)
            {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section4Slots.Count;
                randBetSlotList = new List<string>(Aptitude.GameController.Instance.section4Slots);
            }
            else if (section == 5)
            {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section5Slots.Count;
                randBetSlotList = new List<string>(Aptitude.GameController.Instance.section5Slots);
            }
            else if (section == 6)
            {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section6Slots.Count;
                randBetSlotList = new List<string>(Aptitude.GameController.Instance.section6Slots);
            }

            List<string> prevRandBetSeatList = new List<string>();
            // Records the section's current stakes and seats, so the request can return and wipe
            // them before the new draw is charged.
            foreach (string seat in randBetSlotList)
            {
                if (seatBetDict.ContainsKey(seat))
                {
                    prevRandomPoints += seatBetDict[seat];
                    prevRandBetSeatList.Add(seat);
                }
            }
            for (int i = 0; i < chip; i++)
            {
                int randIndex = UnityEngine.Random.Range(0, randBetSlotList.Count);
                string addedSeat = randBetSlotList[randIndex];
                randSet.Add(addedSeat);
                randBetSlotList.Remove(addedSeat);
            }


            // Running totals only grow, so the accepted seats are the first ones drawn: balance
            // 20, previous stakes 10, curChip 5 and ten seats accept six (30), the total reaches
            // 50 and the result is PARTIAL.
            foreach (string seat in randSet)
            {
                totalRandomBetChipsRequired += curChip;
                if (totalRandomBetChipsRequired <= (Aptitude.GameController.Instance.balance + prevRandomPoints))
                {
                    ISFSObject myObj = new SFSObject();
                    myObj.PutText("seat", seat);
                    myObj.PutInt("bet", curChip);
                    randomBets.AddSFSObject(myObj);
                }
            }

            // Passes the section's previous stakes along so they are refunded before the new seats
            // are charged.
            SendRandomBetRequest(section, randomBets, Aptitude.GameController.Instance.tripleBetTabIndex, prevRandomPoints, prevRandBetSeatList, totalRandomBetChipsRequired, prevRandomPoints);

        }
        catch (Exception e)
        {
            // Any exception, including ValidateRandBet's, goes to onError; randomBets then stays
            // empty and NONE is returned.
            onError(e);
        }

        // FULL when every drawn seat fits, PARTIAL when some were sent, NONE when none were. The
        // balance is the one before SendRandomBetRequest charged the seats.
        if (randomBets.Count > 0 && totalRandomBetChipsRequired <= (balance + prevRandomPoints))
        {
            return RandomBet.FULL;
        }
        else if (randomBets.Count > 0)
        {
            return RandomBet.PARTIAL;
        }
        else
        {
            return RandomBet.NONE;
        }
    }

    private void revertUISelectionSystem(string seatNo)
    {

        // Objects without a ButtonDC are reached through notResBtns: names "50" and "100" to "900"
        // map to indices 0 to 9, and any other name maps to 0. The seat's object must exist for
        // GameObject.Find.
        if (GameObject.Find(seatNo).GetComponent<ButtonDC>())
        {
            ButtonDC button = GameObject.Find(seatNo).GetComponent<ButtonDC>();
            button.clear();
        }
        else
        {
            int idx = 0;
            if (seatNo == "50")
                idx = 0;
            else if (seatNo == "100")
                idx = 1;
            else if (seatNo == "200")
                idx = 2;
            else if (seatNo == "300")
                idx = 3;
            else if (seatNo == "400")
                idx = 4;
            else if (seatNo == "500")
                idx = 5;
            else if (seatNo == "600")
                idx = 6;
            else if (seatNo == "700")
                idx = 7;
            else if (seatNo == "800")
                idx = 8;
            else if (seatNo == "900")
                idx = 9;

            ButtonDC button = Aptitude.GameController.Instance.notResBtns[idx].GetComponent<ButtonDC>();
            button.clear();
        }
    }

    private void OnUndo(string seatNo, int chip)
    {

        // Shows the reduced stake on the slot when it has a ButtonDC.
        if (GameObject.Find(seatNo).GetComponent<ButtonDC>())
        {
            ButtonDC button = GameObject.Find(seatNo).GetComponent<ButtonDC>();
            button.OnUndo(chip);
        }
    }

    private void UpdateChipsOnSeat(string seatNo, int chip)
    {
        // Any stake change hides the win label; objects without a ButtonDC are skipped.
        EnableWinLabel(false);
        if (GameObject.Find(seatNo).GetComponent<ButtonDC>())
        {
            ButtonDC button = GameObject.Find(seatNo).GetComponent<ButtonDC>();
            button.valueUpdates(chip);
        }
    }

    private void HandleHistory(ISFSObject dt)
    {
        Debug.Log(dt);
    }


    public void StartWheelRotation(string luckyNo, int totalWon, int single, int doubleW, int triple)
    {
        // Stops running wheel tweens before the new spin starts.
        wheel.GetComponent<WheelDC>().CancelTweens();
        // Both outerNo and midNo come from the first character and innerNo from the second. "47" sets the
        // mid wheel to 4 and the inner wheel to 7, and Highlight receives "4", "4", "7".
        int outerNo = int.Parse(luckyNo.Substring(0, 1));

        int midNo = int.Parse(luckyNo.Substring(0, 1));

        int innerNo = int.Parse(luckyNo.Substring(1, 1));

        // Sets both wheels' targets and starts them, schedules the result reveal and the highlight
        // sequence; the centre wheel plays "2xAnim" when the player has a bonus, otherwise
        // "centreIdle".
        AudioManager.Instance.wheelSpinSound.Play();
        Result.text = string.Empty;
        spinScriptCS2.temp = midNo;
        spinScriptCS3.temp = innerNo;
        showResultTxt(luckyNo, totalWon);
        spinScriptCS2.startRotation(midNo.ToString(), 2);
        spinScriptCS3.startRotation(innerNo.ToString(), 3);
        if (GameController.Instance.playerBonus)
        {
            wheel.GetComponent<WheelDC>().StartCenterWheelRotation("2xAnim");
        }
        else
        {
            wheel.GetComponent<WheelDC>().StartCenterWheelRotation("centreIdle");
        }
        

        StartCoroutine(Highlight(outerNo.ToString(), midNo.ToString(), innerNo.ToString(), totalWon, single, doubleW, triple));
    }

    private IEnumerator Highlight(string outer, string mid, string inner, int totalWon, int single, int doubleW, int triple)
    {
        // Timeline: highlight at 5 s, mid digit at 6 s, inner digit and win evaluation at 7.6 s,
        // cleanup 8.5 s later. Power scaling runs with the mid digit, and coins are thrown when
        // the total win is 900 or more.
        yield return new WaitForSeconds(5f);
        highlight.SetActive(true);
        yield return new WaitForSeconds(1f);
        highlight.GetComponent<HighlightDC>().midHighlight.SetActive(true);
        AudioManager.Instance.PlayEffects(Effects.WHEEL2);
        highlight.GetComponent<HighlightDC>().midHighlight.transform.GetChild(0).GetComponent<Text>().text = mid;
        UpdatePowerModeOnSpin(powerSpinValue, powerSpinMode);
        yield return new WaitForSeconds(1.6f);
        highlight.GetComponent<HighlightDC>().innerHighlight.SetActive(true);
        AudioManager.Instance.PlayEffects(Effects.WHEEL2);
        highlight.GetComponent<HighlightDC>().PlayHighlightAnim();
        highlight.GetComponent<HighlightDC>().innerHighlight.transform.GetChild(0).GetComponent<Text>().text = inner;
        // Passes three characters such as "447", which HighlightWonNumber splits into "47" and
        // "7".
        HighlightWonNumber(outer + mid + inner, totalWon);
        wheel.GetComponent<WheelDC>().StopCenterWheelRotation("winAnim");
        if(totalBetWinChips >= 900)
            wheel.GetComponent<WheelDC>().ThrowCoins();
        EnableWinLabel(true);
        UpdatePowerModeAfterSpin(powerSpinMode, powerSpinValue);
        ShowSpinHistory();
        yield return new WaitForSeconds(8.5f);
        highlight.GetComponent<HighlightDC>().StopHighlightAnim();
        wheel.GetComponent<WheelDC>().StopCenterWheelRotation("centreIdle");
    }

    private void showResultTxt(string number, int totalWon)
    {
        // Hidden until RevealResult pops it in; the win label is hidden meanwhile.
        Result.gameObject.SetActive(false);
        Result.text = number;
        EnableWinLabel(false);
        StartCoroutine(RevealResult(number,totalWon));
    }

    private IEnumerator RevealResult(string number,int totalWon)
    {
        
        // A realtime wait, so a changed Time.timeScale does not stretch it; ClearBtnPressed closes
        // slot inputs, and its clear acts only in COUNTDOWN.
        yield return new WaitForSecondsRealtime(8f);
        ClearBtnPressed();
        AudioManager.Instance.wheelSpinSound.Stop();
        LeanTween.cancel(Result.gameObject);
        // Scaled to zero at once, then shown and grown to full size over 0.3 s.
        LeanTween.scale(Result.gameObject, new Vector3(0f, 0f, 0f), 0f).setOnComplete(() =>
        {
            Result.gameObject.SetActive(true);
            LeanTween.scale(Result.gameObject, new Vector3(1f, 1f, 1f), 0.3f);
            Debug.Log(number + " res");
        });
        UpdateBalance(Aptitude.GameController.Instance.balance);
        UpdateInPlayChips(inPlay);
    }

    public void ClearHistory()
    {
        // Blanks history cells 0 to 11 and forgets the stored draws.
        for (int i = 0; i < 12; i++)
        {
            UpdateGamePlayHistory(i, string.Empty, 1, string.Empty);
        }
        spinHistoryDict.Clear();
    }

    public void StopGame()
    {
        // Mutes audio and ends the countdown, since StartCountdown loops only in COUNTDOWN or
        // STOP_BETTING; a pending WaitForGameOver keeps waiting while gameTime is above 0.
        AudioManager.Instance.Mute(true);
        gameState = GameState.STOP_COUNTDOWN;

    }

    public void Reset()
    {
        // Returns the chip to the first entry of selectedChip when that array is assigned.
        if (selectedChip != null)
        {
            curChip = selectedChip[0].GetComponent<HoverButton>().chips;
        }
    }

    public void ClearGame()
    {
        // Clears the history, the board and the chip choice, in that order.
        ClearHistory();
        Clear();
        Reset();
    }


}
