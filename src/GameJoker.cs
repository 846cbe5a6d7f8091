/*
 * Runs the client side of a betting round on two spinning rings. The player's stakes are kept per
 * seat in seatBetDict and per group button in groupBetDict, and each local bet, clear, double,
 * repeat or random pick moves chips between GameController.Instance.balance and inPlay, then
 * redraws the matching buttons, which are found by name. Init must run first, since it creates the
 * dictionaries, wires the buttons and finds the two wheel scripts. Most Update*Response methods
 * take server replies and overwrite balance, stakes and state; UpdateInitResponse and
 * UpdateResetResponse start StartCountdown, which lowers gameTime each second and closes betting
 * at 5 seconds. UpdateLuckyResponse waits for gameTime to reach zero; then StartWheelRotation
 * spins the rings and the Highlight coroutine shows the result card, history and win dialog on a
 * fixed timeline. Of the Send* methods, only SendAllBetRequest passes a request to SFSConnect; the
 * others change local state only.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using Sfs2X.Entities.Data;
using Sfs2X.Entities;

using System;
using System.Collections.Generic;
using System.Collections;
using Aptitude;
using Sfs2X;

public class GameJoker : MonoBehaviour, GameCentre
{
    /// <summary>
    /// These lists are static, so every GameJoker instance shares them. This class never adds to
    /// them. DisableInputFields, ClrAction and DisablePlay walk them, so a button missing from a
    /// list is skipped by those resets.
    /// </summary>
    public static List<ButtonJJ> betButtons = new List<ButtonJJ>();
    public static List<GroupButtonJJ> grpBetButtons = new List<GroupButtonJJ>();

    /// <summary>
    /// Keyed by position in the server's history list, counting up from 0. ShowSpinHistory uses the
    /// key directly as the gamePlayHis slot index, so the server list must not be longer than that
    /// array.
    /// </summary>
    Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
    /// <summary>
    /// Round phase. SendBetRequest, SendGroupBetRequest, SendBetArrayRequest, SendRandomBetRequest,
    /// SendClearRequest, SendDoubleRequest and SendRebetRequest act only in COUNTDOWN. STOP_BETTING
    /// keeps the countdown running with betting closed, and STOP_COUNTDOWN ends the StartCountdown
    /// loop.
    /// </summary>
    GameState gameState;

    /// <summary>
    /// Guards only the decrement in UpdateGameTimer; every other read and write of gameTime happens
    /// outside it.
    /// </summary>
    readonly object lock_ = new object();

    /// <summary>
    /// Seconds left in the round. UpdateInitResponse and UpdateResetResponse set it from the
    /// server, StartCountdown lowers it by one each second and clamps it at zero, and
    /// WaitForGameOver polls it each frame and starts the spin once it reaches zero.
    /// </summary>
    int gameTime;
    
    [SerializeField] public GameObject betSlotInfoLayer;
    [SerializeField] public Button clearBtn;        // clear all before  bet
    [SerializeField] public Button rebetBtn;        // repeat last bet
    [SerializeField] public Button infoBtn;         // last result
    [SerializeField] public Button doubleUpBtn;     //double betting value
    [SerializeField] public Button betButton;         //BET
    [SerializeField] public Sprite BtnEnabled;
    [SerializeField] public GameObject wheel;
    [SerializeField] public GameObject highlight;
    private Animator infoAnimator;

    [SerializeField] public Text txtInPlay;
    [SerializeField] public Text winTxt;
    [SerializeField] public Text winNameTxt;
    [SerializeField] public Text txtTimer;
    [SerializeField] public Text txtMsg;
    [SerializeField] public Text txtRoomID;
    [SerializeField] public Text drawTime;
    [SerializeField] public Image timerImg;
    [SerializeField] public Image ButtonBlocker;
    [SerializeField] public Image buttonBlocker2;
    [SerializeField] public Transform Result;
    [SerializeField] public GameObject scoreCadAnim;

    [SerializeField] public Transform[] gamePlayHis;
    [SerializeField] public Sprite[] CardSuiteI;
    [SerializeField] public Sprite[] CardValueI;
    [SerializeField] public Sprite normalSprite;
    [SerializeField] public Sprite betSprite;
    [SerializeField] public Sprite winSprite;

    [SerializeField] public Sprite normalPlayWinBG;
    [SerializeField] public Sprite wonPlayWinBG;
    [SerializeField] public Image playWinWI;

    [SerializeField] public InstructionPanel instructionPanel;
    [SerializeField] public Text Balance;

    [SerializeField] public Transform chipHighlight;
    [SerializeField] public GameObject[] selectedChip;

    [SerializeField] public Button[] secLeftRandom;
    /// <summary>
    /// How many seats each random button picks: secLeftRandom[i] picks sec2RandBetChips[i] seats in
    /// section 4, so secLeftRandom must not hold more than four buttons.
    /// </summary>
    private int[] sec2RandBetChips = { 4, 6, 8, 10 };
    [SerializeField] public Sprite randSpritesDisabled;

    /// <summary>
    /// Init fills these from the wheel's children named outerWheel and midWheel. Script 0 follows
    /// the first digit of a result and script 1 the second.
    /// </summary>
    [HideInInspector] public GameObject spinWheelCtrl0, spinWheelCtrl1;
    [HideInInspector] public SpinWheelnew spinScriptCS0, spinScriptCS1;
    [SerializeField] public GameObject infoPanel;
    [SerializeField] public bool FirstGame;
    [SerializeField] public GameObject chipVPrefab;
    [SerializeField] public Transform rowButtonPanel;
    [SerializeField] public Transform columnButtonPanel;
    [SerializeField] public Transform betButtonContainer;
    [SerializeField] public GameObject betChipPrefab;

    [SerializeField]
    public Text currentDate;
    
    [SerializeField]
    public WinDialogJJ winDialogJJ;

    /// <summary>
    /// Maps a seat name to the total chips staked on it this round. Single, array, random, double
    /// and repeat bets write here, while group taps write groupBetDict. previousBet and
    /// previousGroupBet are the copies taken at BET that Repeat restores. Init creates all four.
    /// </summary>
    public Dictionary<string, int> seatBetDict { get ; set ; }
    public Dictionary<string, int> groupBetDict { get; set; }
    public Dictionary<string, int> previousBet { get; set; }
    public Dictionary<string, int> previousGroupBet { get; set; }

    public Text gameVersion;



    /// <summary>
    /// The chip value that one tap adds. Init and Reset set it from the first chip in selectedChip,
    /// and every bet method reads it at call time.
    /// </summary>
    [HideInInspector]
    public int curChip { get; set; }

    /// <summary>
    /// Chips taken out of the balance for this round's stakes. Each local bet subtracts from
    /// GameController.Instance.balance and adds here. A plain clear, the 5-second cutoff and the
    /// refund half of Repeat move chips back. After BET the value is zeroed without a refund.
    /// </summary>
    public int inPlay { get ; set; }
    /// <summary>
    /// Explicit interface member, so callers using GameCentre read and write the same inPlay value.
    /// </summary>
    int GameCentre.inplay { get { return inPlay; } set { inPlay = value; } }
    public int gameTimeR { get { return gameTime; } set { gameTime = value; } }
    public bool powerSpinMode { get; set; }
    public int powerSpinValue { get; set; }
    public int singleBetWinChips { get; set; }
    public int doubleBetWinChips { get; set; }
    public int totalBetWinChips { get; set; }

    private void UpdateGameVersion()
    {
        gameVersion.text = "V " + Application.version;
    }

    /// <summary>
    /// The version label is filled but hidden, and nothing in this class shows it again.
    /// </summary>
    void Start()
    {
        gameVersion.gameObject.SetActive(false);
        UpdateGameVersion();
        FirstGame = true;
        instructionPanel.gameObject.SetActive(false);
    

    }
    /// <summary>
    /// Held so UpdateInitResponse and UpdateResetResponse can stop the running countdown before
    /// starting a new one. Two live countdowns would each subtract a second per tick, so gameTime
    /// would fall twice as fast.
    /// </summary>
    private IEnumerator countdownTimerCo;
    /// <summary>
    /// Held so a new lucky-number response replaces any WaitForGameOver that is still waiting,
    /// instead of spinning the wheel twice.
    /// </summary>
    private IEnumerator waitForGame;
    /// <summary>
    /// Keyboard handling runs only when UIManager reports keyboard input. Input fields are disabled
    /// whenever the focused object has no InputField or nothing is focused. Shortcut keys are read
    /// only during COUNTDOWN while something is focused. The clock label refreshes every frame in
    /// any input mode.
    /// </summary>
    void Update()
    {
        if (UIManager.Instance.inputType == INPUT_TYPE.KEYBOARD) {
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
        // Uses a 12-hour clock with the AM or PM designator and puts the day first in the date
        // part.
        currentDate.text = (DateTime.Now).ToString("dd-MM-yyyy") + " " + (DateTime.Now).ToString("hh:mm:ss tt");
    }

    
    /// <summary>
    /// Handles at most one key per frame because of the else-if chain. Arrow keys look up the
    /// neighbour through Unity's Selectable navigation and call numberSelection on it only if it
    /// carries ButtonJJ. Letter keys and Return reach the same methods as the on-screen buttons,
    /// but without the click sounds that Init's listeners play.
    /// </summary>
    private void UpdateKeyMapping() 
    {
        if (Input.GetKeyUp(KeyCode.LeftArrow)) 
        {
            Selectable leftSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
            if (leftSelectable != null && leftSelectable.GetComponent<ButtonJJ>()) 
            {
                ButtonJJ JJScriptleftSelectable = leftSelectable.GetComponent<ButtonJJ>();
                JJScriptleftSelectable.numberSelection();
            }
        }
        else if (Input.GetKeyUp(KeyCode.RightArrow)) 
        {
            Selectable rightSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
            if (rightSelectable != null && rightSelectable.GetComponent<ButtonJJ>()) 
            {
                ButtonJJ JJScriptrightSelectable = rightSelectable.GetComponent<ButtonJJ>();
                JJScriptrightSelectable.numberSelection();
            }
        }
        else if (Input.GetKeyUp(KeyCode.UpArrow)) 
        {
            Selectable upSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
            if (upSelectable != null && upSelectable.GetComponent<ButtonJJ>()) 
            {
                ButtonJJ JJScriptupSelectable = upSelectable.GetComponent<ButtonJJ>();
                JJScriptupSelectable.numberSelection();
            }
        }
        else if (Input.GetKeyUp(KeyCode.DownArrow)) 
        {
            Selectable downSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
            if (downSelectable != null && downSelectable.GetComponent<ButtonJJ>()) 
            {
                ButtonJJ JJScriptdownSelectable = downSelectable.GetComponent<ButtonJJ>();
                JJScriptdownSelectable.numberSelection();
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
            // Escape first closes an open info panel. Only a press with the panel already hidden
            // leaves the game.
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
    /// Reached from Escape when no info panel is open; the header does the actual exit.
    /// </summary>
    void Quit()
    {
        UIManager.Instance.header.GetComponent<Header>().CloseTripleChance();
    }

    /// <summary>
    /// Calls DisableInputField on every button in the shared betButtons list. Update calls this
    /// whenever keyboard focus leaves an input field.
    /// </summary>
    public void DisableInputFields() 
    {
        foreach (ButtonJJ btn in betButtons) 
        {
            btn.DisableInputField();
        }
    }

    // Init game data
    public void Init(string gID)
    {
        // The dictionaries are created here, so any bet, clear or response method called before
        // Init throws on a null dictionary. Calling Init again replaces them and drops every stake
        // and the saved Repeat snapshots.
        seatBetDict = new Dictionary<string, int>();
        groupBetDict = new Dictionary<string, int>();
        previousBet = new Dictionary<string, int>();
        previousGroupBet = new Dictionary<string, int>();
        HighlightReset();
        EnableWinLabel(false);
        infoPanel.SetActive(false);
        // AddListener appends, so each Init call adds one more handler to every button. After a
        // second Init, one press runs its action twice.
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
        betButton.onClick.AddListener(() =>
        {
            AudioManager.Instance.PlayMusic(Music.BUTTON);
            BetBtnPressed();
        });
        playWinWI.sprite = normalPlayWinBG;
        // Clear, Double, Repeat and Bet start non-interactive; Info keeps whatever state the
        // Inspector gave it.
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnablePlayButton(ButtonType.BET, false);
        // selectedChip must hold at least one element with a HoverButton. Its chip value becomes
        // the starting curChip, and the chip highlight is moved onto it.
        curChip = selectedChip[0].GetComponent<HoverButton>().chips;
        highlight.SetActive(false);
        infoAnimator = infoBtn.GetComponent<Animator>();
        selectedChip[0].GetComponent<HoverButton>().SelectChip(curChip);
        chipHighlight.transform.localPosition = selectedChip[0].transform.localPosition;
                                                  
        // The left random buttons bet in section 4, picking 4, 6, 8 and 10 seats in button order.
        initRandomBetUI(secLeftRandom, sec2RandBetChips, 4);
        // Transform.Find without a path searches direct children only. The wheel object therefore
        // needs children named exactly outerWheel and midWheel, each with a SpinWheelnew script.
        spinWheelCtrl0 = wheel.transform.Find("outerWheel").gameObject;
        spinScriptCS0 = (SpinWheelnew)spinWheelCtrl0.GetComponent(typeof(SpinWheelnew));
        spinWheelCtrl1 = wheel.transform.Find("midWheel").gameObject;
        spinScriptCS1 = (SpinWheelnew)spinWheelCtrl1.GetComponent(typeof(SpinWheelnew));
        // Each row group child gets a chip-value overlay at its centre, with the image hidden and
        // the label empty and white until a stake is drawn. Every child must carry GroupButtonJJ,
        // or the assignment throws.
        for (int i = 0; i < rowButtonPanel.childCount; ++i)
        {
            GameObject valueChip = Instantiate(chipVPrefab, rowButtonPanel.GetChild(i));
            valueChip.transform.localPosition = new Vector3(0, 0);
            rowButtonPanel.GetChild(i).GetComponent<GroupButtonJJ>().valueChipG = valueChip;
            valueChip.GetComponent<Image>().enabled = false;
            valueChip.transform.GetChild(0).GetComponent<Text>().text = "";
            valueChip.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        }

        // Column overlays are offset by (17.5, -7.5) from the button's centre; otherwise they are
        // set up like the row ones.
        for (int i = 0; i < columnButtonPanel.childCount; ++i)
        {
            GameObject valueChip = Instantiate(chipVPrefab, columnButtonPanel.GetChild(i));
            columnButtonPanel.GetChild(i).GetComponent<GroupButtonJJ>().valueChipG = valueChip;
            valueChip.transform.localPosition = new Vector3(17.5f, -7.5f);
            valueChip.GetComponent<Image>().enabled = false;
            valueChip.transform.GetChild(0).GetComponent<Text>().text = "";
            valueChip.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        }

        // Bet-button overlays sit 20 units below the centre and keep the prefab's label colour.
        // Each child must carry ButtonJJ, and its input field is disabled here as well.
        for (int i = 0; i < betButtonContainer.childCount; ++i) {
            GameObject valueChip = Instantiate(chipVPrefab, betButtonContainer.GetChild(i));
            valueChip.transform.localPosition = new Vector3(0,-20);
            betButtonContainer.GetChild(i).GetComponent<ButtonJJ>().valueChipG = valueChip;
            betButtonContainer.GetChild(i).GetComponent<ButtonJJ>().DisableInputField();
            valueChip.GetComponent<Image>().enabled = false;
            valueChip.transform.GetChild(0).GetComponent<Text>().text = "";
        }
        winDialogJJ.EnableDialog(false);
        scoreCadAnim.SetActive(false);
        DisableInputFields();
    }
    /// <summary>
    /// The first character picks the card value sprite and the second picks the suit, so "75" shows
    /// CardValueI[7] with CardSuiteI[5]. A non-empty number needs at least two digit characters,
    /// each a valid index into its array. Otherwise both images are hidden.
    /// </summary>
    public void UpdateResult(string number)
    {

        if (number != "")
        {
            Result.GetChild(0).GetComponent<Image>().enabled = true;
            Result.GetChild(1).GetComponent<Image>().enabled = true;
            int column = int.Parse(number.Substring(0, 1)); 
            int row = int.Parse((number.Substring(1, 1)));
            Result.GetChild(0).GetComponent<Image>().sprite = CardValueI[column];
            Result.GetChild(1).GetComponent<Image>().sprite = CardSuiteI[row];
        }
        else
        {
            Result.GetChild(0).GetComponent<Image>().enabled = false;
            Result.GetChild(1).GetComponent<Image>().enabled = false;
        }
    }

    /// <summary>
    /// Wires button i to RandBet with the given section and secRandBetChips[i] seats, so
    /// secRandBetChips must be at least as long as randButtons.
    /// </summary>
    private void initRandomBetUI(Button[] randButtons, int[] secRandBetChips, int section)
    {
        for (int i = 0; i < randButtons.Length; ++i)
        {
            // The value is copied into a variable scoped to this iteration. A lambda reading
            // secRandBetChips[i] would capture the single loop variable i and see its final value,
            // which lies past the end of the array.
            int randomChip = secRandBetChips[i];
            randButtons[i].onClick.AddListener(() =>
            {
                RandBet(section, randomChip);
            });
        }
    }

    /// <summary>
    /// FindObjectsOfType scans the scene on each call and returns only active objects, so a hidden
    /// group button keeps its value.
    /// </summary>
    public void ClearGroupButtonValue() {
        GroupButtonJJ[] groupJJScript = FindObjectsOfType<GroupButtonJJ>();
        foreach (GroupButtonJJ groupBtnJj in groupJJScript) {
            groupBtnJj.clearV();
        }
    }
    /// <summary>
    /// Uses the same scan as ClearGroupButtonValue. It runs after bets that change several seats,
    /// so each group button recomputes its total.
    /// </summary>
    public void UpdateTotalBalanceGroup() 
    {
        GroupButtonJJ[] groupJJScript = FindObjectsOfType<GroupButtonJJ>();
        foreach (GroupButtonJJ groupBtnJj in groupJJScript) {
            groupBtnJj.UpdateTotalAmount();
        }
    }
    /// <summary>
    /// Only redraws. Both the shared header balance and this game's label show data, but
    /// GameController.Instance.balance is not changed here, so callers assign it first.
    /// </summary>
    public void UpdateBalance(int data)
    {
        UIManager.Instance.UpdateBalance(data);
        Balance.text = "" + data;
    }
 
    #region UIEvents

    /// <summary>
    /// Shows the not-enough-points alert when GenRandomBet reports a partial or empty placement.
    /// When validation throws, OnError has already shown its own alert. In that case GenRandomBet
    /// returns FULL for a non-negative balance, because nothing was totalled, so no second alert
    /// appears.
    /// </summary>
    public void RandBet(int section, int randomChip)
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        RandomBet randomBetResult =  GenRandomBet(section, randomChip, OnError);
        bool isBet = false;
        bool isPartialBet=false;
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

        if (!isBet || isPartialBet) {
            Debug.Log("show warning");
            UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
            UIManager.Instance.alertDialog.SetActive(true);
            UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
        }
    }

    /// <summary>
    /// Maps failures to the status line and alert. MaxLimitReachedException gives the max-limit
    /// message, and any other exception, including ones not raised by validation, gives the
    /// not-enough-points message.
    /// </summary>
    public void OnError(Exception e)
    {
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

    /// <summary>
    /// Swaps every left random button to the disabled sprite. Interactable is left unchanged, so
    /// the buttons still respond to clicks.
    /// </summary>
    public void OnClearLeftRandom()
    {
        foreach (Button rButton in secLeftRandom)
        {
            rButton.GetComponent<Image>().sprite = randSpritesDisabled;
        }
    }

    /// <summary>
    /// GameObject.Find matches by name among active objects and returns null when nothing matches.
    /// </summary>
    public GameObject GetSeatBySeatNo(string seatNo)
    {
        return GameObject.Find(seatNo);
    }

    /// <summary>
    /// Lights the winning card and unlocks the table after a spin. number needs at least two
    /// characters, and the first two name a scene object: "75" finds the object called "75", whose
    /// child 1 must hold SpriteChangeJJ. A positive totalWin turns the win panel green, plays the
    /// win sound and hands the win to the dialog 4 seconds later. A zero win blanks the win text.
    /// </summary>
    public void HighlightWonNumber(string number, int totalWin)
    {
        Debug.Log(totalWin + " totalWin amount");
        singleBetWinChips = 0;
        totalBetWinChips = 0;
        string column = number.Substring(0, 1);
        string row = number.Substring(1, 1);
        GameController controller = GameController.Instance;
        GameObject winPanel = GameObject.Find(column + row);
        winPanel.transform.GetChild(1).GetComponent<SpriteChangeJJ>().PlayAnimation();
        totalBetWinChips = totalWin;
        if (totalWin > 0)
        {
            UpdateStatusMsg(Constants.YOU_WIN);
            SwitchSpritePlayWin(true);
            AudioManager.Instance.PlayEffects(Effects.WIN_JJ);
            StartCoroutine(winHighLight(totalWin, number));
        }
        else
        {
            winTxt.text = "";
        }
        // Runs whether or not the player won. buttonBlocker2 and the header blocker come down,
        // while ButtonBlocker stays until UpdateMsg next sees COUNTDOWN. Info and the close button
        // are re-enabled.
        buttonBlocker2.gameObject.SetActive(false);
        UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(false);
        EnablePlayButton(ButtonType.INFO, true);
        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
    }
    /// <summary>
    /// true shows the won background with green text and makes the win label visible. false
    /// restores the normal background with black text but leaves the label's visibility to
    /// EnableWinLabel.
    /// </summary>
    public void SwitchSpritePlayWin(bool b)
    {
        if (b)
        {
            playWinWI.sprite = wonPlayWinBG;
            playWinWI.color = Color.white;
            winTxt.color = Color.green;
            winTxt.gameObject.SetActive(true);
            winNameTxt.color = Color.green;
        }
        else 
        {
            playWinWI.color = Color.white;
            winTxt.color = Color.black;
            winNameTxt.color = Color.black;
            playWinWI.sprite = normalPlayWinBG;
            
        }
    }
    /// <summary>
    /// Only a delay: the win data reaches the dialog 4 seconds after HighlightWonNumber starts
    /// this.
    /// </summary>
    IEnumerator winHighLight(int totalWin, string number)
    {
        yield return new WaitForSeconds(4.0f);
        ShowWinDialog();
    }

    /// <summary>
    /// CloseWinDialog is scheduled by its name as a string, so renaming that method silently stops
    /// the dialog from closing. Each call schedules another close without cancelling earlier ones.
    /// </summary>
    public void ShowWinDialog()
    {
        winDialogJJ.SetWinData(totalBetWinChips, powerSpinValue);
        Invoke("CloseWinDialog", 5.0f);
    }
    public void CloseWinDialog()
    {
        winDialogJJ.EnableDialog(false);
    }

    /// <summary>
    /// Only sets interactable on the matching button. A ButtonType with no case here changes
    /// nothing.
    /// </summary>
    public void EnablePlayButton(ButtonType bttonType, bool enable)
    {
        switch (bttonType)
        {
            case ButtonType.CLEAR:
                if (enable)
                {
                }
                
                clearBtn.interactable = enable;
                break;
            case ButtonType.DOUBLE:
                if (enable)
                {
                }
                doubleUpBtn.interactable = enable;
                break;
            case ButtonType.INFO:
                infoBtn.interactable = enable;
                break;
            case ButtonType.REPEAT:
                if (enable)
                {
                }
                
                rebetBtn.interactable = enable;
                break;
            case ButtonType.BET: //enable bet button
                if (enable)
                {
                }

                betButton.interactable = enable;
                break;
        }
    }

    public void EnableWinLabel(bool enable)
    {
        winTxt.gameObject.SetActive(enable);
    }
    /// <summary>
    /// Replaces the first history slot's static card with scoreCadAnim by disabling that slot's
    /// image and animator.
    /// </summary>
    public void EnableScoreAnim()
    {
        
        gamePlayHis[0].GetComponent<Image>().enabled = false;
        gamePlayHis[0].GetComponent<Animator>().enabled = false;
        scoreCadAnim.SetActive(true);
    }
    /// <summary>
    /// Only two-character results are drawn, with the first digit picking the card value and the
    /// second the suit; empty data blanks the slot and anything else leaves it unchanged. index
    /// must be below gamePlayHis.Length.
    /// </summary>
    public void UpdateGamePlayHistory(int index, string data, int bonus, string time = "")
    {
        if (data.Length == 2)
        {
            int column = int.Parse(data.Substring(0, 1)); int row = int.Parse((data.Substring(1, 1)));
            if (gamePlayHis.Length > 0)
            {
                gamePlayHis[index].GetChild(0).GetComponent<Image>().sprite = CardValueI[column];
                gamePlayHis[index].GetChild(1).GetComponent<Image>().sprite = CardSuiteI[row];
                gamePlayHis[index].GetChild(3).GetComponent<Text>().text = time;
                // A bonus of 0 or 1 hides the badge. Any other value picks powerValSprite[bonus -
                // 1], so bonus 2 shows sprite 1. The wheel's sprite array must be at least as long
                // as the largest bonus.
                if (bonus != 1 && bonus != 0)
                {
                    gamePlayHis[index].transform.GetChild(2).gameObject.SetActive(true);
                    gamePlayHis[index].transform.GetChild(2).GetComponent<Image>().sprite = wheel.GetComponent<WheelJJ>().powerValSprite[bonus - 1];
                }
                else
                {
                    gamePlayHis[index].transform.GetChild(2).gameObject.SetActive(false);
                }
            }
        }
        else if (data.Length == 0 && gamePlayHis.Length > 0)
        {
            // An empty entry blanks both card sprites and the badge but still writes the time
            // label.
            gamePlayHis[index].GetChild(0).GetComponent<Image>().sprite = null;
            gamePlayHis[index].GetChild(1).GetComponent<Image>().sprite = null;
            gamePlayHis[index].GetChild(3).GetComponent<Text>().text = time;
            gamePlayHis[index].transform.GetChild(2).gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// String form of UpdateInPlayChips; both write to the same label.
    /// </summary>
    public void UpdatePlayForChips(string chips)
    {
        txtInPlay.text = chips;
    }

    public void UpdateWonChips(string chips)
    {
        winTxt.text = chips;
    }

    #endregion // UIEvents

    #region ButtonActions

    /// <summary>
    /// Input fields are disabled before clearing. SendClearRequest refunds inPlay to the balance
    /// and empties both stake dictionaries, but only during COUNTDOWN.
    /// </summary>
    public void ClearBtnPressed()
    {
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

    /// <summary>
    /// Order matters. SendAllBetRequest reads the stake dictionaries to build and send the bet.
    /// SendClearRequest(true) then wipes them and zeroes inPlay without a refund, since those chips
    /// now belong to the sent bet. In the reverse order, the request would go out with no stakes.
    /// </summary>
    public void BetBtnPressed()
    {
        SendAllBetRequest();
        SendClearRequest(true);
    }

    public void DoubleBtnPressed()
    {
        SendDoubleRequest(OnError);
    }
    #endregion // ButtonActions

    #region UpdateUI
    // update a message below the timer
    public void UpdateNextSpinTxt(string nextSpin)
    {
        drawTime.text = nextSpin;
    }

    /// <summary>
    /// Every status message restarts the instruction panel's pop-in animation and its 3-second hide
    /// timer.
    /// </summary>
    public void UpdateStatusMsg(string msg)
    {
        txtMsg.text = msg;
        ShowInstructionpanel();
    }

    /// <summary>
    /// Pending tweens and hides are cancelled so a new message restarts the pop-in from zero scale.
    /// The panel hides 3 seconds after it is fully shown.
    /// </summary>
    public void ShowInstructionpanel()
    {
        LeanTween.cancel(instructionPanel.gameObject);
        CancelInvoke("hideInstruction");
        instructionPanel.transform.localScale = new Vector3(0, 0, 0);
        instructionPanel.gameObject.SetActive(true);
        LeanTween.scale(instructionPanel.gameObject, new Vector3(1, 1, 1), .5f).setOnComplete(() =>
        {
            Invoke("hideInstruction", 3);
        });
    }
    /// <summary>
    /// Called by name through Invoke, so the string in ShowInstructionpanel must match this name.
    /// Shrinks the panel over 0.35 seconds and deactivates it when the tween completes.
    /// </summary>
    private void hideInstruction()
    {
        LeanTween.scale(instructionPanel.gameObject, new Vector3(0, 0, 0), .35f).setOnComplete(() =>
        {
            instructionPanel.gameObject.SetActive(false);
        });
    }
    private void hideMsg()
    {
        txtMsg.text = "";
    }

    /// <summary>
    /// These four power-mode methods only forward to the wheel's WheelJJ component.
    /// </summary>
    public void UpdatePowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue)
    {
        wheel.GetComponent<WheelJJ>().ShowPowerModeBeforeSpin(powerSpinValue, powerSpinMode);
    }

    public void UpdatePowerModeAfterSpin(bool powerSpinMode, int powerSpinValue)
    {
        wheel.GetComponent<WheelJJ>().ShowPowerModeAfterSpin(powerSpinValue, powerSpinMode);
    }

    public void UpdatePowerModeOnRest(bool powerSpinMode, int powerSpinValue) 
    {
        wheel.GetComponent<WheelJJ>().ShowPowerModeOnReset(powerSpinValue, powerSpinMode);
    }
    /// <summary>
    /// Takes the value first and the mode second, the reverse of the three methods above; the call
    /// in Highlight follows this order.
    /// </summary>
    public void UpdatePowerModeOnSpin(int powerSpinValue, bool powerSpinMode)
    {
        wheel.GetComponent<WheelJJ>().ScalePowerModeOnSpin(powerSpinValue, powerSpinMode);
    }

    public void OnHistoryPressed(bool useDate = false)
    {
        infoPanel.GetComponent<InfoPanel>().OnHistoryPressed(useDate);
    }

    public void GameHistoryItemClicked(string ticketId)
    {
        infoPanel.GetComponent<InfoPanel>().GHClicked(ticketId);
    }

    public void ResetHighlight()
    {
        highlight.GetComponent<HighLightJJ>().Reset();
    }

    /// <summary>
    /// Inserts JJ in the middle of the room id, with the shorter half first: "12345" gives seg 2
    /// and the label "12JJ345". Ids shorter than two characters just get JJ appended.
    /// </summary>
    public void UpdateRoomID(string roomid)
    {
        if (roomid.Length >= 2)
        {
            int seg = roomid.Length / 2;
            string seg1 = roomid.Substring(0, seg);
            string seg2 = roomid.Substring(seg, roomid.Length - seg);
            roomid = seg1 + "JJ" + seg2;    
        }
        else 
        {
            roomid = roomid + "JJ";
        }
        txtRoomID.text = roomid;
    }

    /// <summary>
    /// Shows two digits, so 7 appears as "07". The fill is always measured against 120 seconds,
    /// whatever round length the server sent.
    /// </summary>
    public void UpdateTimer(int sec)
    {
        txtTimer.text = sec.ToString("D2");
        updateTimerImage(sec, 120);
    }

    /// <summary>
    /// Fill is the share of time left. 30 seconds of 120 gives elapsed 90 and fill 1 - 0.75 = 0.25.
    /// A timer above totalTime gives a value over 1, which Unity's Image clamps.
    /// </summary>
    public void updateTimerImage(int timer, int totalTime)
    {
        float elapsed = (totalTime - timer);
        timerImg.fillAmount = 1 - (elapsed / totalTime);
    }

    public void UpdateInPlayChips(int inp)
    {
        txtInPlay.text = Convert.ToString(inp); ;
    }

    /// <summary>
    /// STOP_BETTING shows the no-more-play message and raises the blockers. COUNTDOWN shows the
    /// place-your-chips message, plays its sound and lowers the blockers. STOP_COUNTDOWN changes
    /// nothing.
    /// </summary>
    public void UpdateMsg()
    {
        switch (gameState)
        {
            case GameState.STOP_BETTING:
                UpdateStatusMsg(Constants.NO_MORE_PLAY);
                EnableBlocker(true); // disable int btn panel
                break;
            case GameState.COUNTDOWN:
                UpdateStatusMsg(Constants.PLACE_YOUR_CHIPS);
                AudioManager.Instance.PlayEffects(Effects.PLACE_BETS);
                EnableBlocker(false); // enable int btn panel
                break;
        }
    }

    /// <summary>
    /// buttonBlocker2 goes through Unity's object truth check, so an unassigned or destroyed
    /// reference is skipped. The header blocker and ButtonBlocker must be present.
    /// </summary>
    public void EnableBlocker(bool enabled)
    {
        UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(enabled);
        ButtonBlocker.gameObject.SetActive(enabled);
        if (buttonBlocker2)
        {
            buttonBlocker2.gameObject.SetActive(enabled);
        }
    }
    /// <summary>
    /// Clears every single and group button and adds up what seatBetDict still holds for their
    /// seats. Clear and Double are disabled only when that sum is zero. That is always the case
    /// when Clear calls this, because Clear empties the dictionaries first. Info turns off when
    /// timeOver is set and on otherwise.
    /// </summary>
    public void ClrAction(bool timeOver = false)
    {
        int totalPoints = 0;
        foreach (ButtonJJ btn in betButtons)
        {
            btn.clear(timeOver);
            if (seatBetDict.ContainsKey(btn.seat))
            {
                totalPoints += seatBetDict[btn.seat];
            }
        }


        // Group buttons are also looked up by their seat in seatBetDict, not in groupBetDict.
        foreach (GroupButtonJJ grpBtn in grpBetButtons)
        {
            grpBtn.clear(timeOver);
            if (seatBetDict.ContainsKey(grpBtn.seat))
            {
                totalPoints += seatBetDict[grpBtn.seat];
            }
        }

        if (totalPoints <= 0)
        {
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
        }

        if (timeOver)
        {
            EnablePlayButton(ButtonType.INFO, false); // disable Info Button    
        }
        else
        {
            EnablePlayButton(ButtonType.INFO, true); // enable Info Button    
        }
    }

    /// <summary>
    /// Passes the flag straight to clearPlay on every single and group button; DisableUI calls this
    /// with true.
    /// </summary>
    public void DisablePlay(bool enable)
    {
        foreach (ButtonJJ btn in betButtons)
        {
            btn.clearPlay(enable);
        }
        foreach (GroupButtonJJ grpBtn in grpBetButtons) 
        {
            grpBtn.clearPlay(enable);
        }

    }


    /// <summary>
    /// If the balance alone covers the amount, it is deducted. If only balance plus in-play chips
    /// cover it during COUNTDOWN, the bets are cleared first so inPlay returns to the balance, and
    /// then it is deducted. Otherwise the balance is left unchanged and no deduction is reported.
    /// </summary>
    public void UpdateAdjustPointResponse(int data)
    {
        // Worked case: balance 100, inPlay 50 and data 120 during COUNTDOWN. The balance alone
        // falls short, but 150 covers it. SendClearRequest refunds the 50, giving a balance of
        // 150, and then 120 is taken, leaving 30.
        if (GameController.Instance.balance >= data)
        {
            GameController.Instance.balance -= data;
        }
        else if (GameController.Instance.balance < data && gameState == GameState.COUNTDOWN && (GameController.Instance.balance + inPlay) >= data)
        {
            UIManager.Instance.ShowAlertDialog("Insufficient Balance..\nContact admin.");
            SendClearRequest();
            GameController.Instance.balance -= data;
        }
        else
        {
            return;
        }
        UpdateBalance(GameController.Instance.balance);
        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
    }

    /// <summary>
    /// Adds the server's amount to the local balance and redraws it. A negative amount lowers the
    /// balance the same way.
    /// </summary>
    public void UpdateTransferPointResponse(int data)
    {
        GameController.Instance.balance += data;
        UpdateBalance(GameController.Instance.balance);

        Debug.Log(data);
        UpdateStatusMsg("Rs." + data + " has been added to your balance.");
    }

    /// <summary>
    /// Rebuilds the table from the server's snapshot. Seat stakes, the seat Repeat snapshot and the
    /// history are cleared, while groupBetDict and previousGroupBet are kept. The first history
    /// entry snaps both rings to its digits without animation, and the history slots are redrawn. A
    /// round with 5 seconds or less left opens with betting closed. Any running countdown is
    /// replaced by a new one.
    /// </summary>
    public void UpdateInitResponse(int bal, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin)
    {

        int i = 0;
        seatBetDict.Clear();
        previousBet.Clear();
        spinHistoryDict.Clear();
        this.gameTime = gameTime;
        foreach (SpinHistory his in spinHistory)
        {
            string luckyNo = his.luckyNo;
            spinHistoryDict.Add(i, his);
            // Entry 0's luckyNo must hold at least two digit characters. The first sets the outer
            // ring and the second the middle ring.
            if (i == 0)
            {
                int cardValue;
                int cardSuite;
                Debug.Log(luckyNo + " lucky");
                cardValue = Convert.ToInt32(luckyNo.Substring(0, 1));
                cardSuite = Convert.ToInt32(luckyNo.Substring(1, 1));
                spinScriptCS0.temp = cardValue;
                spinScriptCS1.temp = cardSuite;
                spinScriptCS0.startRotationImmediate(luckyNo.Substring(0, 1), 1);
                spinScriptCS1.startRotationImmediate(luckyNo.Substring(1, 1), 2);
            }
            i++;
        }


        ShowSpinHistory();

    

        // Matches the StartCountdown cutoff: with 5 seconds or less left, betting is already
        // closed and DisableUI runs with its status message.
        if (gameTime <= 5)
        {
            gameState = GameState.STOP_BETTING;
            DisableUI(true);
        }
        else
        {
            gameState = GameState.COUNTDOWN;
        }

        UpdateBalance(bal);
        UpdateRoomID(roomID);
        UpdateTimer(gameTime); // after countdown gameTime set to zero
        UpdateInPlayChips(inplay);

        // Outside power mode the stored value is forced to 1, so the wheel and the later win
        // dialog see 1 rather than the server's value.
        powerSpinMode = powerSpinM;
        if (powerSpinMode)
        {
            powerSpinValue = powerSpinV;
            UpdatePowerModeBeforeSpin(powerSpinMode, powerSpinValue);
        }
        else
        {
            powerSpinValue = 1;
            UpdatePowerModeBeforeSpin(powerSpinMode, powerSpinValue);
        }


        GameController.Instance.balance = bal;
        UpdateBalance(bal);

        UpdateNextSpinTxt(nextSpin);

        UIManager.Instance.UpdateHID(spinID);

        // Stopping the old enumerator first keeps a single countdown running. The new one starts
        // at once with the state set above.
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        countdownTimerCo = StartCountdown();
        StartCoroutine(countdownTimerCo);
    }

    /// <summary>
    /// Stores the power values and the new history, then waits for the countdown to end before
    /// spinning. totalWinA must not be null. The balance in bal is applied only after the wait, so
    /// the displayed balance stays on the local figure until the spin starts.
    /// </summary>
    public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, TotalWinAmount totalWinA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
    {  
                                                                                                          
        powerSpinValue = powerSpinV;
        powerSpinMode = powerSpinM;
        UpdateSpinHistory(spinHistory);
        if (waitForGame != null)
        {
            StopCoroutine(waitForGame);
        }
        waitForGame = WaitForGameOver(luckyNumber, winAmount, totalWinA.singleWin, totalWinA.doubleWin, totalWinA.tripleWin, hasWin, bal);
        StartCoroutine(waitForGame);

    }

    public void UpdateCheckNetworkResponse(string cmd, SFSObject obj)
    {
    }

    /// <summary>
    /// After UIUpdate has drawn the seat's new stake, the server's balance and in-play total
    /// replace the local figures.
    /// </summary>
    public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
    {
        UIUpdate(dt, bal, betInplay);
        GameController.Instance.balance = bal;
        UpdateBalance(GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
    }

    /// <summary>
    /// Each array item holds one key, the seat name, whose int value is the doubled stake; the
    /// first key from GetKeys is used. That stake replaces the local one, and then the server's
    /// balance and in-play total are applied.
    /// </summary>
    public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
    {

        if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
        {
            foreach (SFSObject dataItem in seatsChipsDoubeArr)
            {
                String[] keys = dataItem.GetKeys();
                String seat = keys[0];
                int chip = dataItem.GetInt(seat);

                UpdateChipsOnSeat(seat, chip);

                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chip);

            }
        }

        GameController.Instance.balance = bal;
        UpdateBalance(GameController.Instance.balance);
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
    /// Starts a new round from the server's reset. Repeat turns on when a snapshot from the last
    /// BET exists. The state goes to COUNTDOWN, gameTime is reloaded, the buttons and stakes are
    /// cleared, and the countdown restarts.
    /// </summary>
    public void UpdateResetResponse(string roomID, int gameTime, bool powerM, int powerV, string spinID, string nextSpin)
    {
        if (countdownTimerCo != null)
        {
            StopCoroutine(countdownTimerCo);
        }
        // The enumerator is created here but started only at the end. Its loop condition is
        // checked on the first step, so starting it before gameState and gameTime are set below
        // could end it at once.
        countdownTimerCo = StartCountdown();
        Debug.Log(spinID + " new Spin id");
        UIManager.Instance.UpdateHID(spinID);
        // Repeat becomes available when either saved snapshot holds stakes.
        if (previousBet.Count > 0 || previousGroupBet.Count>0)
        {
            EnablePlayButton(ButtonType.REPEAT, true);
        }

        gameState = GameState.COUNTDOWN;
        this.gameTime = gameTime;
        inPlay = 0;

        if (FirstGame)
        {
            FirstGame = false;
        }
        UpdateMsg();
        powerSpinMode = powerM;
        powerSpinValue = powerV;
        UpdatePowerModeOnRest(powerSpinMode, powerSpinValue);

        // clear button's value
        ClrAction();

        UpdateNextSpinTxt(nextSpin);

        UpdateRoomID(roomID);
        UpdateTimer(gameTime);
        GameController.Instance.lagProcessed = false;
        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);

        seatBetDict.Clear();
        UIManager.Instance.CloseWinDialog();
        // update play for chip
        UpdateInPlayChips(inPlay);
        // With inPlay already zero, this clear refunds nothing. It runs Clear to empty both stake
        // dictionaries and reset every button, and it acts only because gameState was set to
        // COUNTDOWN above.
        SendClearRequest();
        UpdateTimer(gameTime);
        StopCoroutine(countdownTimerCo);
        StartCoroutine(countdownTimerCo);
    }

    public void UpdateHistoryResponse(string cmd, SFSObject obj)
    {
    }

    /// <summary>
    /// A ticket id of "0" means the save failed. On success, the ticket prints only when printing
    /// is on. Only the balance labels are redrawn; GameController.Instance.balance is not changed.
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
                UIManager.Instance.printJob.CreateData(ticketData, PrinterJob.PrintType.BETSAVED, 0);
            }
        }

        UpdateBalance(balance);
    }

    /// <summary>
    /// A ticket id of "0" means the claim was rejected. On success the server balance is applied,
    /// and with both print switches on, every stored history entry whose id matches is printed. In
    /// either case the history list refreshes if the info panel is open.
    /// </summary>
    public void UpdateClaimTicketResponse(string ticketID, int bal)
    {

        if (ticketID == "0")
        {
            UpdateStatusMsg(Constants.INVALID_CLAIM);
        }
        else
        {
            GameController.Instance.balance = bal;
            UpdateBalance(bal);

            UpdateStatusMsg(Constants.TICKET_CLAIMED);
            //print
            if (UIManager.Instance.Print && UIManager.Instance.claimPrint)
            {
                foreach (GameHistory singleTicket in GameController.Instance.gameHistory)
                {
                    if (singleTicket.ticketId.ToString() == ticketID)
                    {
                        UIManager.Instance.printJob.CreateData(singleTicket, PrinterJob.PrintType.CLAIM, 0);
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
    /// A ticket id of "0" means the cancel was rejected. Otherwise the server balance is applied,
    /// the history refreshes if the info panel is open, and matching tickets print when cancel
    /// printing is on. The multi-bet entry is removed in either case.
    /// </summary>
    public void UpdateDeleteResponse(string tid, int balance)
    {
        if (tid == "0")
        {
            UpdateStatusMsg(Constants.TICKET_CANCEL_FAILED);
        }
        else
        {
            GameController.Instance.balance = balance;
            UpdateBalance(balance);

            UpdateStatusMsg(Constants.TICKET_CANCELED);
            //print
            if (UIManager.Instance.infoPanel.activeSelf)
            {
                UIManager.Instance.OnHistoryPressed(true);
            }
            if (UIManager.Instance.Print && UIManager.Instance.cancelPrint)
            {
                foreach (GameHistory singleTicket in GameController.Instance.gameHistory)
                {
                    if (singleTicket.ticketId.ToString() == tid)
                    {
                        UIManager.Instance.printJob.CreateData(singleTicket, PrinterJob.PrintType.CANCEL, 0);
                    }


                }

            }
        }
        Debug.Log(balance);

        Debug.Log(tid + " delete ticket");
        // If several entries share the id, the last one is removed. If none does, Remove receives
        // null and the list is unchanged.
        MultiBet multiData = null;
        foreach (MultiBet singleTicket in GameController.Instance.multiBetHistory) {
            if (singleTicket.ticketID == tid)
            {
                multiData = singleTicket;

            }
        }
        GameController.Instance.multiBetHistory.Remove(multiData);
    }

    /// <summary>
    /// Items carry "seat" and "bet" keys. Each listed seat is redrawn and its stake replaced; seats
    /// not in the array keep their local stakes.
    /// </summary>
    public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
    {
        //update balance
        if (seatsChipsArr != null && seatsChipsArr.Count > 0)
        {
            foreach (SFSObject dataItem in seatsChipsArr)
            {
                string seat = dataItem.GetText("seat");
                int chip = dataItem.GetInt("bet");

                UpdateChipsOnSeat(seat, chip);

                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chip);
            }
        }

        GameController.Instance.balance = bal;
        UpdateBalance(GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
    }

    /// <summary>
    /// A lastBet of zero or less means the seat is now empty, so its UI is reverted and it leaves
    /// seatBetDict. A positive lastBet becomes the seat's stake, and the undo display is updated.
    /// </summary>
    public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
    {

        if (lastBet <= 0)
        {

            //revertUI
            revertUISelectionSystem(seatNo);

        }

        // The bal argument is not applied; the label is redrawn from the local balance.
        UpdateBalance(GameController.Instance.balance);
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
    /// Same per-seat update as the rebet response, followed by a refresh of the group info UI.
    /// </summary>
    public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
    {
        if (bets != null && bets.Count > 0)
        {
            foreach (SFSObject dataItem in bets)
            {
                int chip = dataItem.GetInt("bet");
                string seat = dataItem.GetText("seat");
                UpdateChipsOnSeat(seat, chip);

                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chip);
            }
        }

        GameController.Instance.balance = bal;
        UpdateBalance(GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
        GroupBtnScript.RefreshInfoUI();

    }

    /// <summary>
    /// A returned stake of zero or less removes the seat from seatBetDict. Once no seat stakes
    /// remain, Clear, Double and Bet are disabled.
    /// </summary>
    public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
    {

        //update balance
        // condition for player which didnt bet
        if (undobets != null && undobets.Count > 0)
        {

            foreach (SFSObject dataItem in undobets)
            {
                int chip = dataItem.GetInt("bet");
                string seat = dataItem.GetText("seat");

                UpdateChipsOnSeat(seat, chip);

                seatBetDict.Remove(seat);
                if (chip > 0)
                {
                    seatBetDict.Add(seat, chip);
                }

            }
        }

        GameController.Instance.balance = bal;
        Debug.Log("OnExtensionResponse : clrmb Ack..... " + betInplay);
        UpdateBalance(GameController.Instance.balance);
        // note :: do not update inplay too early its subtracted before.. if so, your chip will display 0
        UpdateInPlayChips(betInplay);

        GroupBtnScript.RefreshInfoUI();
        if (seatBetDict.Count <= 0)
        {
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.BET, false);
        }
    }

    /// <summary>
    /// Same per-seat update as the rebet response; seats not in the array keep their local stakes.
    /// </summary>
    public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
    {
        // chips
        if (randomBets != null && randomBets.Count > 0)
        {
            foreach (SFSObject dataItem in randomBets)
            {
                int chip = dataItem.GetInt("bet");
                string seat = dataItem.GetText("seat");

                UpdateChipsOnSeat(seat, chip);

                seatBetDict.Remove(seat);
                seatBetDict.Add(seat, chip);
            }
        }
        GameController.Instance.balance = bal;
        UpdateBalance(GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
    }

    public void UpdatePaySlipResponse(string cmd, SFSObject obj)
    {
    }
    
    public void UpdateBetResponse(int bal, int betInplay)
    {
    }

    /// <summary>
    /// Closes betting without the status message: DisableUI(false) raises the blockers directly.
    /// </summary>
    public void UpdateStopBettingResponse()
    {
        DisableUI(false);
    }

    public void UpdateBetNotSavedResponse()
    {
		
    }
    #endregion // UpdateUI


    /// <summary>
    /// Ticks once a second while gameTime is positive and the round is in COUNTDOWN or
    /// STOP_BETTING. At 15 seconds the last-chance cue plays. At 5 the stakes are handed back and
    /// betting closes. At 0 the state becomes STOP_COUNTDOWN. The 15 and 5 checks test exact
    /// values, so a round begun at 5 seconds or less ticks from 4 down and never runs the refund.
    /// </summary>
    public IEnumerator StartCountdown()
    {
        while (gameTime > 0 && (gameState == GameState.STOP_BETTING || gameState == GameState.COUNTDOWN))
        {

            yield return new WaitForSeconds(1);
            UpdateGameTimer(1, false);
            UpdateTimer(gameTime);
            if (gameTime == 15) {
                AudioManager.Instance.PlayEffects(Effects.FINAL_CHANCE);
                UpdateStatusMsg(Constants.LAST_CHANCE);
            }
            // Unplaced stakes return: inPlay goes back into the balance, the dictionaries are
            // emptied, and Clear(true) resets the buttons with Info disabled. For example, a
            // balance of 200 with 30 in play becomes 230 with 0 in play.
            if (gameTime == 5)
            {
                GameController.Instance.balance += inPlay;
                seatBetDict.Clear();
                inPlay = 0;
                UpdateInPlayChips(inPlay);
                UpdateBalance(GameController.Instance.balance);
                Clear(true);
            }
            // STOP_BETTING makes every method that checks for COUNTDOWN do nothing for the rest of
            // the round.
            if (gameTime <= 5)
            {
                gameState = GameState.STOP_BETTING;
            }

            if (gameTime <= 0)
            {
                gameState = GameState.STOP_COUNTDOWN;
            }

        }
    }

    /// <summary>
    /// Lowers gameTime and clamps it at zero, so gameTime 1 minus 3 seconds gives 0.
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
    /// Adds one chip of curChip to a seat. Validation runs before anything changes, so a failure
    /// leaves balance, inPlay and stakes untouched and goes to onError. Example: seat "7" holding
    /// 20 with curChip 10 ends at 30, with the balance down 10 and inPlay up 10.
    /// </summary>
    public void SendBetRequest(string seat, Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {

            try
            {
                int cChip = curChip;
                ValidateSingleBet(cChip, seat);
                inPlay += cChip;
                GameController.Instance.balance -= cChip;
                UpdateBalance(GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
                int tChip = 0;
                if (seatBetDict.ContainsKey(seat))
                {
                    tChip = seatBetDict[seat];
                }

                tChip += cChip;
                seatBetDict[seat] = tChip;
                UpdateChipsOnSeat(seat, tChip);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
                onError(ex);
            }
        }
    }

    /// <summary>
    /// Sets a seat to an absolute amount instead of adding one chip.
    /// </summary>
    public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {
                // Only the difference is validated. For a seat holding 30 set to 50, the 20 is
                // checked against the balance, and 20 + 30 = 50 against the limit. Then 30 is
                // refunded and 50 charged, a net cost of 20.
                ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);
                if (seatBetDict.ContainsKey(seat))
                {
                    inPlay -= seatBetDict[seat];
                    GameController.Instance.balance += seatBetDict[seat];

                }
                inPlay += currentBet;
                GameController.Instance.balance -= currentBet;
                UpdateBalance(GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
                
                seatBetDict[seat] = currentBet;
                UpdateChipsOnSeat(seat, currentBet);
                
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
                onError(ex);
            }
        }

    }

    /// <summary>
    /// Group taps keep their own tally in groupBetDict under seat and are validated against that
    /// tally, while the chip label is drawn on the object named GroupName. The click sound plays
    /// even outside COUNTDOWN, when nothing else happens.
    /// </summary>
    public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
    {
        AudioManager.Instance.PlayMusic(Music.BUTTON);
        if (gameState == GameState.COUNTDOWN)
        {

            try
            {


                int cChip = curChip;

                ValidateSingleBet(curChip, seat, true);
                inPlay += cChip;
                GameController.Instance.balance -= cChip;
                UpdateBalance(GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
                int tChip = 0;
                if (groupBetDict.ContainsKey(seat))
                {
                    tChip = groupBetDict[seat];
                }

                tChip += cChip;
                groupBetDict[seat] = tChip;
                UpdateChipsOnSeat(GroupName, tChip);
            }
            catch (Exception ex)
            {
                Debug.Log("single Bet request" + ex.ToString());
                onError(ex);
            }
        }

    }

    /// <summary>
    /// Places curChip on every seat wired to the group named name. ValidateMultiBet checks the
    /// seats it builds from row and tab, so those must be the group's ConnectButtons for the checks
    /// to cover what is charged. The charge is curChip per connected seat: three seats at 10 take
    /// 30 from the balance.
    /// </summary>
    public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
    {

        if (gameState == GameState.COUNTDOWN)
        {

            try
            {
                int betAmount = 0;

                int cChip = curChip;
                ValidateMultiBet(section, row, tab, name);

                // Bookkeeping for later undo: the group counts the tap and remembers the chip
                // value. Each connected seat counts the group bet and records this group as its
                // newest parent.
                GroupButtonJJ g_btn = GameObject.Find(name).GetComponent<GroupButtonJJ>();
                g_btn.GroupbetCount++;
                g_btn.chipValueHistory.Add(curChip);
                foreach (string seat in g_btn.ConnectButtons)
                {
                    ButtonJJ currentB = GameObject.Find(seat).GetComponent<ButtonJJ>();
                    currentB.groupBetCount++;
                    currentB.parentName.Add(name);
                    currentB.lastbetGroup = row;
                    // The newest parent is this group. Its childBetValue is bumped at the seat's
                    // first name digit for a row and at the second for a column, so seat "35" adds
                    // to index 3 or 5.
                    if (currentB.lastbetGroup)
                    {
                        GameObject.Find(currentB.parentName[currentB.parentName.Count - 1]).GetComponent<GroupButtonJJ>()
                            .childBetValue[int.Parse(currentB.name.Substring(0, 1))]++;
                    }
                    else
                    {
                        GameObject.Find(currentB.parentName[currentB.parentName.Count - 1]).GetComponent<GroupButtonJJ>()
                            .childBetValue[int.Parse(currentB.name.Substring(1, 1))]++;

                    }
                    cChip = curChip;
                    if (seatBetDict.ContainsKey(seat))
                    {
                        cChip += seatBetDict[seat];
                    }
                    UpdateChipsOnSeat(seat, cChip);

                    seatBetDict[seat] = cChip;
                    betAmount += curChip;
                }

                // The stakes go to seatBetDict per seat, not to groupBetDict, so Double, Repeat
                // and BET treat them as single-seat stakes.
                GameController.Instance.balance -= betAmount;
                inPlay += betAmount;
                UpdateBalance(GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
                UpdateTotalBalanceGroup();
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
                onError(ex);
            }
        }
    }

    /// <summary>
    /// previousBet and previousGroupBet are replaced only when the board has stakes, so an empty BET
    /// keeps the last snapshot for Repeat.
    /// </summary>
    public void SendAllBetRequest()
    {
        // Builds one entry per stake under "bets", and the whole array goes out in a single
        // request.
        ISFSArray seatChipArr = new SFSArray();

        if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
        {
            EnablePlayButton(ButtonType.REPEAT, true); 
            EnablePlayButton(ButtonType.BET, false);
            previousBet.Clear();

            foreach (KeyValuePair<string, int> k in seatBetDict)
            {
                previousBet.Add(k.Key, k.Value);

            }
            previousGroupBet.Clear();
            foreach (KeyValuePair<string, int> k in groupBetDict)
            {
                previousGroupBet.Add(k.Key, k.Value);
            }
        }
        Debug.Log(seatBetDict.Count + " seat bet count");
        // A seat stake becomes a one-seat group with id GRP1 and that seat's total as bet.
        foreach (KeyValuePair<string, int> k in seatBetDict)
        {
            ISFSObject seatObj = new SFSObject();
            ISFSObject gbet = new SFSObject();
            ISFSArray seatsJson = new SFSArray();
            Debug.Log(k.Key + " seatBet");
            gbet.PutText("group_id", "GRP1");
            seatObj.PutText("seat", k.Key);

            seatsJson.AddSFSObject(seatObj);
            gbet.PutSFSArray("seats", seatsJson);
            gbet.PutInt("bet", k.Value);
            seatChipArr.AddSFSObject(gbet);
        }
        // A group stake becomes one entry whose id is GRP followed by the number of connected
        // seats. The entry lists each seat and uses the group's stake as bet, so a three-seat
        // group staked 20 gives GRP3 with three seats and bet 20. The group button must still
        // exist in the scene.
        if (groupBetDict.Count > 0)
        {
            foreach (KeyValuePair<string, int> k in groupBetDict)
            {
                GroupButtonJJ g_btn = GameObject.Find(k.Key).GetComponent<GroupButtonJJ>();
                ISFSObject gbet = new SFSObject();
                ISFSArray seatsJson = new SFSArray();
                gbet.PutText("group_id", "GRP" + g_btn.ConnectButtons.Length);
                foreach (string seat in g_btn.ConnectButtons)
                {
                    ISFSObject seatObj = new SFSObject();
                    seatObj.PutText("seat", seat);
                    seatsJson.AddSFSObject(seatObj);

                }
                gbet.PutSFSArray("seats", seatsJson);
                gbet.PutInt("bet", k.Value);
                seatChipArr.AddSFSObject(gbet);
            }
        }
        SFSObject betObj = new SFSObject();
        betObj.PutSFSArray("bets", seatChipArr);
        betObj.PutUtfString("cmd", "bet");
	    // Sent even when both dictionaries are empty, in which case bets is an empty array.
	    SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", betObj);
    }

    /// <summary>
    /// Replaces the section's existing random stakes with the new picks. Each pick is checked
    /// against the limit for its seat-name length. Over-limit picks are dropped and reported, and
    /// only accepted chips are charged. Example: with 40 already staked in the section, two
    /// accepted picks of 10 refund 40 and charge 20, a net gain of 20 to the balance.
    /// </summary>
    public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            // Old stakes on the section's seats are removed and drawn as zero before the new picks
            // are written.
            if (betArray.Count > 0)
            {
                foreach (string seat in prevBetSeatList)
                {
                    seatBetDict.Remove(seat);
                    UpdateChipsOnSeat(seat,0);
                }
            }

            ISFSObject payload = new SFSObject();
            payload.PutSFSArray("bets", betArray);
            payload.PutInt("section", section);
            payload.PutInt("tab_index", tripleBetTabIndex);
            payload.PutUtfString("cmd", "randomBet");

            GameController.Instance.balance += prevRandBets;
            inPlay -= prevRandBets;

            int requiredChips = 0;
            bool maxLimitReached = false;
            if (betArray != null && betArray.Count > 0)
            {
                foreach (SFSObject dataItem in betArray)
                {
                    bool isMaxLimitBet = false;
                    int chip = dataItem.GetInt("bet");
                    string seat = dataItem.GetText("seat");
                    // A one-character seat is checked against singleBetLimit, two characters
                    // against doubleBetLimit and three against tripleBetLimit. Seats of other
                    // lengths pass unchecked.
                    switch (seat.Length) {
                        case 1:
                            if (chip > GameController.Instance.singleBetLimit)
                            {
                                isMaxLimitBet = true;
                            }
                            break;
                        case 2:
                            if (chip > GameController.Instance.doubleBetLimit)
                            {
                                isMaxLimitBet = true;
                            }
                            break;
                        case 3:
                            if (chip > GameController.Instance.tripleBetLimit)
                            {
                                isMaxLimitBet = true;
                            }
                            break;
                    }

                    if (!isMaxLimitBet)
                    {
                        seatBetDict[seat] = chip;
                        UpdateChipsOnSeat(seat, chip);
                        requiredChips += chip;
                    }
                    else {
                        maxLimitReached = isMaxLimitBet;
                    }

                }
            }

            // requiredChips counts only accepted picks, so dropped over-limit picks cost nothing.
            GameController.Instance.balance -= requiredChips;
            inPlay += requiredChips;
            UpdateBalance(GameController.Instance.balance);
            UpdateInPlayChips(inPlay);
            if (maxLimitReached) {
                UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
            }
        }
    }

    /// <summary>
    /// Acts only during COUNTDOWN. In both branches inPlay goes to zero and group button values are
    /// cleared; then Clear empties both dictionaries and resets the buttons.
    /// </summary>
    public void SendClearRequest(bool betClr = false)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            ISFSObject payload = new SFSObject();

            payload.PutUtfString("cmd", "clear");
            
            // betClr is set after BET: the chips went out with the bet, so they leave inPlay
            // without returning to the balance. Otherwise inPlay is refunded, so a balance of 70
            // with 30 in play becomes 100.
            if (betClr)
            {
                inPlay = 0;
                UpdateInPlayChips(inPlay);
                UpdateBalance(GameController.Instance.balance);
                ClearGroupButtonValue();
            }
            else
            {
                GameController.Instance.balance += inPlay;
                inPlay = 0;
                UpdateInPlayChips(inPlay);
                UpdateBalance(GameController.Instance.balance);
                ClearGroupButtonValue();
            }
            Clear();
        }
    }

    /// <summary>
    /// Undoes the last chip on one seat or group. Unlike SendBetRequest, it does not check
    /// gameState. lastBet is refunded at once.
    /// </summary>
    public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
    {

        ISFSObject gameJsonData = new SFSObject();
        gameJsonData.PutText("seatno", seat);
        gameJsonData.PutInt("lastbet", lastBet);
        gameJsonData.PutUtfString("cmd", "clrsb");

        GameController.Instance.balance += lastBet;
        inPlay -= lastBet;
        UpdateBalance(GameController.Instance.balance);
        UpdateInPlayChips(inPlay);
        // With a positive lastBet, the seat must already be in the chosen dictionary, or the
        // lookup throws after the refund above. Example: a stake of 30 with lastBet 10 leaves 20,
        // shown through OnUndo, with 10 back in the balance.
        if (lastBet > 0)
        {
            int currentChip;
            if (Group)
            {
                currentChip = groupBetDict[seat];
                Debug.Log(currentChip + " netCHip" + seat + " " + groupBetDict[seat]);
                currentChip -= lastBet;
                groupBetDict[seat] = currentChip;
                OnUndo(seat, currentChip);
            }
            else
            {
                currentChip = seatBetDict[seat];
                currentChip -= lastBet;
                seatBetDict[seat] = currentChip;
                OnUndo(seat, currentChip);
            }
        }
    }

    /// <summary>
    /// Undoes a multi-seat bet without checking gameState. Every item's seat must be in
    /// seatBetDict, or the lookup throws.
    /// </summary>
    public void SendUndoGroupBetRequest(ISFSArray betArray)
    {

        ISFSObject payload = new SFSObject();
        payload.PutSFSArray("undobets", betArray);
        payload.PutUtfString("cmd", "clrmb");
        int currentChip;
        int totalBet = 0;

        if (betArray != null && betArray.Count > 0)
        {
            foreach (SFSObject dataItem in betArray)
            {

                int chip = dataItem.GetInt("bet");
                string seat = dataItem.GetText("seat");
                totalBet += chip;
                currentChip = seatBetDict[seat];
                currentChip -= chip;
                seatBetDict[seat] = currentChip;
                // A seat that reaches zero or less leaves seatBetDict, but OnUndo still gets the
                // remaining value. Once no seat stakes remain, Clear, Double and Bet are disabled.
                if (currentChip <= 0) seatBetDict.Remove(seat);
                OnUndo(seat, currentChip);
            }
        }
        GameController.Instance.balance += totalBet;
        inPlay -= totalBet;

        UpdateBalance(GameController.Instance.balance);
        UpdateInPlayChips(inPlay);

        GroupBtnScript.RefreshInfoUI();
        if (seatBetDict.Count <= 0)
        {
            EnablePlayButton(ButtonType.CLEAR, false);
            EnablePlayButton(ButtonType.DOUBLE, false);
            EnablePlayButton(ButtonType.BET, false);
        }

    }
  
    /// <summary>
    /// Doubles as many stakes as the balance covers, seat stakes before group stakes.
    /// </summary>
    public void SendDoubleRequest(Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {
            try
            {

                ValidateDoubleBet();

                ISFSObject payload = new SFSObject();

                payload.PutUtfString("cmd", "double");
                int chipsRequired = 0;
                List<string> affectedSeats = new List<string>();
                // The cut is a running total: a key is included while its stake plus all earlier
                // stakes fits the balance. With balance 50 and stakes 20, 20 and 20, the sums are
                // 20, 40 and 60, so two keys double. With non-negative stakes the sum never falls
                // back, so the first key that overshoots excludes every later one. Which keys come
                // first follows the dictionaries' enumeration order.
                foreach (KeyValuePair<string, int> k in seatBetDict)
                {
                    chipsRequired += k.Value;
                    if (chipsRequired <= GameController.Instance.balance)
                    {
                        affectedSeats.Add(k.Key);
                    }


                }
                foreach (KeyValuePair<string, int> k in groupBetDict)
                {
                    chipsRequired += k.Value;
                    if (chipsRequired <= GameController.Instance.balance)
                    {
                        affectedSeats.Add(k.Key);
                    }
                }

                Debug.Log("chipsRequired after: " + chipsRequired);
                int totalInPlay = 0;
                bool maxLimitReached = false;
                foreach (string key in affectedSeats)
                {
                    bool isMaxLimitBet = false;
                    int orgChip = 0;
                    if (seatBetDict.ContainsKey(key))
                    {
                        orgChip = seatBetDict[key];
                    }
                    else { orgChip = groupBetDict[key]; }
                    // Doubling costs the original stake again, so each doubled key adds orgChip to
                    // the charge below.
                    int modifiedChip = orgChip * 2;
                    Debug.Log("doubledChips: " + modifiedChip + ",tripleBetLimit: " + GameController.Instance.tripleBetLimit);
                    
                    // The doubled amount is checked against singleBetLimit for every key, group
                    // keys included. A key over it keeps its old stake.
                    if (modifiedChip > GameController.Instance.singleBetLimit)
                    {
                        isMaxLimitBet = true;
                    }


                    if (!isMaxLimitBet)
                    {
                        UpdateChipsOnSeat(key, modifiedChip);

                        // Only the seven names accepted by isGroupKey are written back to
                        // groupBetDict. Any other key, even one read from groupBetDict, is written
                        // to seatBetDict.
                        if (this.isGroupKey(key))
                        {
                            groupBetDict[key] = modifiedChip;
                        }
                        else { seatBetDict[key] = modifiedChip; }

                        totalInPlay += orgChip;
                        
                    }
                    else {
                        maxLimitReached = isMaxLimitBet;
                    }
                }



                Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + GameController.Instance.balance);
                // chipsRequired ends as the total of all stakes, so the not-enough message shows
                // whenever some key stayed undoubled for lack of balance. Both messages can fire,
                // and the later one is the one left in the panel.
                if (chipsRequired > GameController.Instance.balance)
                {
                    UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
                }
                if (maxLimitReached) {
                    UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
                }


                GameController.Instance.balance -= totalInPlay;
                inPlay += totalInPlay;
                UpdateBalance(GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
                UpdateTotalBalanceGroup();
            }
            catch (Exception ex)
            {
                onError(ex);
            }
        }
    }

    /// <summary>
    /// Swaps the current stakes for the snapshot taken at the last BET. Everything staked now is
    /// refunded and its buttons are zeroed; then each snapshot stake is drawn and charged. Example:
    /// with 30 staked, 50 in the snapshot and a balance of 100, validation passes since 50 ≤ 130.
    /// The balance goes to 130 and then 80, and inPlay rises by 20.
    /// </summary>
    public void SendRebetRequest(Action<Exception> onError)
    {
        if (gameState == GameState.COUNTDOWN)
        {

            try
            {
                int inBet = 0;
                List<string> unitsFromSeat = new List<string>();
                List<string> unitsFromGroup = new List<string>();
                int totalChipValue = 0;

                ValidateRebet();

                foreach (KeyValuePair<string, int> k in seatBetDict)
                {
                    inBet += k.Value;
                    unitsFromSeat.Add(k.Key);
                }

                foreach (string seatNo in unitsFromSeat)
                {
                    seatBetDict[seatNo] = 0;
                    UpdateChipsOnSeat(seatNo, 0);
                }
                unitsFromGroup = new List<string>();
                foreach (KeyValuePair<string, int> k in groupBetDict)
                {
                    inBet += k.Value;
                    unitsFromGroup.Add(k.Key);
                }

                foreach (string seatNo in unitsFromGroup)
                {
                    groupBetDict[seatNo] = 0;
                    UpdateChipsOnSeat(seatNo, 0);
                }
                // seatBetDict is cleared after the refund, but groupBetDict keeps its keys at zero
                // until the snapshot overwrites them.
                GameController.Instance.balance += inBet;
                inPlay -= inBet;
                seatBetDict.Clear();
                foreach (KeyValuePair<string, int> k in previousBet)
                {
                    int amt = k.Value;
                    string seat = k.Key;
                    UpdateChipsOnSeat(seat, amt);
                    seatBetDict[seat] = amt;
                    totalChipValue += amt;
                }
                foreach (KeyValuePair<string, int> k in previousGroupBet)
                {
                    int amt = k.Value;
                    string seat = k.Key;
                    UpdateChipsOnSeat(seat, amt);
                    groupBetDict[seat] = amt;
                    totalChipValue += amt;
                }

                GameController.Instance.balance -= totalChipValue;
                inPlay += totalChipValue;
                UpdateBalance(GameController.Instance.balance);
                UpdateInPlayChips(inPlay);
            }
            catch (Exception ex)
            {  
                onError(ex);
            }
        }
    }

    #region validateMethods

    /// <summary>
    /// The balance check uses only the new chip. The limit check uses the chip plus what the seat
    /// (with groupB, the group) already holds. For example, limit 500, stake 450 and chip 100 throw
    /// MaxLimitReachedException.
    /// </summary>
    public void ValidateSingleBet(int bet, string seat, bool groupB = false)
    {

        int totalBetAmount = bet;


        if (totalBetAmount > GameController.Instance.balance)
        {
            throw new NotEnoughCoinsException();
        }

        Dictionary<string, int> stakes = groupB ? groupBetDict : seatBetDict;
        if (stakes.ContainsKey(seat))
        {
            totalBetAmount += stakes[seat];
        }

        if (totalBetAmount > GameController.Instance.singleBetLimit)
        {
            throw new MaxLimitReachedException();
        }
    }

    /// <summary>
    /// Requires the balance to cover five chips, then checks one chip against the balance and the
    /// limit on seats "0" to "9". Both branches for name build the same ten ids. Any failure is
    /// logged and rethrown.
    /// </summary>
    private void ValidateOEBet(int section, bool row, int tab, string name)
    {

        int totalBetAmount = curChip * 5;


        if (totalBetAmount > GameController.Instance.balance)
        {
            throw new NotEnoughCoinsException();
        }



        List<string> betBtnIds = new List<string>();
        betBtnIds.Clear();

        for (int i = 0; i < 10; ++i)
        {
            string betBtnId = null;
            if (name == "E")
            {
                betBtnId = "" + i;
                betBtnIds.Add(betBtnId);
            }
            else
            {
                betBtnId = "" + i;
                betBtnIds.Add(betBtnId);
            }
        }



        foreach (string bBtn in betBtnIds)
        {
            int cChip = curChip;
            try
            {
                this.ValidateSingleBet(cChip, bBtn);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.ToString());
                throw ex;
            }
        }
    }

    /// <summary>
    /// A row checks seats named digit-then-tab for digits 0 to 2 and needs three chips of balance.
    /// A column checks tab-then-digit for digits 0 to 3 and needs four. A row with tab 5 and
    /// curChip 10 checks "05", "15" and "25" and needs a balance of 30. Each seat must also stay
    /// within singleBetLimit after one more chip.
    /// </summary>
    public void ValidateMultiBet(int section, bool row, int tab, string name)
    {

        int totalBetAmount;
        string betBtnId = null;
        if (row)
        {
            for (int i = 0; i < 3; ++i)
            {

                totalBetAmount = curChip * 3;

                if (totalBetAmount > GameController.Instance.balance)
                {
                    throw new NotEnoughCoinsException();
                }

                betBtnId = "" + i + tab;


                try
                {
                    this.ValidateSingleBet(curChip, betBtnId);
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                    throw ex;
                }


            }


        }
        else
        {
            for (int i = 0; i < 4; ++i)
            {

                totalBetAmount = curChip * 4;

                if (totalBetAmount > GameController.Instance.balance)
                {
                    throw new NotEnoughCoinsException();
                }

                betBtnId = "" + tab + i;


                try
                {
                    this.ValidateSingleBet(curChip, betBtnId);
                }
                catch (Exception ex)
                {
                    Debug.Log(ex.ToString());
                    throw ex;
                }


            }


        }
    }

    /// <summary>
    /// section must be 1 to 6; any other value leaves seatList null and the loop below throws. Section
    /// 3 takes a window of 100 slots for the current tab, so tab 2 gives section3Slots[200..299].
    /// </summary>
    public void ValidateRandBet(int section, int randBetChip)
    {
        List<string> seatList = null;
        List<string> ids = new List<string>();
        int startIndex = 0;
        int endIndex = 0;
        if (section == 1)
        {
            startIndex = 0;
            endIndex = GameController.Instance.section1Slots.Count;
            seatList = new List<string>(GameController.Instance.section1Slots);
        }
        else if (section == 2)
        {
            startIndex = 0;
            endIndex = GameController.Instance.section2Slots.Count;
            seatList = new List<string>(GameController.Instance.section2Slots);
        }
        else if (section == 3)
        {
            startIndex = (GameController.Instance.tripleBetTabIndex) * 100;
            endIndex = (GameController.Instance.tripleBetTabIndex + 1) * 100;
            seatList = new List<string>();
            for (int i = startIndex; i < endIndex; ++i)
            {
                seatList.Add(GameController.Instance.section3Slots[i]);
            }
        }
        else if (section == 4)
        {
            startIndex = 0;
            endIndex = GameController.Instance.section4Slots.Count;
            seatList = new List<string>(GameController.Instance.section4Slots);
        }
        else if (section == 5)
        {
            startIndex = 0;
            endIndex = GameController.Instance.section5Slots.Count;
            seatList = new List<string>(GameController.Instance.section5Slots);
        }
        else if (section == 6)
        {
            startIndex = 0;
            endIndex = GameController.Instance.section6Slots.Count;
            seatList = new List<string>(GameController.Instance.section6Slots);
        }
        // Existing stakes on the section's seats count as spendable, because SendRandomBetRequest
        // refunds them before charging.
        int prevRandBets = 0;
        foreach (string seat in seatList)
        {
            if (seatBetDict.ContainsKey(seat))
            {
                prevRandBets += seatBetDict[seat];
            }
        }


        // Picks randBetChip distinct slots without replacement. The section must hold at least
        // that many slots, or seatList[index] fails once seatList is empty.
        for (int i = 0; i < randBetChip; ++i)
        {
            int index = UnityEngine.Random.Range(0, seatList.Count);
            string selectedId = seatList[index];
            ids.Add(selectedId);
            seatList.Remove(selectedId);
        }
        // count is how many picks fit under the running total, and the method throws only when not
        // even one fits. Balance 15, nothing staked, curChip 10 and four picks give sums of 10,
        // 20, 30 and 40, so count is 1 and the check passes. The seats drawn here are discarded;
        // GenRandomBet draws its own.
        int reqChips = 0;
        int count = 0;

        foreach (string id in ids)
        {
            reqChips += curChip;

            if (reqChips <= GameController.Instance.balance + prevRandBets)
            {
                count++;
            }
        }
        if (count <= 0)
        {
            throw new NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Uses the same running-total cut as SendDoubleRequest and throws when no key fits. With no
    /// stakes at all the list stays empty, so Double on an empty table reports not enough points.
    /// </summary>
    public void ValidateDoubleBet()
    {
        int totalAmt = 0;
        List<string> affectedSeats = new List<string>();
        foreach (KeyValuePair<string, int> k in seatBetDict)
        {
            totalAmt += k.Value;
            if (totalAmt <= GameController.Instance.balance)
            {
                affectedSeats.Add(k.Key);
            }

        }
        foreach (KeyValuePair<string, int> k in groupBetDict)
        {
            totalAmt += k.Value;
            if (totalAmt <= GameController.Instance.balance)
            {
                affectedSeats.Add(k.Key);
            }

        }
        if (affectedSeats.Count <= 0)
        {
            throw new NotEnoughCoinsException();
        }
    }

    /// <summary>
    /// Example: 50 in the snapshot, 30 staked now and a balance of 10 gives 50 &gt; 40, so this
    /// throws.
    /// </summary>
    public void ValidateRebet()
    {
        int currBetTotalAmt = 0;
        foreach (KeyValuePair<string, int> k in seatBetDict)
        {
            currBetTotalAmt += k.Value;
        }

        int prevBetTotal = 0;
        foreach (KeyValuePair<string, int> k in previousBet)
        {
            prevBetTotal += k.Value;
        }

        foreach (KeyValuePair<string, int> k in groupBetDict)
        {
            currBetTotalAmt += k.Value;
        }


        foreach (KeyValuePair<string, int> k in previousGroupBet)
        {
            prevBetTotal += k.Value;
        }

        // The previous total is compared with the balance plus the current stakes, which are
        // refunded before it is charged.
        if (prevBetTotal > GameController.Instance.balance + currBetTotalAmt)
        {
            throw new NotEnoughCoinsException();
        }
    }
    #endregion // validateMethods

    #region helper methods


    /// <summary>
    /// Applies one server bet reply. The "seatno" stake replaces the local one, and the server's
    /// balance and in-play total are drawn. Three-character seats are found inside the RightPanel
    /// tab picked by their first digit, so "345" looks in tab 3 for InnerFrame/345. Other seats are
    /// found by name and must exist; one without UISetup is left undrawn.
    /// </summary>
    public void UIUpdate(ISFSObject dt, int bal, int betInplay)
    {
        int chip = dt.GetInt("bet");
        int sectionIndex = dt.GetInt("section");
        string seatNo = dt.GetText("seatno");
        GameController.Instance.balance = bal;
        UpdateBalance(GameController.Instance.balance);
        UpdateInPlayChips(betInplay);
        seatBetDict[seatNo] = chip;
        if (seatNo.Length == 3)
        {
            string bk = System.Convert.ToString(System.Math.Floor((((System.Convert.ToInt32(seatNo)) / 100f))) * 100);
            int tab = Convert.ToInt32(seatNo.Substring(0, 1));
            tripleNumberPanelSwitch triplePanel = GameObject.Find("RightPanel").GetComponent<tripleNumberPanelSwitch>();
            GameObject tripleBetTab = triplePanel.GetTabById(tab);
            UISetup uiSetupScript = tripleBetTab.transform.Find("InnerFrame/" + seatNo).GetComponent<UISetup>();
            uiSetupScript.valueUpdates(chip, false);
        }
        else
        {
            if (GameObject.Find(seatNo).GetComponent<UISetup>())
            {
                UISetup uiSetupScript = GameObject.Find(seatNo).GetComponent<UISetup>();
                uiSetupScript.valueUpdates(chip, false);
            }

        }

    }

    /// <summary>
    /// Returns true for exactly these seven names; every other key counts as a seat.
    /// </summary>
    private bool isGroupKey(string key)
    {
        bool isGrp=false;
        if (key == "AK" || key == "AQ" || key == "AJ" || key == "AH" || key == "AD" || key == "AC" || key == "AS")
        {
            isGrp = true;
        }
        else
        {
            isGrp = false;
        }
        return isGrp;
    }
    // Fn to disable input UI.
    private void DisableUI(bool notification = true)
    {
        // Closes betting. With notification, the UpdateMsg path shows the no-more-play message and
        // raises the blockers; without it, only the blockers go up. Then the info dialog closes,
        // all five play buttons and the close button are disabled, and the win display is reset.
        DisableInputFields();
        gameState = GameState.STOP_BETTING;
        AudioManager.Instance.PlayEffects(Effects.NO_MORE_BET);
        if (notification)
        {
            UpdateMsg();
        }
        else
        {
            EnableBlocker(true);
        }
        UIManager.Instance.OnCloseInfoDialog();
        EnablePlayButton(ButtonType.CLEAR, false);
        EnablePlayButton(ButtonType.DOUBLE, false);
        EnablePlayButton(ButtonType.INFO, false);
        EnablePlayButton(ButtonType.REPEAT, false);
        EnablePlayButton(ButtonType.BET, false);
        UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(false);
        DisablePlay(true);
        SwitchSpritePlayWin(false);
        EnableWinLabel(false);
    }

    /// <summary>
    /// Only rebuilds the dictionary. ShowSpinHistory redraws the slots at the end of Highlight, so
    /// new history appears after the result is revealed.
    /// </summary>
    private void UpdateSpinHistory(List<SpinHistory> dt)
    {
        spinHistoryDict.Clear();
        int i = 0;
        foreach (SpinHistory his in dt)
        {
            spinHistoryDict.Add(i, his);
            i++;
        }
    }

    private string gameTypeID() 
    {
        return "JJ";
    }

    /// <summary>
    /// Redraws slot n from the nth stored entry; an empty luckyNo blanks its slot.
    /// </summary>
    public void ShowSpinHistory()
    {
        foreach (KeyValuePair<int, SpinHistory> history in spinHistoryDict) {
            string number = history.Value.luckyNo;
            string time = history.Value.drawTime;
            int bonus = history.Value.bonusSpin;
			UpdateGamePlayHistory(history.Key, number, bonus,time);
		}


    }

    /// <summary>
    /// Empties both dictionaries before ClrAction, so its totals come to zero and Clear and Double
    /// are disabled. The balance is not touched, so callers that refund do it first.
    /// </summary>
    public void Clear(bool timeOver = false)
    {
        seatBetDict.Clear();
        groupBetDict.Clear();
        ClrAction(timeOver);
        
    }
    /// <summary>
    /// Polls every frame until the countdown reaches zero, then shows the win amount, applies the
    /// server balance and spins. If gameTime is positive and no countdown is running, it keeps
    /// waiting.
    /// </summary>
    IEnumerator WaitForGameOver(string lucky, int winAmount, int singleWin, int doubleWin, int tripleWin, bool hasWin, int bal)
    {
        Debug.Log("WaitForGameOver");
        while (gameTime > 0)
        {
            yield return null;
        }
        if (hasWin)
        {
            UpdateWonChips(winAmount + "");
        }
        else
        {
            winTxt.text = "";
        }
        GameController.Instance.balance = bal;
        UpdateBalance(bal);
        Debug.Log(GameController.Instance.balance + " balance");
        HighlightReset();
        StartWheelRotation(lucky, winAmount, singleWin, doubleWin, tripleWin);
    }
    private void HighlightReset()
    {
        highlight.GetComponent<HighLightJJ>().Reset();
    }

    private IEnumerator UpdateWin(int win)
    {
        winTxt.text = "";
        yield return new WaitForSeconds(11f);
        winTxt.text = win + "";
    }

    /// <summary>
    /// Places chip random seats in section, one curChip each. The section's seat list is rebuilt
    /// the same way as in ValidateRandBet. Seats already staked are recorded so
    /// SendRandomBetRequest can clear them, and picks are added while the running total fits the
    /// balance plus those stakes.
    /// </summary>
    public RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
    {
        int betAmount = 0;
        ISFSArray dataArray = new SFSArray();

        int prevRandBets = 0;
        // The balance is captured before SendRandomBetRequest changes it, so the return check
        // compares against the balance the picks were sized for.
        int balance = GameController.Instance.balance;
        try
        {


            ValidateRandBet(section, chip);
            List<string> seatList = null;
            List<string> ids = new List<string>();
            int startIndex = 0;
            int endIndex = 0;
            if (section == 1)
            {
                startIndex = 0;
                endIndex = GameController.Instance.section1Slots.Count;
                seatList = new List<string>(GameController.Instance.section1Slots);
            }
            else if (section == 2)
            {
                startIndex = 0;
                endIndex = GameController.Instance.section2Slots.Count;
                seatList = new List<string>(GameController.Instance.section2Slots);
            }
            else if (section == 3)
            {
                startIndex = (GameController.Instance.tripleBetTabIndex) * 100;
                endIndex = (GameController.Instance.tripleBetTabIndex + 1) * 100;
                seatList = new List<string>();
                for (int i = startIndex; i < endIndex; ++i)
                {
                    seatList.Add(GameController.Instance.section3Slots[i]);
                }
            }
            else if (section == 4)
            {
                startIndex = 0;
                endIndex = GameController.Instance.section4Slots.Count;
                seatList = new List<string>(GameController.Instance.section4Slots);
            }
            else if (section == 5)
            {
                startIndex = 0;
                endIndex = GameController.Instance.section5Slots.Count;
                seatList = new List<string>(GameController.Instance.section5Slots);
            }
            else if (section == 6)
            {
                startIndex = 0;
                endIndex = GameController.Instance.section6Slots.Count;
                seatList = new List<string>(GameController.Instance.section6Slots);
            }

            List<string> prevBetSeatList = new List<string>();
            foreach (string seat in seatList)
            {
                if (seatBetDict.ContainsKey(seat))
                {
                    prevRandBets += seatBetDict[seat];
                    prevBetSeatList.Add(seat);
                }
            }

            

            for (int i = 0; i < chip; ++i)
            {
                int index = UnityEngine.Random.Range(0, seatList.Count);
                string selectedId = seatList[index];
                ids.Add(selectedId);
                seatList.Remove(selectedId);
            }

        
            // betAmount counts every pick, including those left out. Example: balance 25, nothing
            // staked, curChip 10 and four picks add items at 10 and 20. betAmount ends at 40, so
            // the result is PARTIAL and 20 is charged.
            foreach (string id in ids)
            {
                betAmount += curChip;

                if (betAmount <= GameController.Instance.balance + prevRandBets)
                {
                    ISFSObject dataItem = new SFSObject();

                    dataItem.PutText("seat", id);
                    dataItem.PutInt("bet", curChip);
                    dataArray.AddSFSObject(dataItem);
                }
            }
            SendRandomBetRequest(section, dataArray, GameController.Instance.tripleBetTabIndex, prevRandBets, prevBetSeatList, betAmount, prevRandBets);
        }
        catch (Exception ex)
        {

            onError(ex);
        }

        // Returns FULL when every pick fit, PARTIAL when only some did and NONE when none did.
        // After a validation error nothing was totalled, so FULL is returned for any non-negative
        // balance.
        if (betAmount <= balance + prevRandBets)
        {
            return RandomBet.FULL;
        }
        if (dataArray.Count > 0)
        {
            return RandomBet.PARTIAL;
        }
        return RandomBet.NONE;

    }

    /// <summary>
    /// A seat object with UISetup is cleared directly. Otherwise the names "50" and "100" to "900"
    /// map to notResBtns 0 to 9, and any other name falls to index 0. GameObject.Find must still
    /// return an object, or the first check throws.
    /// </summary>
    private void revertUISelectionSystem(string seatNo)
    {
        if (GameObject.Find(seatNo).GetComponent<UISetup>())
        {
            UISetup uiSetupScript = GameObject.Find(seatNo).GetComponent<UISetup>();
            uiSetupScript.clear();
        }
        else
        {
            int groupIndex = 0;
            if (seatNo == "50")
            {
                groupIndex = 0;
            }
            else if (seatNo == "100")
            {
                groupIndex = 1;
            }
            else if (seatNo == "200")
            {
                groupIndex = 2;
            }
            else if (seatNo == "300")
            {
                groupIndex = 3;
            }
            else if (seatNo == "400")
            {
                groupIndex = 4;
            }
            else if (seatNo == "500")
            {
                groupIndex = 5;
            }
            else if (seatNo == "600")
            {
                groupIndex = 6;
            }
            else if (seatNo == "700")
            {
                groupIndex = 7;
            }
            else if (seatNo == "800")
            {
                groupIndex = 8;
            }
            else if (seatNo == "900")
            {
                groupIndex = 9;
            }
            UISetup _uiSetupScript = GameController.Instance.notResBtns[groupIndex].GetComponent<UISetup>();
            _uiSetupScript.clear();
        }
    }
    /// <summary>
    /// Passes the remaining stake to the object's ButtonJJ, or else to its GroupButtonJJ. An object
    /// with neither is left alone, and a missing object throws.
    /// </summary>
    private void OnUndo(string seatNo, int chip)
    {
        if (GameObject.Find(seatNo).GetComponent<ButtonJJ>())
        {
            ButtonJJ btn = GameObject.Find(seatNo).GetComponent<ButtonJJ>();
            btn.OnUndo(chip);
        }
        else if (GameObject.Find(seatNo).GetComponent<GroupButtonJJ>())
        {
            GroupButtonJJ btn = GameObject.Find(seatNo).GetComponent<GroupButtonJJ>();
            btn.OnUndo(chip);
        }
    }
    /// <summary>
    /// Hides the win label and resets the win panel before every stake redraw, so any bet change
    /// removes the last round's win display. Then the object's ButtonJJ, or else its GroupButtonJJ,
    /// shows chip; a missing object throws.
    /// </summary>
    private void UpdateChipsOnSeat(string seatNo, int chip)
    {
        EnableWinLabel(false);
        SwitchSpritePlayWin(false);
        if (GameObject.Find(seatNo).GetComponent<ButtonJJ>())
        {
            ButtonJJ btn = GameObject.Find(seatNo).GetComponent<ButtonJJ>();
            btn.valueUpdates(chip, false);
        }
        else if (GameObject.Find(seatNo).GetComponent<GroupButtonJJ>())
        {
            GroupButtonJJ btn = GameObject.Find(seatNo).GetComponent<GroupButtonJJ>();
            btn.valueUpdates(chip, false);
        }
    }
    private void HandleHistory(ISFSObject dt)
    {
        Debug.Log(dt);
    }

    /// <summary>
    /// luckyNo must hold two digit characters. Earlier wheel tweens are cancelled and the result
    /// card is hidden. Both rings then spin to sectors reduced from the digits, the centre wheel
    /// animates, and Highlight runs the reveal.
    /// </summary>
    public void StartWheelRotation(string luckyNo, int totalWon, int single, int doubleW, int triple)
    {
        wheel.GetComponent<WheelJJ>().CancelTweens();
        Debug.Log(luckyNo + " : lucky number");
        string num = luckyNo.Substring(0, 1);
        int outerIndex = int.Parse(num);
        num = luckyNo.Substring(1, 1);
        int midIndex = int.Parse(num);
            AudioManager.Instance.wheelSpinSound.Play();

        UpdateResult("");
        // The outer ring is driven by the first digit mod 3 and the middle ring by the second
        // digit mod 4. For example, lucky "75" gives outerIndex = 1 and midIndex = 1. The raw digits still go to
        // temp below; only the ring sector uses the reduced values.
        switch (outerIndex)
        {
            case 0:
            case 3:
            case 6:
            case 9:
                outerIndex = 0;
                break;

            case 1:
            case 4:
            case 7:
                outerIndex = 1;
                break;

            case 2:
            case 5:
            case 8:
                outerIndex = 2;
                break;
        }
        switch (midIndex)
        {
            case 0:
            case 4:
            case 8:
                midIndex = 0;
                break;

            case 1:
            case 5:
            case 9:
                midIndex = 1;
                break;

            case 2:
            case 6:
                midIndex = 2;
                break;

            case 3:
            case 7:
                midIndex = 3;
                break;
        }
        spinScriptCS0.temp = int.Parse(luckyNo.Substring(0, 1));
        spinScriptCS1.temp = int.Parse(luckyNo.Substring(1, 1));

        spinScriptCS0.startRotation(outerIndex + "", 1);
            spinScriptCS1.startRotation(midIndex + "", 2);
        // playerBonus picks the centre animation: 2xAnim when set, idle otherwise.
        if (GameController.Instance.playerBonus)
        {
            wheel.GetComponent<WheelJJ>().StartCenterWheelRotation("2xAnim");
        }
        else
        {
            wheel.GetComponent<WheelJJ>().StartCenterWheelRotation("idle");
        }
            // luckyNo goes in as outer with empty mid and inner, so each concatenation in
            // Highlight rebuilds luckyNo itself.
            StartCoroutine(Highlight(luckyNo, "", "", totalWon, single, doubleW, triple));

    }
    /// <summary>
    /// Timeline from the start of the spin. At 5 s the highlight turns on. At 6 s the power mode
    /// scales. At 8 s the frame animates and the won card is highlighted. The result card also
    /// appears at 8 s, through RevealResult's 3 s delay started at 5 s. The win dialog follows 4 s later
    /// and closes 5 s after that.
    /// </summary>
    IEnumerator Highlight(string outer,string mid,string inner, int totalWon, int single, int doubleW, int triple)
    {
        yield return new WaitForSeconds(5f);
        highlight.SetActive(true);
        showResultTxt(outer+mid,totalWon);
        yield return new WaitForSeconds(1f);
        UpdatePowerModeOnSpin(powerSpinValue, powerSpinMode);
        if (totalWon > 0)
        {
            SwitchSpritePlayWin(true);
        }
        yield return new WaitForSeconds(2f);
        highlight.GetComponent<HighLightJJ>().frame.SetActive(true);
        highlight.GetComponent<HighLightJJ>().PlayHighlightAnim();

        Result.gameObject.SetActive(true);
        HighlightWonNumber(outer + mid+inner, totalWon);
        
        wheel.GetComponent<WheelJJ>().StopCenterWheelRotation("wheelinneranimationidle", "Idle");

        if (totalWon >= 900)
        {
            wheel.GetComponent<WheelJJ>().ThrowCoins();


        }
        EnableWinLabel(true);
        UpdatePowerModeAfterSpin(powerSpinMode, powerSpinValue);
        ShowSpinHistory();
    }
    /// <summary>
    /// Reveals the result card 3 seconds after this call without holding up Highlight.
    /// </summary>
    private void showResultTxt(string number, int totalWon)
    {
        StartCoroutine(RevealResult(number));
    }
    private IEnumerator RevealResult(string number)
    {
       yield return new WaitForSeconds(3);
       UpdateResult(number);

    }
    /// <summary>
    /// Blanks slots 0 to 9, so gamePlayHis must hold at least ten entries, then drops the stored
    /// history.
    /// </summary>
    public void ClearHistory()
    {
        for (int i = 0; i < 10; ++i)
        {
            UpdateGamePlayHistory(i, "", 1,"");
        }
        spinHistoryDict.Clear();
    }
    /// <summary>
    /// STOP_COUNTDOWN ends StartCountdown's loop at its next check, and the methods that check for
    /// COUNTDOWN then do nothing. Audio is muted.
    /// </summary>
    public void StopGame()
    {
        AudioManager.Instance.Mute(true);
        gameState = GameState.STOP_COUNTDOWN;
    }
    /// <summary>
    /// Restores curChip to the first chip value; the chip highlight is not moved back.
    /// </summary>
    public void Reset()
    {
        if (selectedChip != null)
        {
            curChip = selectedChip[0].GetComponent<HoverButton>().chips;
        }
    }
    /// <summary>
    /// Blanks the history, drops stakes without a refund and resets the chip value, in that order.
    /// </summary>
    public void ClearGame()
    {
        ClearHistory();
        Clear();
        Reset();
    }
    #endregion // helper methods


}
