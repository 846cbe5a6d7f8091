/*
 * Runs a three-digit wheel betting board in a Unity scene. It builds single, double and triple
 * slot grids and keeps the player's stake per seat in seatBetDict, moving chips between
 * GameController.Instance.balance and inPlay as bets change. It also applies server callbacks that
 * arrive through the GameCentre interface. Init has to run first, because it creates the
 * dictionaries, slots, popups and wheel references. Local bet actions only take effect during
 * COUNTDOWN, and the Bet button sends the whole board as one request. StartCountdown ticks the
 * round down and closes betting at five seconds; a lucky-number response waits for zero, spins the
 * wheels and paints the winning slots.
 */
using System;
using Aptitude;
using Sfs2X.Entities.Data;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using UnityEngine.SceneManagement;
using Random = System.Random;
using UnityEngine.EventSystems;
using Debug = UnityEngine.Debug;

public class Game : MonoBehaviour, GameCentre
{
	/// <summary>
	/// Phase of the round that gates every local bet method, which only acts in COUNTDOWN.
	/// StartCountdown keeps looping while this is COUNTDOWN or STOP_BETTING, and leaves it at
	/// STOP_COUNTDOWN when time runs out.
	/// </summary>
	private GameState gameState;
	/// <summary>
	/// Seconds left in the current round. StartCountdown lowers it once a second through
	/// UpdateGameTimer, which never lets it drop below zero, and WaitForGameOver polls it until it
	/// reaches zero.
	/// </summary>
	private int gameTime;

	/// <summary>
	/// Slot backgrounds handed out by the Init*Container methods. Any slot given redImg also gets
	/// UISetup.redBtn set to true.
	/// </summary>
	public Sprite redImg;
	public Sprite greenImg;
	public Sprite redSelectedImg;
	public Sprite greenSelectedImg;
	/// <summary>
	/// After a spin, the winning slot in each section gets myNumberWonImg when the player had a
	/// stake on it, and wonImg otherwise.
	/// </summary>
	public Sprite wonImg;
	public Sprite myNumberWonImg;



	/// <summary>
	/// One slot prefab per section. InitSingleBetContainer makes 10 copies of the single prefab,
	/// InitDoubleBetContainer makes 100 double copies, and InitTripleBetContainer makes 100 triple
	/// copies for every tab.
	/// </summary>
	public GameObject singleBetSlotPrefab;
	public GameObject doubleBetSlotPrefab;
	public GameObject tripleBetSlotPrefab;
	/// <summary>
	/// InitSlotInfo clones betSlotInfoPrefab three times and betSlotInfoRPrefab twice. The R
	/// versions are used for the triple section, whose popup opens to the left.
	/// </summary>
	public GameObject betSlotInfoPrefab;

	public GameObject totalPlayInfoPrefab;
	public GameObject betSlotInfoRPrefab;
	public GameObject totalPlayInfoRPrefab;

	public GameObject rowSelectRightPrefab;
	public GameObject rowSelectLeftPrefab;
	public GameObject colSelectUpPrefab;

	/// <summary>
	/// Carries the tripleNumberPanelSwitch that the keyboard Tab jump, Clear and the reset response
	/// use to move between triple tabs.
	/// </summary>
	public GameObject rightPanel;
	public GameObject betSlotInfoLayer;
    public GameObject singleBetContainer;
    public GameObject doubleBetContainer;
    /// <summary>
    /// Each triple tab is expected under this object at "&lt;prefix&gt;Pan/InnerFrame". The prefix
    /// is "000" for tab 0 and the tab number times 100 otherwise, for example "300Pan" for tab 3.
    /// </summary>
    public GameObject tripleBetContainer;

    /// <summary>
    /// Indexed per random button. OnClear*Random gives button i the disabled sprite at index i, so
    /// both arrays must be at least as long as secLeftRandom and secRightRandom.
    /// </summary>
    public Sprite[] randSpritesDisabled;
    public Sprite[] randSpritesEnabled;

    public Button betBtn;
    public Button clearBtn;
    public Button rebetBtn;
    public Button infoBtn;
    public Button doubleUpBtn;

    /// <summary>
    /// Button i places sec2RandBetChips[i] (left) or sec3RandBetChips[i] (right) random seats, so
    /// neither array may hold more buttons than the seven chip counts.
    /// </summary>
    public Button[] secLeftRandom;
    public Button[] secRightRandom;

    public GameObject insuffBalanceBox;
    public GameObject insuffBalanceBoxR;

    public GameObject wheel;
    public GameObject wheelPanel;

    public Text winTxt;
    public GameObject highlight;
    public Text txtInPlay;
    public Text txtTimer;
    public Text txtMsg;
    public Text txtRoomID;

    /// <summary>
    /// Toggled by EnableBlocker, together with the header's blocker, whenever betting opens or
    /// closes.
    /// </summary>
    public Image ButtonBlocker;
    public Image buttonBlocker2;
    public Image timerImg;

    public Text nextSpin;
    public Text Result;
    /// <summary>
    /// Each row needs four Text children, in order: draw time, triple number, last two digits, last
    /// digit. Row i is filled from history entry i.
    /// </summary>
    public Transform[] gamePlayHis;
    public Text[] spinTime;

    /// <summary>
    /// Element 0 is the default chip. Init and Reset read its HoverButton.chips into curChip.
    /// </summary>
    public GameObject[] selectedChip;
    public GameObject lastGameHistoryPrefab;

    /// <summary>
    /// Created in Init under this object, kept hidden, and destroyed in OnDestroy.
    /// </summary>
    [HideInInspector] public GameObject lastGameHistory;

    /// <summary>
    /// Wheel controllers found by child name in Init. The outer wheel takes the first digit of a
    /// result, the middle wheel the second and the inner wheel the third.
    /// </summary>
    [HideInInspector] public GameObject spinWheelCtrl;
    [HideInInspector] public SpinWheelnew spinScriptCS;
    [HideInInspector] public GameObject spinWheelCtrl2;
    [HideInInspector] public SpinWheelnew spinScriptCS2;
    [HideInInspector] public GameObject spinWheelCtrl3;
    [HideInInspector] public SpinWheelnew spinScriptCS3;

    public Animator blinkAnimator;
    public Animator frameSparkle;
    public Animator highSparkle;

    public GameObject infoPanel;

    public WinDialogTC winDialogTC;
    public Image leftTxt;
    public Text currentDate;
    public Text currentTime;
    public Text gameVersion;
    public Text infoTextMsg;

    /// <summary>
    /// Kept so that a repeated init or a reset response can stop the running countdown before
    /// starting a new one; two countdowns running together would subtract two seconds per second.
    /// </summary>
    private IEnumerator countdownTimerCo;
    /// <summary>
    /// Kept so that a second lucky-number response replaces the pending wait instead of starting
    /// another spin.
    /// </summary>
    private IEnumerator waitForGame;

    /// <summary>
    /// Guards the read-modify-write of gameTime in UpdateGameTimer.
    /// </summary>
    private readonly object lock_ = new object();

    /// <summary>
    /// Static, so every Game instance shares the same list. DisableInputFields and ClrAction act on
    /// whatever UISetup slots it holds at the time.
    /// </summary>
    public static List<UISetup> betButtons = new List<UISetup>();

    /// <summary>
    /// Seat name to chips staked on it this round. The name length (1, 2 or 3) selects the single,
    /// double or triple limit and the board to repaint. Created in Init; emptied on clear, at five
    /// seconds, on reset, and after the result is shown.
    /// </summary>
    public Dictionary<string, int> seatBetDict { get; set; }
    /// <summary>
    /// Snapshot of seatBetDict, taken each time bets are sent with a non-empty board. Rebet puts
    /// these amounts back.
    /// </summary>
    public Dictionary<string, int> previousBet { get; set; }
    /// <summary>
    /// Value of the selected chip. A single click, and every seat of a row, column or random bet,
    /// is staked with this amount.
    /// </summary>
    [HideInInspector]
	public int curChip { get; set; }

    /// <summary>
    /// Sum of stakes that are on the board and already taken from the balance. Clearing without a
    /// sent ticket gives it back; sending bets drops it without a refund.
    /// </summary>
    public int inPlay { get; set; }

    /// <summary>
    /// Explicit GameCentre member that reads and writes the same value as inPlay.
    /// </summary>
    int GameCentre.inplay {
        get { return inPlay; }
        set { inPlay = value; }
    }

	public int gameTimeR {
		get { return gameTime; }
		set { gameTime = value; }
	}

	/// <summary>
	/// Multiplier used in the win popups' figures. UpdateInitResponse sets it to 1 when power mode
	/// is off.
	/// </summary>
	public bool powerSpinMode { get; set; }
	public int powerSpinValue { get; set; }

	/// <summary>
	/// Seven popups created once in InitSlotInfo under betSlotInfoLayer and reused; OnDestroy
	/// removes them.
	/// </summary>
	public GameObject betSlotInfoUI { get; private set; }
	public GameObject totalPlayInfoUI { get; private set; }
	public GameObject betSlotInfoRUI { get; private set; }
	public GameObject totalPlayInfoRUI { get; private set; }
	public GameObject winSingleBetSlotInfoUI { get; private set; }
	public GameObject winDoubleBetSlotInfoUI { get; private set; }
	public GameObject winTripleBetSlotInfoRUI { get; private set; }
    /// <summary>
    /// Returns null when Result is unassigned or destroyed, because a Unity object that is null or
    /// destroyed tests false.
    /// </summary>
    public Transform GetResult() {

        Transform result = null;
        if (Result) {
            result = Result.transform;
        }

        return result;
    }

    /// <summary>
    /// Spin history keyed 0, 1, 2… in the order the server sent it. On init the wheels are set to
    /// the number in entry 0.
    /// </summary>
    private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();

    /// <summary>
    /// Each value is a count of seats to draw, not a chip value: the 5 button picks five random
    /// seats in its section and stakes curChip on each.
    /// </summary>
    int[] sec2RandBetChips = { 5, 10, 15, 20, 25, 50, 100 };
    int[] sec3RandBetChips = { 5, 10, 15, 20, 25, 50, 100 };

    private void UpdateGameVersion() {
        gameVersion.text = "V " + Application.version;
    }
	// Use this for initialization
	void Start () {
        // The version label is filled in but stays hidden.
        gameVersion.gameObject.SetActive(false);
        UpdateGameVersion();
        EnableWinLabel(false);
	}

    public int singleBetWinChips {
        get;
        set;
    }

    public int doubleBetWinChips{
        get;
        set;
    }

    public int tripleBetWinChips {
        get;
        set;
    }

    public int totalBetWinChips{
        get;
        set;
    }
   
	// Update is called once per frame
	void Update () {
        // In keyboard mode, slot input fields are closed whenever the selected object is not an
        // InputField. Key shortcuts are only read while something is selected and betting is open,
        // because UpdateKeyMapping dereferences the selected object.
        if (UIManager.Instance.inputType == INPUT_TYPE.KEYBOARD) {
            if (EventSystem.current.currentSelectedGameObject != null) {
                if (!EventSystem.current.currentSelectedGameObject.gameObject.GetComponent<InputField>()) {
                    DisableInputFields();
                }

                if (this.gameState == GameState.COUNTDOWN) {
                    this.UpdateKeyMapping();
                }
            }
            else {
                DisableInputFields();
            }
        }

        // Refreshed every frame. "hh" is the 12-hour clock, and "tt" adds the AM or PM designator.
        currentDate.text = DateTime.Now.ToString("dd-MM-yyyy");
        currentTime.text = DateTime.Now.ToString("hh:mm:ss tt");
	}

    /// <summary>
    /// Reads one key release per frame. Tab cycles through the sections by the length of the
    /// selected seat: from a single it goes to the first seat of the current triple tab (tab 3
    /// gives "300"), from a double to single "0", and from a triple to double "00".
    /// </summary>
    private void UpdateKeyMapping() {
        if (Input.GetKeyUp(KeyCode.Tab)) {
            // ACTIVATE SELECTED INPUT VALUE & MOVE TO NEXT BET SLOT
            if (EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<UISetup>()) {
                var setup = EventSystem.current.currentSelectedGameObject.transform.parent.GetComponent<UISetup>();
                switch (setup.seat.Length) {
                    case 1:
                        rightPanel.GetComponent<tripleNumberPanelSwitch>().panSwitcher(GameController.Instance.tripleBetTabIndex);
                        // The tab index times 100, formatted as "000", names the tab's first slot:
                        // 0 gives "000" and 2 gives "200".
                        GameObject.Find((GameController.Instance.tripleBetTabIndex * 100).ToString("000")).GetComponent<UISetup>().numberSelection();
                        break;
                    case 2:
                        GameObject.Find("0").GetComponent<UISetup>().numberSelection();
                        break;
                    case 3:
                        GameObject.Find("00").GetComponent<UISetup>().numberSelection();
                        break;
                }
            }
        }
        else if (Input.GetKeyUp(KeyCode.LeftArrow)) {
            // Arrow keys follow Unity's Selectable navigation and only move when the neighbour is
            // itself a bet slot, so the selection never leaves the board.
            Selectable next = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
            if (next != null && next.GetComponent<UISetup>()) {
                next.GetComponent<UISetup>().numberSelection();
            }
        }
        else if (Input.GetKeyUp(KeyCode.RightArrow)) {
            Selectable next = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
            if (next != null && next.GetComponent<UISetup>()) {
                next.GetComponent<UISetup>().numberSelection();
            }
        }
        else if (Input.GetKeyUp(KeyCode.UpArrow)) {
            Selectable next = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
            if (next != null && next.GetComponent<UISetup>()) {
                next.GetComponent<UISetup>().numberSelection();
            }
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow)) {
            Selectable next = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
            if (next != null && next.GetComponent<UISetup>()) {
                next.GetComponent<UISetup>().numberSelection();
            }
        }
        else if (Input.GetKeyUp(KeyCode.C)) {
            // CLEAR BTN
            ClearBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.D)) {
            // DOUBLE UP BTN
            DoubleBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.R)) {
            // REBET BTN
            RepeatBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.I)) {
            // INFO BTN
            InfoBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.Return)) {
            // BET BTN
            BetBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.Escape)) {
            // CLOSE APP or HIDE INFO PANEL
            if (infoPanel.activeSelf) {
                // Escape first closes the info panel, and only closes the game when the panel is
                // already hidden.
                infoPanel.SetActive(false);
            }
            else {
                Quit();
            }
        }
    }

    private void Quit() {
        UIManager.Instance.header.GetComponent<Header>().CloseTripleChance();
    }
   
    /// <summary>
    /// Closes the input field of every slot in the shared betButtons list.
    /// </summary>
    public void DisableInputFields() {
        foreach (var script in betButtons) {
            script.DisableInputField();
        }
    }

    /// <summary>
    /// Must run before any bet or response method, since it creates seatBetDict and previousBet,
    /// rebuilds all three grids, and looks up the wheels. Every call adds a fresh listener to each
    /// play button.
    /// </summary>
    public void Init(string gID) {
        seatBetDict = new Dictionary<string, int>();
        previousBet = new Dictionary<string, int>();
        HighlightReset();
        EnableWinLabel(false);
        InitSingleBetContainer();
        InitDoubleBetContainer();
        InitTripleBetContainer();
        infoPanel.SetActive(false);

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

        // All play buttons start disabled.
        EnablePlayButton(ButtonType.BET, false);
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
    
        highlight.SetActive(false);
        
        InitSlotInfo();
		// The left random row bets on section 2, the double board; the right row bets on section
		// 3, the current triple tab.
		initRandomBetUI(secLeftRandom, sec2RandBetChips, 2);
		initRandomBetUI(secRightRandom, sec3RandBetChips, 3);

        // Selects the first chip by default and marks it with a 1.2 scale.
        curChip = selectedChip[0].GetComponent<HoverButton>().chips;
        selectedChip[0].transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
        selectedChip[0].GetComponent<HoverButton>().SelectChip(curChip);

        frameSparkle.Play("IdleFrameSparkle");
        highSparkle.Play("HighSparkleIdle");
        // The wheels are found by these exact child names under wheel. Renaming them in the scene
        // makes Find return null and breaks every spin.
        spinWheelCtrl = wheel.transform.Find("outerWheel").gameObject;
        spinScriptCS = (SpinWheelnew)spinWheelCtrl.GetComponent(typeof(SpinWheelnew));

        spinWheelCtrl2 = wheel.transform.Find("midWheel").gameObject;
        spinScriptCS2 = (SpinWheelnew)spinWheelCtrl2.GetComponent(typeof(SpinWheelnew));
    
        spinWheelCtrl3 = wheel.transform.Find("innerWheel").gameObject;
        spinScriptCS3 = (SpinWheelnew)spinWheelCtrl3.GetComponent(typeof(SpinWheelnew));

        winDialogTC.EnableDialog(false);

        // last game history
        lastGameHistory = Instantiate(lastGameHistoryPrefab);
        lastGameHistory.transform.SetParent(this.transform);
        lastGameHistory.transform.localPosition = new Vector3(0,0,0);
        lastGameHistory.transform.localScale = new Vector3(1,1,1);
        lastGameHistory.SetActive(false);
        // Shows double-up and hides rebet; the two buttons share one spot, and SwitchDoubleBtn
        // swaps them.
        SwitchDoubleBtn(true);
        DisableInputFields();       
    }

    #region init methods
    /// <summary>
    /// Each popup is parented to betSlotInfoLayer and then given a local scale of 1. SetParent with
    /// one argument keeps the world transform, so without the reset the scale would follow the
    /// layer's scale.
    /// </summary>
    public void InitSlotInfo () {
		betSlotInfoUI = Instantiate(betSlotInfoPrefab);
		betSlotInfoUI.SetActive(false);
		betSlotInfoUI.transform.SetParent(betSlotInfoLayer.transform);
		betSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

		winSingleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
		winSingleBetSlotInfoUI.SetActive(false);
		winSingleBetSlotInfoUI.transform.SetParent(betSlotInfoLayer.transform);
		winSingleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

		winDoubleBetSlotInfoUI = Instantiate(betSlotInfoPrefab);
		winDoubleBetSlotInfoUI.SetActive(false);
		winDoubleBetSlotInfoUI.transform.SetParent(betSlotInfoLayer.transform);
		winDoubleBetSlotInfoUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

		winTripleBetSlotInfoRUI = Instantiate(betSlotInfoRPrefab);
		winTripleBetSlotInfoRUI.SetActive(false);
		winTripleBetSlotInfoRUI.transform.SetParent(betSlotInfoLayer.transform);
		winTripleBetSlotInfoRUI.GetComponent<RectTransform>().localScale = new Vector3(1f, 1f, 1f);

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

    /// <summary>
    /// Writes the server's next-spin text as given.
    /// </summary>
    public void UpdateNextSpinTxt(string data) {
        nextSpin.text = data;
    }

	/// <summary>
	/// Copies the loop values into locals before the lambda. A C# for loop shares one variable
	/// across iterations, so capturing i would make every listener read the final value.
	/// </summary>
	void initRandomBetUI(Button[] randButtons, int[] secRandBetChips, int section) {
        for(int i=0; i<randButtons.Length; i++) {
            int randomChip = secRandBetChips[i];
            Button randButton = randButtons[i];
			randButtons[i].onClick.AddListener (() => {
				RandBet(section, randomChip, randButton);
			});
        }
    }
    
    #endregion

    #region Red and Green Buttons
    /// <summary>
    /// Places a random bet of randomChip seats in the given section. When any seat was placed, it
    /// turns off every sprite in that button row and lights this button. When placement was partial
    /// or failed, it adds a not-enough-points message.
    /// </summary>
    public void RandBet(int section, int randomChip, Button button) {

        AudioManager.Instance.PlayMusic(Music.BUTTON);
        Aptitude.RandomBet randomBetResult = GenRandomBet(section, randomChip, OnError);

        bool isBet = false;
        bool isPartialBet = false;

        switch (randomBetResult) {
            case RandomBet.FULL:
                isBet = true;
                break;
            case RandomBet.PARTIAL:
                isBet = true;
                isPartialBet = true;
                break;
            case RandomBet.NONE:
                isBet = false;
                break;
        }

        if (isBet) {
            if (section == 2) {
                // DISABLE RAND BUTTON - SWITCH RESPECTIVE SPRITE OFF
                OnClearLeftRandom();
            }
            else {
                OnClearRightRandom();
            }

            // The lit sprite is chosen by the chip count, not by the button's position; for
            // example 50 seats lights randSpritesEnabled[5].
            switch (randomChip) {
                case 5:
                    button.GetComponent<Image>().sprite = this.randSpritesEnabled[0];
                    break;
                case 10:
                    button.GetComponent<Image>().sprite = this.randSpritesEnabled[1];
                    break;
                case 15:
                    button.GetComponent<Image>().sprite = this.randSpritesEnabled[2];
                    break;
                case 20:
                    button.GetComponent<Image>().sprite = this.randSpritesEnabled[3];
                    break;
                case 25:
                    button.GetComponent<Image>().sprite = this.randSpritesEnabled[4];
                    break;
                case 50:
                    button.GetComponent<Image>().sprite = this.randSpritesEnabled[5];
                    break;
                case 75:
                    button.GetComponent<Image>().sprite = this.randSpritesEnabled[6];
                    break;
                case 100:
                    button.GetComponent<Image>().sprite = this.randSpritesEnabled[7];
                    break;
            }
        }

        // NONE also comes back when validation threw and OnError has already shown a dialog; the
        // status message is then set again here.
        if (!isBet || isPartialBet) {
            Debug.Log("show warning");
            GameObject game = UIManager.Instance.game;
            if (game != null) {
                game.GetComponent<Game>().UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                this.Blink();
            }
        }
    }

    /// <summary>
    /// A MaxLimitReachedException shows the limit message. Every other exception type, whatever its
    /// cause, is reported as not enough points with the top-up dialog.
    /// </summary>
    public void OnError(Exception e) {
        if (e is MaxLimitReachedException) {
            UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
            UIManager.Instance.alertDialog.SetActive(true);
            UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText(Constants.MAX_LIMIT_REACHED);
            Blink();
        }
        else {
            UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            UIManager.Instance.alertDialog.SetActive(true);
            UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
            Blink();
        }
    }

    /// <summary>
    /// Gives every left random button its disabled sprite by position.
    /// </summary>
    public void OnClearLeftRandom() {
        int index = 0;
        foreach (var btn in secLeftRandom) {
            btn.GetComponent<Image>().sprite = this.randSpritesDisabled[index];
            index++;
        }
    }

    /// <summary>
    /// Same as OnClearLeftRandom, for the right-hand row.
    /// </summary>
    public void OnClearRightRandom() {
        int index = 0;
        foreach (var btn in secRightRandom) {
            btn.GetComponent<Image>().sprite = this.randSpritesDisabled[index];
            index++;
        }
    }
    #endregion

    /// <summary>
    /// Builds slots 0 to 9, named and labelled by their digit; GameObject.Find(seat) later relies
    /// on that name. Even digits are red and flagged redBtn, odd digits are green.
    /// </summary>
    public void InitSingleBetContainer() {
        //destroy previous slots
        foreach (Transform child in singleBetContainer.transform) {
            Destroy(child.gameObject);
        }

        for (int i = 0; i < 10; i++) {
            var singleBet = Instantiate(singleBetSlotPrefab);
            singleBet.transform.SetParent(singleBetContainer.transform);
            singleBet.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            singleBet.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            if(i % 2 ==0) {
                singleBet.GetComponent<UISetup>().redBtn = true;
                singleBet.GetComponent<Image>().sprite = redImg;
            }
            else {
                singleBet.GetComponent<Image>().sprite = greenImg;
            }

            singleBet.GetComponent<UISetup>().DisableInputField();
            singleBet.transform.GetChild(0).GetComponent<Text>().text = i.ToString();
            singleBet.name = i.ToString();
        }
    }

    /// <summary>
    /// Builds seats 00 to 99, named in two digits ("7" is labelled 7 but named "07") so the name
    /// matches the seat key. The colour flag flips at each new row of ten, which gives a
    /// checkerboard: in row 0, 00 is green and 01 red; in row 1, 10 is red and 11 green.
    /// </summary>
    public void InitDoubleBetContainer() {
        //destroy previous slots
        foreach (Transform child in doubleBetContainer.transform) {
            Destroy(child.gameObject);
        }

        String color = string.Empty;
        for (int i = 0; i < 100; i++) {
            if(i % 10 == 0) {
                // color starts empty, so i = 0 sets "red", i = 10 clears it, i = 20 sets it again,
                // and so on.
                color = color == string.Empty ? "red" : string.Empty;
            }

            var doubleBet = Instantiate(doubleBetSlotPrefab);
            doubleBet.transform.SetParent(doubleBetContainer.transform);
            doubleBet.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            doubleBet.transform.GetChild(0).GetComponent<Text>().color = Color.black;
            if (color == string.Empty) {
                if (i % 2 == 0) {
                    doubleBet.GetComponent<UISetup>().redBtn = true;
                    doubleBet.GetComponent<Image>().sprite = redImg;
                }
                else {
                    doubleBet.GetComponent<Image>().sprite = greenImg;
                }
            }
            else {
                if (i % 2 == 0) {
                    doubleBet.GetComponent<Image>().sprite = greenImg;
                }
                else {
                    doubleBet.GetComponent<UISetup>().redBtn = true;
                    doubleBet.GetComponent<Image>().sprite = redImg;
                }
            }

            doubleBet.GetComponent<UISetup>().DisableInputField();
            doubleBet.transform.GetChild(0).GetComponent<Text>().text = i.ToString();
            doubleBet.name = i.ToString("D2");
        }
    }

    /// <summary>
    /// For each tab j, replaces the 100 slots under that tab's InnerFrame. Each slot is named and
    /// labelled i + j*100 in three digits; for example j = 2 and i = 5 gives "205".
    /// </summary>
    public void InitTripleBetContainer() {
        for (int j = 0; j < tripleNumberPanelSwitch.TabCount; j++) {
            string tabPrefix = j == 0 ? "000" : (j * 100).ToString();
            GameObject triPanelObj = tripleBetContainer.transform.Find(tabPrefix + "Pan/InnerFrame").gameObject;
            //destroy previous slots
            String color = string.Empty;
            foreach (Transform child in triPanelObj.transform) {
                Destroy(child.gameObject);
            }

            for (int i = 0; i < 100; i++) {
                if (i % 10 == 0) {
                    color = color == string.Empty ? "red" : string.Empty;
                }

                var tripleBet = Instantiate(tripleBetSlotPrefab);
                tripleBet.transform.SetParent(triPanelObj.transform);
                tripleBet.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
                tripleBet.transform.GetChild(0).GetComponent<Text>().color = Color.black;
                if (color == string.Empty) {
                    if (i % 2 == 0) {
                        tripleBet.GetComponent<UISetup>().redBtn = true;
                        tripleBet.GetComponent<Image>().sprite = redImg;
                    }
                    else {
                        tripleBet.GetComponent<Image>().sprite = greenImg;
                    }
                }
                else {
                    if (i % 2 == 0) {
                        tripleBet.GetComponent<Image>().sprite = greenImg;
                    }
                    else {
                        tripleBet.GetComponent<UISetup>().redBtn = true;
                        tripleBet.GetComponent<Image>().sprite = redImg;
                    }
                }

                tripleBet.GetComponent<UISetup>().DisableInputField();
                tripleBet.transform.GetChild(0).GetComponent<Text>().text = (i + (j * 100)).ToString("D3");
                tripleBet.name = (i + (j * 100)).ToString("D3");
            }
        }
    }


    /// <summary>
    /// The wheel panel opens when betting closes (five seconds or less left) and closes on reset.
    /// </summary>
    public void OpenPanel(bool open) {
        wheelPanel.SetActive(open);
    }

    /// <summary>
    /// A triple seat is found under the tab given by its first digit ("472" is looked up on tab 4).
    /// Transform.Find also reaches slots on an inactive tab, which GameObject.Find does not return.
    /// Shorter seats go through GameObject.Find by name.
    /// </summary>
    public GameObject GetSeatBySeatNo(string seatNo) {
        if (seatNo.Length == 3) {
            int index = Convert.ToInt32(seatNo.Substring(0, 1));
            tripleNumberPanelSwitch panelSwitch = tripleBetContainer.GetComponent<tripleNumberPanelSwitch>();
            GameObject tripleBetTab = panelSwitch.GetTabById(index);
            GameObject seatObj = tripleBetTab.transform.Find("InnerFrame/" + seatNo).gameObject;
            return seatObj;
        }
        return GameObject.Find(seatNo);
    }
       
    /// <summary>
    /// number must have three digits: "472" gives double "72", single "2" and triple tab 4. The
    /// method rebuilds seatBetDict from the sent tickets and paints the winning slot in each
    /// section. Popups show chips × prize × powerSpinValue; for example 20 chips, a prize of 90 and
    /// power 2 give 3600.
    /// </summary>
    public void HighlightWonNumber(string number, int totalWin, int singleWin, int doubleWin, int tripleWin) {
        singleBetWinChips = 0;
        doubleBetWinChips = 0;
        tripleBetWinChips = 0;
        totalBetWinChips = 0;

        string numberTri = number;
        string numberDou = number.Substring(1, 2);
        string numberSin = number.Substring(2, 1);
       
        GameObject doubleBetPanelGameObj = doubleBetContainer.transform.Find(numberDou).gameObject;
        GameObject singleBetPanelGameObj = singleBetContainer.transform.Find(numberSin).gameObject;
        GameController gameController = GameController.Instance;
    
        bool myNumberInSingleBet = false;
        bool myNumberInDoubleBet = false;
        bool myNumberInTripleBet = false;
        string winningSeat = null;
        // The board's unsent stakes are not counted. The dictionary is refilled only with the sent
        // tickets in multiBetHistory, summing a seat across tickets: two tickets with "72":10 give
        // 20.
        seatBetDict.Clear();
        foreach (MultiBet bet in gameController.multiBetHistory) {
            foreach (var mBet in bet.multibetDict) {
                if (seatBetDict.ContainsKey(mBet.Key)) {
                    var val = seatBetDict[mBet.Key] + mBet.Value;
                    seatBetDict.Remove(mBet.Key);
                    seatBetDict.Add(mBet.Key, val);
                } else {
                    seatBetDict.Add(mBet.Key, mBet.Value);
                }
                
                if (mBet.Key.Equals(numberDou)) {
                    myNumberInDoubleBet = true;
                }

                if (mBet.Key.Equals(numberSin)) {
                    myNumberInSingleBet = true;
                }

                if (mBet.Key.Equals(numberTri)) {
                    winningSeat = mBet.Key;
                    myNumberInTripleBet = true;
                }
            }
        }
        
        
        // Offset in world units that places the single and double popups above and to the right of
        // their slot.
        Vector3 position = new Vector3(0.5f, 0.7f, 0);
        if (myNumberInSingleBet) {
            string seat = singleBetPanelGameObj.GetComponent<UISetup>().seat;
            int chips = seatBetDict[seat];
            singleBetPanelGameObj.GetComponent<Image>().sprite = myNumberWonImg;
            // The prize comes from betPriceMap, keyed by seat length. A length with no entry still
            // gets the won sprite and particles, but no popup or local figure.
            if (gameController.betPriceMap.ContainsKey(seat.Length)) {
                int prize = gameController.betPriceMap[seat.Length];
                winSingleBetSlotInfoUI.SetActive(true);
                winSingleBetSlotInfoUI.transform.position = singleBetPanelGameObj.transform.position + position;
                winSingleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                winSingleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = chips.ToString();
                winSingleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = (chips * prize * powerSpinValue).ToString();
                totalBetWinChips += (chips * prize * powerSpinValue);
                singleBetWinChips = chips * prize * powerSpinValue;
            }
            UIManager.Instance.PlayWinPS(singleBetPanelGameObj.transform, 1);
        }
        else {
            singleBetPanelGameObj.GetComponent<Image>().sprite = wonImg;
        }
        
        if (myNumberInDoubleBet) {
            string seat = doubleBetPanelGameObj.GetComponent<UISetup>().seat;
            int chips = seatBetDict[seat];
            doubleBetPanelGameObj.GetComponent<Image>().sprite = myNumberWonImg;
            if (gameController.betPriceMap.ContainsKey(seat.Length)) {
                int prize = gameController.betPriceMap[seat.Length];
                winDoubleBetSlotInfoUI.SetActive(true);
                winDoubleBetSlotInfoUI.transform.position = doubleBetPanelGameObj.transform.position + position;
                winDoubleBetSlotInfoUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                winDoubleBetSlotInfoUI.transform.Find("PlayForTxt").GetComponent<Text>().text = chips.ToString();
                winDoubleBetSlotInfoUI.transform.Find("WinTxt").GetComponent<Text>().text = (chips * prize * powerSpinValue).ToString();
                totalBetWinChips += (chips * prize * powerSpinValue);
                doubleBetWinChips = chips * prize * powerSpinValue;
            }
            UIManager.Instance.PlayWinPS(doubleBetPanelGameObj.transform, 2);
        }
        else {
            doubleBetPanelGameObj.GetComponent<Image>().sprite = wonImg;
        }

        
        int index = Convert.ToInt32(numberTri.Substring(0, 1));
        tripleNumberPanelSwitch panelSwitch = tripleBetContainer.GetComponent<tripleNumberPanelSwitch>();

        // The winning tab is switched in first. HighlightWonTripleSeat then paints its slot half a
        // second later.
        panelSwitch.Switch(index);
        GameObject tripleBetTab = panelSwitch.GetTabById(index);
        StartCoroutine(HighlightWonTripleSeat(tripleBetTab, number, myNumberInTripleBet, myNumberInTripleBet ? seatBetDict[winningSeat] : 0));

        if (myNumberInTripleBet) {
            int chips = seatBetDict[winningSeat];
            if (gameController.betPriceMap.ContainsKey(winningSeat.Length)) {
                int prize = gameController.betPriceMap[winningSeat.Length];
                totalBetWinChips += (chips * prize * powerSpinValue);
                tripleBetWinChips = chips * prize * powerSpinValue;
            }
        }

        // Whatever was summed above, the stored totals end up as the server's amounts. These drive
        // the win dialog and the coin throw in Highlight.
        totalBetWinChips = totalWin;
        singleBetWinChips = singleWin;
        doubleBetWinChips = doubleWin;
        tripleBetWinChips = tripleWin;

        Debug.Log("total won bet : " + totalBetWinChips);

        if (totalBetWinChips > 0) {
            this.UpdateStatusMsg(Constants.YOU_WIN);
            AudioManager.Instance.PlayEffects(Effects.WIN);
            this.Blink();
            this.ShowWinDialog();
            this.winDialogTC.SetWinData(totalBetWinChips, this.powerSpinValue);
        }
        else {
            winTxt.text = string.Empty;
        }
       
        // Unblocks the board and header, and allows info and closing again. The sent tickets are
        // then discarded, so the next result only counts tickets from its own round.
        buttonBlocker2.gameObject.SetActive(false);
        UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(false);
        EnablePlayButton(ButtonType.INFO, true);
        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
        gameController.multiBetHistory.Clear();
        seatBetDict.Clear();
    }

    /// <summary>
    /// Paints the winning triple slot on the given tab. chips is the seat's stake, taken before
    /// HighlightWonNumber clears seatBetDict.
    /// </summary>
    private IEnumerator HighlightWonTripleSeat(GameObject panelTab, string number, bool tripleBetWon, int chips) {
        // Waits half a second after the tab switch before painting the slot.
        yield return new WaitForSeconds(.5f);
        GameObject seatObj = panelTab.transform.Find("InnerFrame").Find(number).gameObject;
        GameController gameController = GameController.Instance;
        if (tripleBetWon) {
            string seat = seatObj.GetComponent<UISetup>().seat;
            seatObj.GetComponent<Image>().sprite = myNumberWonImg;
            if (gameController.betPriceMap.ContainsKey(seat.Length)) {
                int prize = gameController.betPriceMap[seat.Length];
                winTripleBetSlotInfoRUI.SetActive(true);
                // The triple info box sits left of the slot, not right like the others.
                winTripleBetSlotInfoRUI.transform.position = seatObj.transform.position + new Vector3(-.5f, .7f, 0);
                winTripleBetSlotInfoRUI.transform.Find("NumberTxt").GetComponent<Text>().text = seat;
                winTripleBetSlotInfoRUI.transform.Find("PlayForTxt").GetComponent<Text>().text = chips.ToString();
                winTripleBetSlotInfoRUI.transform.Find("WinTxt").GetComponent<Text>().text = (chips * prize * powerSpinValue).ToString();
            }
            UIManager.Instance.PlayWinPS(seatObj.transform, 3);
        }
        else {
            seatObj.GetComponent<Image>().sprite = wonImg;
        }
    }
    
    /// <summary>
    /// Schedules CloseWinDialog by its method name after four seconds, so renaming that method
    /// silently stops the dialog from closing.
    /// </summary>
    public void ShowWinDialog () {
        this.winDialogTC.SetWinData (totalBetWinChips, this.powerSpinValue);
        
        this.Invoke("CloseWinDialog", 4f);
	}

	public void CloseWinDialog () {
        this.winDialogTC.EnableDialog (false);
	}

    /// <summary>
    /// Switches one play button's interactable state; a ButtonType not listed here changes nothing.
    /// </summary>
    public void EnablePlayButton(ButtonType bttonType, bool enable) {
        switch (bttonType) {
            case ButtonType.CLEAR:
                clearBtn.interactable = enable;
                break;
            case ButtonType.DOUBLE:
                doubleUpBtn.interactable = enable;
                break;
            case ButtonType.INFO:
                infoBtn.interactable = enable;
                break;
            case ButtonType.REPEAT:
                rebetBtn.interactable = enable;
                break;
            case ButtonType.BET:
                betBtn.interactable = enable;
                break;
        }
    }

    /// <summary>
    /// A zero-length CrossFade switches to the target state at once.
    /// </summary>
    public void EnableInfoAnimation(bool enable) {
        if (enable)
            infoBtn.GetComponent<Animator>().CrossFade("InfoBtnAnimation", 0f);
        else
            infoBtn.GetComponent<Animator>().CrossFade("InfoIdleAnimation", 0f);
    }

    public void EnableWinLabel(bool enable) {
        this.winTxt.gameObject.SetActive(enable);
    }

    //Update the Last GamePlay History
    public void UpdateGamePlayHistory(Dictionary<int, SpinHistory> spinHis) {
        for (int i = 0; i < gamePlayHis.Length; i++) {
            string number = spinHis[i].luckyNo;
            string DouDigit = number.Substring(1, 2);
            string SinDigit = number.Substring(2, 1);
            string time = spinHis[i].drawTime;
            gamePlayHis[i].GetChild(0).GetComponent<Text>().text = time;
            gamePlayHis[i].GetChild(1).GetComponent<Text>().text = number;
            gamePlayHis[i].GetChild(2).GetComponent<Text>().text = DouDigit;
            gamePlayHis[i].GetChild(3).GetComponent<Text>().text = SinDigit;
        }
    }

    public void UpdatePlayForChips(string chips) {
        this.txtInPlay.text = chips;

    }

    public void UpdateWonChips(string chips) {
        this.winTxt.text = chips;
    }

    /// <summary>
    /// Closes any open input field, then refunds the board and clears it.
    /// </summary>
    public void ClearBtnPressed() {
        DisableInputFields();
        SendClearRequest();
    }

    public void RepeatBtnPressed() {
        SendRebetRequest (OnError);
    }

    public void InfoBtnPressed() {
        infoPanel.GetComponent<InfoPanel>().OnInfoPressed();
    }

    public void DoubleBtnPressed() {
        SendDoubleRequest (OnError);
    }

    /// <summary>
    /// Sends the board, then clears it with betClr true, so inPlay is dropped without a refund
    /// because the stakes now belong to the sent ticket. The send itself does not check gameState,
    /// while the clear only happens during COUNTDOWN.
    /// </summary>
    public void BetBtnPressed() {
        GameController gameController = GameObject.Find("Main Camera").GetComponent<GameController>();

        SendAllBetRequest();
        this.SendClearRequest(true);
    }

    public void OnHistoryPressed(bool useDate = false) {
        infoPanel.GetComponent<InfoPanel>().OnHistoryPressed(useDate);
    }

    /// <summary>
    /// Writes the message to both the main and info-panel labels and blinks.
    /// </summary>
    public void UpdateStatusMsg(string msg) {
        txtMsg.text = msg;
        infoTextMsg.text = msg;
        this.Blink();
    }

    #region power spin updation
    /// <summary>
    /// Each power-mode method forwards its values to the Wheel component on wheel.
    /// </summary>
    public void UpdatePowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue) {
        wheel.GetComponent<Wheel>().ShowPowerModeBeforeSpin(powerSpinValue, powerSpinMode);
    }

    public void UpdatePowerModeAfterSpin(bool powerSpinMode, int powerSpinValue) {
        wheel.GetComponent<Wheel>().ShowPowerModeAfterSpin(powerSpinValue, powerSpinMode);
    }
    
    public void UpdatePowerModeOnRest(bool powerSpinMode, int powerSpinValue) {
        wheel.GetComponent<Wheel>().ShowPowerModeOnReset(powerSpinValue, powerSpinMode);
    }

    /// <summary>
    /// Takes the value first and the mode second, in the opposite order to the three methods above.
    /// </summary>
    public void UpdatePowerModeOnSpin(Int32 powerSpinValue, Boolean powerSpinMode){
        wheel.GetComponent<Wheel>().ScalePowerModeOnSpin(powerSpinValue, powerSpinMode);
    }
    #endregion

    /// <summary>
    /// Activates the blink object in case it was hidden, then plays blinkanim.
    /// </summary>
    public void Blink() {
        blinkAnimator.gameObject.SetActive(true);
        blinkAnimator.Play("blinkanim");
    }

    /// <summary>
    /// Exactly one of double-up and rebet is visible at a time.
    /// </summary>
    public void SwitchDoubleBtn(bool showDouble) {
        if (showDouble) {
            doubleUpBtn.gameObject.SetActive(true);
            rebetBtn.gameObject.SetActive(false);
        }
        else {
            doubleUpBtn.gameObject.SetActive(false);
            rebetBtn.gameObject.SetActive(true);
        }
    }

    public void UpdateBalance(int bal) {
        UIManager.Instance.UpdateBalance(bal);
    }

    /// <summary>
    /// Destroys what Init and InitSlotInfo created. The popups live under betSlotInfoLayer, not
    /// under this object, so they do not go away with it.
    /// </summary>
    void OnDestroy() {
        Destroy(betSlotInfoUI);
        Destroy(winSingleBetSlotInfoUI);
        Destroy(winDoubleBetSlotInfoUI);
        Destroy(winTripleBetSlotInfoRUI);
        Destroy(totalPlayInfoUI);
        Destroy(betSlotInfoRUI);
        Destroy(totalPlayInfoRUI);
        Destroy(lastGameHistory);
    }

	public void UpdateResult(string data) {
        Result.text = data;
	}

    public void GameHistoryItemClicked(String ticketId){
        infoPanel.GetComponent<InfoPanel>().GHClicked(ticketId);
    }

    public void ResetHighlight() {
        highlight.GetComponent<Highlight>().Reset();
    }


    /// <summary>
    /// Inserts "TC" in the middle of the room ID, with the shorter half first on odd lengths:
    /// "12345" gives "12TC345", "A" gives "ATC", and an empty ID gives "TC".
    /// </summary>
    public void UpdateRoomID(string roomid) {

        if (roomid.Length >= 2) {
            int mid = roomid.Length / 2;

            string firstHalf = roomid.Substring(0, mid);
            string secondHalf = roomid.Substring(mid, roomid.Length - mid);
            roomid = firstHalf + "TC" + secondHalf;
        }
        else {
            roomid = roomid + "TC";
        }

        txtRoomID.text = roomid;
    }

    /// <summary>
    /// Pads to two digits (7 shows "07") and draws the fill against a 120-second round.
    /// </summary>
    public void UpdateTimer(int sec) {
        txtTimer.text = sec.ToString("D2");
        updateTimerImage(sec, 120);
    }

    public void updateTimerImage(int timer, int totalTime) {
        // elapsed is a float so the division below stays fractional; integer division would give
        // only 0 or 1. Fill equals timer/total, so 90 of 120 gives 0.75.
        float elapsed = totalTime - timer;
        timerImg.fillAmount = 1.0f - elapsed / totalTime;
    }

    public void UpdateInPlayChips(int inp) {
        this.txtInPlay.text = Convert.ToString(inp);
    }
        
    /// <summary>
    /// STOP_BETTING shows no-more-play and blocks the buttons. COUNTDOWN asks for chips, plays the
    /// sound and unblocks. Any other state leaves everything as it is.
    /// </summary>
    public void UpdateMsg() {
        switch (this.gameState) {
            case GameState.STOP_BETTING:
                this.UpdateStatusMsg(Constants.NO_MORE_PLAY);
                this.EnableBlocker(true);
                break;
            case GameState.COUNTDOWN:
                    this.UpdateStatusMsg(Constants.PLACE_YOUR_CHIPS);
                    AudioManager.Instance.PlayEffects(Effects.PLACE_BETS);
                    this.EnableBlocker(false);
                break;
        }
    }

    public void EnableBlocker(bool enabled) {
        UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(enabled);
        ButtonBlocker.gameObject.SetActive(enabled);
        // buttonBlocker2 may be unassigned, and a missing Unity object tests false.
        if (buttonBlocker2) {
            buttonBlocker2.gameObject.SetActive(enabled);
        }
    }

    /// <summary>
    /// Clears every slot in betButtons and sums the seatBetDict stakes of those seats. seatBetDict
    /// itself is not emptied here; Clear and the reset response do that afterwards. At five seconds
    /// StartCountdown empties the dictionary first, so the sum is 0 and the buttons are disabled.
    /// </summary>
    public void ClrAction(bool timeOver=false) {
        int totalPoints = 0;
        foreach (UISetup bUI in betButtons) {
            bUI.clear();
            if (seatBetDict.ContainsKey(bUI.seat)) {
                totalPoints += seatBetDict[bUI.seat];
            }
        }

        OnClearLeftRandom();
        OnClearRightRandom();

        // With nothing staked, clear, double and bet are disabled, and rebet takes double-up's
        // place.
        if (totalPoints <= 0) {
            this.EnablePlayButton(ButtonType.CLEAR, false);
            this.EnablePlayButton(ButtonType.DOUBLE, false);
            this.EnablePlayButton(ButtonType.BET, false);
            SwitchDoubleBtn(false);
        }

        // timeOver is true only from the five-second close, which also disables info; any other
        // clear enables it.
        if (timeOver) {
            EnablePlayButton(ButtonType.INFO, false);
        }
        else {
            EnablePlayButton(ButtonType.INFO, true);
        }
    }
    #region GameCenter
    /// <summary>
    /// Deducts server-adjusted points. If the balance covers them, they are taken directly. If only
    /// balance plus stakes in play cover them while betting, the board is cleared first, which
    /// returns the stakes, and then the points are taken. Else nothing is deducted.
    /// </summary>
    public void UpdateAdjustPointResponse (int data) {

        if (GameController.Instance.balance >= data) {
            GameController.Instance.balance -= data;
        }else if (GameController.Instance.balance < data && gameState == GameState.COUNTDOWN && GameController.Instance.balance + inPlay >= data){
            UIManager.Instance.ShowAlertDialog ("Insufficient Balance..\nContact admin.");
            SendClearRequest();
            GameController.Instance.balance -= data;                
        }else {
            return;
        }

        UpdateBalance (GameController.Instance.balance);
        Debug.Log (data);
        UpdateStatusMsg ("Rs." + data + " has been deducted from your balance.");
    }

    /// <summary>
    /// Adds the transferred points with no check and shows the new balance.
    /// </summary>
    public void UpdateTransferPointResponse (int data) {
        GameController.Instance.balance += data;
        UpdateBalance (GameController.Instance.balance);
        Debug.Log (data);
        UpdateStatusMsg ("Rs." + data + " has been added to your balance.");
    
    }

	public void UpdateInitResponse (
        int bal, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, 
        int tripleBetLimit, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin) {

        // Starts the round from the server's state. Local stakes and the bet snapshot are dropped,
        // and the history is reloaded.
        int i = 0;
        string luckyNumber = String.Empty;
        seatBetDict.Clear();
        previousBet.Clear();
        
        this.gameTime = gameTime;
        spinHistoryDict.Clear();
        foreach (SpinHistory dt in spinHistory) {
            luckyNumber = dt.luckyNo;
                spinHistoryDict.Add(i, dt);
                // Only the first history entry moves the wheels; each wheel is given its digit of
                // that number through temp and startRotationImmediate.
                if (i == 0) {
                    int outerNo = Convert.ToInt32(luckyNumber.Substring(0, 1));
                    int midNo = Convert.ToInt32(luckyNumber.Substring(1, 1));
                    int innerNo = Convert.ToInt32(luckyNumber.Substring(2, 1));
                    spinScriptCS.temp = outerNo;
                    spinScriptCS2.temp = midNo;
                    spinScriptCS3.temp = innerNo;
                    spinScriptCS.startRotationImmediate(luckyNumber.Substring(0, 1), 1);
                    spinScriptCS2.startRotationImmediate(luckyNumber.Substring(1, 1), 2);
                    spinScriptCS3.startRotationImmediate(luckyNumber.Substring(2, 1), 3);
                }
                i++;
        }

        ShowSpinHistory();

        // Joining with five seconds or less left opens the wheel panel and closes betting at once.
        // With more time left, the countdown opens betting.
        if (gameTime <= 5) {
            this.gameState = GameState.STOP_BETTING;
            this.OpenPanel(true);
            DisableUI();
        }
        else {
            OpenPanel(false);
            EnableInfoAnimation(true);
            this.gameState = GameState.COUNTDOWN;
        }

        UpdateBalance(bal);
        UpdateRoomID(roomID);
        UpdateTimer(gameTime);
        UpdateInPlayChips(inplay);
        UpdateMsg();

        this.powerSpinMode = powerSpinM;
        // With power mode off the multiplier is 1, so popup figures are chips × prize.
        if (this.powerSpinMode) {
            this.powerSpinValue = powerSpinV;
        } else {
            this.powerSpinValue = 1;
        }

        UpdatePowerModeBeforeSpin(this.powerSpinMode, this.powerSpinValue);
        GameController.Instance.balance = bal;
        UpdateBalance(bal);
        UpdateNextSpinTxt(nextSpin);
        UIManager.Instance.UpdateHID(spinID);
        // An init that comes again, e.g. after a reconnect, stops the running countdown first.
        if (this.countdownTimerCo != null) {
            StopCoroutine(this.countdownTimerCo);
        }
        countdownTimerCo = this.StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

	public void UpdateLuckyResponse (string luckyNumber, bool hasWin, int winAmount, TotalWinAmount totalWinA, 
        List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV) {
        // Stores the power values and history at once, but the spin waits: WaitForGameOver holds
        // it until gameTime reaches zero, so an early result still plays at the round's end. A
        // newer result replaces a pending one.
        this.powerSpinValue = powerSpinV;
        this.powerSpinMode = powerSpinM;
        UpdateSpinHistory(spinHistory);
        if (waitForGame != null) {
            StopCoroutine(waitForGame);
        }
        this.waitForGame = this.WaitForGameOver(luckyNumber, winAmount, totalWinA.singleWin, totalWinA.doubleWin, totalWinA.tripleWin, hasWin, bal);
        StartCoroutine(this.waitForGame);
	}

    public void UpdateCheckNetworkResponse (String cmd, SFSObject obj) {}

	/// <summary>
	/// Applies one confirmed seat stake. The server's balance and in-play total replace the local
	/// figures.
	/// </summary>
	public void UpdateBettingResponse (ISFSObject dt, int bal, int betInplay) {
		UIUpdate (dt, bal, betInplay);
		GameController.Instance.balance = bal;
		UpdateBalance(GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
	}

	/// <summary>
	/// Each element is an SFSObject whose first key is the seat and whose value is its new stake,
	/// for example {"72": 40}. The local stake is replaced, not added to.
	/// </summary>
	public void UpdateDoubleResponse (int bal, int betInplay, ISFSArray seatsChipsDoubeArr){

		if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0) {
			foreach (SFSObject obj in seatsChipsDoubeArr) {
				string[] keys = obj.GetKeys ();
                string seatNo = keys[0];
                int chip = obj.GetInt (seatNo);
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chip);
			}
		}

		GameController.Instance.balance = bal;
		UpdateBalance(GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
	}

    public void UpdateClearResponse (int bal, int betInplay) {}

    public void UpdateStopResponse (string cmd, SFSObject obj) {}

	public void UpdateBonusResponse (bool powerMode, int powerValue) {
	}

	/// <summary>
	/// Opens the next round. It restarts the countdown, resets timers, sparkles, popups, tabs and
	/// the board, and enables rebet when a previous ticket exists.
	/// </summary>
	public void UpdateResetResponse (string roomID, int gameTime, bool powerM, int powerV, string spinID, string nextSpin) {
        if (this.countdownTimerCo != null) {
            StopCoroutine(this.countdownTimerCo);
        }
        
		UnityEngine.Debug.Log(spinID + " new Spin id");
        UIManager.Instance.UpdateHID(spinID);
		if (previousBet.Count > 0) {
			EnablePlayButton (ButtonType.REPEAT, true);
		}

		this.gameState = GameState.COUNTDOWN;
		
		this.gameTime = gameTime;
		// inPlay is set to zero without a refund.
		inPlay = 0;

		UnityEngine.Debug.Log(nextSpin + " ext spin");
		UpdateMsg();
		this.powerSpinMode = powerM;
		// Only updated when power mode is on; otherwise the previous value stays.
		if (this.powerSpinMode)
			this.powerSpinValue = powerV;
		this.UpdatePowerModeOnRest(this.powerSpinMode, this.powerSpinValue);
        frameSparkle.Play("IdleFrameSparkle");
        highSparkle.Play("HighSparkleIdle");
        ClrAction();
        UpdateNextSpinTxt(nextSpin);
        winSingleBetSlotInfoUI.SetActive(false);
        winDoubleBetSlotInfoUI.SetActive(false);
        winTripleBetSlotInfoRUI.SetActive(false);
        rightPanel.GetComponent<tripleNumberPanelSwitch>().Reset();
        UIManager.Instance.UpdateTxtColor(leftTxt, new Color32(255, 255, 255, 255));
        UpdateRoomID(roomID);
        UpdateTimer(gameTime);
        GameController.Instance.lagProcessed = false;
        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
        this.EnableInfoAnimation(true);
        highlight.GetComponent<Highlight>().StopHighlightAnim();
        seatBetDict.Clear();
        UIManager.Instance.CloseWinDialog();
        UpdateInPlayChips(inPlay);
        UpdateTimer(gameTime);
        OpenPanel(false);

        if (this.countdownTimerCo != null) {
            StopCoroutine(this.countdownTimerCo);
        }

        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    public void UpdateHistoryResponse (String cmd, SFSObject obj) {}

    public void UpdateBetSavedResponse (GameHistory ticketData, int balance, string ticketID, string nextSpinHis) {
        // A ticket ID of "0" means the save failed. Otherwise the ticket is announced and, when
        // printing is on, printed.
        if (ticketID == "0") {
            UpdateStatusMsg (Constants.TICKET_SAVED_FAILED);
        } else {
            UpdateStatusMsg (Constants.TICKET_SAVED + ticketID);
            if (UIManager.Instance.Print){
                UIManager.Instance.printJob.CreateData (ticketData, PrinterJob.PrintType.BETSAVED, 0);
            }
        }
        this.Blink();
		UpdateBalance(balance);
    }

    public void UpdateClaimTicketResponse (string ticketID, int bal) {

        // "0" marks an invalid claim. On success, every stored history entry with that ticket ID
        // is printed when claim printing is on, and the history view is refreshed if the info
        // panel is open.
        if (ticketID == "0") {
            UpdateStatusMsg (Constants.INVALID_CLAIM);
        } else {
            this.Blink();
            GameController.Instance.balance = bal;
            UpdateBalance(bal);
            UpdateStatusMsg (Constants.TICKET_CLAIMED);

            if (UIManager.Instance.Print && UIManager.Instance.claimPrint) {
                foreach (GameHistory history in GameController.Instance.gameHistory) {
                    if (history.ticketId.ToString() == ticketID) {
                        UIManager.Instance.printJob.CreateData (history, PrinterJob.PrintType.CLAIM, 0);
                    }
                }
            }
        }
        if (UIManager.Instance.infoPanel.activeSelf) {
            UIManager.Instance.OnHistoryPressed (true);
        }
    }

    public void UpdateAutoClaimResponse (String cmd, SFSObject obj) {}

    public void UpdateClaimTodayTicketResponse (String cmd, SFSObject obj) {}

    public void UpdateNotClaimedResponse (String cmd, SFSObject obj) {}


    public void UpdateDeleteResponse (string tid, int balance) {
        // "0" marks a failed cancel. On success the balance is applied and the ticket is printed
        // when cancel printing is on.
        if (tid == "0") {
            UpdateStatusMsg (Constants.TICKET_CANCEL_FAILED);
        } else {
            GameController.Instance.balance = balance;
            UpdateBalance(balance);
            UpdateStatusMsg (Constants.TICKET_CANCELED);
            if (UIManager.Instance.infoPanel.activeSelf) {
                UIManager.Instance.OnHistoryPressed (true);
            }
            if (UIManager.Instance.Print && UIManager.Instance.cancelPrint) {
                foreach (GameHistory history in GameController.Instance.gameHistory) {
                    if (history.ticketId.ToString() == tid) {
                        UIManager.Instance.printJob.CreateData (history, PrinterJob.PrintType.CANCEL, 0);
                    }
                }
            }
        }
        this.Blink();
        Debug.Log (balance);
        Debug.Log (tid + " delete ticket");
        // The ticket is dropped from the sent tickets, so a cancelled stake does not count at the
        // result. If several match, the last one is removed. With no match, delTicket stays null
        // and Remove just returns false.
        MultiBet delTicket = null;
        foreach (MultiBet bets in GameController.Instance.multiBetHistory) {
            if (bets.ticketID == tid) {
                delTicket = bets;
            }
        }
        GameController.Instance.multiBetHistory.Remove (delTicket);
    }

    /// <summary>
    /// Each element carries "seat" and "bet". The stake replaces the seat's local value, and the
    /// server's balance and in-play total are applied.
    /// </summary>
    public void UpdateRebetResponse (ISFSArray seatsChipsArr, int bal, int betInplay) {
        if (seatsChipsArr != null && seatsChipsArr.Count > 0) {
            foreach (SFSObject obj in seatsChipsArr) {
                string seatNo = obj.GetText ("seat");
                int chip = obj.GetInt ("bet");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chip);
            }
        }

        GameController.Instance.balance = bal;
		UpdateBalance (GameController.Instance.balance);
        UpdateInPlayChips (betInplay);
    }

    /// <summary>
    /// A lastBet of 0 or less clears the seat's slot and removes it from the board. A positive
    /// lastBet becomes the seat's stake and is shown through the undo path. The balance shown is
    /// GameController's current value.
    /// </summary>
    public void UpdateClrSbResponse (int bal, string seatNo, int lastBet, int betInplay) {
        if (lastBet <= 0) {
            revertUISelectionSystem(seatNo);
        }
		UpdateBalance (GameController.Instance.balance);
		UpdateInPlayChips (betInplay);

        if (seatBetDict.ContainsKey(seatNo) && lastBet <= 0) {
            seatBetDict.Remove(seatNo);
        }

        // update in case of onclick undo
        if (lastBet > 0) {
            seatBetDict.Remove(seatNo);
            seatBetDict.Add(seatNo, lastBet);
            OnUndo(seatNo, lastBet);
        }
    }

    /// <summary>
    /// Applies a confirmed row or column bet seat by seat, takes the server's balance and in-play
    /// total, and refreshes the group info.
    /// </summary>
    public void UpdateBetArrResponse (ISFSArray bets, int betInplay, int bal) {
        if (bets != null && bets.Count > 0) {
			foreach (SFSObject obj in bets) {
				int chip =  obj.GetInt ("bet");
				string seatNo = obj.GetText ("seat");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chip);
			}

		}
			
        GameController.Instance.balance = bal;
		UpdateBalance (GameController.Instance.balance);
        UpdateInPlayChips (betInplay);
        GroupBtnScript.RefreshInfoUI();
    }

    /// <summary>
    /// A chip of 0 removes the seat, and a positive chip becomes its stake. When the board is left
    /// empty, clear, double and bet are disabled.
    /// </summary>
    public void UpdateClrMbResponse (ISFSArray undobets, int bal, int betInplay) {

        if (undobets != null && undobets.Count > 0) {
			foreach (SFSObject obj in undobets) {
				int chip =  obj.GetInt ("bet");
				string seatNo = obj.GetText ("seat");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                if (chip > 0) {
                    seatBetDict.Add(seatNo, chip);
                }
			}
		}

        GameController.Instance.balance = bal;
		Debug.Log("OnExtensionResponse : clrmb Ack..... " + betInplay);
		UpdateBalance (GameController.Instance.balance);
		UpdateInPlayChips (betInplay);
        GroupBtnScript.RefreshInfoUI();
		
        if (seatBetDict.Count <= 0) {
			EnablePlayButton (ButtonType.CLEAR, false);
			EnablePlayButton (ButtonType.DOUBLE, false);
			EnablePlayButton (ButtonType.BET, false);
		}

    }

    /// <summary>
    /// Applies the confirmed random seats and the server's balance and in-play total.
    /// </summary>
    public void UpdateRandomBetResponse (ISFSArray randomBets, int bal, int betInplay) {
        if (randomBets != null && randomBets.Count > 0) {
            foreach (SFSObject obj in randomBets) {
                int chip = obj.GetInt("bet");
                string seatNo = obj.GetText("seat");
                UpdateChipsOnSeat(seatNo, chip);
                seatBetDict.Remove(seatNo);
                seatBetDict.Add(seatNo, chip);
            }
        }

        GameController.Instance.balance = bal;
		UpdateBalance (GameController.Instance.balance);
        UpdateInPlayChips (betInplay);
    }

    public void UpdatePaySlipResponse (String cmd, SFSObject obj) {
	}

    public void UpdateBetResponse (int bal, int betInplay) {
    }

    public void UpdateStopBettingResponse () {
        // Closes betting without a status message, showing only the blockers.
        DisableUI(false);
	}

    public void UpdateBetNotSavedResponse () {
	}
	#endregion

	/// <summary>
	/// Ticks once per second, checking after each wait. Starting at 20, the fifth tick reaches 15
	/// and plays the last-chance warning. At 5 the remaining stakes are refunded, the board is
	/// cleared and betting stops; at 0 the state becomes STOP_COUNTDOWN and the loop ends.
	/// </summary>
	public IEnumerator StartCountdown () {
        while (this.gameTime > 0 && (this.gameState == GameState.STOP_BETTING || this.gameState == GameState.COUNTDOWN)) {
            yield return new WaitForSeconds(1);
            UpdateGameTimer(1, false);
            UpdateTimer(gameTime);
                
            if (this.gameTime == 15) {
                AudioManager.Instance.PlayEffects(Effects.FINAL_CHANCE);
                UpdateStatusMsg(Constants.LAST_CHANCE);
            }
            // Fires only when a tick lands exactly on 5. A round entered with five seconds or less
            // never runs this refund, because its first tick is already below 5.
            if (this.gameTime == 5) {
                GameController.Instance.balance += inPlay;
				seatBetDict.Clear();
				inPlay = 0;
                UpdateInPlayChips(inPlay);
				UpdateBalance (GameController.Instance.balance);

                Clear(true);
            }
                
            if (this.gameTime <= 5) {
                this.gameState = GameState.STOP_BETTING;
                this.OpenPanel(true);
            }
                
            if (this.gameTime <= 0) {
                this.gameState = GameState.STOP_COUNTDOWN;
            }
        }
	}

    /// <summary>
    /// Clamps at zero so StartCountdown's equality checks and WaitForGameOver's loop both see an
    /// exact 0.
    /// </summary>
    public void UpdateGameTimer (Int32 seconds, Boolean hide) {
        lock (lock_) {
            gameTime -= seconds;
            if (gameTime < 0) {
                gameTime = 0;
            }
        }
    }
        
    #region server call
	/// <summary>
	/// Adds curChip to the seat and only changes local state; the stake reaches the server when Bet
	/// sends seatBetDict. Validation throws before any change, so a failed bet leaves the balance
	/// untouched. Example: with 20 on "72", a 10 chip and a limit of 50, the seat ends at 30.
	/// </summary>
	public void SendBetRequest (string seat, Action<System.Exception> onError) {
		if (gameState == GameState.COUNTDOWN) {
			try {
                int curchip = this.curChip;
                ValidateSingleBet(curchip, seat, false);
                inPlay += curchip;
                GameController.Instance.balance -= curchip;
                UpdateBalance(GameController.Instance.balance);
				UpdateInPlayChips (inPlay);
                int existingChip = 0;
                if (seatBetDict.ContainsKey(seat)) {
                    existingChip = seatBetDict[seat];
                }
                existingChip += curchip;
                seatBetDict[seat] = existingChip;
                UpdateChipsOnSeat(seat, existingChip);
			} catch (Exception e) {
                Debug.Log(e.ToString());
                onError.Invoke(e);   
			}
		}
	}

    /// <summary>
    /// Sets a seat to an exact amount. Example: the seat had 30 and currentBet is 50, so 20 is
    /// validated; 30 is then refunded and 50 charged, a net cost of 20.
    /// </summary>
    public void SendBetRequest (string seat, int currentBet, Action<System.Exception> onError) {
        if (gameState == GameState.COUNTDOWN) {
            try {
                // The old stake is replaced below, so only the difference is validated: the check
                // adds the old stake back for the limit and tests the balance with the rest.
                int curchip = currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0);
                ValidateSingleBet(curchip, seat, false);

                if (seatBetDict.ContainsKey(seat)) {
                    inPlay -= seatBetDict[seat];
                    GameController.Instance.balance += seatBetDict[seat];
                }
                inPlay += currentBet;
                GameController.Instance.balance -= currentBet;
                UpdateBalance(GameController.Instance.balance);
                UpdateInPlayChips(inPlay);

                seatBetDict[seat] = currentBet;
                UpdateChipsOnSeat(seat, currentBet);

            } catch (Exception e) {
                Debug.Log(e.ToString());
                onError.Invoke(e);
            }
        }
	}

    /// <summary>
    /// Charges curChip to balance and inPlay without recording the stake in seatBetDict, then
    /// repaints the group slot named GroupName with 0.
    /// </summary>
    public void SendGroupBetRequest (string seat, string GroupName, Action<System.Exception> onError) {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        if (gameState == GameState.COUNTDOWN) {
            try {
                int curchip = this.curChip;
                ValidateSingleBet(curChip, seat, true);
                inPlay += curchip;
                GameController.Instance.balance -= curchip;
                UpdateBalance(GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
                UpdateChipsOnSeat(GroupName, 0);
            } catch (Exception e) {
                Debug.Log("single Bet request" + e.ToString());
                onError.Invoke(e);   
            }
        }
    }

    /// <summary>
    /// Stakes curChip on ten seats. For a row in section 2, name "3" gives 30 to 39; for a column,
    /// 03, 13 … 93. In section 3 the tab adds its hundreds: tab 4, row "2" gives 420 to 429. Only
    /// sections 2 and 3 produce seats. Ten times curChip is charged.
    /// </summary>
    public void SendBetArrayRequest (int section, bool row, int tab, string name, Action<System.Exception> onError) {
        if (gameState == GameState.COUNTDOWN) {
            try {
                int total = 0, chipAmt = 0;
                string seat = null;
                ValidateMultiBet(section, row, tab, name);
                for (int i = 0; i < 10; i++) {
                    seat = null;
                    if (row) {
                        if (section == 2) {
                            seat = (i + Convert.ToInt32(name) * 10).ToString("D2");
                        }
                        else if (section == 3) {
                            int tabOffset = tab == 0 ? 0 : tab*100;
                            seat = (tabOffset + (i + Convert.ToInt32(name) * 10)).ToString("D3");
                        }
                    }
                    else {
                        if (section == 2) {
                            seat = (i * 10 + Convert.ToInt32(name)).ToString("D2");
                        }
                        else if (section == 3) {
                            int tabOffset = tab == 0 ? 0 : tab*100;
                            seat = (tabOffset + (i * 10 + Convert.ToInt32(name))).ToString("D3");
                        }
                    }
                    
                    chipAmt = curChip;
                    if (seatBetDict.ContainsKey(seat)) {
                        chipAmt += seatBetDict[seat];
                    }

                    UpdateChipsOnSeat(seat, chipAmt);
                    seatBetDict[seat] = chipAmt;
                    total += curChip;
                }

                GameController.Instance.balance -= total;
                inPlay += total;
                UpdateBalance(GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
                GroupBtnScript.RefreshInfoUI();
            } catch (Exception e) {
                Debug.Log(e.ToString());
                onError.Invoke(e);   
            }
        }
    }

	/// <summary>
	/// A non-empty board is first copied into previousBet and enables rebet. The request then
	/// carries a "bets" array of {seat, bet} under cmd "bet"; an empty board sends an empty array.
	/// </summary>
	public void SendAllBetRequest () {
		ISFSArray allBets = new SFSArray ();

		if (seatBetDict.Count > 0) {
			this.EnablePlayButton (ButtonType.REPEAT, true);
			this.EnablePlayButton (ButtonType.BET, false);
			previousBet.Clear();
			foreach (KeyValuePair<string, int> betPair in seatBetDict) {
                previousBet.Add(betPair.Key, betPair.Value);
			}
		}

		foreach (KeyValuePair<string, int> betPair in seatBetDict) {
            ISFSObject newbetObj = new SFSObject ();
            newbetObj.PutText ("seat", betPair.Key);
            newbetObj.PutInt ("bet", betPair.Value);
            allBets.AddSFSObject (newbetObj);
		}

		ISFSObject betObj = new SFSObject (); 

		betObj.PutSFSArray("bets", allBets);
		betObj.PutUtfString ("cmd", "bet");
	
        SFSConnect.Instance.SendExtensionRequest ("PRINTER_BET", betObj);
	}

	/// <summary>
	/// Replaces a section's random stakes. When new bets exist, the section's earlier seats are
	/// removed and blanked; the earlier total is refunded; each drawn seat within its length's
	/// limit is then staked and charged. Example: two old seats at 10 each and five new ones at 10
	/// give a refund of 20 and a charge of 50.
	/// </summary>
	public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet) {
		if (gameState == GameState.COUNTDOWN) {
			if (betArray.Count > 0) {
				foreach (var seatno in prevBetSeatList) {
					seatBetDict.Remove(seatno);
					UpdateChipsOnSeat(seatno, 0);
				}
			}

			ISFSObject sendData = new SFSObject ();
			sendData.PutSFSArray("bets", betArray);
            sendData.PutInt("section", section);
			sendData.PutInt ("tab_index", tripleBetTabIndex);
			sendData.PutUtfString ("cmd", "randomBet");
			GameController.Instance.balance += prevRandBets;
			inPlay -= prevRandBets;
			int total =0;
			bool maxLimitReached = false;
			if (betArray != null && betArray.Count > 0) {

				foreach (SFSObject obj in betArray) {
					bool maxLimit = false;
					int chip = obj.GetInt ("bet");
					string seatno = obj.GetText ("seat");
					switch (seatno.Length) {
					case 1:
						if (chip > GameController.Instance.singleBetLimit) {
							maxLimit = true;
						}
						break;
					case 2:
						if (chip > GameController.Instance.doubleBetLimit) {
							maxLimit = true;
						}
						break;
					case 3:
						if (chip > GameController.Instance.tripleBetLimit) {
							maxLimit = true;
						}
						break;
					}
					if (!maxLimit) {
						seatBetDict[seatno] = chip;
						UpdateChipsOnSeat(seatno, chip);
						total += chip;
					} else {
						maxLimitReached = maxLimit;
					}
				}
			}
			GameController.Instance.balance -= total;
			inPlay += total;
			UpdateBalance(GameController.Instance.balance);
			UpdateInPlayChips(inPlay);
			if (maxLimitReached) {
				UpdateStatusMsg (Constants.MAX_LIMIT_REACHED);
				Blink ();
			}
		}
	}

    /// <summary>
    /// betClr true follows a sent ticket: inPlay is dropped without a refund. Otherwise the stakes
    /// go back to the balance. Either way the board and seatBetDict are cleared, and only during
    /// COUNTDOWN.
    /// </summary>
    public void SendClearRequest(bool betClr = false) {

        if (gameState == GameState.COUNTDOWN) {
            ISFSObject clear = new SFSObject();
            clear.PutUtfString("cmd", "clear");
            if (betClr) {
                inPlay = 0;
                UpdateInPlayChips(inPlay);
                UpdateBalance(GameController.Instance.balance);
            } else {
                GameController.Instance.balance += inPlay;
                inPlay = 0;
                UpdateInPlayChips(inPlay);
                UpdateBalance(GameController.Instance.balance);
            }
            Clear();
        }
    }

	/// <summary>
	/// Refunds lastBet and lowers the seat's stake. Without Group, a positive lastBet requires the
	/// seat to be in seatBetDict, since the indexer throws otherwise. Example: a stake of 20 with
	/// lastBet 5 leaves 15 and shows 15 on the slot.
	/// </summary>
	public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false) {
        
        SFSObject newObject = new SFSObject();
		newObject.PutText ("seatno", seat);
		newObject.PutInt ("lastbet", lastBet);
		newObject.PutUtfString ("cmd", "clrsb");
        GameController.Instance.balance += lastBet;
		inPlay -= lastBet;
		UpdateBalance(GameController.Instance.balance);
		UpdateInPlayChips(inPlay);

        if (lastBet > 0) {
            if (!Group) {
                int existingBet = seatBetDict[seat];
                existingBet -= lastBet;
                seatBetDict[seat] = existingBet;
                // An emptied seat leaves the board, or the ticket would carry a stake of 0.
                if (existingBet <= 0) seatBetDict.Remove(seat);
                OnUndo(seat, existingBet);
            }
        }
	}

    /// <summary>
    /// Undoes several seats at once. Each seat in the array must already be in seatBetDict, and an
    /// emptied seat leaves it.
    /// </summary>
    public void SendUndoGroupBetRequest(ISFSArray betArray) {
        // Every listed stake is refunded as one total. A seat must be in seatBetDict, or the
        // indexer throws.
        SFSObject newObject = new SFSObject();
        newObject.PutSFSArray("undobets", betArray);
        newObject.PutUtfString("cmd", "clrmb");
        int existingBet;
        int totalBet = 0;
        if (betArray != null && betArray.Count > 0) {
            foreach (SFSObject obj in betArray) {
                int chip = obj.GetInt("bet");
                string seatNumber = obj.GetText("seat");
                totalBet += chip;
                existingBet = seatBetDict[seatNumber];
                existingBet -= chip;
                seatBetDict[seatNumber] = existingBet;
                if (existingBet <= 0) seatBetDict.Remove(seatNumber);
                OnUndo(seatNumber, existingBet);
            }
        }

        GameController.Instance.balance += totalBet;
        inPlay -= totalBet;
        UpdateBalance(GameController.Instance.balance);
        UpdateInPlayChips(inPlay);
        GroupBtnScript.RefreshInfoUI();
        if (seatBetDict.Count <= 0) {
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.BET, false);
        }

    }

	/// <summary>
	/// Walks seatBetDict with a running total of stakes and doubles the seats whose running total
	/// fits the balance. Example: balance 50 with three seats at 20 gives running totals 20, 40 and
	/// 60, so the first two are doubled and 40 is charged. Which seats come first follows
	/// Dictionary enumeration order.
	/// </summary>
	public void SendDoubleRequest (Action<System.Exception> onError) {

		if (gameState == GameState.COUNTDOWN) {
			try {
                ValidateDoubleBet();
				SFSObject sendData = new SFSObject ();
				sendData.PutUtfString ("cmd", "double");
				int chipsRequired = 0;
				List<string> seatnos = new List<string>();
				foreach (KeyValuePair<string, int> betPair in seatBetDict) {
					chipsRequired += betPair.Value;
					if (chipsRequired <= GameController.Instance.balance) {
						seatnos.Add(betPair.Key);
					}
				}

				Debug.Log ("chipsRequired after: " + chipsRequired);

				int inPlayReplaceValue = 0;
				bool maxLimitReached = false;
				foreach (string seat in seatnos) {
					bool maxLimit = false;
					int existingChip = 0;
					if (seatBetDict.ContainsKey(seat)) {
						existingChip = seatBetDict[seat];
					}
					int doubledChips = existingChip * 2;
					Debug.Log("doubledChips: "+doubledChips+",tripleBetLimit: "+GameController.Instance.tripleBetLimit);
					switch (seat.Length) {
					case 1:
						if (doubledChips > GameController.Instance.singleBetLimit) {
							maxLimit = true;
						}
						break;
					case 2:
						if (doubledChips > GameController.Instance.doubleBetLimit) {
							maxLimit = true;
						}
						break;
					case 3:
						if (doubledChips > GameController.Instance.tripleBetLimit) {
							maxLimit = true;
						}
						break;
					}
					// A seat whose doubled stake passes its length's limit keeps its old stake and
					// only sets the limit message.
					if (!maxLimit) {
						UpdateChipsOnSeat(seat, doubledChips);
						seatBetDict[seat] = doubledChips;
						inPlayReplaceValue += existingChip;
					} else {
						maxLimitReached = maxLimit;
					}
				}
				Debug.Log ("chipsRequired: " + chipsRequired + ", balance: " + GameController.Instance.balance);
				if (chipsRequired > GameController.Instance.balance) {
					UpdateStatusMsg (Constants.NOT_ENOUGH_POINTS);
				}
				if (maxLimitReached) {
					UpdateStatusMsg (Constants.MAX_LIMIT_REACHED);
				}

				GameController.Instance.balance -= inPlayReplaceValue;
				inPlay += inPlayReplaceValue;

				UpdateBalance (GameController.Instance.balance);
				UpdateInPlayChips (inPlay);
			} catch (Exception e) {
                onError.Invoke(e);   
			}
		}
	}

    /// <summary>
    /// Refunds the current board, clears it, then stakes every previousBet seat and charges their
    /// total. Example: current 30, previous 50 and balance 40 pass validation (50 ≤ 70) and leave a
    /// balance of 20.
    /// </summary>
    public void SendRebetRequest (Action<System.Exception> onError) {
        if (gameState == GameState.COUNTDOWN) {
            try {
                int chips = 0;
                List<string> seatnos = new List<string>();
                int inPlayReplaceValue = 0;

                ValidateRebet();

                foreach (KeyValuePair<string, int> betPair in seatBetDict) {
                    chips += betPair.Value;
                    seatnos.Add(betPair.Key);
                }
                foreach (string seat in seatnos) {
                    seatBetDict[seat] = 0;
                    UpdateChipsOnSeat(seat, 0);
                }
                GameController.Instance.balance += chips;
                inPlay -= chips;
                seatBetDict.Clear();

                foreach (KeyValuePair<string, int> betPair in previousBet) {
                    int chipsRe = betPair.Value;
                    string seatRe = betPair.Key;

                    UpdateChipsOnSeat(seatRe, chipsRe);
                    seatBetDict[seatRe] = chipsRe;
                    inPlayReplaceValue += chipsRe;
                }
                GameController.Instance.balance -= inPlayReplaceValue;
                inPlay += inPlayReplaceValue;

                UpdateBalance(GameController.Instance.balance);
                UpdateInPlayChips (inPlay);
            } catch (Exception e) {
                onError.Invoke(e);
            }
        }
    }
    #endregion

    #region validations
    /// <summary>
    /// The balance check uses only the new chips, while the limit check adds the seat's existing
    /// stake. Example: 10 more on a double seat holding 45 with a limit of 50 makes 55 and throws
    /// MaxLimitReachedException. Seat names of other lengths have no limit.
    /// </summary>
    public void ValidateSingleBet(int bet, string seat, Boolean groupB = false) {
        int total = bet;
        if (total > GameController.Instance.balance) {
            throw new NotEnoughCoinsException();
        }

        if (seatBetDict.ContainsKey(seat)) {
            total += seatBetDict[seat];
        }
        
        switch (seat.Length) {
            case 1:
                if (total > GameController.Instance.singleBetLimit) {
                    throw new MaxLimitReachedException();
                }
                break;
            case 2:
                if (total > GameController.Instance.doubleBetLimit) {
                    throw new MaxLimitReachedException();
                }
                break;
            case 3:
                if (total > GameController.Instance.tripleBetLimit) {
                    throw new MaxLimitReachedException();
                }
                break;
        }
    }

    /// <summary>
    /// Requires five times curChip within the balance, then checks curChip against the per-seat
    /// limit of each single seat 0 to 9, rethrowing the first failure.
    /// </summary>
    private void ValidateOEBet(int section, bool row, int tab, string name) {
        int totalOddEvenChipsRequired = this.curChip * 5;
        if (totalOddEvenChipsRequired > GameController.Instance.balance) {
            throw new NotEnoughCoinsException();
        }

        List<string> slots = new List<string>(); 

        for (int i = 0; i < 10; i++) {
            string seat = null;
            if (name == "E") {
                seat = (i).ToString();
                slots.Add(seat);
            }
            else {
                seat = (i).ToString();
                slots.Add(seat);
            }
        }

        foreach (var seat in slots) {
            try {
                this.ValidateSingleBet(this.curChip, seat, false);
            }
            catch (Exception e) {
                Debug.Log(e.ToString());
                throw e;
            }
        }
    }

    /// <summary>
    /// Requires ten times curChip within the balance, then checks each seat against its limit. It
    /// builds the same seat names as SendBetArrayRequest, so the two must change together.
    /// </summary>
    public void ValidateMultiBet(int section, bool row, int tab, string name) {
        int total = this.curChip * 10;
        string seat = null;

        if(total > GameController.Instance.balance) {
            throw new NotEnoughCoinsException();
        }

        for (int i = 0; i < 10; i++) {
            seat = null;
            if (row) {
                if (section == 2) {
                    seat = (i + Convert.ToInt32(name) * 10).ToString("D2");
                } else if (section == 3) {
                    int tabOffset = tab == 0 ? 0 : tab*100;
                    seat = (tabOffset + (i + Convert.ToInt32(name) * 10)).ToString("D3");
                }
            } else {
                if (section == 2) {
                    seat = (i * 10 + Convert.ToInt32(name)).ToString("D2");
                } else if (section == 3) {
                    int tabOffset = tab == 0 ? 0 : tab*100;
                    seat = (tabOffset + (i * 10 + Convert.ToInt32(name))).ToString("D3");
                }
            }

            try {
                this.ValidateSingleBet(this.curChip, seat, false);
            }
            catch (Exception e) {
                Debug.Log(e.ToString());
                throw e;
            }
        }
    }

	/// <summary>
	/// Draws its own random seats, separately from GenRandomBet's draw, and counts how many fit in
	/// the balance plus the section's current stakes. Every drawn seat costs curChip, so it throws
	/// only when curChip alone exceeds that sum. randBetChip must not exceed the section's slot
	/// count.
	/// </summary>
	public void ValidateRandBet(int section, int randBetChip) {
		List<string> randomSlots = null;
		List<string> toBeBetSlots = new List<string> ();

        int startIndex = 0;
        int endIndex = 0;

        if (section == 1) {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section1Slots.Count;
            randomSlots = new List<string>(Aptitude.GameController.Instance.section1Slots);
        }
        else if (section == 2) {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section2Slots.Count;
            randomSlots = new List<string>(Aptitude.GameController.Instance.section2Slots);
        }
		else if (section == 3) {
            // Section 3 covers only the current tab's hundred entries of section3Slots: tab 2 uses
            // indices 200 to 299.
            int tripleBetTabIndex = Aptitude.GameController.Instance.tripleBetTabIndex;
            startIndex = tripleBetTabIndex * 100;
            endIndex = (tripleBetTabIndex + 1) * 100;
            randomSlots = new List<string>();
            for (int i = startIndex; i < endIndex; i++) {
                randomSlots.Add(Aptitude.GameController.Instance.section3Slots[i]);
            }
        }
        else if (section == 4) {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section4Slots.Count;
            randomSlots = new List<string>(Aptitude.GameController.Instance.section4Slots);
        }
        else if (section == 5) {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section5Slots.Count;
            randomSlots = new List<string>(Aptitude.GameController.Instance.section5Slots);
        }
        else if (section == 6) {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section6Slots.Count;
            randomSlots = new List<string>(Aptitude.GameController.Instance.section6Slots);
        }

		int prevRandBets = 0;
		foreach (var seat in randomSlots) {
			if (seatBetDict.ContainsKey (seat)) {
                prevRandBets += seatBetDict[seat];
            }
		}

		for (int i = 0; i < randBetChip; i++) {
			// Drawing without replacement: each picked seat is removed, so one draw never repeats
			// a seat.
			int ranIndex = UnityEngine.Random.Range (0, randomSlots.Count);
			string seat = randomSlots [ranIndex];
			toBeBetSlots.Add (seat);
			randomSlots.Remove (seat);
		}


		int reqChips = 0;
		int okSeats = 0;
		foreach (string seat in toBeBetSlots) {
			reqChips = reqChips + this.curChip;
			if (reqChips <= GameController.Instance.balance + prevRandBets) {
				okSeats++;
			}
		}

		if (okSeats <= 0) {
			throw new NotEnoughCoinsException();
		}
	}

    /// <summary>
    /// Throws when no seat fits even as the first of the running total, for example on an empty
    /// board or when the first stake exceeds the balance.
    /// </summary>
    public void ValidateDoubleBet() {
        int total = 0;
        List<string> multipliedSeats = new List<string>();

        foreach (KeyValuePair<string, int> betPair in seatBetDict) {
            total += betPair.Value;
            if (total <= GameController.Instance.balance) {
                multipliedSeats.Add(betPair.Key);
            }
        }

        if (multipliedSeats.Count <= 0) {
            throw new NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// The previous ticket's total is compared to the balance plus the current stakes, which Rebet
    /// refunds before placing it.
    /// </summary>
    public void ValidateRebet () {
        // Example: current stakes 30, previous ticket 50 and balance 15 give 50 > 45, so it
        // throws.
        int currentBetChips = 0;
        foreach (KeyValuePair<string, int> betPair in seatBetDict) {
            currentBetChips += betPair.Value;
        }
        int previousBetChips = 0;
        foreach (KeyValuePair<string, int> betPair in previousBet) {
            previousBetChips += betPair.Value;
        }
        if (previousBetChips > GameController.Instance.balance + currentBetChips) {
            throw new NotEnoughCoinsException ();
        }
    }
    #endregion
        
    /// <summary>
    /// Applies a confirmed single bet from "bet" and "seatno": the server's balance and in-play
    /// total, the seat's stake, and the slot's display. Triple seats are found through the
    /// TripleBetPanel object's tabs.
    /// </summary>
    public void UIUpdate(ISFSObject dt, int bal, int betInplay) {
        int chip = dt.GetInt("bet");
        int section = dt.GetInt ("section");
        string seatNo = dt.GetText ("seatno");

        GameController.Instance.balance = bal;
        UpdateBalance(GameController.Instance.balance);
        UpdateInPlayChips(betInplay);

        seatBetDict[seatNo] = chip;

        if (seatNo.Length == 3) {
            string key = Convert.ToString(Math.Floor((Convert.ToInt32(seatNo)) / 100f) * 100);
            int index = Convert.ToInt32(seatNo.Substring(0, 1));
            tripleNumberPanelSwitch panelSwitch = GameObject.Find("TripleBetPanel").GetComponent<tripleNumberPanelSwitch>();
            GameObject tripleBetTab = panelSwitch.GetTabById(index);
            UISetup button = tripleBetTab.transform.Find("InnerFrame/" + seatNo).GetComponent<UISetup>();
			button.valueUpdates(chip, false);
        }
        else {
            if (GameObject.Find(seatNo).GetComponent<UISetup>()) {
				UISetup button = GameObject.Find(seatNo).GetComponent<UISetup>();
				button.valueUpdates(chip, false);
            }
        }
    }

    /// <summary>
    /// Sets STOP_BETTING before UpdateMsg, so with a notification the no-more-play message and
    /// blockers always follow. It also disables every play button and closing.
    /// </summary>
    void DisableUI(bool notification=true) {
        DisableInputFields();
        this.gameState = GameState.STOP_BETTING;
        AudioManager.Instance.PlayEffects(Effects.NO_MORE_BET);

        if (notification) {
            UpdateMsg();
        }
        else {
            EnableBlocker(true);
        }
        UIManager.Instance.UpdateTxtColor(leftTxt, new Color32(255, 0, 0, 255));
        UIManager.Instance.OnCloseInfoDialog();

        UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(true);
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.INFO, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnablePlayButton(ButtonType.BET, false);
        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(false);
        EnableInfoAnimation(false);
    }

    /// <summary>
    /// Rebuilds the history keys 0, 1, 2… in list order. The display only changes when
    /// ShowSpinHistory runs, at the end of Highlight, so new history appears after the result.
    /// </summary>
    void UpdateSpinHistory(List<SpinHistory> dt) {
        spinHistoryDict.Clear();
        int i = 0;
        foreach (SpinHistory history in dt) {
                spinHistoryDict.Add(i++, history);
        }
    }

    private string gameTypeID() {
        return "TC";
    }

    public void ShowSpinHistory() {
        UpdateGamePlayHistory(spinHistoryDict);
    }

		/// <summary>
		/// ClrAction reads seatBetDict before it is emptied here, and the triple tabs go back to
		/// tab 0.
		/// </summary>
		public void Clear(bool timeOver=false) {
        ClrAction(timeOver);
        this.rightPanel.GetComponent<tripleNumberPanelSwitch>().ResetTabs();
        this.rightPanel.GetComponent<tripleNumberPanelSwitch>().Switch(0);
		seatBetDict.Clear();
    }

    /// <summary>
    /// Polls every frame until the countdown reaches zero. It then sets the win text, stores the
    /// server's balance (shown later by RevealResult) and starts the spin.
    /// </summary>
    private IEnumerator WaitForGameOver(string lucky, int winAmount, int singleWin, int doubleWin, int tripleWin, Boolean hasWin, int bal) {
        Debug.Log("WaitForGameOver");
        while (this.gameTime > 0) {
            yield return null;
        }

        if (hasWin) {
            winTxt.text = winAmount.ToString();
        } else {
            winTxt.text = String.Empty;
        }
        GameController.Instance.balance = bal;
        Debug.Log(GameController.Instance.balance + " balance");
        HighlightReset();
        StartWheelRotation(lucky, winAmount, singleWin, doubleWin, tripleWin);
    }

    private void HighlightReset() {
        highlight.GetComponent<Highlight>().Reset();
    }

    /// <summary>
    /// Hides the win text for 11 seconds, then shows win.
    /// </summary>
    private IEnumerator UpdateWin(int win) {
        winTxt.text = String.Empty;
        yield return new WaitForSeconds(11f);
        winTxt.text = win.ToString();
    }

    /// <summary>
    /// Validates, draws a fresh set of chip seats, and keeps each seat while the running total
    /// stays within the balance plus the section's stakes. Example: balance 25, old stakes 10,
    /// curChip 10 and five seats give totals 10 to 50, so three fit and the result is PARTIAL.
    /// </summary>
    public Aptitude.RandomBet GenRandomBet(int section, int chip, Action<System.Exception> onError) {
        int total =0;
        bool full = false;
        ISFSArray betArray = new SFSArray ();
        int prevBetTotal = 0;

        try {
            this.ValidateRandBet(section, chip);

            List<string> randomSlots = null;
            List<string> toBeBetSlots = new List<string> ();

            int startIndex = 0;
            int endIndex = 0;
            if (section == 1) {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section1Slots.Count;
                randomSlots = new List<string>(Aptitude.GameController.Instance.section1Slots);
            }
            else if (section == 2) {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section2Slots.Count;
                randomSlots = new List<string>(Aptitude.GameController.Instance.section2Slots);
            }
            else if (section == 3) {
                int tripleBetTabIndex = Aptitude.GameController.Instance.tripleBetTabIndex;
                startIndex = tripleBetTabIndex * 100;
                endIndex = (tripleBetTabIndex + 1) * 100;
                randomSlots = new List<string>();
                for (int i = startIndex; i < endIndex; i++) {
                    randomSlots.Add(Aptitude.GameController.Instance.section3Slots[i]);
                }
            }
            else if (section == 4) {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section4Slots.Count;
                randomSlots = new List<string>(Aptitude.GameController.Instance.section4Slots);
            }
            else if (section == 5) {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section5Slots.Count;
                randomSlots = new List<string>(Aptitude.GameController.Instance.section5Slots);
            }
            else if (section == 6) {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section6Slots.Count;
                randomSlots = new List<string>(Aptitude.GameController.Instance.section6Slots);
            }

            List<string> prevBetSeatList = new List<string>();
            foreach (var seat in randomSlots) {
                if (seatBetDict.ContainsKey (seat)) {
                    prevBetTotal += seatBetDict[seat];
                    prevBetSeatList.Add(seat);
                }
            }

            for (int i = 0; i < chip; i++) {
                int ranIndex = UnityEngine.Random.Range (0, randomSlots.Count);
                string value = randomSlots [ranIndex];
                toBeBetSlots.Add (value);
                randomSlots.Remove (value);
            }

            foreach (string seat in toBeBetSlots) {
                total = total + this.curChip;
                if (total <= GameController.Instance.balance+prevBetTotal) {
                    ISFSObject betObj = new SFSObject ();
                    betObj.PutText ("seat", seat);
                    betObj.PutInt ("bet", this.curChip);
                    betArray.AddSFSObject (betObj);
                }
            }

            full = total <= GameController.Instance.balance+prevBetTotal;
            // The request receives only the seats that fit; it recomputes its own charge from
            // them. The result is returned even when SendRandomBetRequest did nothing because
            // betting is closed.
            this.SendRandomBetRequest (section, betArray, GameController.Instance.tripleBetTabIndex, prevBetTotal, prevBetSeatList, total, prevBetTotal);
        } catch (Exception e) {
            onError.Invoke(e);
        }

        // FULL means every drawn seat fitted, tested before SendRandomBetRequest charged them.
        // PARTIAL means some did. NONE means none did, as when validation throws.
        if (full) {
            return RandomBet.FULL;
        } else if (betArray.Count > 0) {
            return RandomBet.PARTIAL;
        }

        return RandomBet.NONE;
    }

    private void revertUISelectionSystem(string seatNo) {
        // GameObject.Find must find an object by that name, or the call throws. A seat without
        // UISetup is treated as a group button: "50" maps to notResBtns[0], "100" to "900" map to
        // 1 to 9, and any other name to 0.
        if (GameObject.Find(seatNo).GetComponent<UISetup>()) {
            UISetup button = GameObject.Find(seatNo).GetComponent<UISetup>();
            button.clear();
        }
        else {
            int index = 0;
            if (seatNo == "50") {
							index = 0;
            } else if (seatNo == "100") {
							index = 1;
            } else if (seatNo == "200"){
							index = 2;
            } else if (seatNo == "300") {
							index = 3;
            } else if (seatNo == "400") {
							index = 4;
            } else if (seatNo == "500")  {
							index = 5;
            } else if (seatNo == "600") {
							index = 6;
            } else if (seatNo == "700") {
							index = 7;
            } else if (seatNo == "800") {
							index = 8;
            } else if (seatNo == "900") { 
							index = 9;
            }
            UISetup button = Aptitude.GameController.Instance.notResBtns[index].GetComponent<UISetup>();
            button.clear();
        }
    }

    private void OnUndo(string seatNo, int chip) {
        // Triple seats are reached through the TripleBetPanel tab named by their first digit;
        // others through GameObject.Find, when they carry UISetup.
        if (seatNo.Length == 3) {
            int tabId = Convert.ToInt32(seatNo.Substring(0, 1));
            tripleNumberPanelSwitch panelSwitch = GameObject.Find("TripleBetPanel").GetComponent<tripleNumberPanelSwitch>();
            GameObject tab = panelSwitch.GetTabById(tabId);
            tab.transform.Find("InnerFrame/" + seatNo).GetComponent<UISetup>().OnUndo(chip);
        }
        else if (GameObject.Find(seatNo).GetComponent<UISetup>()) {
            GameObject.Find(seatNo).GetComponent<UISetup>().OnUndo(chip);
        }
    }

    private void UpdateChipsOnSeat(string seatNo, int chip) {
        // Any stake change hides the win label. Triple seats are reached through the RightPanel
        // object's tab for their first digit.
        EnableWinLabel(false);
        if (seatNo.Length == 3) {
            int tabId = Convert.ToInt32(seatNo.Substring(0, 1));
            tripleNumberPanelSwitch panelSwitch = GameObject.Find("RightPanel").GetComponent<tripleNumberPanelSwitch>();
            GameObject tab = panelSwitch.GetTabById(tabId);
            tab.transform.Find("InnerFrame/" + seatNo).GetComponent<UISetup>().valueUpdates(chip, false);
        }
        else if (GameObject.Find(seatNo).GetComponent<UISetup>()) {
            GameObject.Find(seatNo).GetComponent<UISetup>().valueUpdates(chip, false);
        }
    }

    private void HandleHistory(ISFSObject dt) {
        Debug.Log(dt);
    }

    /// <summary>
    /// Splits the result into one digit per wheel and starts all three spins. The Result text is
    /// hidden until RevealResult, and the centre animation depends on playerBonus. Highlight then
    /// reveals the digits on a timer.
    /// </summary>
    public void StartWheelRotation(string luckyNo, int totalWon, int single, int doubleW, int triple) {
        wheel.GetComponent<Wheel>().CancelTweens();
        int outerNo = int.Parse(luckyNo.Substring(0, 1));
        int midNo = int.Parse(luckyNo.Substring(1, 1));
        int innerNo = int.Parse(luckyNo.Substring(2, 1));

        AudioManager.Instance.wheelSpinSound.Play();
        Result.text = " ";
        spinScriptCS.temp = outerNo;
        spinScriptCS2.temp = midNo;
        spinScriptCS3.temp = innerNo;
        showResultTxt(luckyNo, totalWon);
        spinScriptCS.startRotation(outerNo.ToString(), 1);
        spinScriptCS2.startRotation(midNo.ToString(), 2);
        spinScriptCS3.startRotation(innerNo.ToString(), 3);

        if (GameController.Instance.playerBonus) {
            wheel.GetComponent<Wheel>().StartCenterWheelRotation("twoxthreexanim");
        }
        else {
            wheel.GetComponent<Wheel>().StopCenterWheelRotation("wheelinneranimationidle");
        }

        StartCoroutine(this.Highlight(outerNo.ToString(), midNo.ToString(), innerNo.ToString(), totalWon, single, doubleW, triple));
    }

    /// <summary>
    /// Timeline after the spin starts: outer digit at 5 s, middle digit and power scaling at 6 s,
    /// inner digit with the slot highlighting at 7.6 s. Coins are thrown when the server's total
    /// win is 900 or more.
    /// </summary>
    private IEnumerator Highlight(string outer, string mid, string inner, int totalWon, int single, int doubleW, int triple) {
        yield return new WaitForSeconds(5f);
        highlight.SetActive(true);
        Highlight highlightScript = highlight.GetComponent<Highlight>();

        AudioManager.Instance.PlayEffects(Effects.WHEEL2);
        highlightScript.outerHighlight.SetActive(true);
        highlightScript.outerHighlight.transform.GetChild(0).GetComponent<Text>().text = outer;
        yield return new WaitForSeconds(1f);

        highlightScript.midHighlight.SetActive(true);
        AudioManager.Instance.PlayEffects(Effects.WHEEL2);
        highlightScript.midHighlight.transform.GetChild(0).GetComponent<Text>().text = mid;
        UpdatePowerModeOnSpin(powerSpinValue, powerSpinMode);
        yield return new WaitForSeconds(1.6f);

        highlightScript.innerHighlight.SetActive(true);
        AudioManager.Instance.PlayEffects(Effects.WHEEL2);
        highlightScript.innerHighlight.transform.GetChild(0).GetComponent<Text>().text = inner;
        highlightScript.frame.SetActive(true);

        HighlightWonNumber(outer + mid + inner, totalWon, single, doubleW, triple);
        wheel.GetComponent<Wheel>().StopCenterWheelRotation("wheelinneranimationidle");
        if (totalBetWinChips >= 900) {
            wheel.GetComponent<Wheel>().ThrowCoins();
        }
        EnableWinLabel(true);

        // Auto-claim history is loaded only when printing, auto-claim and claim printing are all
        // on.
        if (UIManager.Instance.Print && UIManager.Instance.AutoClaim && UIManager.Instance.claimPrint) {
            GameController.Instance.loadHistory(PrinterJob.PrintType.AUTO_CLAIM);
        }

        UpdatePowerModeAfterSpin(powerSpinMode, powerSpinValue);
        frameSparkle.Play("FrameWin");
        highSparkle.Play("HighSparkle");
        ShowSpinHistory();
    }

    /// <summary>
    /// Hides Result with its new text until RevealResult shows it eight seconds later.
    /// </summary>
    private void showResultTxt(string number, int totalWon) {
        Result.gameObject.SetActive(false);
        Result.text = number;
        EnableWinLabel(false);
        StartCoroutine(RevealResult(number, totalWon));
    }

    private IEnumerator RevealResult(string number, int totalWon) {
        // Real time, so a change of Time.timeScale does not delay the reveal, unlike the scaled
        // waits in Highlight. Unless a reset response has already reopened COUNTDOWN, the clear
        // inside ClearBtnPressed returns without changing anything.
        yield return new WaitForSecondsRealtime(8f);
        ClearBtnPressed();
        AudioManager.Instance.wheelSpinSound.Stop();

        GameObject resultObj = Result.gameObject;
        LeanTween.cancel(resultObj);
        // Scales the result to zero instantly, then grows it to full size over 0.3 s.
        LeanTween.scale(resultObj, new Vector3(0, 0, 0), 0f).setOnComplete(() => {
            resultObj.SetActive(true);
            LeanTween.scale(resultObj, new Vector3(1, 1, 1), 0.3f);
            Debug.Log(number + " res");
        });

        UpdateBalance(GameController.Instance.balance);
        UpdateInPlayChips(inPlay);
    }

    /// <summary>
    /// Blanks all four columns of every history row and drops the stored history.
    /// </summary>
    public void ClearHistory() {
        foreach (Transform child in gamePlayHis) {
            child.GetChild(0).GetComponent<Text>().text = String.Empty;
            child.GetChild(1).GetComponent<Text>().text = String.Empty;
            child.GetChild(2).GetComponent<Text>().text = String.Empty;
            child.GetChild(3).GetComponent<Text>().text = String.Empty;
        }

        spinHistoryDict.Clear();
    }

    /// <summary>
    /// Mutes audio and sets STOP_COUNTDOWN, which ends StartCountdown at its next tick and makes
    /// every local bet method do nothing.
    /// </summary>
    public void StopGame() {
        AudioManager.Instance.Mute(true);
        this.gameState = GameState.STOP_COUNTDOWN;
    }

    /// <summary>
    /// Restores curChip to the first chip. Unity also calls a method named Reset in the editor when
    /// the component is reset.
    /// </summary>
    public void Reset() {
        if (selectedChip != null) {
            this.curChip = selectedChip[0].GetComponent<HoverButton>().chips;
        }
    }

    /// <summary>
    /// Wipes the history, clears the board and stakes, and restores the default chip.
    /// </summary>
    public void ClearGame() {
        ClearHistory();
        Clear();
        Reset();
    }
}
