/*
 * Drives one table of the card-wheel game on the client. It builds 52 card bet buttons and keeps
 * the player's stakes per seat in local dictionaries while a countdown runs, mirroring every stake
 * change into a locally held balance and an in-play total until the stakes are sent as one ticket.
 * Server responses arrive through the GameCentre handler methods (init, reset, lucky number,
 * ticket saved, claimed or cancelled, and the bet acknowledgements), which overwrite balance and
 * seat stakes with server values. StartCountdown ticks gameTime down once per second, moving
 * gameState from COUNTDOWN to STOP_BETTING at 5 and to STOP_COUNTDOWN at 0; WaitForGameOver waits
 * on that same gameTime before spinning, and the spin drives a timed coroutine chain that reveals
 * the card, highlights the winner and refreshes history. Init must run before any handler because
 * it creates the dictionaries and wheel references they all use.
 */
using Aptitude;
using Sfs2X.Entities.Data;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Game52C : MonoBehaviour, GameCentre
{
    /// <summary>
    /// gameState gates every stake change: the Send* stake methods do nothing unless it is
    /// COUNTDOWN, and StartCountdown keeps looping only while it is COUNTDOWN or STOP_BETTING.
    /// </summary>
    GameState gameState;
    /// <summary>
    /// Seconds left in the current round; decremented only through UpdateGameTimer and read both by
    /// StartCountdown and by WaitForGameOver, which holds the wheel spin until it reaches 0.
    /// </summary>
    private int gameTime;

    public GameObject betSlotInfoLayer;
    public Button clearBtn;
    public Button rebetBtn;
    public Button infoBtn;
    public Button doubleUpBtn;
    public Button betButton;
    public Sprite BtnEnabled;

    public GameObject wheel;
    public GameObject highlight;

    private Animator infoAnimator;

    /// <summary>
    /// Static, so the list is shared by every instance of this screen; DisableInputFields,
    /// ClrAction and DisablePlay iterate it, and nothing in this class adds to it.
    /// </summary>
    public static List<Button52C> betButtons = new List<Button52C>();
    public static List<GroupBtn52C> grpBetButtons = new List<GroupBtn52C>();

    public Text txtInPlay;
    public Text winTxt;
    public Text winNameTxt;
    public Text drawTime;
    public Text txtTimer;
    public Text txtMsg;
    public Text txtRoomID;
    public Image ButtonBlocker;
    public Image ButtonBlocker2;
    public Transform Result;
    public Transform[] gamePlayHis;

    /// <summary>
    /// Indexed by the card value digits of a result string, so index 0 shows "A" and index 12 shows
    /// "K"; UpdateResult and UpdateGamePlayHistory both read it.
    /// </summary>
    public string[] CardValueI = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "10", "J", "Q", "K" };

    public GameObject scoreCadAnim;
    /// <summary>
    /// Indexed by the leading suit digit of a result string and of a bet button name, so it needs
    /// at least four sprites.
    /// </summary>
    public Sprite[] CardSuiteI;
    public Sprite normalSprite;
    public Sprite betSprite;
    public Sprite winSprite;
    public Sprite normalPlayWinBG;
    public Sprite wonPlayWinBG;
    public Image playWinWI;
    public Text Balance;

    public InstructionPanel instructionPanel;

    public Transform chipHighlight;

    public GameObject[] selectedChip;
    public Button[] secLeftRandom;
    public Sprite randSpritesDisabled;
    /// <summary>
    /// Each entry is the number of distinct seats one random-bet button fills with curChip, paired
    /// by index with secLeftRandom in initRandomBetUI; the second button, for example, places
    /// curChip on 10 random seats.
    /// </summary>
    private int[] sec2RandBetChips = { 5, 10, 15, 20 };
    /// <summary>
    /// True from Start until the first reset response clears it.
    /// </summary>
    public bool FirstGame;

    /// <summary>
    /// Current round's stake per seat, keyed by bet button name such as "05" or "112"; it is what
    /// SendAllBetRequest submits and what the double, repeat, clear and countdown logic read.
    /// </summary>
    public Dictionary<string, int> seatBetDict { get; set; }
    /// <summary>
    /// Stake per group key, kept apart from seatBetDict and submitted with the group's seats.
    /// </summary>
    public Dictionary<string, int> groupBetDict { get; set; }
    /// <summary>
    /// Snapshot of seatBetDict taken each time a non-empty set of stakes is submitted, replayed by
    /// SendRebetRequest.
    /// </summary>
    public Dictionary<string, int> previousBet { get; set; }
    public Dictionary<string, int> previousGroupBet { get; set; }
    [HideInInspector]
    public int curChip { get; set; }
    /// <summary>
    /// Chips staked locally this round and not yet submitted; every local stake change moves the
    /// same amount between this value and the GameController balance.
    /// </summary>
    public int inPlay { get; set; }

    /// <summary>
    /// Explicit GameCentre member that reads and writes the same inPlay value.
    /// </summary>
    int GameCentre.inplay
    {
        get
        {
            return this.inPlay;
        }

        set
        {
            this.inPlay = value;
        }
    }

    public int gameTimeR
    {
        get
        {
            return this.gameTime;
        }

        set
        {
            this.gameTime = value;
        }
    }

    public bool powerSpinMode { get; set; }

    public int powerSpinValue { get; set; }

    public GameObject chipVPrefab;
    public Transform rowButtonPanel;
    public Transform columnButtonPanel;
    public Transform betButtonContainer;
    public GameObject winDialogPrefab;
    public GameObject windialog2X;

    /// <summary>
    /// Enumerator of the running StartCountdown, kept so a reset can stop it before starting a
    /// fresh one.
    /// </summary>
    private IEnumerator countdownTimerCo;
    /// <summary>
    /// Enumerator of the pending WaitForGameOver, replaced on each lucky-number response so only
    /// the latest result drives the spin.
    /// </summary>
    private IEnumerator waitForGame;

    /// <summary>
    /// Guards the read-modify-write of gameTime in UpdateGameTimer.
    /// </summary>
    private readonly object lock_ = new object();

    /// <summary>
    /// Returns Result's transform, or null when the Result reference is unassigned or destroyed,
    /// since Unity's object test treats both as false.
    /// </summary>
    public Transform GetResult()
    {
        Transform result = null;
        if (this.Result)
        {
            result = this.Result.transform;
        }
        return result;
    }

    [HideInInspector]
    public GameObject spinWheelCtrl0;
    [HideInInspector]
    public SpinWheelnew spinScriptCS0;
    [HideInInspector]
    public GameObject spinWheelCtrl1;
    [HideInInspector]
    public SpinWheelnew spinScriptCS1;
    public GameObject infoPanel;
    public GameObject buttonPrefab;
    public GameObject winDialog { get; set; }
    public Text currentDateT;
    public Text gameVersion;
    /// <summary>
    /// Spin results keyed by position 0, 1, 2 in the order the server list gave them;
    /// ShowSpinHistory writes each into the gamePlayHis slot with the same index.
    /// </summary>
    private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();

    public int singleBetWinChips { get; set; }

    public int doubleBetWinChips { get; set; }

    public int totalBetWinChips { get; set; }

    // Use this for initialization
    void Start()
    {
        // The version text is filled in by UpdateGameVersion, but the label itself stays hidden.
        gameVersion.gameObject.SetActive(false);
        FirstGame = true;
        instructionPanel.gameObject.SetActive(false);
        UpdateGameVersion();
    }
    private void UpdateGameVersion()
    {
        this.gameVersion.text = "V " + Application.version;
    }

    // Update is called once per frame
    void Update()
    {
        // Keyboard shortcuts and input-field suppression only run when the UIManager input type is
        // KEYBOARD.
        if (UIManager.Instance.inputType == INPUT_TYPE.KEYBOARD)
        {
            if (EventSystem.current.currentSelectedGameObject != null)
            {
                // Any selected object other than an InputField makes every bet button leave its
                // text-entry state.
                if (!EventSystem.current.currentSelectedGameObject.gameObject
                    .GetComponent<InputField>())
                {
                    DisableInputFields();
                }
                // Shortcuts need a selected object to navigate from and are only accepted while
                // betting is open.
                if (this.gameState == GameState.COUNTDOWN)
                {
                    UpdateKeyMapping();
                }
            }
            else
            {
                DisableInputFields();
            }
        }
        // Refreshes the on-screen clock every frame as day-month-year followed by 12-hour time
        // with an AM/PM marker.
        currentDateT.text = DateTime.Now.ToString("dd-MM-yyyy") + " " + DateTime.Now.ToString("hh:mm:ss tt");
    }

    private void UpdateKeyMapping()
    {
        if (Input.GetKeyUp(KeyCode.LeftArrow))
        {
            // Assumes the selected object carries a Selectable; Update only calls this when
            // something is selected.
            Selectable s = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
            if (s != null && s.GetComponent<Button52C>())
            {
                s.GetComponent<Button52C>().numberSelection();
            }
        }
        else if (Input.GetKeyUp(KeyCode.RightArrow))
        {
            Selectable s = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
            if (s != null && s.GetComponent<Button52C>())
            {
                s.GetComponent<Button52C>().numberSelection();
            }
        }
        else if (Input.GetKeyUp(KeyCode.UpArrow))
        {
            Selectable s = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
            if (s != null && s.GetComponent<Button52C>())
            {
                s.GetComponent<Button52C>().numberSelection();
            }
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow))
        {
            Selectable s = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
            if (s != null && s.GetComponent<Button52C>())
            {
                s.GetComponent<Button52C>().numberSelection();
            }
        }
        else if (Input.GetKeyUp(KeyCode.C))
        {
            this.ClearBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.D))
        {
            DoubleBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.R))
        {
            this.RepeatBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.I))
        {
            this.InfoBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.Return))
        {
            this.BetBtnPressed();
        }
        else if (Input.GetKeyUp(KeyCode.Escape))
        {
            if (this.infoPanel.activeSelf)
            {
                this.infoPanel.SetActive(false);
            }
            else
                Quit();
        }
    }

    private void Quit()
    {
        UIManager.Instance.header.GetComponent<Header>().CloseTripleChance();
    }

    /// <summary>
    /// Puts every bet button back out of its text-entry state.
    /// </summary>
    public void DisableInputFields()
    {
        foreach (Button52C btn in betButtons)
        {
            btn.DisableInputField();
        }
    }

    /// <summary>
    /// Sets up the table; the stake dictionaries must exist before any other method here runs,
    /// because the bet, clear and response handlers use them without null checks. Each call adds
    /// new click listeners, so calling it again would make every button run its action twice.
    /// </summary>
    public void Init(string gID)
    {
        this.seatBetDict = new Dictionary<string, int>();
        this.groupBetDict = new Dictionary<string, int>();
        this.previousBet = new Dictionary<string, int>();
        this.previousGroupBet = new Dictionary<string, int>();

        HighlightReset();
        this.EnableWinLabel(false);
        this.infoPanel.SetActive(false);
        // Each listener plays a sound and then runs the same method its keyboard shortcut uses.
        this.clearBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayMusic(Music.UNDO);
            this.ClearBtnPressed();
        });
        this.rebetBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayMusic(Music.BUTTON);
            this.RepeatBtnPressed();
        });
        this.doubleUpBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayMusic(Music.BUTTON);
            this.DoubleBtnPressed();
        });
        this.infoBtn.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayMusic(Music.BUTTON);
            this.InfoBtnPressed();
        });
        this.betButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayMusic(Music.BUTTON);
            this.BetBtnPressed();
        });

        this.playWinWI.sprite = this.normalPlayWinBG;
        // Play buttons start disabled until a stake, a previous bet or a reset response turns them
        // on.
        this.EnablePlayButton(ButtonType.CLEAR, false);
        this.EnablePlayButton(ButtonType.DOUBLE, false);
        this.EnablePlayButton(ButtonType.REPEAT, false);
        this.EnablePlayButton(ButtonType.BET, false);

        this.highlight.SetActive(false);

        this.infoAnimator = this.infoBtn.GetComponent<Animator>();

        // Init chip
        this.curChip = this.selectedChip[0].GetComponent<HoverButton>().chips;
        this.selectedChip[0].GetComponent<HoverButton>().SelectChip(this.curChip);

        //Init Random
        this.initRandomBetUI(this.secLeftRandom, this.sec2RandBetChips, 6);

        // The outer wheel shows the card value and the mid wheel the suit; both are found by child
        // name, so renaming those children breaks Init.
        this.spinWheelCtrl0 = this.wheel.transform.Find("outerWheel").gameObject;
        this.spinScriptCS0 = (SpinWheelnew)this.spinWheelCtrl0.GetComponent(typeof(SpinWheelnew));
        this.spinWheelCtrl1 = this.wheel.transform.Find("midWheel").gameObject;
        this.spinScriptCS1 = (SpinWheelnew)this.spinWheelCtrl1.GetComponent(typeof(SpinWheelnew));

        this.InitBettingPanel();

        // One win dialog is created per Init and parented under the bet-slot layer, with its scale
        // set back to one after reparenting.
        this.winDialog = Instantiate(this.winDialogPrefab);
        this.winDialog.GetComponent<WinDialog>().EnableDialog(false);
        this.winDialog.transform.SetParent(this.betSlotInfoLayer.transform);
        this.winDialog.transform.localScale = new Vector3(1f, 1f, 1f);

        this.windialog2X.GetComponent<Windialog2X>().EnableDialog(false);
        this.scoreCadAnim.SetActive(false);

        DisableInputFields();
    }

    /// <summary>
    /// Builds the 52 card buttons in four suit blocks of 13. Each name is the suit digit followed
    /// by the value index, so suit 0 runs "00" to "012" and suit 3 runs "30" to "312". These names
    /// are the seat keys used everywhere else and share the lucky number's format, which is how
    /// GameObject.Find(number) reaches the winning button. Values 10 to 12 give three-character
    /// names, the case the parsers handle with their length-3 branch.
    /// </summary>
    private void InitBettingPanel()
    {
        for (int k = 0; k < 13; k++)
        {
            string name_ = "0" + k;

            GameObject go = Instantiate(buttonPrefab, betButtonContainer);
            go.name = name_;

            go.GetComponent<Button52C>().DisableInputField();
            go.GetComponent<Button52C>().suiteImg.sprite = CardSuiteI[0];
            go.GetComponent<Button52C>().valueTxt.text = cardName(k);

            go.GetComponent<Button52C>().valueChipG.SetActive(false);
        }

        for (int k = 0; k < 13; k++)
        {
            string name_ = "1" + k;

            GameObject go = Instantiate(buttonPrefab, betButtonContainer);
            go.name = name_;

            go.GetComponent<Button52C>().DisableInputField();
            go.GetComponent<Button52C>().suiteImg.sprite = CardSuiteI[1];
            go.GetComponent<Button52C>().valueTxt.text = cardName(k);

            go.GetComponent<Button52C>().valueChipG.SetActive(false);
        }

        for (int k = 0; k < 13; k++)
        {
            string name_ = "2" + k;

            GameObject go = Instantiate(buttonPrefab, betButtonContainer);
            go.name = name_;

            go.GetComponent<Button52C>().DisableInputField();
            go.GetComponent<Button52C>().suiteImg.sprite = CardSuiteI[2];
            go.GetComponent<Button52C>().valueTxt.text = cardName(k);

            go.GetComponent<Button52C>().valueChipG.SetActive(false);
        }

        for (int k = 0; k < 13; k++)
        {
            string name_ = "3" + k;

            GameObject go = Instantiate(buttonPrefab, betButtonContainer);
            go.name = name_;

            go.GetComponent<Button52C>().DisableInputField();
            go.GetComponent<Button52C>().suiteImg.sprite = CardSuiteI[3];
            go.GetComponent<Button52C>().valueTxt.text = cardName(k);

            go.GetComponent<Button52C>().valueChipG.SetActive(false);
        }
    }
    /// <summary>
    /// Turns a 0-based value index into its label: 0 gives "A", 10 to 12 give "J", "Q" and "K", and
    /// any other index gives index plus one, so 4 gives "5" and 9 gives "10"; the result matches
    /// CardValueI.
    /// </summary>
    private string cardName(int i)
    {
        string cardText = string.Empty;
        switch (i)
        {
            case 0:
                cardText = "A";
                break;
            case 10:
                cardText = "J";
                break;
            case 11:
                cardText = "Q";
                break;
            case 12:
                cardText = "K";
                break;
            default:
                cardText = (i + 1).ToString();
                break;
        }
        return cardText;
    }
    /// <summary>
    /// Shows a result string whose first character is the suit index and whose rest is the value
    /// index. "05" gives suit 0 with value 5, shown as "6"; "312" takes the length-3 branch, reads
    /// "12" and shows "K" of suit 3. An empty string hides both the text and the suit image
    /// instead.
    /// </summary>
    public void UpdateResult(string number)
    {
        if (number != string.Empty)
        {
            this.Result.GetChild(0).GetComponent<Text>().enabled = true;
            this.Result.GetChild(1).GetComponent<Image>().enabled = true;
            // Parsed from one digit first and replaced when the string has three characters, so
            // two-digit values are read whole.
            int cardValue = int.Parse(number.Substring(1, 1));
            int cardSuite = int.Parse(number.Substring(0, 1));
            if (number.Length == 3)
            {
                cardValue = int.Parse(number.Substring(1, 2));
            }
            this.Result.GetChild(0).GetComponent<Text>().text = this.CardValueI[cardValue];
            this.Result.GetChild(1).GetComponent<Image>().sprite = CardSuiteI[cardSuite];
        }
        else
        {
            this.Result.GetChild(0).GetComponent<Text>().enabled = false;
            this.Result.GetChild(1).GetComponent<Image>().enabled = false;
        }
    }
    /// <summary>
    /// Hooks each random-bet button to RandBet with its own seat count. The count is copied into a
    /// local inside the loop so each lambda keeps its own value rather than sharing the loop
    /// variable. secRandBetChips must have at least as many entries as randButtons.
    /// </summary>
    void initRandomBetUI(Button[] randButtons, int[] secRandBetChips, int section)
    {
        for (int i = 0; i < randButtons.Length; i++)
        {
            int randomChip = secRandBetChips[i];
            randButtons[i].onClick.AddListener(() =>
            {
                RandBet(section, randomChip);
            });
        }
    }

    public void ClearGroupButtonValue()
    {
        foreach (GroupBtn52C btn in FindObjectsOfType<GroupBtn52C>())
        {
            btn.clearV();
        }
    }

    public void UpdateTotalBalanceGroup()
    {
        foreach (GroupBtn52C btn in FindObjectsOfType<GroupBtn52C>())
        {
            btn.UpdateTotalAmount();
        }
    }

    /// <summary>
    /// Pushes a balance to the shared UIManager display and to this screen's label;
    /// GameController's balance is not changed here.
    /// </summary>
    public void UpdateBalance(int data)
    {
        UIManager.Instance.UpdateBalance(data);
        this.Balance.text = (data).ToString();
    }

    /// <summary>
    /// Places curChip on random seats of section 6 and picks the alert from the outcome:
    /// RandomBet.FULL shows nothing, while PARTIAL and NONE both show the not-enough-points message
    /// and alert.
    /// </summary>
    public void RandBet(int section, int randomChip)
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        RandomBet randomBetResult = this.GenRandomBet(section, randomChip, OnError);
        bool isBet = false;
        bool isPartialBet = false;
        switch (randomBetResult)
        {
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
        // FULL sets isBet and leaves isPartialBet false, so it is the only outcome
        // that skips this block.
        if (!isBet || isPartialBet)
        {
            Debug.Log("show warning");
            this.UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            UIManager.Instance.alertDialog.SetActive(true);
            UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
        }
    }

    /// <summary>
    /// Shared error callback for the Send* and validation methods: MaxLimitReachedException shows
    /// the limit message, and every other exception is reported as not enough points.
    /// </summary>
    public void OnError(Exception e)
    {

        if (e is MaxLimitReachedException)
        {
            this.UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
            UIManager.Instance.alertDialog.SetActive(true);
            UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText(Constants.MAX_LIMIT_REACHED);
        }
        else
        {
            this.UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            UIManager.Instance.alertDialog.SetActive(true);
            UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
        }
    }

    /// <summary>
    /// Paints every random-bet button with the disabled sprite; their click listeners stay
    /// attached.
    /// </summary>
    public void OnClearLeftRandom()
    {
        foreach (Button btn in this.secLeftRandom)
        {
            btn.GetComponent<Image>().sprite = this.randSpritesDisabled;
        }
    }

    /// <summary>
    /// Looks a seat button up by name; GameObject.Find returns null when no active object has that
    /// name.
    /// </summary>
    public GameObject GetSeatBySeatNo(string seatNo)
    {
        return GameObject.Find(seatNo);
    }

    /// <summary>
    /// Plays the win animation on the object named exactly like the drawn card, so number must
    /// match an active bet button such as "112" or winPanel is null. A positive totalWin also shows
    /// the win message, switches the play-win panel to its won sprite and plays the win sound. In
    /// every case the second blocker is lifted and the close and info buttons become usable again.
    /// </summary>
    public void HighlightWonNumber(string number, int totalWin, int singleWin, int doubleWin, int tripleWin)
    {
        this.singleBetWinChips = 0;

        this.totalBetWinChips = 0;

        string area = number.Substring(0, 1);
        string grpOInTP = number.Substring(1, 1);
        GameObject winPanel = GameObject.Find(number);
        winPanel.GetComponent<Animator>().Play("winButton");

        this.totalBetWinChips = totalWin;
        if (this.totalBetWinChips > 0)
        {
            this.UpdateStatusMsg(Constants.YOU_WIN);
            this.SwitchSpritePlayWin(true);
            AudioManager.Instance.PlayEffects(Effects.WIN_JJ);
            StartCoroutine(winHighLight(totalWin, number));
        }
        if (this.ButtonBlocker2)
        {
            this.ButtonBlocker2.gameObject.SetActive(false);
        }

        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
        this.EnablePlayButton(ButtonType.INFO, true);
    }

    public void SwitchSpritePlayWin(bool b)
    {
        if (b)
        {
            this.playWinWI.sprite = this.wonPlayWinBG;
            this.playWinWI.color = Color.white;
            this.winTxt.color = Color.white;
            this.winTxt.gameObject.SetActive(true);
            this.winNameTxt.color = Color.white;
        }
        else
        {
            this.playWinWI.color = Color.white;
            this.winTxt.color = Color.white;
            this.winNameTxt.color = Color.white;
            this.playWinWI.sprite = this.normalPlayWinBG;
        }
    }

    IEnumerator winHighLight(int totalWin, string number)
    {

        yield return new WaitForSeconds(4f);
        ShowWinDialog();
    }

    /// <summary>
    /// Picks the dialog by powerSpinValue: above 1 shows the 2X dialog with the multiplier,
    /// otherwise the regular dialog gets the total, single and double win amounts and an empty
    /// fourth value. CloseWinDialog is scheduled seven seconds later.
    /// </summary>
    public void ShowWinDialog()
    {

        if (this.powerSpinValue > 1)
        {
            Windialog2X windScript = this.windialog2X.GetComponent<Windialog2X>();
            windScript.SetWinData(totalBetWinChips.ToString(), this.powerSpinValue);
            windScript.EnableDialog(true);
        }
        else
        {
            WinDialog windScript = this.winDialog.GetComponent<WinDialog>();
            windScript.SetWinData(this.totalBetWinChips.ToString(), this.singleBetWinChips.ToString(),
                this.doubleBetWinChips.ToString(), string.Empty);
            windScript.EnableDialog(true);
        }
        Invoke("CloseWinDialog", 7f);
    }

    /// <summary>
    /// Uses the same powerSpinValue test as ShowWinDialog, so it closes the dialog that was opened
    /// as long as powerSpinValue has not changed during the seven seconds.
    /// </summary>
    public void CloseWinDialog()
    {
        if (this.powerSpinValue > 1)
        {
            this.windialog2X.GetComponent<Windialog2X>().EnableDialog(false);
        }
        else
        {
            this.winDialog.GetComponent<WinDialog>().EnableDialog(false);
        }
    }

    /// <summary>
    /// Enabling swaps in the BtnEnabled sprite before making the button interactable; disabling
    /// only clears interactable and leaves the sprite. INFO never changes its sprite.
    /// </summary>
    public void EnablePlayButton(ButtonType bttonType, bool enable)
    {
        switch (bttonType)
        {
            case ButtonType.CLEAR:
                if (enable)
                {
                    this.clearBtn.GetComponent<Image>().sprite = this.BtnEnabled;
                }
                this.clearBtn.interactable = enable;
                break;
            case ButtonType.DOUBLE:
                if (enable)
                {
                    this.doubleUpBtn.GetComponent<Image>().sprite = this.BtnEnabled;
                }
                this.doubleUpBtn.interactable = enable;
                break;
            case ButtonType.INFO:
                this.infoBtn.interactable = enable;
                break;
            case ButtonType.REPEAT:
                if (enable)
                {
                    this.rebetBtn.GetComponent<Image>().sprite = this.BtnEnabled;
                }
                this.rebetBtn.interactable = enable;
                break;
            case ButtonType.BET:
                if (enable)
                {
                    this.betButton.GetComponent<Image>().sprite = this.BtnEnabled;
                }

                this.betButton.interactable = enable;
                break;
            default:
                break;
        }
    }

    public void EnableWinLabel(bool enable)
    {
        this.winTxt.gameObject.SetActive(enable);
    }

    /// <summary>
    /// Sets scoreCadAnim inactive; Highlight calls it after a winning spin.
    /// </summary>
    public void EnableScoreAnim()
    {
        this.scoreCadAnim.SetActive(false);
    }

    public void UpdateNextSpinTxt(string nextSpin)
    {
        this.drawTime.text = nextSpin;
    }

    /// <summary>
    /// Fills history slot index from a result string in the same suit-then-value format as
    /// UpdateResult. A bonus above 1 shows the multiplier badge, with bonus 3 using
    /// powerValSprite[2]; 0 and 1 hide the badge. Empty or null data blanks the slot, and index
    /// must lie inside gamePlayHis.
    /// </summary>
    public void UpdateGamePlayHistory(int index, string data, int bonus, string time)
    {
        if (data != string.Empty && !string.IsNullOrEmpty(data))
        {
            int cardSuitHis = int.Parse(data.Substring(0, 1));
            int cardValueHis = int.Parse(data.Substring(1, 1));
            if (data.Length == 3)
            {
                cardValueHis = int.Parse(data.Substring(1, 2));
            }

            if (this.gamePlayHis.Length > 0)
            {

                this.gamePlayHis[index].GetChild(0).GetChild(0).GetComponent<Text>().text = this.CardValueI[cardValueHis];
                this.gamePlayHis[index].GetChild(0).GetChild(1).GetComponent<Image>().sprite = CardSuiteI[cardSuitHis];
                if (bonus != 1 && bonus != 0)
                {
                    this.gamePlayHis[index].transform.GetChild(1).gameObject.SetActive(true);
                    this.gamePlayHis[index].transform.GetChild(1).GetComponent<Image>().sprite = this.wheel.GetComponent<Wheel52C>().powerValSprite[bonus - 1];
                }
                else
                {
                    this.gamePlayHis[index].transform.GetChild(1).gameObject.SetActive(false);
                }
            }
        }
        else if (this.gamePlayHis.Length > 0)
        {
            this.gamePlayHis[index].GetChild(0).GetChild(0).GetComponent<Text>().text = string.Empty;
            this.gamePlayHis[index].GetChild(0).GetChild(1).GetComponent<Image>().sprite = null;
            this.gamePlayHis[index].transform.GetChild(1).gameObject.SetActive(false);
        }
    }

    public void UpdateWonChips(string chips)
    {
        this.winTxt.text = chips;
    }

    /// <summary>
    /// Leaves text entry on all buttons, then returns the unsubmitted stakes to the balance through
    /// SendClearRequest.
    /// </summary>
    public void ClearBtnPressed()
    {
        DisableInputFields();
        this.SendClearRequest();
    }

    public void RepeatBtnPressed()
    {
        this.SendRebetRequest(this.OnError);
    }

    public void InfoBtnPressed()
    {
        UIManager.Instance.OnInfoPressed();
    }

    /// <summary>
    /// Order matters: SendAllBetRequest reads seatBetDict and snapshots it into previousBet, and
    /// only then does SendClearRequest(true) empty the table. Passing true zeroes inPlay without a
    /// refund, because those chips went into the submitted ticket.
    /// </summary>
    public void BetBtnPressed()
    {
        this.SendAllBetRequest();
        this.SendClearRequest(true);
    }

    public void DoubleBtnPressed()
    {
        this.SendDoubleRequest(this.OnError);
    }

    public void CancelTweens()
    {
        this.wheel.GetComponent<Wheel52C>().CancelTweens();
    }

    public void UpdatePowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue)
    {
        this.wheel.GetComponent<Wheel52C>().ShowPowerModeBeforeSpin(powerSpinValue, powerSpinMode);

    }

    public void UpdatePowerModeAfterSpin(bool powerSpinMode, int powerSpinValue)
    {
        this.wheel.GetComponent<Wheel52C>().ShowPowerModeAfterSpin(powerSpinValue, powerSpinMode);
    }

    public void UpdatePowerModeOnRest(bool powerSpinMode, int powerSpinValue)
    {
        this.wheel.GetComponent<Wheel52C>().ShowPowerModeOnReset(powerSpinValue, powerSpinMode);
    }

    public void UpdatePowerModeOnSpin(int powerSpinValue, bool powerSpinMode)
    {
        this.wheel.GetComponent<Wheel52C>().ScalePowerModeOnSpin(powerSpinValue, powerSpinMode);
    }

    /// <summary>
    /// Every status message also opens the instruction panel, which hides itself three seconds
    /// later.
    /// </summary>
    public void UpdateStatusMsg(string msg)
    {
        txtMsg.text = msg;
        ShowInstructionpanel();
    }

    public void ShowInstructionpanel()
    {
        this.instructionPanel.gameObject.SetActive(true);
        // A new message drops the earlier message's pending hide, so it stays its three seconds.
        CancelInvoke("hideInstruction");
        Invoke("hideInstruction", 3f);
    }

    private void hideInstruction()
    {
        this.instructionPanel.gameObject.SetActive(false);
    }

    public void OnHistoryPressed(bool useDate = false)
    {
        this.infoPanel.GetComponent<InfoPanel>().OnHistoryPressed(useDate);
    }

    public void GameHistoryItemClicked(string ticketId)
    {
        this.infoPanel.GetComponent<InfoPanel>().GHClicked(ticketId);
    }

    public void ResetHighlight()
    {
        this.highlight.GetComponent<HighlightFC>().Reset();
    }

    /// <summary>
    /// Inserts "FC" at the middle of the room id, with the extra character of an odd length going
    /// to the right: "1234" becomes "12FC34" and "12345" becomes "12FC345". Ids shorter than two
    /// characters get "FC" appended, so "7" becomes "7FC".
    /// </summary>
    public void UpdateRoomID(string roomid)
    {
        if (roomid.Length >= 2)
        {
            int i = roomid.Length / 2;
            string roomid1;
            roomid1 = roomid.Substring(0, i);
            string roomid2;
            roomid2 = roomid.Substring(i, roomid.Length - i);
            roomid = roomid1 + "FC" + roomid2;
        }
        else
        {
            roomid += "FC";
        }
        txtRoomID.text = roomid;
    }

    /// <summary>
    /// Formats seconds as mm:ss using integer division before Floor: 75 gives "01" and "15", shown
    /// as "01:15". The first string holds the minutes. The raw second count also drives the shared
    /// image timer.
    /// </summary>
    public void UpdateTimer(int sec)
    {
        string mm = Mathf.Floor((sec / 60)).ToString("00");
        string ss = Mathf.Floor((sec % 60)).ToString("00");
        //Separate minutes from seconds.
        txtTimer.text = mm + ":" + ss;//Insert the two into the clock text.
        Timer.Instance.updateImageTimer(sec);
    }

    public void UpdateInPlayChips(int inp)
    {
        this.txtInPlay.text = Convert.ToString(inp);
    }

    /// <summary>
    /// Shows the message for the current state: STOP_BETTING raises the blockers with the
    /// no-more-play text, COUNTDOWN lowers them, shows the place-chips text and plays its cue.
    /// Other states change nothing.
    /// </summary>
    public void UpdateMsg()
    {
        switch (this.gameState)
        {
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

    /// <summary>
    /// Raises or lowers the header blocker and both screen blockers together; the second blocker is
    /// optional and skipped when unassigned.
    /// </summary>
    public void EnableBlocker(bool enabled)
    {
        UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(enabled);
        this.ButtonBlocker.gameObject.SetActive(enabled);
        if (this.ButtonBlocker2)
        {
            this.ButtonBlocker2.gameObject.SetActive(enabled);
        }
    }

    /// <summary>
    /// Clears every bet button's display, then sums the seatBetDict stakes of those buttons; a sum
    /// of zero or less disables clear and double. Called through Clear the dictionary is already
    /// empty, so they are always disabled; called from UpdateResetResponse the dictionary still
    /// holds last round's stakes, so they can stay on. INFO is turned off only when timeOver is
    /// true.
    /// </summary>
    public void ClrAction(bool timeOver = false)
    {
        int totalPoints = 0;
        foreach (Button52C btn in betButtons)
        {
            btn.clear(timeOver);
            if (this.seatBetDict.ContainsKey(btn.seat))
            {
                totalPoints = totalPoints + this.seatBetDict[btn.seat];
            }
        }
        if (totalPoints <= 0)
        {
            this.EnablePlayButton(ButtonType.CLEAR, false);
            this.EnablePlayButton(ButtonType.DOUBLE, false);

        }

        if (timeOver)
        {
            this.EnablePlayButton(ButtonType.INFO, false);
        }
        else
        {
            EnablePlayButton(ButtonType.INFO, true);
        }
    }

    public void DisablePlay(bool enable)
    {
        foreach (Button52C btn in betButtons)
        {
            btn.clearPlay(enable);
        }

        foreach (GroupBtn52C btn in grpBetButtons)
        {
            btn.clearPlay(enable);
        }
    }

    /// <summary>
    /// Applies a deduction of data chips to the local balance. If the balance covers it, it is
    /// taken directly. If only balance plus inPlay covers it during COUNTDOWN, an alert is shown,
    /// SendClearRequest refunds the table stakes and the deduction follows: balance 40, inPlay 30
    /// and data 60 give 70 after the refund and 10 after. If even that falls short, or betting is
    /// closed, nothing is deducted and no deduction message appears.
    /// </summary>
    public void UpdateAdjustPointResponse(int data)
    {
        if (Aptitude.GameController.Instance.balance >= data)
        {
            Aptitude.GameController.Instance.balance -= data;
        }
        else if (Aptitude.GameController.Instance.balance < data && this.gameState == GameState.COUNTDOWN
            && Aptitude.GameController.Instance.balance + this.inPlay >= data)
        {
            UIManager.Instance.ShowAlertDialog("Insufficient Balance..\nContact admin.");
            this.SendClearRequest();
            Aptitude.GameController.Instance.balance -= data;
        }
        else
        {
            return;
        }
        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        Debug.Log(data);
        this.UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
    }

    /// <summary>
    /// Adds a transferred amount to the local balance and reports it in the status message.
    /// </summary>
    public void UpdateTransferPointResponse(int data)
    {
        Aptitude.GameController.Instance.balance += data;
        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        Debug.Log(data);
        this.UpdateStatusMsg("Rs." + data + " has been added to your balance.");
    }

    /// <summary>
    /// Rebuilds the table from the server's init data. The spin history list is stored by position,
    /// and the entry at position 0 also places both wheels on that card without animation. With 5
    /// seconds or less left, betting closes straight away. The power-spin value falls back to 1
    /// when power mode is off. A new countdown coroutine starts at the end, so this must only run
    /// after Init.
    /// </summary>
    public void UpdateInitResponse(int bal, int inplay,
                    string roomID, int gameTime, string rules, int singleBetLimit,
                    int doubleBetLimit, int tripleBetLimit, bool powerSpinM,
                    int powerSpinV, List<SpinHistory> spinHistory,
                    bool gameStarted, string spinID, string nextSpin)
    {
        this.seatBetDict.Clear();
        this.previousBet.Clear();
        spinHistoryDict.Clear();
        int count_ = 0;

        this.gameTime = gameTime;

        foreach (SpinHistory sh in spinHistory)
        {

            string luckyno_ = sh.luckyNo;

            this.spinHistoryDict.Add(count_, sh);

            if (count_ == 0)
            {
                // Same parsing as UpdateResult: first digit is the suit, the rest the value, with
                // three-character numbers carrying a two-digit value.
                int cardValue = Convert.ToInt32(luckyno_.Substring(1, 1));
                int cardSuite = Convert.ToInt32(luckyno_.Substring(0, 1));
                if (luckyno_.Length == 3)
                {
                    cardValue = Convert.ToInt32(luckyno_.Substring(1, 2));
                }

                this.spinScriptCS0.temp = cardValue;
                this.spinScriptCS1.temp = cardSuite;

                this.spinScriptCS0.startRotationImmediate(cardValue.ToString(), 1);
                this.spinScriptCS1.startRotationImmediate(cardSuite.ToString(), 2);
            }
            count_++;
        }
        this.ShowSpinHistory();

        // Five seconds is the same boundary at which StartCountdown closes betting.
        if (gameTime <= 5)
        {
            this.gameState = GameState.STOP_BETTING;
            this.DisableUI();
        }
        else
        {
            this.gameState = GameState.COUNTDOWN;
        }
        this.UpdateBalance(bal);
        this.UpdateRoomID(roomID);
        this.UpdateTimer(gameTime);
        this.UpdateInPlayChips(inplay);
        this.UpdateMsg();

        this.powerSpinMode = powerSpinM;

        if (powerSpinMode)
        {
            this.powerSpinValue = powerSpinV;
        }
        else
        {
            powerSpinValue = 1;
        }

        this.UpdatePowerModeBeforeSpin(powerSpinMode, powerSpinValue);
        Aptitude.GameController.Instance.balance = bal;
        this.UpdateBalance(bal);
        UpdateNextSpinTxt(nextSpin);
        UIManager.Instance.UpdateHID(spinID);
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    /// <summary>
    /// Stores power-spin data and history, then waits through WaitForGameOver for the countdown to
    /// reach 0 before spinning. A pending wait is stopped first, so a repeated response replaces
    /// the spin rather than adding a second one.
    /// </summary>
    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, TotalWinAmount totalWinA, List<SpinHistory> spinHistory, int bal, string gID,
        bool powerSpinM, int powerSpinV)
    {
        this.powerSpinValue = powerSpinV;
        this.powerSpinMode = powerSpinM;
        this.UpdateSpinHistory(spinHistory);
        if (waitForGame != null)
        {
            StopCoroutine(waitForGame);
        }
        waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinA.singleWin, totalWinA.doubleWin, totalWinA.tripleWin, hasWin, bal );
        StartCoroutine(waitForGame);
    }

    public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
    {

    }

    /// <summary>
    /// Applies a server bet acknowledgement: UIUpdate writes the seat stake and balance, then
    /// balance and in-play are set again from the same values.
    /// </summary>
    public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
    {
        this.UIUpdate(dt, bal, betInplay);
        Aptitude.GameController.Instance.balance = bal;
        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        this.UpdateInPlayChips(betInplay);
    }

    /// <summary>
    /// Each array element is an object with one key, the seat name, whose value is that seat's
    /// doubled stake; elements must be SFSObject for the cast in the loop. Remove then Add
    /// overwrites whatever the local double wrote.
    /// </summary>
    public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
    {
        if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
        {
            foreach (SFSObject s in seatsChipsDoubeArr)
            {
                string[] keys_ = s.GetKeys();
                string seatNo_ = keys_[0];
                int seatChips_ = s.GetInt(seatNo_);
                this.UpdateChipsOnSeat(seatNo_, seatChips_);
                this.seatBetDict.Remove(seatNo_);
                this.seatBetDict.Add(seatNo_, seatChips_);
            }
        }
        Aptitude.GameController.Instance.balance = bal;
        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        this.UpdateInPlayChips(betInplay);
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
    /// Starts a new round. The old countdown is stopped and a fresh enumerator created, since an
    /// enumerator that has run to its end cannot be restarted. Repeat is offered only if a previous
    /// bet exists. gameState becomes COUNTDOWN and inPlay 0 before SendClearRequest, so that call
    /// refunds nothing and only empties the table. The final stop-then-start runs the new countdown
    /// once.
    /// </summary>
    public void UpdateResetResponse(string roomID, int gameTime, bool powerM, int powerV, string spinID, string nextSpin)
    {
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        countdownTimerCo = StartCountdown();
        Debug.Log(spinID + " new Spin id");
        UIManager.Instance.UpdateHID(spinID);
        if (this.previousBet.Count > 0 || this.previousGroupBet.Count > 0)
        {
            this.EnablePlayButton(ButtonType.REPEAT, true);
        }
        this.gameState = GameState.COUNTDOWN;

        this.gameTime = gameTime;
        this.inPlay = 0;

        if (FirstGame)
        {
            FirstGame = false;
        }

        this.UpdateMsg();
        this.powerSpinMode = powerM;
        this.powerSpinValue = powerV;
        this.UpdatePowerModeOnRest(this.powerSpinMode, this.powerSpinValue);
        // Runs while seatBetDict still holds last round's entries, which are cleared a few steps
        // later.
        this.ClrAction();
        this.UpdateNextSpinTxt(nextSpin);
        this.UpdateRoomID(roomID);
        this.UpdateTimer(gameTime);
        Aptitude.GameController.Instance.lagProcessed = false;
        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
        seatBetDict.Clear();
        UIManager.Instance.CloseWinDialog();
        UpdateInPlayChips(inPlay);
        SendClearRequest();
        UpdateTimer(gameTime);
        StopCoroutine(countdownTimerCo);
        StartCoroutine(countdownTimerCo);
    }

    public void UpdateHistoryResponse(string cmd, SFSObject obj)
    {
    }

    /// <summary>
    /// A ticket id of "0" marks a failed save; any other id is shown in the message and, with
    /// printing on, a bet slip is printed from ticketData. The balance is replaced with the server
    /// value either way.
    /// </summary>
    public void UpdateBetSavedResponse(GameHistory ticketData, int balance, string ticketID, string nextSpinHis)
    {
        if (ticketID == "0")
        {
            this.UpdateStatusMsg(Constants.TICKET_SAVED_FAILED);
        }
        else
        {
            this.UpdateStatusMsg(Constants.TICKET_SAVED + ticketID);
            if (UIManager.Instance.Print)
            {
                UIManager.Instance.printJob.CreateData(ticketData, PrinterJob.PrintType.BETSAVED);
            }

        }
        this.UpdateBalance(balance);
    }

    /// <summary>
    /// A ticket id of "0" counts as an invalid claim and leaves the balance alone. Otherwise the
    /// balance comes from the server and, with both print and claim-print on, a slip is printed for
    /// every history entry carrying that ticket id. The history panel reloads whenever it is open.
    /// </summary>
    public void UpdateClaimTicketResponse(string ticketID, int bal)
    {
        if (ticketID == "0")
        {
            this.UpdateStatusMsg(Constants.INVALID_CLAIM);
        }
        else
        {
            Aptitude.GameController.Instance.balance = bal;
            this.UpdateBalance(bal);
            this.UpdateStatusMsg(Constants.TICKET_CLAIMED);
            if (UIManager.Instance.Print && UIManager.Instance.claimPrint)
            {
                foreach (GameHistory g in Aptitude.GameController.Instance.gameHistory)
                {
                    if (g.ticketId.ToString() == ticketID)
                    {
                        UIManager.Instance.printJob.CreateData(g, PrinterJob.PrintType.CLAIM);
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
    /// On success, updates the balance, reloads an open history panel and, with cancel printing on,
    /// prints every history entry whose ticket id equals tid. On
    /// either outcome the last MultiBet whose ticketID equals tid is removed from multiBetHistory;
    /// when none matches, mb stays null.
    /// </summary>
    public void UpdateDeleteResponse(string tid, int balance)
    {
        if (tid == "0")
        {
            this.UpdateStatusMsg(Constants.TICKET_CANCEL_FAILED);
        }
        else
        {
            Aptitude.GameController.Instance.balance = balance;
            this.UpdateBalance(balance);
            this.UpdateStatusMsg(Constants.TICKET_CANCELED);
            if (UIManager.Instance.infoPanel.activeSelf)
            {
                UIManager.Instance.OnHistoryPressed(true);
            }
            if (UIManager.Instance.Print && UIManager.Instance.cancelPrint)
            {
                foreach (GameHistory g in Aptitude.GameController.Instance.gameHistory)
                {
                    if (g.ticketId.ToString() == tid)
                    {
                        UIManager.Instance.printJob.CreateData(g, PrinterJob.PrintType.CANCEL);
                    }
                }
            }
        }
        Debug.Log(balance);
        Debug.Log(tid + " delete ticket");
        MultiBet mb = null;
        foreach (MultiBet multiBet in Aptitude.GameController.Instance.multiBetHistory)
        {
            if (multiBet.ticketID == tid)
            {
                mb = multiBet;
            }
        }
        Aptitude.GameController.Instance.multiBetHistory.Remove(mb);
    }

    /// <summary>
    /// Each element carries a seat name under "seat" and its stake under "bet"; both overwrite the
    /// local display and seatBetDict, and balance and in-play come from the server.
    /// </summary>
    public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
    {
        if (seatsChipsArr != null && seatsChipsArr.Count > 0)
        {
            foreach (SFSObject seatObj in seatsChipsArr)
            {
                string seatNo_ = seatObj.GetText("seat");
                int seatChips_ = seatObj.GetInt("bet");
                this.UpdateChipsOnSeat(seatNo_, seatChips_);
                this.seatBetDict.Remove(seatNo_);
                this.seatBetDict.Add(seatNo_, seatChips_);
            }
        }
        Aptitude.GameController.Instance.balance = bal;
        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        this.UpdateInPlayChips(betInplay);
    }

    /// <summary>
    /// lastBet is the stake left on seatNo after a single undo. Zero or less clears the seat's
    /// display and drops it from seatBetDict; a positive value overwrites the entry and is shown
    /// through OnUndo. The balance label is refreshed from the local balance, not from bal.
    /// </summary>
    public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
    {
        if (lastBet <= 0)
        {
            this.revertUISelectionSystem(seatNo);
        }
        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        this.UpdateInPlayChips(betInplay);

        if (this.seatBetDict.ContainsKey(seatNo) && lastBet <= 0)
        {
            this.seatBetDict.Remove(seatNo);
        }
        if (lastBet > 0)
        {
            this.seatBetDict.Remove(seatNo);
            this.seatBetDict.Add(seatNo, lastBet);
            this.OnUndo(seatNo, lastBet);
        }
    }

    /// <summary>
    /// Same seat and bet format as the rebet response, followed by a refresh of the group info
    /// panel.
    /// </summary>
    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
    {
        if (bets != null && bets.Count > 0)
        {
            foreach (SFSObject o in bets)
            {
                int amtStake = o.GetInt("bet");
                string seatNo_ = o.GetText("seat");
                this.UpdateChipsOnSeat(seatNo_, amtStake);
                this.seatBetDict.Remove(seatNo_);
                this.seatBetDict.Add(seatNo_, amtStake);
            }
        }
        Aptitude.GameController.Instance.balance = bal;
        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        this.UpdateInPlayChips(betInplay);
        GroupBtnScript.RefreshInfoUI();
    }

    /// <summary>
    /// Seats whose remaining stake is 0 or less are removed and not re-added, so clear, double and
    /// bet switch off once no seat holds a stake.
    /// </summary>
    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {
        if (undobets != null && undobets.Count > 0)
        {
            foreach (SFSObject o in undobets)
            {
                int amtStake = o.GetInt("bet");
                string seatNo_ = o.GetText("seat");
                this.UpdateChipsOnSeat(seatNo_, amtStake);
                this.seatBetDict.Remove(seatNo_);
                if (amtStake > 0)
                {
                    this.seatBetDict.Add(seatNo_, amtStake);
                }
            }
        }
        Aptitude.GameController.Instance.balance = bal;
        Debug.Log("OnExtensionResponse : clrmb Ack..... " + betInplay);
        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        this.UpdateInPlayChips(betInplay);
        GroupBtnScript.RefreshInfoUI();
        if (this.seatBetDict.Count <= 0)
        {
            this.EnablePlayButton(ButtonType.CLEAR, false);
            this.EnablePlayButton(ButtonType.DOUBLE, false);
            this.EnablePlayButton(ButtonType.BET, false);
        }
    }

    /// <summary>
    /// Same seat and bet format as the rebet response; server values overwrite the local stakes.
    /// </summary>
    public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
    {
        if (randomBets != null && randomBets.Count > 0)
        {
            foreach (SFSObject o in randomBets)
            {
                int amtStake = o.GetInt("bet");
                string seatNo_ = o.GetText("seat");
                this.UpdateChipsOnSeat(seatNo_, amtStake);

                this.seatBetDict.Remove(seatNo_);
                this.seatBetDict.Add(seatNo_, amtStake);
            }
        }
        Aptitude.GameController.Instance.balance = bal;
        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        this.UpdateInPlayChips(betInplay);
    }

    public void UpdatePaySlipResponse(string cmd, SFSObject obj)
    {
    }

    public void UpdateBetResponse(int bal, int betInplay)
    {

    }

    /// <summary>
    /// Passing false raises the blockers without a status message.
    /// </summary>
    public void UpdateStopBettingResponse()
    {
        this.DisableUI(false);
    }
    public void UpdateBetNotSavedResponse()
    {
    }

    /// <summary>
    /// Ticks once per second while time is left and the round is open or closing. At 15 it plays
    /// the last-chance cue. At 5 it refunds all unsubmitted stakes: inPlay returns to the balance,
    /// seatBetDict empties and the table display clears; stakes already sent with the bet button
    /// were zeroed from inPlay then and are not refunded. From 5 down the state is STOP_BETTING,
    /// and at 0 it becomes STOP_COUNTDOWN, which ends the loop.
    /// </summary>
    public IEnumerator StartCountdown()
    {
        while (this.gameTime > 0 && (this.gameState == GameState.STOP_BETTING || this.gameState == GameState.COUNTDOWN))
        {
            yield return new WaitForSeconds(1f);
            this.UpdateGameTimer(1, false);
            this.UpdateTimer(this.gameTime);
            // Thresholds are tested after the decrement, so a round starting at 20 fires the cue
            // on the fifth tick.
            if (gameTime == 15)
            {
                AudioManager.Instance.PlayEffects(Effects.FINAL_CHANCE);
                this.UpdateStatusMsg(Constants.LAST_CHANCE);
            }
            if (this.gameTime == 5)
            {
                Aptitude.GameController.Instance.balance += this.inPlay;
                this.seatBetDict.Clear();
                this.inPlay = 0;
                UpdateInPlayChips(this.inPlay);
                UpdateBalance(Aptitude.GameController.Instance.balance);
                this.Clear(true);
                AudioManager.Instance.PlayEffects(Effects.NO_MORE_BET);

                this.UpdateStatusMsg(Constants.NO_MORE_PLAY);
            }
            if (this.gameTime <= 5)
            {
                this.gameState = GameState.STOP_BETTING;
            }
            if (this.gameTime <= 0)
            {
                this.gameState = GameState.STOP_COUNTDOWN;
            }
        }
    }

    /// <summary>
    /// Subtracts seconds from gameTime and clamps at 0, so the greater-than-zero tests in
    /// StartCountdown and WaitForGameOver always end.
    /// </summary>
    public void UpdateGameTimer(int seconds, bool hideTimer)
    {
        lock (this.lock_)
        {
            this.gameTime -= seconds;
            if (this.gameTime < 0)
            {
                this.gameTime = 0;
            }
        }
    }

    /// <summary>
    /// Adds one curChip to a seat locally: validate, move the chip from balance to inPlay, then
    /// raise the seat stake. Seat "05" holding 10 with curChip 5 ends at 15. Nothing goes to the
    /// server here; the stake travels when SendAllBetRequest submits seatBetDict.
    /// </summary>
    public void SendBetRequest(string seat, Action<Exception> onError)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {
            try
            {
                int chipValue_ = this.curChip;

                // Throws before any balance or stake change, so a refused chip leaves every value
                // as it was and only onError runs.
                this.ValidateSingleBet(chipValue_, seat);

                this.inPlay += chipValue_;
                Aptitude.GameController.Instance.balance -= chipValue_;
                this.UpdateBalance(Aptitude.GameController.Instance.balance);
                this.UpdateInPlayChips(inPlay);

                int currentBet = 0;
                if (this.seatBetDict.ContainsKey(seat))
                {
                    currentBet = this.seatBetDict[seat];
                }
                currentBet = currentBet + chipValue_;
                this.seatBetDict[seat] = currentBet;

                this.UpdateChipsOnSeat(seat, currentBet);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Sets a seat to an exact stake instead of adding to it: the old stake is refunded from inPlay
    /// to the balance and the new one charged, so a seat going from 20 to 50 costs a net 30.
    /// </summary>
    public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {
            try
            {
                this.ValidateSingleBet(currentBet - (this.seatBetDict.ContainsKey(seat) ? this.seatBetDict[seat] : 0), seat);

                if (this.seatBetDict.ContainsKey(seat))
                {
                    // Only a seat that already held a stake gets a refund; a new seat is simply
                    // charged.
                    this.inPlay -= this.seatBetDict[seat];
                    Aptitude.GameController.Instance.balance += this.seatBetDict[seat];
                }

                // set new bet value
                this.inPlay += currentBet;
                Aptitude.GameController.Instance.balance -= currentBet;
                this.UpdateBalance(Aptitude.GameController.Instance.balance);
                this.UpdateInPlayChips(inPlay);

                this.seatBetDict[seat] = currentBet;
                this.UpdateChipsOnSeat(seat, currentBet);
            }

            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Group counterpart of the single-chip bet: the chip goes into groupBetDict under seat, and
    /// the display is updated on the object named GroupName.
    /// </summary>
    public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        if (this.gameState == GameState.COUNTDOWN)
        {
            try
            {
                int chipValue_ = this.curChip;

                this.ValidateSingleBet(this.curChip, seat, true);
                this.inPlay += chipValue_;
                Aptitude.GameController.Instance.balance -= chipValue_;
                this.UpdateBalance(Aptitude.GameController.Instance.balance);
                this.UpdateInPlayChips(inPlay);

                int currentBet = 0;
                if (this.groupBetDict.ContainsKey(seat))
                {
                    currentBet = this.groupBetDict[seat];
                }
                currentBet = currentBet + chipValue_;
                this.groupBetDict[seat] = currentBet;
                this.UpdateChipsOnSeat(GroupName, currentBet);

            }
            catch (Exception e)
            {
                Debug.Log("single Bet request" + e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Checks through ValidateMultiBet that one curChip fits on every seat of a row or column, then
    /// looks up the group button named name, which must exist, adds curChip to each of its seats
    /// and charges them together; any exception goes to onError.
    /// </summary>
    public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {
            try
            {
                int betStake = 0;

                int chipValue_ = this.curChip;

                this.ValidateMultiBet(section, row, tab, name);
                GroupBtn52C gBtn = GameObject.Find(name).GetComponent<GroupBtn52C>();
                gBtn.chipValueHistory.Add(this.curChip);
                foreach (string seat in gBtn.ConnectButtons)
                {
                    chipValue_ = this.curChip;
                    if (this.seatBetDict.ContainsKey(seat))
                    {
                        chipValue_ += this.seatBetDict[seat];
                    }
                    this.UpdateChipsOnSeat(seat, chipValue_);
                    this.seatBetDict[seat] = chipValue_;
                    betStake += this.curChip;
                }
                Aptitude.GameController.Instance.balance -= betStake;
                this.inPlay += betStake;
                this.UpdateBalance(Aptitude.GameController.Instance.balance);
                this.UpdateInPlayChips(inPlay);

                this.UpdateTotalBalanceGroup();
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                onError(e);
            }
        }
    }

    /// <summary>
    /// Builds the ticket from the current stakes and sends it as a PRINTER_BET extension request.
    /// Each seat stake becomes its own entry with group_id "FC_GRP1", a one-seat "seats" array and
    /// the "bet" amount; a group stake goes as "FC_GRP" plus its seat count with all its seats, and
    /// is snapshot into previousGroupBet. A non-empty table also snapshots seatBetDict into
    /// previousBet and swaps bet for repeat. An empty table still sends a request
    /// with an empty bets array.
    /// </summary>
    public void SendAllBetRequest()
    {
        ISFSArray betArray = new SFSArray();

        if (this.seatBetDict.Count > 0)
        {
            this.EnablePlayButton(ButtonType.REPEAT, true);
            this.EnablePlayButton(ButtonType.BET, false);
            this.previousBet.Clear();
            foreach (KeyValuePair<string, int> sbd in this.seatBetDict)
            {
                this.previousBet.Add(sbd.Key, sbd.Value);
            }
        }
        Debug.Log(this.seatBetDict.Count + " seat bet count");

        foreach (KeyValuePair<string, int> sbd in this.seatBetDict)
        {
            ISFSObject seatObj = new SFSObject();
            ISFSObject gbet = new SFSObject();
            ISFSArray seatArr = new SFSArray();
            gbet.PutText("group_id", "FC_GRP1");
            seatObj.PutText("seat", sbd.Key);
            seatArr.AddSFSObject(seatObj);
            gbet.PutSFSArray("seats", seatArr);
            gbet.PutInt("bet", sbd.Value);
            betArray.AddSFSObject(gbet);
        }
        if (this.groupBetDict.Count > 0)
        {
            this.previousGroupBet.Clear();
            foreach (KeyValuePair<string, int> sbd in this.groupBetDict)
            {
                this.previousGroupBet.Add(sbd.Key, sbd.Value);
                GroupBtn52C btn = GameObject.Find(sbd.Key).GetComponent<GroupBtn52C>();
                ISFSObject gbet = new SFSObject();
                ISFSArray seatArr = new SFSArray();
                gbet.PutText("group_id", "FC_GRP" + btn.ConnectButtons.Length);
                foreach (string seat in btn.ConnectButtons)
                {
                    ISFSObject seatObj = new SFSObject();
                    seatObj.PutText("seat", seat);
                    seatArr.AddSFSObject(seatObj);
                }
                gbet.PutSFSArray("seats", seatArr);
                gbet.PutInt("bet", sbd.Value);
                betArray.AddSFSObject(gbet);
            }
        }
        SFSObject betObj = new SFSObject();
        betObj.PutSFSArray("bets", betArray);
        betObj.PutUtfString("cmd", "bet");

        Aptitude.SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", betObj);
    }

    /// <summary>
    /// Applies a random bet locally. Seats of the section that already held a stake are emptied
    /// only when betArray has entries, while prevRandBets moves from inPlay back to the balance in
    /// every case. Each new entry is accepted only if its stake stays within the limit chosen by
    /// seat name length: one character uses the single limit, two the double, three the triple.
    /// Accepted stakes replace the seat value and are charged together; any refused entry leads to
    /// the max-limit message.
    /// </summary>
    public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {
            if (betArray.Count > 0)
            {
                foreach (string seatNo in prevBetSeatList)
                {
                    this.seatBetDict.Remove(seatNo);
                    UpdateChipsOnSeat(seatNo, 0);
                }
            }
            ISFSObject payload = new SFSObject();
            payload.PutSFSArray("bets", betArray);
            payload.PutInt("section", section);
            payload.PutInt("tab_index", tripleBetTabIndex);
            payload.PutUtfString("cmd", "randomBet");

            Aptitude.GameController.Instance.balance += prevRandBets;
            this.inPlay -= prevRandBets;

            int currBals = 0;
            bool betLimitReached = false;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject o in betArray)
                {
                    bool individualBetLimitReach = false;
                    int amtStake = o.GetInt("bet");
                    string seatNo = o.GetText("seat");
                    switch (seatNo.Length)
                    {
                        case 1:
                            if (amtStake > Aptitude.GameController.Instance.singleBetLimit)
                            {
                                individualBetLimitReach = true;
                            }
                            break;
                        case 2:
                            if (amtStake > Aptitude.GameController.Instance.doubleBetLimit)
                            {
                                individualBetLimitReach = true;
                            }
                            break;
                        case 3:
                            if (amtStake > Aptitude.GameController.Instance.tripleBetLimit)
                            {
                                individualBetLimitReach = true;
                            }
                            break;
                    }
                    if (!individualBetLimitReach)
                    {
                        this.seatBetDict[seatNo] = amtStake;
                        this.UpdateChipsOnSeat(seatNo, amtStake);
                        currBals = currBals + amtStake;
                    }
                    else
                    {
                        betLimitReached = individualBetLimitReach;
                    }
                }
            }
            Aptitude.GameController.Instance.balance -= currBals;
            this.inPlay += currBals;

            this.UpdateBalance(Aptitude.GameController.Instance.balance);
            this.UpdateInPlayChips(inPlay);
            if (betLimitReached)
            {
                UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
            }
        }
    }

    /// <summary>
    /// Only acts during COUNTDOWN. With betClr false the unsubmitted stakes in inPlay go back to
    /// the balance; with betClr true, used right after submitting, inPlay is zeroed without refund
    /// because those chips belong to the ticket. Both paths then empty both stake dictionaries and
    /// the table display through Clear(false).
    /// </summary>
    public void SendClearRequest(bool betClr = false)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {

            ISFSObject payload = new SFSObject();

            payload.PutUtfString("cmd", "clear");

            if (betClr)
            {
                this.inPlay = 0;

                this.UpdateInPlayChips(inPlay);
                this.UpdateBalance(Aptitude.GameController.Instance.balance);
                ClearGroupButtonValue();
            }
            else
            {
                Aptitude.GameController.Instance.balance += this.inPlay;
                this.inPlay = 0;
                this.UpdateInPlayChips(inPlay);
                this.UpdateBalance(Aptitude.GameController.Instance.balance);
                ClearGroupButtonValue();
            }
            this.Clear(false);
        }
    }

    /// <summary>
    /// Undoes the last lastBet chips on one seat: they move from inPlay back to the balance, and a
    /// positive lastBet is subtracted from the seat's entry in groupBetDict or seatBetDict, which
    /// must already hold that key. A seat at 25 with lastBet 5 ends at 20, shown through OnUndo.
    /// Entries that reach 0 stay in the dictionary.
    /// </summary>
    public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
    {
        SFSObject payload = new SFSObject();
        payload.PutText("seatno", seat);
        payload.PutInt("lastbet", lastBet);
        payload.PutUtfString("cmd", "clrsb");

        Aptitude.GameController.Instance.balance += lastBet;
        this.inPlay -= lastBet;

        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        this.UpdateInPlayChips(this.inPlay);

        if (lastBet > 0)
        {
            if (Group)
            {
                int currNetChips = this.groupBetDict[seat];
                Debug.Log(currNetChips + " netCHip" + seat + " " + this.groupBetDict[seat]);
                currNetChips -= lastBet;
                this.groupBetDict[seat] = currNetChips;
                OnUndo(seat, currNetChips);
            }
            else
            {
                int currNetChips = this.seatBetDict[seat];
                currNetChips -= lastBet;
                this.seatBetDict[seat] = currNetChips;
                OnUndo(seat, currNetChips);
            }
        }
    }

    /// <summary>
    /// Undoes a set of chips: each element names a seat and an amount to subtract from seatBetDict,
    /// where the seat must already be a key; the summed amount returns to the balance. Seats
    /// reduced to 0 leave it, so the play buttons switch off once no seat holds a stake.
    /// </summary>
    public void SendUndoGroupBetRequest(ISFSArray betArray)
    {
        SFSObject payload = new SFSObject();
        payload.PutSFSArray("undobets", betArray);
        payload.PutUtfString("cmd", "clrmb");

        int currNetChips;
        int amt = 0;
        if (betArray != null && betArray.Count > 0)
        {
            foreach (SFSObject o in betArray)
            {
                int amtStake = o.GetInt("bet");
                string seatNo = o.GetText("seat");
                amt += amtStake;
                currNetChips = this.seatBetDict[seatNo];
                currNetChips -= amtStake;
                this.seatBetDict[seatNo] = currNetChips;
                if (currNetChips <= 0) this.seatBetDict.Remove(seatNo);
                this.OnUndo(seatNo, currNetChips);
            }
        }

        Aptitude.GameController.Instance.balance += amt;
        this.inPlay -= amt;

        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        this.UpdateInPlayChips(this.inPlay);
        GroupBtnScript.RefreshInfoUI();
        if (this.seatBetDict.Count <= 0)
        {
            this.EnablePlayButton(ButtonType.CLEAR, false);
            this.EnablePlayButton(ButtonType.DOUBLE, false);
            this.EnablePlayButton(ButtonType.BET, false);
        }
    }

    /// <summary>
    /// Doubles as many stakes as the balance allows, seat stakes first and group stakes after. The
    /// running total of stakes is compared with the balance after each one, and every stake whose
    /// running total fits is doubled. Balance 30 with stakes 10, 15 and 10 gives running totals 10,
    /// 25 and 35, so the first two double and 25 is charged. The order follows dictionary
    /// enumeration, and when the full total exceeds the balance the not-enough-points message
    /// appears after the affordable stakes are doubled.
    /// </summary>
    public void SendDoubleRequest(Action<Exception> onError)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {
            try
            {
                ValidateDoubleBet();

                SFSObject payload = new SFSObject();
                payload.PutUtfString("cmd", "double");

                int chipsRequired = 0;
                // which wagers we can actually double
                List<string> affectedSeats = new List<string>();
                foreach (KeyValuePair<string, int> kvp in this.seatBetDict)
                {
                    chipsRequired += kvp.Value;
                    if (chipsRequired <= Aptitude.GameController.Instance.balance)
                    {
                        affectedSeats.Add(kvp.Key);
                    }
                }
                foreach (KeyValuePair<string, int> kvp in this.groupBetDict)
                {
                    chipsRequired += kvp.Value;
                    if (chipsRequired <= Aptitude.GameController.Instance.balance)
                    {
                        affectedSeats.Add(kvp.Key);
                    }
                }
                Debug.Log("chipsRequired after: " + chipsRequired);
                int betDebit = 0;
                bool doubleSeatLimitReach = false;
                foreach (string seatNo in affectedSeats)
                {
                    // single wager is doubled
                    bool folllowThrough = true;
                    int seatBet_ = 0;
                    if (this.seatBetDict.ContainsKey(seatNo))
                    {
                        seatBet_ = this.seatBetDict[seatNo];
                    }
                    else
                    {
                        seatBet_ = this.groupBetDict[seatNo];
                    }
                    int doubleBetAmt_ = seatBet_ * 2;

                    Debug.Log("doubledChips: " + doubleBetAmt_ + ",tripleBetLimit: " + Aptitude.GameController.Instance.tripleBetLimit);
                    // Every doubled amount, seat or group, is compared with singleBetLimit;
                    // a stake that would exceed it stays as it is.
                    if (doubleBetAmt_ > Aptitude.GameController.Instance.singleBetLimit)
                    {
                        folllowThrough = false;
                    }
                    if (folllowThrough)
                    {
                        this.UpdateChipsOnSeat(seatNo, doubleBetAmt_);
                        // A doubled key goes back into groupBetDict only for the eight group keys;
                        // every other key goes into seatBetDict.
                        if (this.isGroupKey(seatNo))
                        {
                            this.groupBetDict[seatNo] = doubleBetAmt_;
                        }
                        else
                        {
                            this.seatBetDict[seatNo] = doubleBetAmt_;
                        }
                        betDebit = betDebit + seatBet_;
                    }
                    else
                    {
                        doubleSeatLimitReach = true;
                    }
                }
                Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + Aptitude.GameController.Instance.balance);
                if (chipsRequired > Aptitude.GameController.Instance.balance)
                {
                    this.UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                }
                if (doubleSeatLimitReach)
                {
                    this.UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                }

                Aptitude.GameController.Instance.balance -= betDebit;
                this.inPlay += betDebit;
                this.UpdateBalance(Aptitude.GameController.Instance.balance);
                this.UpdateInPlayChips(inPlay);
                this.UpdateTotalBalanceGroup();
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }

    /// <summary>
    /// True only for the eight literal keys listed.
    /// </summary>
    bool isGroupKey(string key)
    {
        bool isGrp = false;
        if (key == "AK" || key == "AQ" || key == "AJ" || key == "AH" ||
            key == "AD" || key == "AC" || key == "AS" || key == "AA")
        {
            isGrp = true;
        }
        else
        {
            isGrp = false;
        }
        return isGrp;
    }

    /// <summary>
    /// Replaces the current stakes with the previous round's: every current seat and group stake is
    /// refunded from inPlay to the balance and its display zeroed, then previousBet and
    /// previousGroupBet are applied and their total charged. Current stakes of 30 against a
    /// previous 50 leave the balance 20 lower. seatBetDict is emptied before refilling, while
    /// groupBetDict keeps its zeroed keys.
    /// </summary>
    public void SendRebetRequest(Action<Exception> onError)
    {
        if (this.gameState == GameState.COUNTDOWN)
        {
            try
            {
                int inBet = 0;
                List<string> unitsFromSeat = new List<string>();
                List<string> unitsFromGroup = new List<string>();
                int totalChipValue = 0;

                ValidateRebet();

                foreach (KeyValuePair<string, int> kvp in this.seatBetDict)
                {
                    inBet += kvp.Value;
                    unitsFromSeat.Add(kvp.Key);
                }
                foreach (string seatNo in unitsFromSeat)
                {
                    this.seatBetDict[seatNo] = 0;
                    this.UpdateChipsOnSeat(seatNo, 0);
                }
                //group
                unitsFromGroup = new List<string>();
                foreach (KeyValuePair<string, int> kvp in this.groupBetDict)
                {
                    inBet += kvp.Value;
                    unitsFromGroup.Add(kvp.Key);
                }
                foreach (string seatNo in unitsFromGroup)
                {
                    this.groupBetDict[seatNo] = 0;
                    this.UpdateChipsOnSeat(seatNo, 0);
                }

                Aptitude.GameController.Instance.balance += inBet;
                this.inPlay -= inBet;
                this.seatBetDict.Clear();

                foreach (KeyValuePair<string, int> pbd in this.previousBet)
                {
                    int amt_ = pbd.Value;
                    string seatno_ = pbd.Key;
                    this.UpdateChipsOnSeat(seatno_, amt_);
                    this.seatBetDict[seatno_] = amt_;
                    totalChipValue += amt_;

                }
                foreach (KeyValuePair<string, int> pbd in this.previousGroupBet)
                {
                    int amt_ = pbd.Value;
                    string seatno_ = pbd.Key;
                    this.UpdateChipsOnSeat(seatno_, amt_);
                    this.groupBetDict[seatno_] = amt_;
                    totalChipValue += amt_;
                }

                Aptitude.GameController.Instance.balance -= totalChipValue;
                this.inPlay += totalChipValue;
                UpdateBalance(Aptitude.GameController.Instance.balance);
                this.UpdateInPlayChips(inPlay);
            }
            catch (Exception e)
            {
                onError(e);
            }
        }
    }
    /// <summary>
    /// Two checks in order: the chip alone must fit in the balance, then the chip plus the seat's
    /// current stake in seatBetDict (with groupB, the group's in groupBetDict) must not exceed
    /// singleBetLimit. With limit 100, a seat at 90 and a chip of 20, the proposed 110 throws
    /// MaxLimitReachedException.
    /// </summary>
    public void ValidateSingleBet(int bet, string seat, bool groupB = false)
    {
        int proposedBet_ = bet;
        // check balance
        if (proposedBet_ > Aptitude.GameController.Instance.balance)
        {
            throw new NotEnoughCoinsException();
        }
        // check aggregate is at allowed max
        Dictionary<string, int> stakes = groupB ? this.groupBetDict : this.seatBetDict;
        if (stakes.ContainsKey(seat))
        {
            proposedBet_ += stakes[seat];
        }

        if (proposedBet_ > Aptitude.GameController.Instance.singleBetLimit)
        {
            throw new MaxLimitReachedException();
        }
    }
    /// <summary>
    /// Needs five chips of balance, then validates one chip on each of seats "0" to "9"; the first
    /// failure is rethrown.
    /// </summary>
    private void ValidateOEBet(int section, bool row, int tab, string name)
    {
        int bals_ = curChip * 5;
        if (bals_ > Aptitude.GameController.Instance.balance)
        {
            throw new NotEnoughCoinsException();
        }
        List<string> seatList = new List<string>();
        seatList.Clear();
        for (int i = 0; i < 10; i++)
        {
            string currSeat = null;
            if ((name == "E"))
            {
                currSeat = i.ToString();
                seatList.Add(currSeat);
            }
            else
            {
                currSeat = i.ToString();
                seatList.Add(currSeat);
            }
        }
        foreach (string seatNo in seatList)
        {
            int chipValue_ = this.curChip;
            try
            {
                this.ValidateSingleBet(chipValue_, seatNo);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                throw e;
            }
        }
    }
    /// <summary>
    /// Validates one curChip on each seat of a row or column. A row checks the four seats named i
    /// then tab, so tab 4 gives "04" to "34", and needs four chips of balance; a column checks the
    /// thirteen seats named tab then i, so tab 2 gives "20" to "212", and needs thirteen chips. The
    /// first failing seat's exception is rethrown.
    /// </summary>
    public void ValidateMultiBet(int section, bool row, int tab, string name)
    {
        int multiBetTotalChips;
        string currSeat = null;
        if (row)
        {
            for (int i = 0; i < 4; i++)
            {
                multiBetTotalChips = this.curChip * 4;
                if (multiBetTotalChips > Aptitude.GameController.Instance.balance)
                {
                    throw new NotEnoughCoinsException();
                }
                currSeat = i.ToString() + tab;

                try
                {
                    this.ValidateSingleBet(this.curChip, currSeat);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }
        else
        {
            for (int i = 0; i < 13; i++)
            {
                multiBetTotalChips = this.curChip * 13;
                if (multiBetTotalChips > Aptitude.GameController.Instance.balance)
                {
                    throw new NotEnoughCoinsException();
                }
                currSeat = tab + i.ToString();
                try
                {
                    this.ValidateSingleBet(this.curChip, currSeat);
                }
                catch (Exception e)
                {
                    Debug.Log(e.ToString());
                    throw e;
                }
            }
        }
    }
    /// <summary>
    /// Runs the same seat draw as GenRandomBet without placing anything, to fail early. section
    /// picks a slot list from GameController, where section 3 takes the 100 slots of the current
    /// tab, so tab index 2 gives slots 200 to 299. Stakes already on those slots count as
    /// spendable, randBetChip distinct seats are drawn, and NotEnoughCoinsException is thrown if
    /// not even one curChip fits.
    /// </summary>
    public void ValidateRandBet(int section, int randBetChip)
    {
        List<string> seatList = null;
        List<string> seatNoArray = new List<string>();
        int startIndex = 0;
        int endIndex = 0;
        if (section == 1)
        {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section1Slots.Count;
            seatList = new List<string>(Aptitude.GameController.Instance.section1Slots);
        }
        else if (section == 2)
        {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section2Slots.Count;
            seatList = new List<string>(Aptitude.GameController.Instance.section2Slots);
        }
        else if (section == 3)
        {
            startIndex = Aptitude.GameController.Instance.tripleBetTabIndex * 100;
            endIndex = (Aptitude.GameController.Instance.tripleBetTabIndex + 1) * 100;
            seatList = new List<string>();

            for (int i = startIndex; i < endIndex; i++)
            {
                seatList.Add(Aptitude.GameController.Instance.section3Slots[i]);

            }
        }
        else if (section == 4)
        {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section4Slots.Count;
            seatList = new List<string>(Aptitude.GameController.Instance.section4Slots);
        }
        else if (section == 5)
        {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section5Slots.Count;
            seatList = new List<string>(Aptitude.GameController.Instance.section5Slots);
        }
        else if (section == 6)
        {
            startIndex = 0;
            endIndex = Aptitude.GameController.Instance.section6Slots.Count;
            seatList = new List<string>(Aptitude.GameController.Instance.section6Slots);
        }

        int prevRandBets = 0;
        foreach (string seatNo in seatList)
        {
            if (this.seatBetDict.ContainsKey(seatNo))
            {
                prevRandBets += this.seatBetDict[seatNo];
            }
        }

        for (int j = 0; j < randBetChip; j++)
        {
            // Integer Random.Range excludes its maximum, and each drawn seat is removed, so no
            // seat is picked twice; randBetChip must not exceed the list size.
            int randIdx_ = UnityEngine.Random.Range(0, seatList.Count);
            string randSeatNo_ = seatList[randIdx_];
            seatNoArray.Add(randSeatNo_);
            seatList.Remove(randSeatNo_);
        }
        int proposedAddBet = 0;
        int betCounter = 0;

        foreach (string seatNo_ in seatNoArray)
        {
            proposedAddBet = proposedAddBet + this.curChip;
            // Stakes already in the section count as spendable because a random bet replaces them.
            if (proposedAddBet <= Aptitude.GameController.Instance.balance + prevRandBets)
            {
                betCounter++;
            }
        }
        if (betCounter <= 0)
        {
            throw new NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Uses the same running total as SendDoubleRequest and throws only when not even the first
    /// stake fits in the balance, so an empty table also throws.
    /// </summary>
    public void ValidateDoubleBet()
    {
        int chips = 0;
        List<string> affectedSeats = new List<string>();
        foreach (KeyValuePair<string, int> kvp in this.seatBetDict)
        {
            chips += kvp.Value;
            if (chips <= Aptitude.GameController.Instance.balance)
            {
                affectedSeats.Add(kvp.Key);
            }
        }
        foreach (KeyValuePair<string, int> kvp in this.groupBetDict)
        {
            chips += kvp.Value;
            if (chips <= Aptitude.GameController.Instance.balance)
            {
                affectedSeats.Add(kvp.Key);
            }
        }

        if (affectedSeats.Count <= 0)
        {
            throw new NotEnoughCoinsException();
        }

    }

    /// <summary>
    /// Throws NotEnoughCoinsException when the previous round's seat and group stakes together
    /// exceed the current balance.
    /// </summary>
    public void ValidateRebet()
    {
        int proposedBet_ = 0;
        foreach (KeyValuePair<string, int> kvp in this.seatBetDict)
        {
            proposedBet_ += kvp.Value;
        }
        int prevGameBet_ = 0;
        foreach (KeyValuePair<string, int> kvp in this.previousBet)
        {
            prevGameBet_ += kvp.Value;
        }
        //group bet
        foreach (KeyValuePair<string, int> kvp in this.groupBetDict)
        {
            proposedBet_ += kvp.Value;
        }
        foreach (KeyValuePair<string, int> kvp in this.previousGroupBet)
        {
            prevGameBet_ += kvp.Value;
        }
        if (prevGameBet_ > Aptitude.GameController.Instance.balance + proposedBet_)
        {
            throw new NotEnoughCoinsException();
        }
    }

    //UI update after socket event
    public void UIUpdate(ISFSObject dt, int bal, int betInplay)
    {
        int amtStake = dt.GetInt("bet");
        int section = dt.GetInt("section");
        string seatNo = dt.GetText("seatno");
        Aptitude.GameController.Instance.balance = bal;
        this.UpdateBalance(Aptitude.GameController.Instance.balance);
        this.UpdateInPlayChips(betInplay);

        this.seatBetDict[seatNo] = amtStake;
        if (seatNo.Length == 3)
        {
            String str = System.Convert.ToString(Math.Floor((Convert.ToInt32(seatNo) / 100f)) * 100);
            int tab = Convert.ToInt32(seatNo.Substring(0, 1));

            tripleNumberPanelSwitch tpanel = GameObject.Find("RightPanel").GetComponent<tripleNumberPanelSwitch>();
            GameObject tObject = tpanel.GetTabById(tab);
            UISetup tScript = tObject.transform.Find("InnerFrame/" + seatNo).GetComponent<UISetup>();

            tScript.valueUpdates(amtStake, false);
        }
        else if (GameObject.Find(seatNo).GetComponent<UISetup>())
        {
            UISetup script = GameObject.Find(seatNo).GetComponent<UISetup>();
            script.valueUpdates(amtStake, false);
        }
    }

    /// <summary>
    /// Closes betting on the client: input fields off, state STOP_BETTING, info dialog closed,
    /// every play button and the close button disabled, and the win panel reset. With notification
    /// the state message also raises the blockers; without it the blockers go up silently.
    /// </summary>
    void DisableUI(bool notification = true)
    {
        this.DisableInputFields();
        this.gameState = GameState.STOP_BETTING;
        if (notification)
        {
            this.UpdateMsg();
        }
        else
        {
            this.EnableBlocker(true);
        }

        UIManager.Instance.OnCloseInfoDialog();

        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.INFO, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnablePlayButton(ButtonType.BET, false);

        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(false);
        this.DisablePlay(true);
        this.SwitchSpritePlayWin(false);
        this.EnableWinLabel(false);
    }

    /// <summary>
    /// Rebuilds spinHistoryDict by position from the new list; the display is refreshed later by
    /// ShowSpinHistory at the end of Highlight.
    /// </summary>
    private void UpdateSpinHistory(List<SpinHistory> dt)
    {
        this.spinHistoryDict.Clear();
        int count_ = 0;
        foreach (SpinHistory sh in dt)
        {
            this.spinHistoryDict.Add(count_, sh);
            count_ = count_ + 1;
        }
    }

    string gameTypeID()
    {
        return "FC";
    }

    /// <summary>
    /// Writes every stored result into the gamePlayHis slot of the same index, so the history must
    /// not hold more entries than gamePlayHis.
    /// </summary>
    public void ShowSpinHistory()
    {
        foreach (KeyValuePair<int, SpinHistory> sbd in this.spinHistoryDict)
        {
            string luckyNo_ = sbd.Value.luckyNo;
            string drawTime_ = sbd.Value.drawTime;
            int bonusSpin_ = sbd.Value.bonusSpin;
            this.UpdateGamePlayHistory(sbd.Key, luckyNo_, bonusSpin_, drawTime_);
        }
    }

    /// <summary>
    /// Empties both stake dictionaries before ClrAction runs, so ClrAction finds no stakes; inPlay
    /// and the balance are left untouched.
    /// </summary>
    public void Clear(bool timeOver = false)
    {
        this.seatBetDict.Clear();
        this.groupBetDict.Clear();
        this.ClrAction(timeOver);
    }


    /// <summary>
    /// Polls every frame until StartCountdown has brought gameTime to 0, then shows the win amount
    /// or blanks it, takes the server balance into the balance field and its label, and starts the
    /// wheel.
    /// </summary>
    IEnumerator WaitForGameOver(string lucky, int winAmount, int singleWin, int doubleWin, int tripleWin, bool hasWin, int bal)
    {
        Debug.Log("WaitForGameOver");
        while (this.gameTime > 0)
        {
            yield return null;
        }
        if (hasWin)
        {
            this.UpdateWonChips(winAmount.ToString());
        }
        else
        {
            this.winTxt.text = string.Empty;
        }
        Aptitude.GameController.Instance.balance = bal;
        this.UpdateBalance(bal);
        Debug.Log(Aptitude.GameController.Instance.balance + " balance");
        HighlightReset();
        StartWheelRotation(lucky, winAmount, singleWin, doubleWin, tripleWin);
    }
    private void HighlightReset()
    {
        this.highlight.GetComponent<HighlightFC>().Reset();
    }

    /// <summary>
    /// Blanks the win label and shows win eleven seconds later.
    /// </summary>
    IEnumerator UpdateWin(int win)
    {
        this.winTxt.text = string.Empty;
        yield return new WaitForSeconds(11f);
        this.winTxt.text = win.ToString();
    }

    /// <summary>
    /// Places curChip on chip randomly drawn seats of a section. Once ValidateRandBet passes, the
    /// slot list is rebuilt, existing stakes on it are summed as spendable, and seats are drawn
    /// without repeats. Seats enter the request while the running total stays within balance plus
    /// those stakes. With curChip 10, chip 5, balance 30 and no prior stakes, totals 10 to 50
    /// accept three seats and return PARTIAL; all five fitting returns FULL, none fitting returns
    /// NONE.
    /// </summary>
    public Aptitude.RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
    {
        int proposedAddChips_ = 0;
        ISFSArray betArray = new SFSArray();
        int prevRandBets = 0;
        try
        {
            this.ValidateRandBet(section, chip);

            List<string> seatList = null;
            List<string> seatNoArray = new List<string>();
            int startIndex = 0;
            int endIndex = 0;
            if (section == 1)
            {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section1Slots.Count;
                seatList = new List<string>(Aptitude.GameController.Instance.section1Slots);

            }
            else if (section == 2)
            {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section2Slots.Count;
                seatList = new List<string>(Aptitude.GameController.Instance.section2Slots);
            }
            else if (section == 3)
            {

                startIndex = Aptitude.GameController.Instance.tripleBetTabIndex * 100;
                endIndex = (Aptitude.GameController.Instance.tripleBetTabIndex + 1) * 100;
                seatList = new List<string>();

                for (int i = startIndex; i < endIndex; i++)
                {
                    seatList.Add(Aptitude.GameController.Instance.section3Slots[i]);
                }
            }
            else if (section == 4)
            {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section4Slots.Count;
                seatList = new List<string>(Aptitude.GameController.Instance.section4Slots);
            }
            else if (section == 5)
            {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section5Slots.Count;
                seatList = new List<string>(Aptitude.GameController.Instance.section5Slots);
            }
            else if (section == 6)
            {
                startIndex = 0;
                endIndex = Aptitude.GameController.Instance.section6Slots.Count;
                seatList = new List<string>(Aptitude.GameController.Instance.section6Slots);
            }

            List<string> prevBetSeatList = new List<string>();
            foreach (string seatNo in seatList)
            {
                if (this.seatBetDict.ContainsKey(seatNo))
                {
                    prevRandBets += this.seatBetDict[seatNo];
                    prevBetSeatList.Add(seatNo);
                }
            }

            for (int j = 0; j < chip; j++)
            {
                int randIdx_ = UnityEngine.Random.Range(0, seatList.Count);
                string randSeatNo_ = seatList[randIdx_];
                seatNoArray.Add(randSeatNo_);
                seatList.Remove(randSeatNo_);
            }
            foreach (string seatNo_ in seatNoArray)
            {
                proposedAddChips_ = proposedAddChips_ + this.curChip;
                if (proposedAddChips_ <= Aptitude.GameController.Instance.balance + prevRandBets)
                {
                    ISFSObject bets_ = new SFSObject();
                    bets_.PutText("seat", seatNo_);
                    bets_.PutInt("bet", curChip);
                    betArray.AddSFSObject(bets_);
                }
            }
            this.SendRandomBetRequest(section, betArray, Aptitude.GameController.Instance.tripleBetTabIndex, prevRandBets, prevBetSeatList, proposedAddChips_, prevRandBets);
        }
        catch (Exception e)
        {
            onError(e);
        }
        // Every seat drawn went into the request, or validation threw: then onError has already
        // alerted and proposedAddChips_ is still 0, so FULL is returned and RandBet shows no second
        // alert. (The balance is already charged here, so it cannot be compared again.)
        if (proposedAddChips_ == 0 || betArray.Count == chip)
        {
            return RandomBet.FULL;
        }
        else
        {
            if (betArray.Count > 0)
            {
                return RandomBet.PARTIAL;
            }
            else
            {
                return RandomBet.NONE;
            }
        }
    }

    /// <summary>
    /// Clears the seat's UISetup display when the named object has one; otherwise "50" and "100"
    /// through "900" select an entry of notResBtns, and any other name falls back to entry 0. The
    /// object named seatNo must exist in both cases, because Find runs first.
    /// </summary>
    private void revertUISelectionSystem(string seatNo)
    {
        if (GameObject.Find(seatNo).GetComponent<UISetup>())
        {
            UISetup script = GameObject.Find(seatNo).GetComponent<UISetup>();
            script.clear();
        }
        else
        {
            int groupIndex_ = 0;
            if (seatNo == "50")
            {
                groupIndex_ = 0;
            }
            else if (seatNo == "100")
            {
                groupIndex_ = 1;
            }
            else if (seatNo == "200")
            {
                groupIndex_ = 2;
            }
            else if (seatNo == "300")
            {
                groupIndex_ = 3;
            }
            else if (seatNo == "400")
            {
                groupIndex_ = 4;
            }
            else if (seatNo == "500")
            {
                groupIndex_ = 5;
            }
            else if (seatNo == "600")
            {
                groupIndex_ = 6;
            }
            else if (seatNo == "700")
            {
                groupIndex_ = 7;
            }
            else if (seatNo == "800")
            {
                groupIndex_ = 8;
            }
            else if (seatNo == "900")
            {
                groupIndex_ = 9;
            }
            UISetup script = Aptitude.GameController.Instance.notResBtns[groupIndex_].GetComponent<UISetup>();
            script.clear();
        }
    }

    /// <summary>
    /// Passes the new stake to the seat's Button52C; the named object must exist.
    /// </summary>
    private void OnUndo(string seatNo, int chip)
    {
        if (GameObject.Find(seatNo).GetComponent<Button52C>())
        {
            Button52C script = GameObject.Find(seatNo).GetComponent<Button52C>();
            script.OnUndo(chip);
        }
    }

    /// <summary>
    /// Every stake display change also hides the win label and resets the play-win sprite, so a new
    /// stake clears the last round's win display. The named object must exist.
    /// </summary>
    private void UpdateChipsOnSeat(string seatNo, int chip)
    {
        this.EnableWinLabel(false);
        this.SwitchSpritePlayWin(false);
        if (GameObject.Find(seatNo).GetComponent<Button52C>())
        {
            Button52C script = GameObject.Find(seatNo).GetComponent<Button52C>();
            script.valueUpdates(chip, false);
        }
    }

    private void HandleHistory(ISFSObject dt)
    {
        Debug.Log(dt);
    }
    /// <summary>
    /// Spins the wheels to a result string such as "312": the outer wheel gets value 12 and the mid
    /// wheel suit 3, parsed as in UpdateResult. The result display is hidden first, the centre
    /// wheel plays its bonus animation only when playerBonus is set, and Highlight then runs the
    /// timed reveal.
    /// </summary>
    public void StartWheelRotation(string luckyNo, int totalWon, int single, int doubleW, int triple)
    {
        this.wheel.GetComponent<Wheel52C>().CancelTweens();

        Debug.Log(luckyNo + " : lucky number");

        AudioManager.Instance.wheelSpinSound.Play();

        this.UpdateResult(string.Empty);

        string digits_ = luckyNo.Substring(1, 1);
        int cardValue = int.Parse(digits_);
        if (luckyNo.Length == 3)
        {
            digits_ = luckyNo.Substring(1, 2);
            cardValue = int.Parse(digits_);
        }
        digits_ = luckyNo.Substring(0, 1);
        int cardSuit = int.Parse(digits_);

        this.spinScriptCS0.temp = cardValue;
        this.spinScriptCS1.temp = cardSuit;

        this.spinScriptCS0.startRotation(cardValue.ToString(), 1);
        this.spinScriptCS1.startRotation(cardSuit.ToString(), 2);
        if (Aptitude.GameController.Instance.playerBonus)
        {
            this.wheel.GetComponent<Wheel52C>().StartCenterWheelRotation("2xAnim");
        }
        else
        {
            this.wheel.GetComponent<Wheel52C>().StartCenterWheelRotation("idle");
        }
        StartCoroutine(this.Highlight(luckyNo, string.Empty, string.Empty, totalWon, single, doubleW, triple));

    }

    /// <summary>
    /// Timed reveal after the wheels start. At 5 seconds the highlight is hidden and showResultTxt
    /// schedules the result text 3 seconds later. At 6 seconds the power-mode scale runs and a win
    /// switches the panel sprite. At 8 seconds the winning button is highlighted, the centre wheel
    /// stops, coins fly for a win of 900 or more, and the win label, power mode and history
    /// refresh. StartWheelRotation passes mid and inner empty, so outer alone names the card.
    /// </summary>
    IEnumerator Highlight(string outer, string mid, string inner, int totalWon, int single, int doubleW, int triple)
    {
        yield return new WaitForSeconds(5.0f);

        this.highlight.SetActive(false);
        this.showResultTxt(outer + mid, totalWon);

        yield return new WaitForSeconds(1.0f);

        this.UpdatePowerModeOnSpin(this.powerSpinValue, this.powerSpinMode);

        if (totalWon > 0)
        {
            this.SwitchSpritePlayWin(true);
        }

        yield return new WaitForSeconds(2.0f);

        if (totalWon > 0)
        {
            this.highlight.GetComponent<HighlightFC>().HighLightBG.SetActive(true);
        }
        this.Result.gameObject.SetActive(true);
        HighlightWonNumber(outer + mid + inner, totalWon, single, doubleW, triple);
        this.wheel.GetComponent<Wheel52C>().StopCenterWheelRotation("wheelinneranimationidle");

        if (totalWon >= 900)
        {
            this.wheel.GetComponent<Wheel52C>().ThrowCoins();
        }

        if (totalWon > 0)
        {
            this.EnableScoreAnim();
        }
        this.EnableWinLabel(true);

        this.UpdatePowerModeAfterSpin(this.powerSpinMode, this.powerSpinValue);

        this.ShowSpinHistory();
    }

    /// <summary>
    /// Shows the result three seconds later through RevealResult.
    /// </summary>
    private void showResultTxt(string number, int totalWon)
    {
        StartCoroutine(RevealResult(number));
    }
    IEnumerator RevealResult(string number)
    {
        yield return new WaitForSeconds(3.0f);
        this.UpdateResult(number);
    }

    /// <summary>
    /// Runs UpdateGamePlayHistory for slots 0 to 9 with empty data, then drops every stored result.
    /// </summary>
    public void ClearHistory()
    {
        for (int i = 0; i < 10; i++)
        {
            this.UpdateGamePlayHistory(i, string.Empty, 1, string.Empty);
        }
        this.spinHistoryDict.Clear();
    }

    /// <summary>
    /// Mutes audio and sets STOP_COUNTDOWN, which ends the countdown loop at its next tick and
    /// blocks every Send* stake method.
    /// </summary>
    public void StopGame()
    {
        AudioManager.Instance.Mute(true);
        this.gameState = GameState.STOP_COUNTDOWN;
    }

    /// <summary>
    /// Returns the stake per click to the first chip's value.
    /// </summary>
    public void Reset()
    {
        if (this.selectedChip != null)
        {
            this.curChip = this.selectedChip[0].GetComponent<HoverButton>().chips;
        }
    }

    /// <summary>
    /// Empties history, stakes and the table display, then resets the chip; balance and inPlay are
    /// left as they are.
    /// </summary>
    public void ClearGame()
    {
        this.ClearHistory();
        this.Clear();
        this.Reset();
    }
}
