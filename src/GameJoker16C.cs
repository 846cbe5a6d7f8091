/*
 * Runs one round-based betting screen for a two-wheel card game. Init wires the buttons, creates
 * chip badges and must run first, because it creates the bet dictionaries every other method uses.
 * Stakes are kept locally in seatBetDict and groupBetDict, and each change moves chips between
 * GameController.Instance.balance and inPlay at once. BetBtnPressed sends every stake in one
 * "PRINTER_BET" request. StartCountdown ticks gameTime once a second and closes betting at 5
 * seconds. UpdateLuckyResponse waits for the timer to reach zero, spins both wheels to the
 * two-digit result and then highlights the winning card, payouts and history.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities.Data;
using Aptitude;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


/// <summary>
/// Implements GameCentre, so shared controller code can push server responses into this screen
/// through the Update*Response methods.
/// </summary>
public class GameJoker16C : MonoBehaviour, GameCentre
{
	/// <summary>
	/// Static, so every instance shares both lists and they outlive the object. ClrAction,
	/// DisablePlay and DisableInputFields iterate them, but nothing in this class adds to them.
	/// </summary>
	public static List<ButtonSC> betButtons = new List<ButtonSC>();
	public static List<GroupButtonSC> grpBetButtons = new List<GroupButtonSC>();
	/// <summary>
	/// Only COUNTDOWN lets the Send*Request methods change stakes. StartCountdown moves it to
	/// STOP_BETTING at 5 seconds left and to STOP_COUNTDOWN at zero.
	/// </summary>
	private GameState gameState;
	/// <summary>
	/// Seconds left in the current round. It is lowered only through UpdateGameTimer, and
	/// WaitForGameOver polls it to know when the wheels may spin.
	/// </summary>
	private int gameTime;
	public GameObject betSlotInfoLayer;
	public GameObject infoPanel;
	public UnityEngine.UI.Button clearBtn;
	public UnityEngine.UI.Button rebetBtn;
	public UnityEngine.UI.Button infoBtn;
	public UnityEngine.UI.Button doubleUpBtn;
	public UnityEngine.UI.Button betButton;
	public Sprite BtnEnabled;
	public GameObject wheel;
	public GameObject highlight;
	Animator infoAnimator;
	public Text txtInPlay;
	public Text winTxt;
	public Text drawTime;
	public Text winNameTxt;
	public Text txtTimer;
	public Text txtMsg;
	public Text txtRoomID;
	public Image ButtonBlocker;
	public Image ButtonBlocker2;
	public Transform Result;
	public GameObject scoreCadAnim;

	/// <summary>
	/// One history slot per spin-history position. Each slot has child 0 for the value image, 1 for
	/// the suit image, 2 for the bonus badge and 3 for the draw-time text.
	/// </summary>
	public Transform[] gamePlayHis;
	/// <summary>
	/// Indexed by the second digit of a two-digit card code; CardValueI is indexed by the first
	/// digit.
	/// </summary>
	public Sprite[] CardSuiteI;
	public Sprite[] CardValueI;

	public Sprite normalSprite;
	public Sprite betSprite;
	public Sprite winSprite;

	public Sprite normalPlayWinBG;
	public Sprite wonPlayWinBG;

	public Image playWinWI;
	public Text Balance;

	public InstructionPanel instructionPanel;

	public Transform chipHighlight;
	/// <summary>
	/// Element 0 is the chip that Init and Reset fall back to as curChip.
	/// </summary>
	public GameObject[] selectedChip;
	public UnityEngine.UI.Button[] secLeftRandom;
	public Sprite randSpritesDisabled;
	public bool FirstGame;
	/// <summary>
	/// Number of random picks each random button places. Button i picks sec2RandBetChips[i] seats,
	/// so button 0 picks 4 seats and button 3 picks 10.
	/// </summary>
	private int[] sec2RandBetChips = new int[] { 4, 6, 8, 10 };

	public GameObject chipVPrefab;
	public Transform rowButtonPanel;
	public Transform columnButtonPanel;
	public Transform betButtonContainer;
	public GameObject winDialogPrefab;
	public GameObject windialog2X;
	[HideInInspector]
	public GameObject spinWheelCtrl0;
	[HideInInspector]
	public SpinWheelnew spinScriptCS0;
	[HideInInspector]
	public GameObject spinWheelCtrl1;
	[HideInInspector]
	public SpinWheelnew spinScriptCS1;

	/// <summary>
	/// Seat name to the total chips staked on it this round, including chips added through row and
	/// column buttons. It is emptied at 5 seconds left, on reset and by Clear.
	/// </summary>
	public Dictionary<string,int> seatBetDict { get; set;}

	/// <summary>
	/// Group-button key to the chips staked through that group with SendGroupBetRequest. It is sent
	/// as one multi-seat entry by SendAllBetRequest.
	/// </summary>
	public Dictionary<string,int> groupBetDict { get; set;}

	/// <summary>
	/// Copy of seatBetDict taken when the stakes were last submitted. SendRebetRequest restores it,
	/// and UpdateResetResponse enables Repeat while it is not empty.
	/// </summary>
	public Dictionary<string,int> previousBet { get; set;}

	public Dictionary<string,int> previousGroupBet { get; set;}

	/// <summary>
	/// Value of the selected chip. Every single, group, row, column and random pick adds exactly
	/// this many chips.
	/// </summary>
	[HideInInspector]
	public int curChip { get; set; }

	/// <summary>
	/// Chips staked locally but not yet submitted. The balance has already been reduced by them, so
	/// a plain clear adds inPlay back to the balance. Submitting through BetBtnPressed zeroes it
	/// without a refund.
	/// </summary>
	public int inPlay { get; set; }

	/// <summary>
	/// Explicit interface member mapped onto inPlay, so both names always read and write the same
	/// value.
	/// </summary>
	int GameCentre.inplay {
		get {
			return inPlay;
		}
		set {
			inPlay = value;
		}
	}

	public int gameTimeR {
		get {
			return gameTime;
		}
		set {
			gameTime = value;
		}
	}

	/// <summary>
	/// When powerSpinMode is false, UpdateInitResponse forces powerSpinValue to 1. Any value above
	/// 1 makes ShowWinDialog use the 2X dialog instead of the normal one.
	/// </summary>
	public bool powerSpinMode { get; set; }

	public int powerSpinValue { get; set; }

	/// <summary>
	/// Returns null when the Result reference is unassigned or destroyed, because Unity objects
	/// test false in that case.
	/// </summary>
	public Transform GetResult() {
		Transform result = null;
		if (Result)
		{
			result = Result.transform;
		}
		return result;
	}

	/// <summary>
	/// Held only while UpdateGameTimer lowers gameTime and clamps it.
	/// </summary>
	private object lock_ = new object();

	/// <summary>
	/// Key is the display position taken from the order of the server list. The entry at 0 is the
	/// one whose number the wheels snap to in UpdateInitResponse.
	/// </summary>
	private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();

	public GameObject winDialog { get; set; }

	public int singleBetWinChips { get; set; }

	public int doubleBetWinChips { get; set; }

	public int totalBetWinChips { get; set; }

	/// <summary>
	/// Kept so UpdateResetResponse can stop the old countdown before a new one starts. waitForGame
	/// is kept the same way, so a second result stops the first wait and the wheels spin only once.
	/// </summary>
	private IEnumerator countdownTimerCo;
	private IEnumerator waitForGame;

	public GameObject betChipPrefab;
	/// <summary>
	/// Hides the version label and instruction panel before any round data arrives. It also marks
	/// the first game, which UpdateResetResponse switches off.
	/// </summary>
	void Start()
	{

		gameVersion.gameObject.SetActive (false);
		FirstGame = true;
		instructionPanel.gameObject.SetActive (false);
		UpdateGameVersion ();

	}
	void UpdateGameVersion()
	{
		gameVersion.text = "V "+ Application.version;
	}

	public Text currentDateT;
	public Text gameVersion;
	/// <summary>
	/// With keyboard input, selecting anything other than an InputField closes every bet input field,
	/// and so does selecting nothing. Keyboard shortcuts are read only during COUNTDOWN and only
	/// while something is selected, because UpdateKeyMapping navigates from the current selection.
	/// </summary>
	void Update()
	{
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
		// Redrawn every frame in day-month-year order with a 12-hour clock and an AM/PM marker.
		currentDateT.text = System.DateTime.Now.ToString("dd-MM-yyyy") + " " + System.DateTime.Now.ToString("hh:mm:ss tt");
	}

	/// <summary>
	/// Uses GetKeyUp, so each press fires once. Because of the else-if chain, at most one key is
	/// handled per frame. The arrow keys move through Unity UI navigation and then call
	/// numberSelection only when the target is a bet button.
	/// </summary>
	void UpdateKeyMapping()
	{
		if (Input.GetKeyUp(KeyCode.LeftArrow))
		{
			Selectable leftSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
			if (leftSelectable != null && leftSelectable.GetComponent<ButtonSC>())
				leftSelectable.GetComponent<ButtonSC>().numberSelection();
		}
		else if (Input.GetKeyUp(KeyCode.RightArrow))
		{
			Selectable rightSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
			if (rightSelectable != null && rightSelectable.GetComponent<ButtonSC>())
				rightSelectable.GetComponent<ButtonSC>().numberSelection();
		}
		else if (Input.GetKeyUp(KeyCode.UpArrow))
		{
			Selectable upSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
			if (upSelectable != null && upSelectable.GetComponent<ButtonSC>())
				upSelectable.GetComponent<ButtonSC>().numberSelection();
		}
		else if (Input.GetKeyUp(KeyCode.DownArrow))
		{
			Selectable downSelectable = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
			if (downSelectable != null && downSelectable.GetComponent<ButtonSC>())
				downSelectable.GetComponent<ButtonSC>().numberSelection();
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
			// Escape first closes an open info panel. Only when the panel is already closed does
			// it leave the game.
			if(infoPanel.activeSelf!= false)
			{
				infoPanel.SetActive(false);
			}
			else
			{
				Quit();
			}
		}
	}

	void Quit()
	{
		UIManager.Instance.header.GetComponent<Header>().CloseTripleChance();
	}

	public void DisableInputFields()
	{
		foreach (ButtonSC bs in betButtons)
		{
			bs.DisableInputField();
		}
	}

	/// <summary>
	/// Creates the four bet dictionaries before anything else, because every response handler and
	/// bet method reads them. All play buttons start disabled and are enabled later when stakes or
	/// previous bets exist.
	/// </summary>
	public void Init(string gID)
	{       
		seatBetDict = new Dictionary<string, int>();
		groupBetDict = new Dictionary<string, int>();
		previousBet = new Dictionary<string, int>();
		previousGroupBet = new Dictionary<string, int>();

		HighlightReset();
		EnableWinLabel(false);
		infoPanel.SetActive(false);

		clearBtn.onClick.AddListener(delegate {
			AudioManager.Instance.PlayMusic(Music.UNDO);
			ClearBtnPressed(); 
		});

		rebetBtn.onClick.AddListener(delegate
		{ 
			AudioManager.Instance.PlayMusic(Music.BUTTON);
			RepeatBtnPressed(); 
		});

		doubleUpBtn.onClick.AddListener(delegate
		{ 
			AudioManager.Instance.PlayMusic(Music.BUTTON);
			DoubleBtnPressed(); 
		});

		infoBtn.onClick.AddListener(delegate
		{ 
			AudioManager.Instance.PlayMusic(Music.BUTTON);
			InfoBtnPressed(); 
		});

		betButton.onClick.AddListener(delegate
		{ 
			AudioManager.Instance.PlayMusic(Music.BUTTON);
			BetBtnPressed(); 
		});

		playWinWI.sprite = normalPlayWinBG;

		EnablePlayButton(ButtonType.CLEAR,false);
		EnablePlayButton(ButtonType.DOUBLE,false);
		EnablePlayButton(ButtonType.REPEAT,false);
		EnablePlayButton(ButtonType.BET, false);

		highlight.SetActive(false);

		infoAnimator = infoBtn.GetComponent<Animator>();

		// Selects the first chip, so a bet made before any chip click uses its value, and moves
		// the chip highlight onto it.
		curChip = selectedChip[0].GetComponent<HoverButton>().chips;
		selectedChip[0].GetComponent<HoverButton>().SelectChip(curChip);
		chipHighlight.transform.localPosition = selectedChip[0].transform.localPosition;

		// Every random button is bound to section 5, with its pick count taken from
		// sec2RandBetChips.
		initRandomBetUI(secLeftRandom, sec2RandBetChips, 5);

		// The wheels are found by these child names under the wheel object. Renaming them in the
		// scene makes Find return null and breaks Init.
		spinWheelCtrl0 = wheel.transform.Find("outerWheel").gameObject;
		spinScriptCS0 = (SpinWheelnew)spinWheelCtrl0.GetComponent(typeof(SpinWheelnew));


		spinWheelCtrl1 = wheel.transform.Find("midWheel").gameObject;
		spinScriptCS1 = (SpinWheelnew)spinWheelCtrl1.GetComponent(typeof(SpinWheelnew));


		// Each row, column and seat button gets its own chip badge instance. The badge image stays
		// hidden and is labelled "Play" until a stake is drawn on it through valueUpdates.
		for (int i = 0; i < rowButtonPanel.childCount; i++)
		{
			GameObject chip = GameObject.Instantiate(chipVPrefab, rowButtonPanel.GetChild(i));
			chip.transform.localPosition = new Vector3(25.2f, -11f);
			chip.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
			rowButtonPanel.GetChild(i).GetComponent<GroupButtonSC>().valueChipG = chip;
			chip.GetComponent<UnityEngine.UI.Image>().enabled = false;
			chip.transform.GetChild(0).GetComponent<Text>().text = "Play";
			chip.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5, -5);
			chip.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5, 5);
			chip.transform.GetChild(0).GetComponent<Text>().color = Color.black;
		}

		for (int i = 0; i < columnButtonPanel.childCount; i++)
		{
			GameObject chip = GameObject.Instantiate(chipVPrefab, columnButtonPanel.GetChild(i));
			columnButtonPanel.GetChild(i).GetComponent<GroupButtonSC>().valueChipG = chip;
			chip.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
			chip.transform.localPosition = new Vector3(25f, -11f);
			chip.GetComponent<UnityEngine.UI.Image>().enabled = false;
			chip.transform.GetChild(0).GetComponent<Text>().text = "Play";
			chip.transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(5, -5);
			chip.transform.GetChild(0).GetComponent<RectTransform>().offsetMax = new Vector2(-5, 5);
			chip.transform.GetChild(0).GetComponent<Text>().color = Color.black;
		}

		for (int i = 0; i < betButtonContainer.childCount; i++)
		{
			GameObject chip = GameObject.Instantiate(chipVPrefab, betButtonContainer.GetChild(i));
			chip.transform.localPosition = new Vector3(-1f, -15f);
			betButtonContainer.GetChild(i).GetComponent<ButtonSC>().valueChipG = chip;
			betButtonContainer.GetChild(i).GetComponent<ButtonSC>().DisableInputField();
			chip.GetComponent<RectTransform>().sizeDelta = new Vector2(40, 40);
			chip.GetComponent<UnityEngine.UI.Image>().enabled = false;
			chip.transform.GetChild(0).GetComponent<Text>().text = "Play";
		}

		// After reparenting, the local scale is reset to 1. SetParent keeps world scale by
		// default, which would otherwise leave the dialog scaled by the layer's transform.
		winDialog = GameObject.Instantiate(winDialogPrefab);
		winDialog.GetComponent<WinDialog>().EnableDialog(false);
		winDialog.transform.SetParent(betSlotInfoLayer.transform);
		winDialog.transform.localScale = new Vector3(1f, 1f, 1f);
		windialog2X.GetComponent<Windialog2X>().EnableDialog(false);

		scoreCadAnim.SetActive(false);

		DisableInputFields();
	}

	/// <summary>
	/// Expects a code of at least two digit characters: the first selects the value sprite and the
	/// second the suit sprite. For example, "23" shows CardValueI[2] and CardSuiteI[3]. An empty
	/// string hides both images instead.
	/// </summary>
	public void UpdateResult(string number)
	{
		if (number != string.Empty)
		{
			Result.GetChild(0).GetComponent<Image>().enabled = true;
			Result.GetChild(1).GetComponent<Image>().enabled = true;
			int value = int.Parse(number.Substring(0, 1));
			int suite = int.Parse(number.Substring(1, 1));
			Result.GetChild(0).GetComponent<Image>().sprite = CardValueI[value];
			Result.GetChild(1).GetComponent<Image>().sprite = CardSuiteI[suite];
		}
		else
		{
			Result.GetChild(0).GetComponent<Image>().enabled = false;
			Result.GetChild(1).GetComponent<Image>().enabled = false;

		}

	}
	/// <summary>
	/// randomChip is copied into a fresh local on each pass, so every listener keeps its own count.
	/// Capturing i directly would leave all listeners reading the final value of i.
	/// </summary>
	private void initRandomBetUI(UnityEngine.UI.Button[] randButtons, int[] secRandBetChips, int section)
	{
		for (int i = 0; i < randButtons.Length; i++)
		{
			int randomChip = secRandBetChips[i];
			randButtons[i].onClick.AddListener(delegate { RandBet(section, randomChip); });
		}
	}

	/// <summary>
	/// FindObjectsOfType scans the scene on each call and returns only active group buttons, so
	/// inactive ones keep their values.
	/// </summary>
	public void ClearGroupButtonValue()
	{
		GroupButtonSC[] groupScriptList = GameObject.FindObjectsOfType<GroupButtonSC>();
		foreach (GroupButtonSC script in groupScriptList)
		{
			script.clearV();
		}
	}

	public void UpdateTotalBalanceGroup()
	{
		GroupButtonSC[] groupScriptList = GameObject.FindObjectsOfType<GroupButtonSC>();
		foreach (GroupButtonSC script in groupScriptList)
		{
			script.UpdateTotalAmount();
		}
	}

	/// <summary>
	/// Only redraws the balance labels; it does not change GameController.Instance.balance. Callers
	/// set that value first and then pass it here.
	/// </summary>
	public void UpdateBalance(int data)
	{
		UIManager.Instance.UpdateBalance(data);
		Balance.text = data.ToString();
	}

	/// <summary>
	/// GenRandomBet reports whether all, some or none of the picks could be afforded. Anything
	/// short of FULL shows the not-enough-points alert.
	/// </summary>
	public void RandBet(int section, int randomChip) {
		AudioManager.Instance.PlayMusic(Music.BUTTON);
		RandomBet randomBetResult = GenRandomBet(section, randomChip, OnError);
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
		default:
			break;
		}
		if (!isBet || isPartialBet)
		{
			Debug.Log("show warning");
			UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
			UIManager.Instance.alertDialog.SetActive(true);
			UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
		}
	}

	/// <summary>
	/// Only MaxLimitReachedException gets the limit message. Every other exception, including ones
	/// unrelated to points, is shown as not enough points.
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
	/// Switches every random button to the disabled sprite. Their interactable state is not
	/// changed.
	/// </summary>
	public void OnClearLeftRandom()
	{
		foreach (UnityEngine.UI.Button secBetRandomButton in secLeftRandom)
		{
			secBetRandomButton.GetComponent<Image>().sprite = randSpritesDisabled;
		}
	}

	/// <summary>
	/// Seat numbers are scene object names, so GameObject.Find returns the seat, or null when no
	/// active object has that name.
	/// </summary>
	public GameObject GetSeatBySeatNo(string seatNo)
	{
		return GameObject.Find(seatNo);
	}

	/// <summary>
	/// The winning seat object is named by the two result digits, for example "23". The win sound,
	/// status message and the win dialog, delayed 4 seconds, occur only when totalWin is above
	/// zero. The close and info buttons that DisableUI turned off are enabled again here.
	/// </summary>
	public void HighlightWonNumber(string number, int totalWin, int singleWin, int doubleWin, int tripleWin)
	{
		// singleBetWinChips is reset to 0 here and never set in this class, so the normal win
		// dialog shows 0 in that field.
		singleBetWinChips = 0;
		totalBetWinChips = 0;
		string outer = number.Substring(0, 1);
		string mid = number.Substring(1, 1);
		GameObject wonSeat = GameObject.Find(outer + mid);
		wonSeat.transform.GetChild(1).GetComponent<SpriteChangeJJ>().PlayAnimation();
		totalBetWinChips = totalWin;
		if (totalBetWinChips > 0)
		{
			UpdateStatusMsg(Constants.YOU_WIN);
			SwitchSpritePlayWin(true);
			AudioManager.Instance.PlayEffects(Effects.WIN_JJ);
			UIManager.Instance.ShowBalanceCoinAnim();
			StartCoroutine(winHighLight(totalWin,number));
		}

		if (ButtonBlocker2)
		{
			ButtonBlocker2.gameObject.SetActive(false);
		}
		UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
		EnablePlayButton(ButtonType.INFO,true);
	}

	/// <summary>
	/// true switches to the won background with green text and shows the win label. false restores
	/// the normal sprite and colours but leaves the win label as it is.
	/// </summary>
	public void SwitchSpritePlayWin(bool b)
	{
		if (b)
		{
			playWinWI.sprite = wonPlayWinBG;
			playWinWI.color = Color.black;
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

	private IEnumerator winHighLight(int totalWin, string number)
	{
		yield return new WaitForSeconds(4f);
		ShowWinDialog();
	}

	/// <summary>
	/// A power value above 1 picks the 2X dialog; otherwise the normal dialog shows the stored win
	/// fields. Both are closed 7 seconds later through Invoke by method name, so renaming
	/// CloseWinDialog silently stops the auto-close.
	/// </summary>
	public void ShowWinDialog()
	{
		if (powerSpinValue > 1)
		{
			Windialog2X wd2X = windialog2X.GetComponent<Windialog2X>();
			wd2X.SetWinData(totalBetWinChips.ToString(), powerSpinValue);
			wd2X.EnableDialog(true);
		}
		else
		{
			WinDialog wd = winDialog.GetComponent<WinDialog>();
			wd.SetWinData(totalBetWinChips.ToString(), singleBetWinChips.ToString(), doubleBetWinChips.ToString(), string.Empty);
			wd.EnableDialog(true);
		}
		Invoke("CloseWinDialog", 7f);
	}

	/// <summary>
	/// Chooses the dialog by the current powerSpinValue. If that value changes within the 7
	/// seconds, the dialog that was opened stays on screen.
	/// </summary>
	public void CloseWinDialog()
	{
		if (powerSpinValue > 1)
		{
			windialog2X.GetComponent<Windialog2X>().EnableDialog(false);
		}
		else
		{
			winDialog.GetComponent<WinDialog>().EnableDialog(false);
		}
	}

	/// <summary>
	/// Enabling swaps in the enabled sprite. Disabling only clears interactable and leaves the
	/// sprite as it was. INFO never changes sprite.
	/// </summary>
	public void EnablePlayButton(ButtonType bttonType,bool enable)
	{
		switch (bttonType)
		{
		case ButtonType.CLEAR:
			if (enable)
				clearBtn.GetComponent<UnityEngine.UI.Image>().sprite = BtnEnabled;
			clearBtn.interactable = enable;
			break;
		case ButtonType.DOUBLE:
			if (enable)
				doubleUpBtn.GetComponent<UnityEngine.UI.Image>().sprite = BtnEnabled;
			doubleUpBtn.interactable = enable;
			break;

		case ButtonType.INFO:
			infoBtn.interactable = enable;
			break;
		case ButtonType.REPEAT:
			if (enable)
				rebetBtn.GetComponent<UnityEngine.UI.Image>().sprite = BtnEnabled;
			rebetBtn.interactable = enable;
			break;
		case ButtonType.BET:
			if (enable)
				betButton.GetComponent<UnityEngine.UI.Image>().sprite = BtnEnabled;
			betButton.interactable = enable;
			break;
		}
	}

	public void EnableWinLabel(bool enable)
	{
		winTxt.gameObject.SetActive(enable);
	}


	/// <summary>
	/// Hides the first history slot's image and animator while the score-card animation plays over
	/// it.
	/// </summary>
	public void EnableScoreAnim()
	{
		gamePlayHis[0].GetComponent<Image>().enabled = false;
		gamePlayHis[0].GetComponent<Animator>().enabled = false;
		scoreCadAnim.SetActive(true);
	}

	/// <summary>
	/// Does nothing when gamePlayHis is empty. Data other than two characters, such as
	/// ClearHistory's empty string, hides the slot until a card fills it again. A bonus
	/// of 0 or 1 hides the badge; any other bonus uses powerValSprite[bonus - 1], so bonus 2 shows
	/// sprite 1. index must be a valid slot.
	/// </summary>
	public void UpdateGamePlayHistory(int index, string data, int bonus, string time = "")
	{
		if (gamePlayHis.Length > 0)
		{
			gamePlayHis[index].gameObject.SetActive(data.Length == 2);
		}
		if (data.Length == 2)
		{
			int value = int.Parse(data.Substring(0, 1));
			int suite = int.Parse(data.Substring(1, 1));
			if (gamePlayHis.Length > 0)
			{
				gamePlayHis[index].GetChild(0).GetComponent<Image>().sprite = CardValueI[value];
				gamePlayHis[index].GetChild(1).GetComponent<Image>().sprite = CardSuiteI[suite];
				gamePlayHis[index].GetChild(3).GetComponent<Text>().text = time;
				if (bonus != 1 && bonus !=0 )
				{
					gamePlayHis[index].transform.GetChild(2).gameObject.SetActive (true);
					gamePlayHis[index].transform.GetChild(2).GetComponent<Image>().sprite = wheel.GetComponent<WheelSC>().powerValSprite[bonus - 1];
				}
				else
				{
					gamePlayHis[index].transform.GetChild(2).gameObject.SetActive (false);
				}
			}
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




	/// <summary>
	/// Input fields are closed first, so a half-typed stake cannot be left open on a seat after its
	/// chips are cleared.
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
	/// Order matters. SendAllBetRequest reads the dictionaries, and only afterwards does the clear
	/// with betClr set empty them. That clear keeps the submitted chips deducted instead of
	/// refunding them.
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

	public void CancelTweens()
	{
		wheel.GetComponent<WheelSC>().CancelTweens();
	}

	public void ShowPowerModeAfterSpin(bool powerSpinMode, int powerSpinValue)
	{
		wheel.GetComponent<WheelSC>().ShowPowerModeAfterSpin(powerSpinValue, powerSpinMode);
	}

	public void ShowPowerModeOnReset(bool powerSpinMode, int powerSpinValue)
	{
		wheel.GetComponent<WheelSC>().ShowPowerModeOnReset(powerSpinValue, powerSpinMode);
	}

	public void ShowPowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue)
	{
		wheel.GetComponent<WheelSC>().ShowPowerModeBeforeSpin(powerSpinValue, powerSpinMode);
	}

	public void ScalePowerModeOnSpin(bool powerSpinMode, int powerSpinValue) {
		wheel.GetComponent<WheelSC>().ScalePowerModeOnSpin(powerSpinValue, powerSpinMode);
	}




	public void UpdateNextSpinTxt(string nextSpin)
	{
		drawTime.text = nextSpin;
	}

	/// <summary>
	/// Each message also opens the instruction panel, and hideInstruction closes it 3 seconds later
	/// through Invoke by name; a newer message puts off an older one's hide.
	/// </summary>
	public void UpdateStatusMsg(string msg)
	{
		txtMsg.text = msg;
		ShowInstructionpanel();
	}

	public void ShowInstructionpanel()
	{
		instructionPanel.gameObject.SetActive(true);
		CancelInvoke("hideInstruction");
		Invoke("hideInstruction",3f);
	}
	void hideInstruction()
	{
		instructionPanel.gameObject.SetActive(false);
	}


	public void UpdatePowerModeBeforeSpin(bool powerSpinMode, int powerSpinValue) {
		wheel.GetComponent<WheelSC>().ShowPowerModeBeforeSpin(powerSpinValue, powerSpinMode);
	}

	public void UpdatePowerModeAfterSpin(bool powerSpinMode, int powerSpinValue) {
		wheel.GetComponent<WheelSC>().ShowPowerModeAfterSpin(powerSpinValue, powerSpinMode);
	}

	public void UpdatePowerModeOnRest(bool powerSpinMode, int powerSpinValue) {
		wheel.GetComponent<WheelSC>().ShowPowerModeOnReset(powerSpinValue, powerSpinMode);
	}

	public void UpdatePowerModeOnSpin(int powerSpinValue, bool powerSpinMode) {
		wheel.GetComponent<WheelSC>().ScalePowerModeOnSpin(powerSpinValue, powerSpinMode);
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
		highlight.GetComponent<HighlightSC>().Reset();
	}


	/// <summary>
	/// Inserts "SC" in the middle of the room id, with the extra character of an odd length going
	/// to the second half. For example, "1234" becomes "12SC34" and "12345" becomes "12SC345". A
	/// one-character id becomes "7SC", and an empty id becomes "SC".
	/// </summary>
	public void UpdateRoomID(string roomid)
	{
		if (roomid.Length >= 2)
		{
			int len = roomid.Length / 2;
			string prefix = roomid.Substring(0, len);
			string sufix = roomid.Substring(len, roomid.Length - len);
			roomid = prefix + "SC" + sufix;
		}
		else
		{
			roomid = roomid + "SC";
		}

		txtRoomID.text = roomid;
	}

	/// <summary>
	/// D2 pads to two digits, so 7 seconds shows as "07". The same value drives the radial timer
	/// image.
	/// </summary>
	public void UpdateTimer(int sec)
	{
		txtTimer.text = sec.ToString("D2");
		Timer.Instance.updateImageTimer(sec);
	}

	public void UpdateInPlayChips(int inp)
	{
		txtInPlay.text = Convert.ToString(inp);
	}

	/// <summary>
	/// Only the two betting states produce a message and switch the blocker. STOP_COUNTDOWN leaves
	/// the screen as it is.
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

	public void EnableBlocker(bool enabled)
	{

		UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(enabled);
		ButtonBlocker.gameObject.SetActive(enabled); 
		if (ButtonBlocker2)
		{
			ButtonBlocker2.gameObject.SetActive(enabled);
		}
	}

	/// <summary>
	/// Resets every seat and group visual. sumStack adds whatever is still in seatBetDict; when
	/// Clear has already emptied the dictionary, it is 0 and Clear and Double are disabled. Info
	/// stays enabled unless the round's time is over.
	/// </summary>
	public void ClrAction(bool timeOver = false)
	{
		int sumStack = 0;
		foreach (ButtonSC bs in betButtons)
		{
			bs.clear(timeOver);

			if (seatBetDict.ContainsKey(bs.seat))
			{
				sumStack = sumStack + seatBetDict[bs.seat];
			}
		}
		foreach (GroupButtonSC bs in grpBetButtons)
		{
			bs.clear(timeOver);
			if (seatBetDict.ContainsKey(bs.seat))
			{
				sumStack = sumStack + seatBetDict[bs.seat];
			}
		}
		if (sumStack <= 0)
		{
			EnablePlayButton(ButtonType.CLEAR
							 , false);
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


	/// <summary>
	/// Forwards the flag to clearPlay on every seat and group button in the shared lists.
	/// </summary>
	public void DisablePlay(bool enable)
	{
		foreach (ButtonSC bs in betButtons)
		{
			bs.clearPlay(enable);
		}
		foreach (GroupButtonSC bs in grpBetButtons)
		{
			bs.clearPlay(enable);
		}
	}

	#region RESPONESE
	/// <summary>
	/// When the balance alone covers the amount, it is simply deducted. Otherwise, if the balance
	/// plus unsubmitted stakes cover it during COUNTDOWN, the player is alerted, the stakes are
	/// cleared, which refunds inPlay, and then the amount is deducted. For example, balance 100,
	/// inPlay 50 and data 120 give 150 after the refund and 30 after the deduction. Else nothing is
	/// deducted.
	/// </summary>
	public void UpdateAdjustPointResponse(int data)
	{
		if (GameController.Instance.balance >= data)
		{
			GameController.Instance.balance = GameController.Instance.balance - data;
		}
		else if (GameController.Instance.balance < data && gameState == GameState.COUNTDOWN && (GameController.Instance.balance + inPlay) >= data)
		{
			UIManager.Instance.ShowAlertDialog("Insufficient Balance..\nContact admin.");
			SendClearRequest();
			GameController.Instance.balance = GameController.Instance.balance - data;
		}
		else
		{
			return;
		}
		UpdateBalance(GameController.Instance.balance);
		Debug.Log(data);
		UpdateStatusMsg("Rs." + data + " has been deducted from your balance.");
	}

	public void UpdateTransferPointResponse(int data)
	{
		GameController.Instance.balance = GameController.Instance.balance + data;
		UpdateBalance(GameController.Instance.balance);

		Debug.Log(data);
		UpdateStatusMsg("Rs." + data + " has been added to your balance.");
	}

	/// <summary>
	/// Rebuilds all round state from the server. The first history entry snaps both wheels straight
	/// to its digits without animation. Five seconds or less left means betting is already closed,
	/// so the UI is locked at once. A disabled power mode forces the value to 1, so the normal win
	/// dialog is used.
	/// </summary>
	public void UpdateInitResponse(int bal, int inplay, string roomID, int gameTime, string rules,
								   int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinM, int powerSpinV,
								   List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin)
	{
		int i = 0;
		seatBetDict.Clear();
		previousBet.Clear();
		groupBetDict.Clear();
		previousGroupBet.Clear();
		spinHistoryDict.Clear();
		this.gameTime = gameTime;
		foreach (SpinHistory s in spinHistory)
		{
			string lucky = s.luckyNo;
			spinHistoryDict.Add(i, s);
			if (i == 0)
			{
				Debug.Log(lucky + " lucky");
				int cardValue = Convert.ToInt32(lucky.Substring(0, 1));
				int cardSuite = Convert.ToInt32(lucky.Substring(1, 1));
				spinScriptCS0.temp = cardValue;
				spinScriptCS1.temp = cardSuite;
				spinScriptCS0.startRotationImmediate(lucky.Substring(0, 1), 1);
				spinScriptCS1.startRotationImmediate(lucky.Substring(1, 1), 2);
			}
			i++;
		}
		ShowSpinHistory();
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
		UpdateTimer(gameTime);
		UpdateInPlayChips(inplay);
		UpdateMsg();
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
        GameController.Instance.balance = bal;
		UpdateBalance(bal);
		UpdateNextSpinTxt(nextSpin);
		UIManager.Instance.UpdateHID(spinID);
		// The countdown starts only after gameTime and gameState are set. Its loop exits at once
		// unless time is left and the state is COUNTDOWN or STOP_BETTING.
		if (countdownTimerCo != null)
		{
			StopCoroutine(countdownTimerCo);
		}
		countdownTimerCo = StartCountdown();
		StartCoroutine(countdownTimerCo);
	}

	/// <summary>
	/// A previous wait is stopped before a new one starts, so two result messages cannot each spin
	/// the wheels. WaitForGameOver holds the result until the local countdown reaches zero.
	/// </summary>
	public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, TotalWinAmount totalWinA, List<SpinHistory> spinHistory, 
							  int bal, string gID, bool powerSpinM, int powerSpinV)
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
	/// The server's balance and in-play figures replace the local ones, and UIUpdate sets the
	/// seat's total from the server.
	/// </summary>
	public void UpdateBettingResponse(ISFSObject dt, int bal, int betInplay)
	{
		UIUpdate(dt, bal, betInplay);
		GameController.Instance.balance = bal;
		UpdateBalance(GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
	}

	/// <summary>
	/// Each element carries one key, the seat name, whose int value is that seat's new total. Only
	/// the first key is read. Remove and Add replace any earlier total.
	/// </summary>
	public void UpdateDoubleResponse(int bal, int betInplay, ISFSArray seatsChipsDoubeArr)
	{
		if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0)
		{
			foreach (SFSObject sf in seatsChipsDoubeArr)
			{
				string[] keys = sf.GetKeys();
				string seatKey = keys[0];
				int seatKeyChips = sf.GetInt(seatKey);
				UpdateChipsOnSeat(seatKey, seatKeyChips);
				seatBetDict.Remove(seatKey);
				seatBetDict.Add(seatKey, seatKeyChips);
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
	/// Starts the next round. The old countdown is stopped, and Repeat is offered when a previous
	/// bet exists. inPlay is zeroed before SendClearRequest runs, so that clear adds nothing to the
	/// balance; it only resets seat visuals and group values.
	/// </summary>
	public void UpdateResetResponse(string roomID, int gameTime, bool powerM,
									int powerV, string spinID, string nextSpin)
	{
		if (countdownTimerCo != null)
		{
			StopCoroutine(countdownTimerCo);
		}
		countdownTimerCo = StartCountdown();
		Debug.Log(spinID + " new Spin id");
		UIManager.Instance.UpdateHID(spinID);
		if (previousBet.Count > 0 || previousGroupBet.Count > 0)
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
		UpdatePowerModeOnRest(powerM, powerV);
		ClrAction();
		UpdateNextSpinTxt(nextSpin);
		UpdateRoomID(roomID);
		UpdateTimer(gameTime);
        GameController.Instance.lagProcessed = false;
		UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);

		seatBetDict.Clear();
		UIManager.Instance.CloseWinDialog();
		UpdateInPlayChips(inPlay);
		SendClearRequest();
		UpdateTimer(gameTime);
		StopCoroutine(countdownTimerCo);
		// The new enumerator has not run yet, so StartCoroutine begins the countdown from the
		// freshly set gameTime.
		StartCoroutine(countdownTimerCo);
	}

	public void UpdateHistoryResponse(string cmd, SFSObject obj)
	{

	}

	/// <summary>
	/// A ticket id of "0" means the save failed, and nothing is printed. On success a bet-saved
	/// ticket is printed only while printing is enabled. The balance label is refreshed in both
	/// cases.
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
	/// A successful claim takes the server balance and prints a claim slip for every stored history
	/// entry with the same ticket id. An open info panel reloads its history by date so the claimed
	/// state appears.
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

			if (UIManager.Instance.Print && UIManager.Instance.claimPrint)
			{
				foreach (GameHistory gh in Aptitude.GameController.Instance.gameHistory)
				{
					if (gh.ticketId.ToString() == ticketID)
					{
						UIManager.Instance.printJob.CreateData(gh, PrinterJob.PrintType.CLAIM, 0);
					}
				}
			}

		}

		if (UIManager.Instance.infoPanel.gameObject.activeSelf)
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
	/// A ticket id of "0" means the cancel failed, and the balance is kept. The multi-bet entry for
	/// the ticket is removed either way. When several entries match, the last one is removed; when
	/// none match, Remove(null) just returns false.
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
			if (UIManager.Instance.infoPanel.gameObject.activeSelf)
			{
				UIManager.Instance.OnHistoryPressed(true);
			}

			if (UIManager.Instance.Print && UIManager.Instance.cancelPrint)
			{
				foreach (GameHistory gh in Aptitude.GameController.Instance.gameHistory)
				{
					if (gh.ticketId.ToString() == tid)
					{
						UIManager.Instance.printJob.CreateData(gh, PrinterJob.PrintType.CANCEL,0);
					}
				}
			}
		}
		Debug.Log(balance);
		Debug.Log(tid + " delete ticket");
		MultiBet toDel = null;
		foreach (MultiBet mb in GameController.Instance.multiBetHistory)
		{
			if (mb.ticketID == tid)
			{
				toDel = mb;
			}
		}
		GameController.Instance.multiBetHistory.Remove(toDel);
	}

	/// <summary>
	/// The server's rebet seats, each with "seat" and "bet", overwrite both the seat visuals and
	/// the local totals.
	/// </summary>
	public void UpdateRebetResponse(ISFSArray seatsChipsArr, int bal, int betInplay)
	{
		if (seatsChipsArr != null && seatsChipsArr.Count > 0)
		{
			foreach (SFSObject sf in seatsChipsArr)
			{
				string seat = sf.GetText("seat");
				int chips = sf.GetInt("bet");
				UpdateChipsOnSeat(seat, chips);
				seatBetDict.Remove(seat);
				seatBetDict.Add(seat, chips);
			}
		}
		GameController.Instance.balance = bal;
		UpdateBalance(GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
	}

	/// <summary>
	/// A lastBet of zero or less means the seat is now empty, so its selection UI is reset and its
	/// entry removed. A positive lastBet becomes the seat's new total and is redrawn through
	/// OnUndo.
	/// </summary>
	public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
	{
		if (lastBet <= 0)
		{
			revertUISelectionSystem(seatNo);
		}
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

	public void UpdateBetArrResponse(ISFSArray bets, int betInplay, int bal)
	{
		if (bets != null && bets.Count > 0)
		{
			foreach (SFSObject sf in bets)
			{
				int chips = sf.GetInt("bet");
				string seat = sf.GetText("seat");
				UpdateChipsOnSeat(seat, chips);
				seatBetDict.Remove(seat);
				seatBetDict.Add(seat, chips);
			}
		}
		GameController.Instance.balance = bal;

		UpdateBalance(GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
		GroupBtnScript.RefreshInfoUI();
	}

	/// <summary>
	/// Seats that come back with zero chips are dropped from seatBetDict instead of being stored as
	/// zero. If no seats remain, Clear, Double and Bet are disabled.
	/// </summary>
	public void UpdateClrMbResponse(ISFSArray undobets, int bal, int betInplay)
	{
		if (undobets != null && undobets.Count > 0)
		{
			foreach (SFSObject sf in undobets)
			{
				int chips = sf.GetInt("bet");
				string seat = sf.GetText("seat");
				UpdateChipsOnSeat(seat, chips);
				seatBetDict.Remove(seat);
				if (chips > 0)
				{
					seatBetDict.Add(seat, chips);

				}
			}
		}
		GameController.Instance.balance = bal;
		Debug.Log("OnExtensionResponse : clrmb Ack..... " + betInplay);

		UpdateBalance(GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
		GroupBtnScript.RefreshInfoUI();
		if (seatBetDict.Count <= 0)
		{
			EnablePlayButton(ButtonType.CLEAR, false);
			EnablePlayButton(ButtonType.DOUBLE, false);
			EnablePlayButton(ButtonType.BET, false);
		}

	}

	public void UpdateRandomBetResponse(ISFSArray randomBets, int bal, int betInplay)
	{
		if (randomBets != null && randomBets.Count > 0)
		{
			foreach (SFSObject sf in randomBets)
			{
				int chips = sf.GetInt("bet");
				string seat = sf.GetText("seat");
				UpdateChipsOnSeat(seat, chips);
				seatBetDict.Remove(seat);
				seatBetDict.Add(seat, chips);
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
	/// Closes betting without a status message. DisableUI with false shows the blocker directly
	/// instead of going through UpdateMsg.
	/// </summary>
	public void UpdateStopBettingResponse()
	{
		DisableUI(false);
	}

	public void UpdateBetNotSavedResponse()
	{

	}

	#endregion

	#region HELPER_METHODS
	/// <summary>
	/// Runs once a second. At 15 seconds left it plays the last-chance cue. At exactly 5, stakes
	/// not yet submitted are refunded to the balance and every stake is cleared, since
	/// BetBtnPressed has already zeroed inPlay for submitted ones. For example, starting at 16, the
	/// cue plays after 1 second and betting closes after 11 seconds.
	/// </summary>
	public IEnumerator StartCountdown()
	{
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

			if (gameTime == 5)
			{
				GameController.Instance.balance = GameController.Instance.balance + inPlay;
				seatBetDict.Clear();
				inPlay = 0;
				UpdateInPlayChips(inPlay);
				UpdateBalance(GameController.Instance.balance);
				Clear(true);
			}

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
	/// Lowers gameTime under the lock and clamps it at zero, so the countdown can never go
	/// negative.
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
	/// Validation runs before any state changes, so a rejected bet leaves the balance, inPlay and
	/// the seat untouched. For example, with curChip 10 on a seat holding 20, the seat becomes 30,
	/// the balance drops by 10 and inPlay rises by 10. Nothing is sent to the server here.
	/// </summary>
	public void SendBetRequest(string seat, Action<Exception> onError)
	{
		if (gameState == GameState.COUNTDOWN)
		{
			try
			{
				int chip = curChip;
				ValidateSingleBet(chip, seat);
				inPlay = inPlay + chip;
				GameController.Instance.balance = GameController.Instance.balance - chip;
				UpdateBalance(GameController.Instance.balance);
				UpdateInPlayChips(inPlay);
				int tot = 0;
				if (seatBetDict.ContainsKey(seat))
				{
					tot = seatBetDict[seat];
				}
				tot = tot + chip;
				seatBetDict[seat] = tot;
				UpdateChipsOnSeat(seat, tot);
			}
			catch (Exception e)
			{
				Debug.Log(e.ToString());
				onError.Invoke(e);
			}
		}
	}

	/// <summary>
	/// Sets an absolute stake instead of adding to it. The seat's old stake is refunded first. For
	/// example, an old stake of 20, a new stake of 50 and a balance of 100 give 120 after the
	/// refund, then 70, with inPlay rising by 30. So the balance must cover the rise alone, and the
	/// new stake alone must keep to the single-bet limit.
	/// </summary>
	public void SendBetRequest(string seat, int currentBet, Action<Exception> onError)
	{
		if (gameState == GameState.COUNTDOWN)
		{

			try
			{
				ValidateSingleBet(currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);
				if (seatBetDict.ContainsKey(seat))
				{
					inPlay = inPlay - seatBetDict[seat];
					GameController.Instance.balance = GameController.Instance.balance + seatBetDict[seat];
				}
				inPlay = inPlay + currentBet;
				GameController.Instance.balance = GameController.Instance.balance - currentBet;
				UpdateBalance(GameController.Instance.balance);
				UpdateInPlayChips(inPlay);

				seatBetDict[seat] = currentBet;
				UpdateChipsOnSeat(seat, currentBet);
			}

			catch (Exception e)
			{
				Debug.Log(e.ToString());
				onError.Invoke(e);
			}
		}
	}

	/// <summary>
	/// The total is kept in groupBetDict under seat, while the chips are drawn on the object named
	/// GroupName.
	/// </summary>
	public void SendGroupBetRequest(string seat, string GroupName, Action<Exception> onError)
	{
		AudioManager.Instance.PlayMusic(Music.BUTTON);
		if (gameState == GameState.COUNTDOWN)
		{
			try
			{
				int chip = curChip;
				ValidateSingleBet(curChip, seat, true);
				inPlay = inPlay + chip;
				GameController.Instance.balance = GameController.Instance.balance - chip;
				UpdateBalance(GameController.Instance.balance);
				UpdateInPlayChips(inPlay);
				int tot = 0;
				if (groupBetDict.ContainsKey(seat))
				{
					tot = groupBetDict[seat];
				}
				tot = tot + chip;
				groupBetDict[seat] = tot;
				UpdateChipsOnSeat(GroupName, tot);
			}
			catch (Exception e)
			{
				Debug.Log("single Bet request" + e.ToString());
				onError.Invoke(e);
			}
		}
	}


	/// <summary>
	/// Checks that five chips' worth is available, then checks seats "0" to "9" one by one against
	/// the single-bet limit, rethrowing the first failure.
	/// </summary>
	void ValidateOEBet(int section, bool row, int tab, string name)
	{
		var requiredChips = curChip * 5;
		if (requiredChips > GameController.Instance.balance)
		{
			throw new NotEnoughCoinsException();
		}
		List<string> seats = new List<string>();
		seats.Clear();

		for (int i = 0; i < 10; i++)
		{
			string seat = null;
			if (name == "E")
			{
				seat = i.ToString();
				seats.Add(seat);
			}
			else
			{
				seat = i.ToString();
				seats.Add(seat);
			}

			var chip = curChip;
			try
			{
				ValidateSingleBet(chip, seat);
			}
			catch (Exception e)
			{
				Debug.Log(e.ToString());
				throw e;
			}
		}
	}


	/// <summary>
	/// Validates the whole row or column before any change. Each connected seat then gets curChip
	/// added and records this group as a parent. The group's childBetValue counter is bumped at an
	/// index taken from the seat name: the first digit for a row, the second for a column, so "21"
	/// bumps index 2 in a row. The balance is charged once, for curChip times the number of seats.
	/// </summary>
	public void SendBetArrayRequest(int section, bool row, int tab, string name, Action<Exception> onError)
	{
		if (gameState == GameState.COUNTDOWN)
		{
			try
			{
				int chipsRequired = 0;
				int chip = curChip;
				ValidateMultiBet(section, row, tab, name);
				var grpscript = GameObject.Find(name).GetComponent<GroupButtonSC>();
				grpscript.GroupbetCount++;
				grpscript.chipValueHistory.Add(curChip);
				foreach (var bSeat in grpscript.ConnectButtons)
				{
					ButtonSC btnScript = GameObject.Find(bSeat).GetComponent<ButtonSC>();
					btnScript.groupBetCount++;
					btnScript.parentName.Add(name);
					btnScript.lastbetGroup = row;
					if (btnScript.lastbetGroup)
					{
						GameObject.Find(btnScript.parentName[btnScript.parentName.Count - 1]).GetComponent<GroupButtonSC>().childBetValue[int.Parse(btnScript.name.Substring(0, 1))]++;
					}
					else
					{
						GameObject.Find(btnScript.parentName[btnScript.parentName.Count - 1]).GetComponent<GroupButtonSC>().childBetValue[int.Parse(btnScript.name.Substring(1, 1))]++;

					}
					chip = curChip;
					if (seatBetDict.ContainsKey(bSeat))
					{
						chip = chip + seatBetDict[bSeat];
					}
					UpdateChipsOnSeat(bSeat, chip);
					seatBetDict[bSeat] = chip;
					chipsRequired = chipsRequired + curChip;
				}
				GameController.Instance.balance = GameController.Instance.balance - chipsRequired;
				inPlay = inPlay + chipsRequired;
				UpdateBalance(GameController.Instance.balance);
				UpdateInPlayChips(inPlay);
				UpdateTotalBalanceGroup();
			}
			catch (Exception e)
			{
				Debug.Log(e.ToString());
				onError.Invoke(e);
			}
		}
	}
	/// <summary>
	/// Snapshots the current seat and group stakes into previousBet and previousGroupBet before
	/// sending, which makes Repeat possible. Each seat is sent as its own entry with group id
	/// "SC_GRP1". Each group is sent once with "SC_GRP" plus its seat count, for example "SC_GRP4"
	/// for four seats, and carries the group's chips.
	/// </summary>
	public void SendAllBetRequest()
	{
		ISFSArray dt = new SFSArray();
		if (seatBetDict.Count > 0 || groupBetDict.Count > 0)
		{
			EnablePlayButton(ButtonType.REPEAT, true);
			EnablePlayButton(ButtonType.BET, false);
			previousBet.Clear();
			foreach (KeyValuePair<string, int> keyPairVar in seatBetDict)
			{
				previousBet.Add(keyPairVar.Key, keyPairVar.Value);
			}
			previousGroupBet.Clear();
			foreach (KeyValuePair<string, int> keyPairVar in groupBetDict)
			{
				previousGroupBet.Add(keyPairVar.Key, keyPairVar.Value);
			}
		}
		Debug.Log(seatBetDict.Count + " seat bet count");
		foreach (KeyValuePair<string, int> keyPairVar in seatBetDict)
		{
			ISFSObject seatObj = new SFSObject();
			ISFSObject seatBet = new SFSObject();
			ISFSArray seatarray = new SFSArray();
			Debug.Log(keyPairVar.Key + " seatBet");
			seatBet.PutText("group_id", "SC_GRP1");
			seatObj.PutText("seat", keyPairVar.Key);
			seatarray.AddSFSObject(seatObj);
			seatBet.PutSFSArray("seats", seatarray);
			seatBet.PutInt("bet", keyPairVar.Value);
			dt.AddSFSObject(seatBet);
		}
		if (groupBetDict.Count > 0)
		{
			foreach (KeyValuePair<string, int> keyPairVar in groupBetDict)
			{
				GroupButtonSC script = GameObject.Find(keyPairVar.Key).GetComponent<GroupButtonSC>();
				ISFSObject groupBet = new SFSObject();
				ISFSArray seatarray = new SFSArray();
				groupBet.PutText("group_id", "SC_GRP" + script.ConnectButtons.Length);
				foreach (var seat in script.ConnectButtons)
				{
					ISFSObject seatObj = new SFSObject();
					seatObj.PutText("seat", seat);
					seatarray.AddSFSObject(seatObj);
				}
				groupBet.PutSFSArray("seats", seatarray);
				groupBet.PutInt("bet", keyPairVar.Value);
				dt.AddSFSObject(groupBet);
			}
		}



		ISFSObject data = new SFSObject();
		data.PutSFSArray("bets", dt);
		data.PutUtfString("cmd", "bet");
		SFSConnect.Instance.SendExtensionRequest("PRINTER_BET", data);
	}


	/// <summary>
	/// prevBetSeatList holds the section's seats that already had stakes. When new picks exist,
	/// those seats are emptied and prevRandBets is returned to the balance before the picks are
	/// applied. A pick's limit depends on the seat name's length: 1 character uses the single
	/// limit, 2 the double limit and 3 the triple limit. Picks over their limit are skipped and
	/// reported with a status message.
	/// </summary>
	public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex,
									 int prevRandBets, List<string> prevBetSeatList, int reqChips, int prevBet)
	{
		if (gameState == GameState.COUNTDOWN)
		{
			if (betArray.Count > 0)
			{
				foreach (string prevSeats in prevBetSeatList)
				{
					seatBetDict.Remove(prevSeats);
					UpdateChipsOnSeat(prevSeats, 0);
				}
			}

			ISFSObject gd = new SFSObject();
			gd.PutSFSArray("bets", betArray);
			gd.PutInt("section", section);
			gd.PutInt("tab_index", tripleBetTabIndex);
			gd.PutUtfString("cmd", "randomBet");

			GameController.Instance.balance = GameController.Instance.balance + prevRandBets;
			inPlay = inPlay - prevRandBets;
			int totalChips = 0;
			bool maxLimitError = false;
			if (betArray != null && betArray.Count > 0)
			{
				foreach (SFSObject sc in betArray)
				{
					bool chipMaxLimit = false;
					int chip = sc.GetInt("bet");
					string seat = sc.GetText("seat");
					switch (seat.Length)
					{
					case 1:
						if (chip > GameController.Instance.singleBetLimit)
						{
							chipMaxLimit = true;
						}
						break;
					case 2:
						if (chip > GameController.Instance.doubleBetLimit)
						{
							chipMaxLimit = true;
						}
						break;
					case 3:
						if (chip > GameController.Instance.tripleBetLimit)
						{
							chipMaxLimit = true;
						}
						break;
					}
					if (!chipMaxLimit)
					{
						seatBetDict[seat] = chip;
						UpdateChipsOnSeat(seat, chip);
						totalChips = totalChips + chip;
					}
					else
					{
						maxLimitError = chipMaxLimit;
					}
				}
			}

			GameController.Instance.balance = GameController.Instance.balance - totalChips;
			inPlay = inPlay + totalChips;
			UpdateBalance(GameController.Instance.balance);
			UpdateInPlayChips(inPlay);
			if (maxLimitError)
			{
				UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
			}
		}
	}

	/// <summary>
	/// Works only during COUNTDOWN. With betClr the chips have just been submitted, so the balance
	/// is left as it is. Otherwise inPlay goes back to the balance; for example, balance 70 and
	/// inPlay 30 give 100. Both branches zero inPlay, reset the group values and clear all stakes.
	/// </summary>
	public void SendClearRequest(bool betClr = false)
	{
		if (gameState == GameState.COUNTDOWN)
		{
			ISFSObject gd = new SFSObject();
			gd.PutUtfString("cmd", "clear");
			if (betClr)
			{
				inPlay = 0;
				UpdateInPlayChips(inPlay);
				UpdateBalance(GameController.Instance.balance);
				ClearGroupButtonValue();
			}
			else
			{
				GameController.Instance.balance = GameController.Instance.balance + inPlay;
				inPlay = 0;
				UpdateInPlayChips(inPlay);
				UpdateBalance(GameController.Instance.balance);
				ClearGroupButtonValue();
			}
			Clear();
		}
	}

	/// <summary>
	/// Refunds lastBet, then lowers the seat's or group's total by the same amount and redraws it
	/// through OnUndo. When lastBet is positive, the key must already exist in the matching
	/// dictionary, or the lookup throws KeyNotFoundException.
	/// </summary>
	public void SendClearSingleBetRequest(int lastBet, string seat, bool Group = false)
	{
		ISFSObject gd = new SFSObject();
		gd.PutText("seatno", seat);
		gd.PutInt("lastbet", lastBet);
		gd.PutUtfString("cmd", "clrsb");
		GameController.Instance.balance = GameController.Instance.balance + lastBet;
		inPlay = inPlay - lastBet;
		UpdateBalance(GameController.Instance.balance);
		UpdateInPlayChips(inPlay);
		if (lastBet > 0)
		{
			if (Group)
			{
				int newGroupBet = groupBetDict[seat];
				Debug.Log(newGroupBet + " netCHip" + seat + " " + groupBetDict[seat]);
				newGroupBet = newGroupBet - lastBet;
				groupBetDict[seat] = newGroupBet;
				OnUndo(seat, newGroupBet);
			}
			else
			{
				int chips = seatBetDict[seat];
				chips = chips - lastBet;
				seatBetDict[seat] = chips;
				OnUndo(seat, chips);
			}
		}
	}

	/// <summary>
	/// Each element names a seat and the chips to take off it. The seat must already be in
	/// seatBetDict. The sum of all elements is refunded to the balance and removed from inPlay.
	/// </summary>
	public void SendUndoGroupBetRequest(ISFSArray betArray)
	{
		ISFSObject gd = new SFSObject();
		gd.PutSFSArray("undobets", betArray);
		gd.PutUtfString("cmd", "clrmb");
		int chipsToRev = 0;
		int chips = 0;
		if (betArray != null && betArray.Count > 0)
		{
			foreach (SFSObject sc in betArray)
			{
				int chip = sc.GetInt("bet");
				string seat = sc.GetText("seat");
				chipsToRev = chipsToRev + chip;
				chips = seatBetDict[seat];
				chips = chips - chip;
				seatBetDict[seat] = chips;
				if (chips <= 0) seatBetDict.Remove(seat);
				OnUndo(seat, chips);
			}
		}

		GameController.Instance.balance = GameController.Instance.balance + chipsToRev;
		inPlay = inPlay - chipsToRev;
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
	/// Seats are taken in dictionary order, and a seat is doubled only while the running sum of
	/// stakes still fits the balance. For example, with balance 50 and seats holding 20 and 40, the
	/// sums are 20, which fits, and 60, which does not, so only the first seat doubles and 20 is
	/// charged. A doubled stake above the single-bet limit keeps its old stake and shows the limit
	/// message.
	/// </summary>
	public void SendDoubleRequest(Action<Exception> onError)
	{
		if (gameState == GameState.COUNTDOWN)
		{
			try
			{
				ValidateDoubleBet();
				ISFSObject gd = new SFSObject();

				gd.PutUtfString("cmd", "double");

				int chipsRequired = 0;

				List<string> doubleSeatList = new List<string>();

				foreach (KeyValuePair<string, int> keyVal in seatBetDict)
				{
					chipsRequired = chipsRequired + keyVal.Value;
					if (chipsRequired <= GameController.Instance.balance)
					{
						doubleSeatList.Add(keyVal.Key);
					}
				}

				foreach (KeyValuePair<string, int> keyVal in groupBetDict)
				{
					chipsRequired = chipsRequired + keyVal.Value;
					if (chipsRequired <= GameController.Instance.balance)
					{
						doubleSeatList.Add(keyVal.Key);
					}
				}

				Debug.Log("chipsRequired after: " + chipsRequired);

				int totalChips = 0;
				bool maxLimit = false;
				foreach (string doubleSeat in doubleSeatList)
				{
					bool chipMaxLimit = false;
					int chip = 0;
					if (seatBetDict.ContainsKey(doubleSeat))
					{
						chip = seatBetDict[doubleSeat];
					}
					else
					{
						chip = groupBetDict[doubleSeat];
					}
					int doubledChips = chip * 2;
					Debug.Log("doubledChips: " + doubledChips + ",tripleBetLimit: " + GameController.Instance.tripleBetLimit);
					if (doubledChips > GameController.Instance.singleBetLimit)
					{
						chipMaxLimit = true;
					}
					if (!chipMaxLimit)
					{
						UpdateChipsOnSeat(doubleSeat, doubledChips);
						if (isGroupKey(doubleSeat))
						{
							groupBetDict[doubleSeat] = doubledChips;
						}
						else
						{
							seatBetDict[doubleSeat] = doubledChips;
						}
						totalChips = totalChips + chip;
					}
					else
					{
						maxLimit = chipMaxLimit;
					}
				}
				Debug.Log("chipsRequired: " + chipsRequired + ", balance: " + GameController.Instance.balance);
				if (chipsRequired > GameController.Instance.balance)
				{
					UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
				}
				if (maxLimit)
				{
					UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
				}
				GameController.Instance.balance = GameController.Instance.balance - totalChips;
				inPlay = inPlay + totalChips;
				UpdateBalance(GameController.Instance.balance);
				UpdateInPlayChips(inPlay);
				UpdateTotalBalanceGroup();
			}
			catch (Exception e)
			{
				onError.Invoke(e);
			}
		}
	}


	/// <summary>
	/// Refunds and zeroes every current stake, then lays down the previous round's stakes. For
	/// example, current stakes of 30, previous stakes of 50 and a balance of 100 give 130 after the
	/// refund and 80 after the rebet, with inPlay ending at 50.
	/// </summary>
	public void SendRebetRequest(Action<Exception> onError)
	{
		if (gameState == GameState.COUNTDOWN)
		{
			try
			{
				int totalPrevChips = 0;
				List<string> outerPrevSeats = new List<string>();
				List<string> groupPrevSeats = new List<string>();
				int totalRebetChips = 0;
				ValidateRebet();

				foreach (KeyValuePair<string, int> itemSeat in seatBetDict)
				{
					totalPrevChips += itemSeat.Value;
					outerPrevSeats.Add(itemSeat.Key);
				}
				foreach (string prevSeat in outerPrevSeats)
				{
					seatBetDict[prevSeat] = 0;
					UpdateChipsOnSeat(prevSeat, 0);
				}

				foreach (KeyValuePair<string, int> itemSeat in groupBetDict)
				{
					totalPrevChips += itemSeat.Value;
					groupPrevSeats.Add(itemSeat.Key);
				}
				foreach (string prevSeat in groupPrevSeats)
				{
					groupBetDict[prevSeat] = 0;
					UpdateChipsOnSeat(prevSeat, 0);
				}

				GameController.Instance.balance = GameController.Instance.balance + totalPrevChips;
				inPlay = inPlay - totalPrevChips;
				seatBetDict.Clear();
				foreach (KeyValuePair<string, int> itemSeat in previousBet)
				{
					int chip = itemSeat.Value;
					string seat = itemSeat.Key;
					UpdateChipsOnSeat(seat, chip);
					seatBetDict.Add(seat, chip);
					totalRebetChips = totalRebetChips + chip;
				}

				foreach (KeyValuePair<string, int> itemSeat in previousGroupBet)
				{
					int chip = itemSeat.Value;
					string seat = itemSeat.Key;
					UpdateChipsOnSeat(seat, chip);
					groupBetDict[seat] = chip;
					totalRebetChips = totalRebetChips + chip;
				}
				GameController.Instance.balance = GameController.Instance.balance - totalRebetChips;
				UpdateBalance(GameController.Instance.balance);
				inPlay = inPlay + totalRebetChips;
				UpdateInPlayChips(inPlay);
			}
			catch (Exception e)
			{
				onError.Invoke(e);
			}
		}
	}

	/// <summary>
	/// The new chips are checked against the balance first. Then the seat's existing stake plus the
	/// new chips is checked against the single-bet limit; with groupB the stake is the group's, in
	/// groupBetDict. For example, with a limit of 100, a seat holding 90 and a bet of 20 gives 110
	/// and throws.
	/// </summary>
	public void ValidateSingleBet(int bet, string seat, bool groupB = false)
	{
		int totalBet = bet;
		Dictionary<string, int> stakes = groupB ? groupBetDict : seatBetDict;
		if (totalBet > GameController.Instance.balance)
		{
			throw new NotEnoughCoinsException();
		}
		if (stakes.ContainsKey(seat))
		{
			totalBet = totalBet + stakes[seat];
		}
		if (totalBet > GameController.Instance.singleBetLimit)
		{
			throw new MaxLimitReachedException();
		}
	}

	/// <summary>
	/// A row covers four seats named digit i followed by tab; for example, tab 2 gives "02", "12",
	/// "22" and "32". A column covers four seats named tab followed by i; for example, tab 1 gives
	/// "10" to "13". The balance must cover curChip times the seat count, and each seat must pass
	/// the single-bet check.
	/// </summary>
	public void ValidateMultiBet(int section, bool row, int tab, string name)
	{
		int totalAmount;

		string seat = null;
		if (row)
		{
			for (int i = 0; i < 4; i++)
			{
				totalAmount = curChip * 4;
				if (totalAmount > GameController.Instance.balance)
				{
					throw new NotEnoughCoinsException();
				}

				seat = i + "" + tab;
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
		else
		{
			for (int i = 0; i < 4; i++)
			{
				totalAmount = curChip * 4;
				if (totalAmount > GameController.Instance.balance)
				{
					throw new NotEnoughCoinsException();
				}

				seat = tab + "" + i ;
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
	}

	/// <summary>
	/// Draws randBetChip distinct slots from the section and throws only when not even one curChip
	/// pick fits the balance plus the stakes already on that section, which would be refunded. For
	/// section 3 the slots are a 100-wide window chosen by tripleBetTabIndex; tab 2 uses entries
	/// 200 to 299. The pick count must not exceed the number of slots, or the list index throws.
	/// </summary>
	public void ValidateRandBet(int section, int randBetChip)
	{
		List<string> slotsArray = null;
		List<string> pickedSlots = new List<string>();
		int startIndex = 0;
		int endIndex = 0;


		if (section == 1)
		{
			startIndex = 0;
			endIndex = GameController.Instance.section1Slots.Count;
			slotsArray = new List<string>(GameController.Instance.section1Slots);
		}
		else if (section == 2)
		{
			startIndex = 0;
			endIndex = GameController.Instance.section2Slots.Count;
			slotsArray = new List<string>(GameController.Instance.section2Slots);
		}
		else if (section == 3)
		{
			startIndex = GameController.Instance.tripleBetTabIndex * 100;
			endIndex = (GameController.Instance.tripleBetTabIndex + 1) * 100;
			slotsArray = new List<string>();
			for (int i = startIndex; i < endIndex; i++)
			{
				slotsArray.Add(GameController.Instance.section3Slots[i]);
			}
		}
		else if (section == 4)
		{
			startIndex = 0;
			endIndex = GameController.Instance.section4Slots.Count;
			slotsArray = new List<string>(GameController.Instance.section4Slots);
		}
		else if (section == 5)
		{
			startIndex = 0;
			endIndex = GameController.Instance.section5Slots.Count;
			slotsArray = new List<string>(GameController.Instance.section5Slots);
		}
		else if (section == 6)
		{
			startIndex = 0;
			endIndex = GameController.Instance.section6Slots.Count;
			slotsArray = new List<string>(GameController.Instance.section6Slots);
		}


		int alreadyProBets = 0;
		foreach (string btn in slotsArray)
		{
			if (seatBetDict.ContainsKey(btn))
			{
				alreadyProBets = alreadyProBets + seatBetDict[btn];
			}
		}


		for (int i = 0; i < randBetChip; i++)
		{
			int random = UnityEngine.Random.Range(0, slotsArray.Count);
			string slotId = slotsArray[random];
			pickedSlots.Add(slotId);
			slotsArray.Remove(slotId);

		}
		int count = 0;
		int reqChips = 0;


		foreach (string indexSlotId in pickedSlots)
		{
			reqChips = reqChips + curChip;
			if (reqChips <= GameController.Instance.balance + alreadyProBets)
			{
				count = count + 1;
			}
		}

		if (count <= 0)
		{
			throw new NotEnoughCoinsException();
		}
	}

	/// <summary>
	/// Uses the same running-sum rule as SendDoubleRequest. It throws only when not even the first
	/// stake fits the balance, which includes having no stakes at all.
	/// </summary>
	public void ValidateDoubleBet()
	{
		int chipsSum = 0;
		List<string> doubleSeatList = new List<string>();
		foreach (KeyValuePair<string, int> keyVal in seatBetDict)
		{
			chipsSum = chipsSum + keyVal.Value;
			if (chipsSum <= GameController.Instance.balance)
			{
				doubleSeatList.Add(keyVal.Key);
			}
		}

		foreach (KeyValuePair<string, int> keyVal in groupBetDict)
		{
			chipsSum = chipsSum + keyVal.Value;
			if (chipsSum <= GameController.Instance.balance)
			{
				doubleSeatList.Add(keyVal.Key);
			}
		}

		if (doubleSeatList.Count <= 0)
		{
			throw new NotEnoughCoinsException();
		}
	}

	/// <summary>
	/// Compares the previous round's total with the current balance alone. Current stakes, which
	/// the rebet would refund, are not added to the balance for this check.
	/// </summary>
	public void ValidateRebet()
	{
		int currBetTotalAmt = 0;
		int prevBetTotal = 0;
		foreach (KeyValuePair<string, int> itemSeat in seatBetDict)
		{
			currBetTotalAmt += itemSeat.Value;

		}
		foreach (KeyValuePair<string, int> itemSeat in previousBet)
		{
			prevBetTotal += itemSeat.Value;
		}

		foreach (KeyValuePair<string, int> itemSeat in groupBetDict)
		{
			currBetTotalAmt += itemSeat.Value;

		}
		foreach (KeyValuePair<string, int> itemSeat in previousGroupBet)
		{
			prevBetTotal += itemSeat.Value;
		}
		if (prevBetTotal > GameController.Instance.balance + currBetTotalAmt)
		{
			throw new NotEnoughCoinsException();
		}
	}


	/// <summary>
	/// The server's total replaces the local one for this seat. A three-character seat sits inside
	/// a tab of RightPanel chosen by its first character, so "512" is looked up as InnerFrame/512
	/// in tab 5. Other seats are found by name and updated only when they carry UISetup.
	/// </summary>
	public void UIUpdate(ISFSObject dt, int bal, int betInplay)
	{
		int chips = dt.GetInt("bet");
		int section = dt.GetInt("section");
		string seat = dt.GetText("seatno");
		GameController.Instance.balance = bal;
		UpdateBalance(GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
		seatBetDict[seat] = chips;

		if (seat.Length == 3)
		{
			int tID = Convert.ToInt32(seat.Substring(0, 1));

			tripleNumberPanelSwitch tnps = GameObject.Find("RightPanel").GetComponent<tripleNumberPanelSwitch>();

			GameObject tTab = tnps.GetTabById(tID);

			UISetup UIScript = tTab.transform.Find("InnerFrame/" + seat).GetComponent<UISetup>();

			UIScript.valueUpdates(chips, false);
		}
		else
		{
			if (GameObject.Find(seat).GetComponent<UISetup>())
			{
				UISetup UIScript = GameObject.Find(seat).GetComponent<UISetup>();
				UIScript.valueUpdates(chips, false);
			}

		}
	}


	/// <summary>
	/// Only these eight keys count as group keys, and SendDoubleRequest uses that to write a
	/// doubled stake back to groupBetDict instead of seatBetDict.
	/// </summary>
	private bool isGroupKey(string key)
	{
		bool status = false;
		if (key == "AK" || key == "AQ" || key == "AJ" || key == "AH" || key == "AD" || key == "AC" || key == "AS" || key == "AA")
		{
			status = true;
		}
		else
		{
			status = false;
		}
		return status;
	}
		

	/// <summary>
	/// Closes betting. Every play button and the close button are disabled, the win look is reset,
	/// and play is cleared on every seat. With notification, UpdateMsg shows the no-more-play
	/// message and the blocker; without it, only the blocker is shown.
	/// </summary>
	private void DisableUI(bool notification = true)
	{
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
	/// Replaces the history with the new list, using list order as the display position.
	/// </summary>
	private void UpdateSpinHistory(List<SpinHistory> dt)
	{
		spinHistoryDict.Clear();
		int i = 0;
		foreach (SpinHistory sh in dt)
		{
			spinHistoryDict.Add(i, sh);
			i++;
		}
	}

	private string gameTypeID()
	{
		return "SC";
	}

	public void ShowSpinHistory()
	{
		foreach (KeyValuePair<int, SpinHistory> keyPairVar in spinHistoryDict)
		{
			string luck = keyPairVar.Value.luckyNo;
			string dTime = keyPairVar.Value.drawTime;
			int bSpin = keyPairVar.Value.bonusSpin;
			UpdateGamePlayHistory(keyPairVar.Key, luck, bSpin, dTime);
		}
	}

	/// <summary>
	/// Empties both stake dictionaries and resets the visuals. It does not touch the balance or
	/// inPlay, so callers settle those first.
	/// </summary>
	public void Clear(bool timeOver = false)
	{
		seatBetDict.Clear();
		groupBetDict.Clear();
		ClrAction(timeOver);
	}

	/// <summary>
	/// Checks once per frame until the countdown reaches zero, so the spin never starts while
	/// betting time remains. It then sets the win text and the server's balance, on its label too,
	/// before starting the wheels.
	/// </summary>
	private IEnumerator WaitForGameOver(string lucky, int winAmount, int singleWin, int doubleWin, int tripleWin, bool hasWin, int bal)
	{
		Debug.Log("WaitForGameOver");
		while (gameTime > 0)
		{
			yield return null;


		}

		if (hasWin)
		{
			UpdateWonChips(winAmount.ToString());


		}
		else
		{
			winTxt.text = string.Empty;
		}
		GameController.Instance.balance = bal;
		UpdateBalance(bal);
		Debug.Log(GameController.Instance.balance + " balance");
		HighlightReset();
		StartWheelRotation(lucky, winAmount, singleWin, doubleWin, tripleWin);
	}


	private void HighlightReset()
	{
		highlight.GetComponent<HighlightSC>().Reset();
	}


	private IEnumerator UpdateWin(int win)
	{
		winTxt.text = string.Empty;
		yield return new WaitForSeconds(11f);
		winTxt.text = (win).ToString();

	}
	/// <summary>
	/// chip is the number of random picks, not a chip value. Each pick costs curChip and is kept
	/// only while the running total fits the balance plus the section's existing stakes. For
	/// example, with balance 25, curChip 10, 4 picks and no existing stakes, the totals are 10 and
	/// 20, which fit, and 30 and 40, which do not. That leaves 2 picks and returns PARTIAL.
	/// </summary>
	public RandomBet GenRandomBet(int section, int chip, Action<Exception> onError)
	{
		int reqChips = 0;
		ISFSArray dtArr = new SFSArray();
		int alreadyProBets = 0;
		int funds = 0;

		try
		{
			ValidateRandBet(section, chip);
			List<string> slotsArray = null;
			List<string> pickedSlots = new List<string>();
			int startIndex = 0;
			int endIndex = 0;




			if (section == 1)
			{
				startIndex = 0;
				endIndex = GameController.Instance.section1Slots.Count;
				slotsArray = new List<string>(GameController.Instance.section1Slots);
			}
			else if (section == 2)
			{
				startIndex = 0;
				endIndex = GameController.Instance.section2Slots.Count;
				slotsArray = new List<string>(GameController.Instance.section2Slots);
			}
			else if (section == 3)
			{
				startIndex = GameController.Instance.tripleBetTabIndex * 100;
				endIndex = (GameController.Instance.tripleBetTabIndex + 1) * 100;
				slotsArray = new List<string>();
				for (int i = startIndex; i < endIndex; i++)
				{
					slotsArray.Add(GameController.Instance.section3Slots[i]);
				}
			}
			else if (section == 4)
			{
				startIndex = 0;
				endIndex = GameController.Instance.section4Slots.Count;
				slotsArray = new List<string>(GameController.Instance.section4Slots);
			}
			else if (section == 5)
			{
				startIndex = 0;
				endIndex = GameController.Instance.section5Slots.Count;
				slotsArray = new List<string>(GameController.Instance.section5Slots);
			}
			else if (section == 6)
			{
				startIndex = 0;
				endIndex = GameController.Instance.section6Slots.Count;
				slotsArray = new List<string>(GameController.Instance.section6Slots);
			}


			List<string> existingBets = new List<string>();
			foreach (string btn in slotsArray)
			{
				if (seatBetDict.ContainsKey(btn))
				{
					alreadyProBets = alreadyProBets + seatBetDict[btn];
					existingBets.Add(btn);
				}
			}


			for (int i = 0; i < chip; i++)
			{
				int random = UnityEngine.Random.Range(0, slotsArray.Count);
				string slotId = slotsArray[random];
				pickedSlots.Add(slotId);
				slotsArray.Remove(slotId);
			}


			foreach (string indexSlotId in pickedSlots)
			{
				reqChips = reqChips + curChip;
				if (reqChips <= GameController.Instance.balance + alreadyProBets)
				{
					ISFSObject bt = new SFSObject();
					bt.PutText("seat", indexSlotId);
					bt.PutInt("bet", curChip);
					dtArr.AddSFSObject(bt);
				}
			}
			funds = GameController.Instance.balance + alreadyProBets;
			SendRandomBetRequest(section, dtArr, GameController.Instance.tripleBetTabIndex, alreadyProBets, existingBets, reqChips, alreadyProBets);
		}
		catch (Exception e)
		{
			onError.Invoke(e);
		}
		if (reqChips <= funds)
		{
			return RandomBet.FULL;
		}
		else
		{
			if (dtArr.Count > 0)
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
	/// A seat that carries UISetup is cleared directly. Otherwise the seat number is mapped onto
	/// GameController.Instance.notResBtns, "50" to index 0 and "100" to "900" to indexes 1 to 9.
	/// Any other name falls back to index 0.
	/// </summary>
	private void revertUISelectionSystem(string seatNo)
	{
		if (GameObject.Find(seatNo).GetComponent<UISetup>())
		{
			UISetup UIScript = GameObject.Find(seatNo).GetComponent<UISetup>();
			UIScript.clear();
		}
		else
		{
			int ind = 0;

			if (seatNo == "50") { ind = 0; } else if (seatNo == "100") { ind = 1; } else if (seatNo == "200") { ind = 2; } else if (seatNo == "300") { ind = 3; } else if (seatNo == "400") { ind = 4; } else if (seatNo == "500") { ind = 5; } else if (seatNo == "600") { ind = 6; } else if (seatNo == "700") { ind = 7; } else if (seatNo == "800") { ind = 8; } else if (seatNo == "900") { ind = 9; }
			UISetup UIScript = GameController.Instance.notResBtns[ind].GetComponent<UISetup>();
			UIScript.clear();
		}
	}


	/// <summary>
	/// Hands the undo to whichever button script the named object carries, a seat first and then a
	/// group. The object must exist in the scene, or Find returns null and the component lookup
	/// throws.
	/// </summary>
	private void OnUndo(string seatNo, int chip)
	{
		if (GameObject.Find(seatNo).GetComponent<ButtonSC>())
		{
			ButtonSC buttonScript = GameObject.Find(seatNo).GetComponent<ButtonSC>();
			buttonScript.OnUndo(chip);
		}
		else if (GameObject.Find(seatNo).GetComponent<GroupButtonSC>())
		{
			GroupButtonSC gButtonScript = GameObject.Find(seatNo).GetComponent<GroupButtonSC>();
			gButtonScript.OnUndo(chip); 
		}
	}

	/// <summary>
	/// Any change to a stake first hides the previous round's win label and its won background. The
	/// chips are then drawn on the seat or group button that has this name.
	/// </summary>
	private void UpdateChipsOnSeat(string seatNo, int chip)
	{
		EnableWinLabel(false);
		SwitchSpritePlayWin(false);
		if (GameObject.Find(seatNo).GetComponent<ButtonSC>())
		{
			ButtonSC buttonScript = GameObject.Find(seatNo).GetComponent<ButtonSC>();
			buttonScript.valueUpdates(chip, false);
		}
		else if ((GameObject.Find(seatNo).GetComponent<GroupButtonSC>()))
		{
			GroupButtonSC gButtonScript = GameObject.Find(seatNo).GetComponent<GroupButtonSC>();
			gButtonScript.valueUpdates(chip, false);
		}
	}
	#endregion

	private void HandleHistory(ISFSObject dt)
	{
		Debug.Log(dt);
	}

	/// <summary>
	/// The first result digit turns the outer wheel and the second turns the middle wheel. The
	/// centre wheel plays the 2x animation only when GameController.Instance.playerBonus is set.
	/// The result card is hidden until the Highlight sequence shows it.
	/// </summary>
	public void StartWheelRotation(string luckyNo, int totalWon, int single, int doubleW, int triple)
	{
		wheel.GetComponent<WheelSC>().CancelTweens();
		Debug.Log(luckyNo + " : lucky number");
		string outer = luckyNo.Substring(0, 1);
		int outerIndex = int.Parse(outer);
		string mid = luckyNo.Substring(1, 1);
		int midIndex = int.Parse(mid);
		AudioManager.Instance.wheelSpinSound.Play();
		UpdateResult(string.Empty);
		switch (outerIndex)
		{
		case 0:
			outerIndex = 0;
			break;
		case 1:
			outerIndex = 1;
			break;
		case 2:
			outerIndex = 2;
			break;
		case 3:
			outerIndex = 3;
			break;
		}

		switch (midIndex)
		{
		case 0:
			midIndex = 0;
			break;
		case 1:
			midIndex = 1;
			break;
		case 2:
			midIndex = 2;
			break;
		case 3:
			midIndex = 3;
			break;
		}


		spinScriptCS0.temp = int.Parse(luckyNo.Substring(0, 1));
		spinScriptCS1.temp = int.Parse(luckyNo.Substring(1, 1));
		spinScriptCS0.startRotation(outerIndex.ToString(), 1);
		spinScriptCS1.startRotation(midIndex.ToString(), 2);
		if (GameController.Instance.playerBonus)
		{
			wheel.GetComponent<WheelSC>().StartCenterWheelRotation("2xAnim");
		}
		else
		{
			wheel.GetComponent<WheelSC>().StartCenterWheelRotation("idle");
		}
		StartCoroutine(Highlight(luckyNo, string.Empty, string.Empty, totalWon, single, doubleW, triple));
	}

	/// <summary>
	/// Runs as a timeline from the start of the spin. At 5 seconds the highlight appears and the
	/// result card is scheduled for 3 seconds later, at 8. At 6 seconds the power mode is scaled.
	/// At 8 seconds the frame, the winning seat and the history are shown. A win opens its dialog 4
	/// seconds after that and throws coins when it is 900 or more.
	/// </summary>
	private IEnumerator Highlight(string outer, string mid, string inner, int totalWon, int single, int doubleW, int triple)
	{
		yield return new WaitForSeconds(5f);
		highlight.SetActive(true);
		showResultTxt(outer + mid, totalWon);

		yield return new WaitForSeconds(1f);
		UpdatePowerModeOnSpin(powerSpinValue, powerSpinMode);
		if (totalWon > 0)
		{
			SwitchSpritePlayWin(true);
		}
		yield return new WaitForSeconds(2f);
		highlight.GetComponent<HighlightSC>().frame.gameObject.SetActive(true);
		highlight.GetComponent<HighlightSC>().PlayHighlightAnim();
		if (totalWon > 0)
		{
			highlight.GetComponent<HighlightSC>().HighLightBG.SetActive(true);
		}
		Result.gameObject.SetActive(true);
		HighlightWonNumber(outer + mid + inner, totalWon, single, doubleW, triple);
		wheel.GetComponent<WheelSC>().StopCenterWheelRotation("wheelinneranimationidle");
		if (totalWon >= 900)
		{
			wheel.GetComponent<WheelSC>().ThrowCoins();
		}
		if (totalWon > 0)
		{
			EnableScoreAnim();
		}
		EnableWinLabel(true);

		UpdatePowerModeAfterSpin(powerSpinMode, powerSpinValue);
		ShowSpinHistory();

	}

	/// <summary>
	/// totalWon is not used; the card appears 3 seconds after this call through RevealResult.
	/// </summary>
	private void showResultTxt(string number, int totalWon)
	{
		StartCoroutine(RevealResult(number));
	}

	private IEnumerator RevealResult(string number)
	{
		yield return new WaitForSeconds(3f);
		UpdateResult(number);
	}


	public void ClearHistory()
	{
		for (int i = 0; i < 10; i++)
		{
			UpdateGamePlayHistory(i, string.Empty, 1, string.Empty);
		}
		spinHistoryDict.Clear();
	}

	/// <summary>
	/// STOP_COUNTDOWN ends the countdown loop on its next tick and makes every Send*Request method
	/// ignore input.
	/// </summary>
	public void StopGame()
	{
		AudioManager.Instance.Mute(true);
		gameState = GameState.STOP_COUNTDOWN;
	}


	/// <summary>
	/// Only restores the first chip's value; the chip highlight is not moved back.
	/// </summary>
	public void Reset()
	{
		if (selectedChip != null)
		{
			curChip = selectedChip[0].GetComponent<HoverButton>().chips;
		}
	}


	/// <summary>
	/// Order matters: history and stakes are cleared before the chip value is reset.
	/// </summary>
	public void ClearGame()
	{
		ClearHistory();
		Clear();
		Reset();
	}
}
