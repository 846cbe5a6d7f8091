/*
 * Runs the client side of a digit wheel betting round. Stakes are kept per seat in seatBetDict
 * while GameController.Instance.balance and inPlay are moved locally, and SendAllBetRequest
 * submits the board as a PRINTER_BET extension request. Server replies arrive through the
 * Update…Response methods, which overwrite balance, in-play and seat totals. UpdateInitResponse
 * and UpdateResetResponse start StartCountdown, which ticks gameTime down, refunds unsubmitted
 * chips at 5 seconds and stops betting. UpdateLuckyResponse waits for zero, then spins the wheel
 * and shows the result through Highlight and HighlightWonNumber. Init must run first: it creates
 * the dictionaries and wires the buttons.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using Sfs2X;
using Sfs2X.Core;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using Sfs2X.Requests;
using UnityEngine.EventSystems;
using Aptitude;

public class GameSpinPrint : MonoBehaviour,GameCentre
{
	/// <summary>
	/// Round phase. Every betting method below acts only in COUNTDOWN. StartCountdown moves it to
	/// STOP_BETTING at 5 seconds left and to STOP_COUNTDOWN at zero.
	/// </summary>
	private GameState gameState;
	/// <summary>
	/// Seconds left in the round. UpdateGameTimer lowers it under lock_ and clamps it at 0.
	/// StartCountdown loops while it is positive, and WaitForGameOver polls it until it reaches
	/// zero.
	/// </summary>
	private int gameTime;
	public GameObject singleBetSlotPrefab;
	public GameObject betSlotInfoLayer;
	public GameObject singleBetContainer;
	public Button betBtn,clearBtn,rebetBtn,infoBtn,doubleUpBtn,oddsBtn,evensBtn;
	public Sprite betBtnEnabled,clearBtnEnabled,rebetBtnEnabled,doubleUpBtnEnabled,oddsBtnEnabled,evensBtnEnabled;
	public GameObject wheel;
	public Text winTxt;
	public  GameObject highlight,chipHighLight;
	public Text txtInPlay,txtTimer,txtMsg,txtRoomID;
	public InstructionPanel instructionPanel;
	public Image ButtonBlocker,buttonBlocker2;
	public Text nextSpin, Result;
	public GameObject[]  gamePlayHis;
	public Color[] scoreCardColors;
	public GameObject[] selectedChip;
	public Sprite randSpritesDisabled;
	public Button[] secLeftRandom;
	[HideInInspector] public GameObject spinWheelCtrl3;
	[HideInInspector] public SpinWheelnew spinScriptCS3;
	/// <summary>
	/// Guards the read-modify-write of gameTime in UpdateGameTimer.
	/// </summary>
	private readonly object lock_ = new object();
	/// <summary>
	/// Handle to the running StartCountdown enumerator, kept so a restart can stop the old loop
	/// first. Two live loops would each subtract a second per tick.
	/// </summary>
	private IEnumerator countdownTimerCo;
	/// <summary>
	/// Spin history keyed by its position in the server list. Each key is also the index of the
	/// gamePlayHis card that shows that entry.
	/// </summary>
	private Dictionary<int, SpinHistory> spinHistoryDict = new Dictionary<int, SpinHistory>();
	/// <summary>
	/// Handle to the pending WaitForGameOver coroutine, replaced on each lucky-number response.
	/// </summary>
	private IEnumerator waitForGame;
	public GameObject infoPanel;
	public GameObject winDialogPrefab;
	/// <summary>
	/// How many seats each random button picks, matched to secLeftRandom by index. The third button
	/// picks 6 seats, and each picked seat is staked curChip.
	/// </summary>
	private int[] sec2RandBetChips = new int[]{2,4,6,8};
	public Text balance;
	public Image loadingBar;
	public Text currentDate,gameVersion,infoTextMsg;
	/// <summary>
	/// Chips staked this round, keyed by seat name ("0"–"9" for the single slots, longer names for
	/// two- and three-character seats). It is created in Init, so it is null until then.
	/// </summary>
	public Dictionary<string, int> seatBetDict {get;set;}
	/// <summary>
	/// Copy of the last submitted board, filled by SendAllBetRequest and replayed by
	/// SendRebetRequest.
	/// </summary>
	public Dictionary<string, int> previousBet {get;set;}
	/// <summary>
	/// Static, so every instance of this class shares one list. DisableInputFields and ClrAction
	/// iterate it.
	/// </summary>
	public static System.Collections.Generic.List<ButtonSTW> betButtons = new System.Collections.Generic.List<ButtonSTW>();
	[HideInInspector] public int curChip { get; set; }
	public int inPlay {get;set;}
	/// <summary>
	/// Explicit interface property, so code holding a GameCentre reads and writes the same inPlay
	/// value.
	/// </summary>
	int GameCentre.inplay{ 
		get { return inPlay;} 
		set { inPlay = value;}
	}
	public int gameTimeR{ get { return gameTime; } set {gameTime = value; }}
	public bool powerSpinMode { get; set; }
	public int powerSpinValue { get; set; }
	public Sprite[] chipSprite { get; set; }
	public GameObject winDialog { get; set; }
	/// <summary>
	/// Win amount for the current result. HighlightWonNumber sets it, ShowWinDialog displays it,
	/// and Highlight compares it with 900 to decide whether coins are thrown.
	/// </summary>
	public int singleBetWinChips { get; set; }
	private void UpdateGameVersion()
	{
		gameVersion.text = "V " + Application.version;
	}
	void Start()
	{
		gameVersion.gameObject.SetActive(false);
		UpdateGameVersion();
		instructionPanel.gameObject.SetActive(false);
	}
	void Update()
	{
		// Keyboard handling runs only in keyboard input mode. Bet input fields are switched off
		// unless an InputField is focused, so typed keys do not land in a seat's field.
		if(UIManager.Instance.inputType == INPUT_TYPE.KEYBOARD)
		{
			if(EventSystem.current.currentSelectedGameObject != null)
			{
				if(!EventSystem.current.currentSelectedGameObject.gameObject.GetComponent<InputField>())
				{
					DisableInputFields();
				}
				
				// Arrow and shortcut keys are processed only while a control is selected and
				// betting is open.
				if(gameState == GameState.COUNTDOWN)
				{
					UpdateKeyMapping();
				}
			}
			else
			{
				DisableInputFields();
			}
		}
		// Refreshed every frame as date plus a 12-hour time with AM/PM designator.
		currentDate.text = DateTime.Now.ToString("dd-MM-yyyy") +" "+DateTime.Now.ToString("hh:mm:ss tt");
		}
	private void UpdateKeyMapping()
	{
		// GetKeyUp together with the else-if chain means at most one key is acted on per frame,
		// and a held key fires once on release.
		if(Input.GetKeyUp(KeyCode.LeftArrow))
		{
			// Uses the Selectable's configured navigation to find the neighbour, and runs
			// numberSelection only when that neighbour is a bet button. A missing neighbour or a
			// non-seat control is ignored.
			var select = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnLeft();
			if( select != null && select.GetComponent<ButtonSTW>())
			{
				select.GetComponent<ButtonSTW>().numberSelection();
			}
		}
		else if(Input.GetKeyUp(KeyCode.RightArrow))
		{
			var select = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnRight();
			if( select != null && select.GetComponent<ButtonSTW>())
			{
				select.GetComponent<ButtonSTW>().numberSelection();
			}
		}
		else if(Input.GetKeyUp(KeyCode.UpArrow))
		{
			var select = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnUp();
			if( select != null && select.GetComponent<ButtonSTW>())
			{
				select.GetComponent<ButtonSTW>().numberSelection();
			}
		}
		else if(Input.GetKeyUp(KeyCode.DownArrow))
		{
			var select = EventSystem.current.currentSelectedGameObject.GetComponent<Selectable>().FindSelectableOnDown();
			if( select != null && select.GetComponent<ButtonSTW>())
			{
				select.GetComponent<ButtonSTW>().numberSelection();
			}
		}	
		else if(Input.GetKeyUp(KeyCode.C))
		{
			ClearBtnPressed();
		}
		else if(Input.GetKeyUp(KeyCode.D))
		{
			DoubleBtnPressed();
		}
		else if(Input.GetKeyUp(KeyCode.R))
		{
			RepeatBtnPressed();
		}
		else if(Input.GetKeyUp(KeyCode.I))
		{
			InfoBtnPressed();
		}
		else if(Input.GetKeyUp(KeyCode.Return))
		{
			BetBtnPressed();
		}
		else if(Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape first closes an open info panel. Only with the panel closed does it quit the
			// game.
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
	public void DisableInputFields()
	{
		foreach(var btn in betButtons)
		{
			btn.DisableInputField();
		}
	}
	public void Init(string gID){
		// Both dictionaries are created here. Any bet or response method called before Init hits a
		// null seatBetDict.
		seatBetDict = new Dictionary<string,int>();
		previousBet = new Dictionary<string,int>();
		HighlightReset();
		EnableWinLabel(false);
		InitSingleBetContainer();

		// AddListener accumulates, so calling Init again would make each button fire its handler
		// once more per click.
		betBtn.onClick.AddListener (() => 
			{
				AudioManager.Instance.PlayMusic(Music.BUTTON);
				BetBtnPressed();
			});
		infoPanel.SetActive(false);

		clearBtn.onClick.AddListener (() => 
			{
				AudioManager.Instance.PlayMusic(Music.UNDO);
				ClearBtnPressed();
			});
		rebetBtn.onClick.AddListener (() => 
			{
				AudioManager.Instance.PlayMusic(Music.BUTTON);
				RepeatBtnPressed();
			});
		doubleUpBtn.onClick.AddListener (() => 
			{
				AudioManager.Instance.PlayMusic(Music.BUTTON);
				DoubleBtnPressed();
			});
		infoBtn.onClick.AddListener (() => 
			{
				AudioManager.Instance.PlayMusic(Music.BUTTON);
				InfoBtnPressed();
			});
		oddsBtn.onClick.AddListener(()=>
			{
				AudioManager.Instance.PlayMusic(Music.BUTTON);
				OddsPressed();
			});
		evensBtn.onClick.AddListener(()=>
			{
				AudioManager.Instance.PlayMusic(Music.BUTTON);
				EvensPressed();
			});
		// Play buttons start disabled. ODDS and EVENS are left as they are until
		// UpdateResetResponse enables them.
		EnablePlayButton(ButtonType.BET, false);
		EnablePlayButton(ButtonType.CLEAR, false);
		EnablePlayButton(ButtonType.REPEAT, false);
		EnablePlayButton(ButtonType.DOUBLE, false);
		highlight.SetActive(false);
		// The default chip is the value of the first chip button, and Reset uses the same rule.
		curChip = selectedChip[0].GetComponent<HoverButton>().chips;
		selectedChip[0].GetComponent<HoverButton>().SelectChip(curChip);
		initRandomBetUI(secLeftRandom,sec2RandBetChips,1);
		// Chip sprites are cached in the same order as selectedChip, so index i of chipSprite
		// matches chip button i.
		chipSprite = new Sprite[selectedChip.Length];
		for(int i = 0;i<selectedChip.Length;i++)
		{
			chipSprite[i] = selectedChip[i].GetComponent<Image>().sprite;
		}
		// The wheel needs a direct child named innerWheel. Otherwise Find returns null and the
		// .gameObject access throws.
		spinWheelCtrl3 = wheel.transform.Find("innerWheel").gameObject;
		spinScriptCS3 = (SpinWheelnew)spinWheelCtrl3.GetComponent(typeof(SpinWheelnew));
		// winDialog is the same object the prefab field references, not a new instance. It is
		// hidden and re-parented under the bet slot layer, and OnDestroy destroys it.
		winDialog = winDialogPrefab;
		winDialog.GetComponent<WindialogSTW>().EnableDialog(false);
		winDialog.transform.SetParent(betSlotInfoLayer.transform);
		DisableInputFields();
	}
	public void UpdateNextSpinTxt(string data)
	{
		nextSpin.text = data;
	}
	/// <summary>
	/// Treats a round as 90 seconds. With 30 seconds left, elapsed is 60, so the bar is 60/90 ≈
	/// 0.67 full.
	/// </summary>
	public void UpdateTimerBar(float time)
	{
		float elapsedTime = 90 - time;
		loadingBar.fillAmount = (elapsedTime/90);
	}
	public void UpdateBalance(int data)
	{
		UIManager.Instance.UpdateBalance(data);
		balance.text = data.ToString();
	}
	void initRandomBetUI(Button[] randButtons,int[] secRandBetChips,int section)
	{
		// secRandBetChips needs at least as many entries as randButtons, or the indexing throws.
		for(int i = 0;i<randButtons.Length;i++)
		{
			// Copied into locals so each lambda captures this iteration's values. Capturing the
			// shared loop variable i would make every button read randButtons.Length at click
			// time.
			var randomChip = secRandBetChips[i];
			var button  = randButtons[i];
			randButtons[i].onClick.AddListener (() => 
				{
					RandBet(section,randomChip,button);
				});
		}
	}
	public void RandBet (int section,int randomChip,Button button)
	{
		AudioManager.Instance.PlayMusic(Music.BUTTON);
		// GenRandomBet stakes the seats itself, and any exception it catches is passed to OnError.
		Aptitude.RandomBet randomBetResult = GenRandomBet (section, randomChip, 
			(e) => {
				OnError (e);
			}
		);
		bool isBet = false;
		bool isPartialBet = false;
		switch (randomBetResult) {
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
		// A partial bet (only some picks affordable) still leaves its seats staked, yet shows the
		// same not-enough-points alert as no bet at all.
		if (!isBet || isPartialBet)
		{
			UpdateStatusMsg (Constants.NOT_ENOUGH_POINTS);
			UIManager.Instance.alertDialog.SetActive (true);
			UIManager.Instance.alertDialog.GetComponent<AlertDialog> ().SetText ("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");

		}
	}
	private void Quit ()
	{
		UIManager.Instance.header.GetComponent<Header>().CloseTripleChance();
	}

	public void OnError (Exception e)
	{
		// Only MaxLimitReachedException gets its own message. Every other exception type,
		// including NotEnoughCoinsException, is reported as not enough points.
		if (e is MaxLimitReachedException) {
			UpdateStatusMsg (Constants.MAX_LIMIT_REACHED);
			UIManager.Instance.alertDialog.SetActive (true);
			UIManager.Instance.alertDialog.GetComponent<AlertDialog> ().SetText (Constants.MAX_LIMIT_REACHED);

		} else {
			UpdateStatusMsg (Constants.NOT_ENOUGH_POINTS);
			UIManager.Instance.alertDialog.SetActive (true);
			UIManager.Instance.alertDialog.GetComponent<AlertDialog> ().SetText ("NOT ENOUGH POINTS AND TOP UP YOUR ACCOUNT OR CONTACT ADMINISTATOR");
		}
			
	}
	public void OnClearLeftRandom()
	{
		// Only resets the random buttons to their disabled sprite. Nothing shown here sets them
		// back.
		foreach (Button btn in secLeftRandom) {
			btn.GetComponent<Image>().sprite = randSpritesDisabled;
		}
	}
	public void InitSingleBetContainer(){
		
		// Destroy is deferred to the end of the frame, so the old slots still sit in the container
		// until then.
		foreach (Transform child in singleBetContainer.transform) {
			GameObject.Destroy(child.gameObject);
		}
		// Builds slots 1–9 first and 0 last, so 0 is the final cell of the grid. Each slot is
		// named after its digit so Find(number) can locate it, and its colour comes from
		// scoreCardColors[digit], so that array needs at least 10 entries.
		for(int i = 1; i< 10; i++)
		{
			GameObject slot = Instantiate(singleBetSlotPrefab);
			slot.GetComponent<Animator>().enabled = false;
			slot.GetComponent<Outline>().enabled = false;
			slot.GetComponent<ButtonSTW>().DisableInputField();
			slot.GetComponent<Image>().color = scoreCardColors[i];		
			GridLayoutGroup grid = singleBetContainer.GetComponent<GridLayoutGroup>();
			slot.transform.SetParent(singleBetContainer.transform);
			slot.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
			slot.transform.GetChild(0).GetComponent<Text>().text = i.ToString();
			slot.transform.GetChild(0).GetComponent<Outline>().enabled = true;
			slot.name = i.ToString();
		}
		//for Zero
		GameObject zero = Instantiate(singleBetSlotPrefab);
		zero.GetComponent<Image>().color = scoreCardColors[0];		
		GridLayoutGroup grid1 = singleBetContainer.GetComponent<GridLayoutGroup>();
		zero.transform.SetParent(singleBetContainer.transform);
		zero.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
		zero.GetComponent<ButtonSTW>().DisableInputField();
		zero.GetComponent<Animator>().enabled = false;
		zero.GetComponent<Outline>().enabled = false;
		zero.transform.GetChild(0).GetComponent<Text>().text = 0.ToString();
		zero.transform.GetChild(0).GetComponent<Outline>().enabled = true;
		zero.name = 0.ToString();
	}
	public GameObject GetSeatBySeatNo(string seatNo){
		// GameObject.Find searches every active object in the scene by name and returns the first
		// match.
		return GameObject.Find(seatNo);
	}
	public void HighlightWonNumber(string number,int totalWin)
	{
		singleBetWinChips = 0;
		// Keeps only the third character. Highlight passes the same digit three times, so
		// "7"+"7"+"7" = "777" yields "7". The string needs at least three characters.
		number = number.Substring(2,1);
		GameObject slot = singleBetContainer.transform.Find(number).gameObject;
		var gm = GameController.Instance;
		bool isWon = false;
		// Rebuilt from every ticket in multiBetHistory, summing stakes per seat. Tickets with
		// "4":10 and "4":20 give "4":30.
		seatBetDict.Clear ();
		foreach (var multibethis in gm.multiBetHistory) {
			foreach (KeyValuePair<string,int> seatbet in multibethis.multibetDict)
			{
				if(seatBetDict.ContainsKey(seatbet.Key))
				{
					int newVal = seatBetDict[seatbet.Key] + seatbet.Value;
					seatBetDict.Remove(seatbet.Key);
					seatBetDict.Add(seatbet.Key, newVal);
				}
				else
				{
					seatBetDict.Add(seatbet.Key, seatbet.Value);
				}
				// Marks a win when any ticket staked on the seat named by the winning digit.
				if(seatbet.Key.Equals(number))
				{
					isWon = true;
				}
			}
		}
		// The winning slot's animation and outline are switched on here. Highlight switches them
		// off again 6 seconds later.
		slot.GetComponent<Animator>().enabled = true;
		slot.GetComponent<Outline>().enabled = true; 
		if (isWon)
		{
			var awardSeat  = slot.GetComponent<ButtonSTW>().seat;
			var bet = seatBetDict[awardSeat];
			if (gm.betPriceMap.ContainsKey (awardSeat.Length)) {
				var pr = gm.betPriceMap [awardSeat.Length];
				singleBetWinChips = bet*pr * powerSpinValue == 0 ? 1 : powerSpinValue;
			}
		} 
		// The amount reported and shown is the totalWin passed in from the result response.
		singleBetWinChips = totalWin;
		Debug.Log (singleBetWinChips + " single win chips");
		if (singleBetWinChips > 0) {
			// Below 900 the status line announces the win. At 900 or more Highlight throws coins
			// instead.
			if (totalWin < 900) {
				UpdateStatusMsg (Constants.YOU_WIN);
			}
			UIManager.Instance.ShowBalanceCoinAnim ();
			// The win dialog opens 3 seconds later. The arguments do not affect what winHighLight
			// does.
			StartCoroutine (winHighLight (1, singleBetWinChips.ToString ()));
		} else {
			winTxt.text = string.Empty;
		}
		// The round's result is final here, so the blockers come down and info and close are
		// enabled again.
		buttonBlocker2.gameObject.SetActive(false);
		UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(false);
		EnablePlayButton(ButtonType.INFO, true);
		UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
		// Tickets and stakes are cleared so the next round starts from an empty board.
		gm.multiBetHistory.Clear ();
		seatBetDict.Clear ();
	}
	private IEnumerator winHighLight(int totalWin,string number)
	{
		yield return new WaitForSeconds(3f);
		AudioManager.Instance.PlayEffects(Effects.WIN);
		ShowWinDialog();
	}
	public void ShowWinDialog()
	{
		// Deactivated before EnableDialog and the open animation, then closed 5.5 seconds later.
		// Invoke looks the method up by name, so renaming CloseWinDialog silently breaks the
		// close.
		winDialog.SetActive(false);

		WindialogSTW wd = winDialog.GetComponent<WindialogSTW>();
		wd.SetWinData(singleBetWinChips.ToString(),powerSpinValue);
		wd.EnableDialog(true);
		winDialog.GetComponent<Animator>().Play("WindialogOpen");
		Invoke("CloseWinDialog",5.5f);
	}
	private IEnumerator HighlightWonTripleSeat(GameObject panelTab,string number,bool tripleBetWon)
	{
		yield return new WaitForSeconds(0.5f);
		GameObject seatObj = panelTab.transform.Find("InnerFrame").Find(number).gameObject;
		var gm = GameController.Instance;
	}
	public void CloseWinDialog()
	{
		winDialog.GetComponent<Animator>().Play("WindialogClose");
	}
	public void EnablePlayButton(ButtonType bttonType,bool enable){
		// Button types not listed here are ignored.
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
		case ButtonType.ODDS:
			oddsBtn.interactable=enable;
			break;
		case ButtonType.EVENS:
			evensBtn.interactable=enable;
			break;
		case ButtonType.BET:
			betBtn.interactable=enable;
			break;

		}
	}
	
	public void EnableWinLabel(bool enable){
		winTxt.gameObject.SetActive (enable);
	}
	/// <summary>
	/// index must be below gamePlayHis.Length. Child 0 holds the number text, child 1 the power
	/// icon, and child 2 the draw time.
	/// </summary>
	public void UpdateGamePlayHistory(int index, string data, int bonus, string time = "")
	{
		
		if (gamePlayHis.Length > 0)
		{
			gamePlayHis [index].transform.GetChild(0).GetComponent<Text>().text = data;
			gamePlayHis [index].transform.GetChild(2).GetComponent<Text>().text = time;
			int res;
			// A failed parse, such as the empty string ClearHistory passes, leaves res at 0, so
			// the card takes colour 0.
			int.TryParse(data,out res);
			gamePlayHis [index].GetComponent<Image> ().color = scoreCardColors [res];
			// Bonus above 1 lifts the number text and shows the power icon powerValSprite[bonus −
			// 1]. Bonus 3 shows sprite 2. Otherwise the icon is hidden and the text drops back.
			if (bonus > 1)
			{
				gamePlayHis[index].transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0f, 25f);
				gamePlayHis[index].transform.GetChild(1).gameObject.SetActive(true);
				gamePlayHis[index].transform.GetChild(1).GetComponent<Image>().sprite = wheel.GetComponent<WheelSTW>().powerValSprite[bonus == 0 ? 0 : bonus - 1];
			}
			else
			{
				gamePlayHis[index].transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0f, 10f);
				gamePlayHis[index].transform.GetChild(1).gameObject.SetActive(false);
			}
		}
	}
	public void UpdatePowerImage(int index, string data)
	{
		// Recolours and relabels a card like UpdateGamePlayHistory but leaves the power icon
		// untouched.
		if (gamePlayHis.Length > 0)
		{
			gamePlayHis[index].transform.GetChild(0).GetComponent<RectTransform>().offsetMin = new Vector2(0f, 25f);
			gamePlayHis[index].transform.GetChild(0).GetComponent<Text>().text = data;
			int res;
			int.TryParse(data,out res);
			gamePlayHis [index].GetComponent<Image> ().color = scoreCardColors [res];
		}
	}
	public void UpdatePlayForChips(string chips){
	}
	public void UpdateWonChips(string chips){
		winTxt.text = chips;
	}
	public void ClearBtnPressed(){
		DisableInputFields ();
		// SendClearRequest refunds only during COUNTDOWN. Outside it, this call just resets the
		// chip highlight and REPEAT.
		SendClearRequest ();
		chipHighLight.SetActive(true);
		// Repeat becomes available again whenever a previous board exists to replay.
		if (previousBet.Count > 0) {
			EnablePlayButton (ButtonType.REPEAT, true);
		}
	}
	public void RepeatBtnPressed()
	{
		// Disabled before the request, so it also stays disabled when the rebet fails.
		EnablePlayButton(ButtonType.REPEAT, false);
		SendRebetRequest(
			(e)=> {
				OnError(e);
			}
		);
	}
	public void InfoBtnPressed()
	{
		infoPanel.GetComponent<InfoPanel>().OnInfoPressed();
	}
	
	public void DoubleBtnPressed(){
		SendDoubleRequest (
			(e) => {
				OnError (e);
			}
		);
	}
	public void OddsPressed()
	{
		// Section 1, row mode, tab 1, name "O". In SendBetArrayRequest any name other than "E"
		// selects the odd digits.
		SendBetArrayRequest (1,true, 1, "O", (e) => {
			OnError (e);	
		});
		EnablePlayButton (ButtonType.REPEAT, false);

	}
	public void EvensPressed()
	{
		SendBetArrayRequest (1,true, 1, "E", (e) => {
			OnError (e);	
		});
		EnablePlayButton (ButtonType.REPEAT, false);

	}
	public void BetBtnPressed(){
		// The board is submitted first. SendClearRequest(true) then zeroes inPlay without a
		// refund, because those chips are now submitted, and wipes seatBetDict. Reversing the
		// order would submit an empty board.
		SendAllBetRequest();
		SendClearRequest(true);
	}
	public void ShowInstructionpanel()
	{
		instructionPanel.gameObject.SetActive(true);
        // Cancelling first restarts the 3-second hide from the latest message, so rapid messages
        // do not hide the panel early.
        CancelInvoke("hideInstruction");
        Invoke("hideInstruction", 3);
	}

    void hideInstruction()
    {
        instructionPanel.gameObject.SetActive(false);
    }
	public void UpdateStatusMsg (string msg)
	{
		txtMsg.text = msg;
		// infoTextMsg is optional. Unity's object check skips it when unassigned or destroyed.
		if (infoTextMsg)
		{
			infoTextMsg.text = msg;
		}
		ShowInstructionpanel();
	}
	void HideMsg(){
		txtMsg.text = string.Empty;
		infoTextMsg.text = string.Empty;
	}
	void OnDestroy(){
		// Destroys the shared dialog object set up in Init, which lives under betSlotInfoLayer.
		Destroy (winDialog);
	}
	public void UpdatePowerModeBeforeSpin(bool powerSpinMode,int powerSpinValue)
	{
		wheel.GetComponent<WheelSTW>().ShowPowerModeBeforeSpin(powerSpinValue,powerSpinMode);
	}
	public void UpdatePowerModeAfterSpin(bool powerSpinMode,int powerSpinValue)
	{
		wheel.GetComponent<WheelSTW>().ShowPowerModeAfterSpin(powerSpinValue,powerSpinMode);
	}
	public void UpdatePowerModeOnRest(bool powerSpinMode,int powerSpinValue)
	{
		wheel.GetComponent<WheelSTW>().ShowPowerModeOnReset(powerSpinValue,powerSpinMode);
	}
	/// <summary>
	/// Takes (value, mode), the reverse of the other three power-mode methods.
	/// </summary>
	public void UpdatePowerModeOnSpin(int powerSpinValue,bool powerSpinMode)
	{
		wheel.GetComponent<WheelSTW>().ScalePowerModeOnSpin(powerSpinValue,powerSpinMode);
	}
	public void OnHistoryPressed(bool useDate = false)
	{
		infoPanel.GetComponent<InfoPanel>().OnHistoryPressed(useDate);
	}
	public void UpdateResult(string data){
		Result.text = data;
	}
	public void GameHistoryItemClicked(string ticketId)
	{
		infoPanel.GetComponent<InfoPanel>().GHClicked(ticketId);
	}
	public void ResetHighlight()
	{
		highlight.GetComponent<HighlightSTW>().Reset();
	}
	
	public void UpdateRoomID (string roomid)
	{
		// Inserts "SW" at the midpoint, rounding down. "1234" gives "12SW34", "12345" gives
		// "12SW345", "7" gives "7SW" and "" gives "SW".
		if(roomid.Length>=2)
		{
			int idx = roomid.Length/2;
			string s1 = roomid.Substring(0,idx);
			string s2 = roomid.Substring(idx,roomid.Length - idx);
			roomid = s1+("SW")+s2;
		}
		else
		{
			roomid += ("SW");
		}
		txtRoomID.text = roomid;
	}
	public void UpdateTimer (int sec)
	{
		// sec / 60 is integer division before Floor. 75 seconds shows "01:15".
		string min = Mathf.Floor (sec / 60).ToString ("00");
		string s = Mathf.Floor (sec % 60).ToString ("00");
		txtTimer.text = min + ":" + s;
		UpdateTimerBar(sec);
	}
	public void UpdateInPlayChips (int inp)
	{
		txtInPlay.text = Convert.ToString (inp);
	}
	public void UpdateMsg ()
	{
		// Only these two states change the message and blockers. STOP_COUNTDOWN leaves both as
		// they are.
		switch (gameState) {
		case GameState.STOP_BETTING:
			UpdateStatusMsg (Constants.NO_MORE_PLAY);
			EnableBlocker(true);
			break;
		case GameState.COUNTDOWN:
			UpdateStatusMsg (Constants.PLACE_YOUR_CHIPS);
			AudioManager.Instance.PlayEffects (Effects.PLACE_BETS);
			EnableBlocker(false);
			break;
		}
	}
	public void EnableBlocker(bool enabled)
	{
		UIManager.Instance.header.GetComponent<Header>().headerButtonBlocker.SetActive(enabled);
		ButtonBlocker.gameObject.SetActive(enabled);
		// The second blocker is optional.
		if (buttonBlocker2)
		{
			buttonBlocker2.gameObject.SetActive(enabled);
		}
	}
	public void ClrAction (bool timeOver = false)
	{
		int sum = 0;
		// Every bet button is cleared visually. The sum counts stakes still in seatBetDict for
		// seats those buttons name.
		foreach (ButtonSTW btn in betButtons) {
			btn.clear ();
			if(seatBetDict.ContainsKey(btn.seat))
			{
				sum += seatBetDict[btn.seat];
			}
		}
		OnClearLeftRandom();
		// CLEAR, DOUBLE and BET are disabled only when no stake remains. Clear calls this before
		// wiping seatBetDict, so with stakes on the board those buttons keep their state.
		if (sum <= 0) {
			EnablePlayButton (ButtonType.CLEAR, false);
			EnablePlayButton (ButtonType.DOUBLE, false);
			EnablePlayButton (ButtonType.BET, false);
		}
		// After time runs out, INFO stays disabled until HighlightWonNumber enables it.
		if (timeOver) {
			EnablePlayButton(ButtonType.INFO, false);
		} else {
			EnablePlayButton(ButtonType.INFO, true);
		}
	}

	public void UpdateAdjustPointResponse(int data)
	{
		// When the balance alone cannot cover data but balance plus inPlay can, the clear request
		// refunds the in-play chips first, and only then is data deducted. The refund happens only
		// during COUNTDOWN, so otherwise nothing is deducted. Example: balance 30, inPlay 50, data
		// 60 refunds to 80 and ends at 20.
		if(Aptitude.GameController.Instance.balance >= data)
		{
			Aptitude.GameController.Instance.balance -= data;
		}
		else if(gameState == GameState.COUNTDOWN && Aptitude.GameController.Instance.balance < data && Aptitude.GameController.Instance.balance + inPlay >= data)
		{
			UIManager.Instance.ShowAlertDialog("Insufficient Balance..\nContact admin.");
			SendClearRequest ();
			Aptitude.GameController.Instance.balance -= data;
		}
		else
		{
			// Neither case applies, so the balance display and message are left unchanged.
			return;
		}
		UpdateBalance(Aptitude.GameController.Instance.balance);
		Debug.Log(data);
		UpdateStatusMsg("Rs."+data+" has been deducted from your balance.");
	}
	public void UpdateTransferPointResponse(int data)
	{
		// Credits the amount with no check, then shows the new balance and a message.
		Aptitude.GameController.Instance.balance += data;
		UpdateBalance(Aptitude.GameController.Instance.balance);
		Debug.Log(data);
		UpdateStatusMsg("Rs."+data+" has been added to your balance.");
	}
	public void UpdateInitResponse(int bal, int inplay, string roomID, int gameTime, string rules, int singleBetLimit, int doubleBetLimit, int tripleBetLimit, bool powerSpinM, int powerSpinV, List<SpinHistory> spinHistory, bool gameStarted, string spinID, string nextSpin)
	{
		int count = 0;
		string spinHis = string.Empty;
		// Joining a room resets all local bet and history state before applying the server
		// snapshot.
		seatBetDict.Clear();
		previousBet.Clear();
		spinHistoryDict.Clear();
		this.gameTime = gameTime;
		foreach (SpinHistory sh in spinHistory) {

			spinHis = sh.luckyNo.ToString ();
			spinHistoryDict.Add (count, sh);

			// Only the first history entry positions the wheel, and startRotationImmediate places
			// it without a spin animation.
			if (count == 0)
			{
				spinScriptCS3.temp = Convert.ToInt32(spinHis);
				spinScriptCS3.startRotationImmediate(spinHis,3);
			}
			count++;
		}
		ShowSpinHistory (false);
		// With 5 seconds or less left, the client joins with betting already closed and the UI
		// disabled. StartCountdown's 5-second refund step then never runs.
		if (gameTime <= 5) {
			gameState = GameState.STOP_BETTING;
			DisableUI (true);
		} else {
			gameState = GameState.COUNTDOWN;
		}
		UpdateBalance (bal);
		UpdateRoomID (roomID);
		UpdateTimer (gameTime);
		UpdateInPlayChips (inplay);
		UpdateMsg ();
		powerSpinMode = powerSpinM;
		// A value of 1 stands for no power spin, so powerSpinValue is forced to 1 when the mode is
		// off.
		if (powerSpinMode) 
		{
			powerSpinValue = powerSpinV;
		}
		else
		{
			powerSpinValue = 1;
		}
		UpdatePowerModeBeforeSpin(powerSpinMode,powerSpinValue);
		Aptitude.GameController.Instance.balance = bal;
		UpdateBalance(bal);
		UpdateNextSpinTxt(nextSpin);
		UIManager.Instance.UpdateHID (spinID);
		// The old loop is stopped before a new one starts. Otherwise both would decrement gameTime
		// each second.
		if (countdownTimerCo != null) {
			StopCoroutine (countdownTimerCo);
		}
		countdownTimerCo = StartCountdown ();
		StartCoroutine (countdownTimerCo);
	}
	public void UpdateLuckyResponse(string luckyNumber, bool hasWin, int winAmount, TotalWinAmount totalWinA, List<SpinHistory> spinHistory, int bal, string gID, bool powerSpinM, int powerSpinV)
	{
		powerSpinValue = powerSpinV;
		powerSpinMode = powerSpinM;
		UpdateSpinHistory (spinHistory);
		// Only the latest result is waited on. A newer response replaces the pending wait.
		if (waitForGame != null) {
			StopCoroutine (waitForGame);
		}
		// The spin is held until the countdown reaches zero. The balance from this response is
		// applied only then.
		waitForGame = WaitForGameOver (luckyNumber, winAmount, totalWinA.singleWin,totalWinA.doubleWin,totalWinA.tripleWin,hasWin, bal);
		StartCoroutine (waitForGame);
	}
	public void UpdateCheckNetworkResponse (string cmd, SFSObject obj)
	{
	}
	public void UpdateBettingResponse (ISFSObject dt, int bal,int betInplay)
	{
		UIUpdate (dt, bal, betInplay);
		Aptitude.GameController.Instance.balance = bal;
		UpdateBalance (Aptitude.GameController.Instance.balance);
		UpdateInPlayChips (betInplay);
	}
	public void UpdateDoubleResponse (int bal, int betInplay,ISFSArray seatsChipsDoubeArr)
	{
		if (seatsChipsDoubeArr != null && seatsChipsDoubeArr.Count > 0) {
			// Each element holds one key, the seat name, whose value is the doubled total. Only
			// the first key is read.
			foreach (SFSObject data in seatsChipsDoubeArr) {
				string[] keys = data.GetKeys ();
				string seatNo = keys [0];
				int doubledChips = data.GetInt (seatNo);
				UpdateChipsOnSeat (seatNo, doubledChips);
				// Remove then Add overwrites the stake. Remove on a missing key just returns
				// false.
				seatBetDict.Remove(seatNo);
				seatBetDict.Add(seatNo,doubledChips);
			}
		}
		Aptitude.GameController.Instance.balance = bal;
		UpdateBalance(Aptitude.GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
	}

	public void UpdateClearResponse (int bal, int betInplay)
	{
	}
	public void UpdateStopResponse (string cmd, SFSObject obj)
	{
	}
	public void UpdateBonusResponse (bool powerMode,int powerValue)
	{
	}
	public void UpdateResetResponse (string roomID, int gameTime, bool powerM,int powerV, string spinID, string nextSpin)
	{
		if (countdownTimerCo!=null)
		{
			StopCoroutine(countdownTimerCo);
		}
		// A fresh enumerator is created now but only started at the end, after gameState is
		// COUNTDOWN and gameTime is set. The loop condition needs both.
		countdownTimerCo = StartCountdown();
		Debug.Log(spinID + " new Spin id");
		UIManager.Instance.UpdateHID (spinID);
		
		if (previousBet.Count > 0) {
			EnablePlayButton (ButtonType.REPEAT, true);
		}
		gameState = GameState.COUNTDOWN;
		this.gameTime = gameTime;
		// inPlay is zeroed before SendClearRequest below, so that clear refunds nothing.
		inPlay = 0;
		EnablePlayButton(ButtonType.EVENS, true);
		EnablePlayButton(ButtonType.ODDS, true);
		UpdateMsg();
		powerSpinMode = powerM;
		powerSpinValue = powerV;
		UpdatePowerModeOnRest(powerSpinMode,powerSpinValue);
		ClrAction (false);
		UpdateNextSpinTxt (nextSpin);
		UpdateRoomID (roomID);
		// Clears the controller's lag flag for the new round.
		Aptitude.GameController.Instance.lagProcessed = false;
		UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(true);
		highlight.GetComponent<HighlightSTW>().StopHighlightAnim();
		seatBetDict.Clear();
		UIManager.Instance.CloseWinDialog();
		UpdateInPlayChips (inPlay);
		SendClearRequest ();
		UpdateTimer (gameTime);
		StopCoroutine (countdownTimerCo);
		StartCoroutine (countdownTimerCo);
	}
	public void UpdateHistoryResponse (string cmd, SFSObject obj)
	{
	}
	public void UpdateBetSavedResponse(GameHistory ticketData, int balance, string ticketID, string nextSpinHis)
	{
		// The ticket ID "0" means the server did not save the bet.
		if (ticketID == "0") {
			UpdateStatusMsg(Constants.TICKET_SAVED_FAILED);
		} else {
			UpdateStatusMsg(Constants.TICKET_SAVED + ticketID);
			if(UIManager.Instance.Print)
			{
				UIManager.Instance.printJob.CreateData(ticketData,PrinterJob.PrintType.BETSAVED);
			}
		}
		// Only the displayed balance is refreshed here. GameController's balance is left as it
		// was.
		UpdateBalance(balance);
	}
	public void UpdateClaimTicketResponse(string ticketID, int bal)
	{
		if (ticketID == "0") {
			UpdateStatusMsg(Constants.INVALID_CLAIM);
		} else {
			Aptitude.GameController.Instance.balance = bal;
			UpdateBalance(bal);
			UpdateStatusMsg(Constants.TICKET_CLAIMED);
			if(UIManager.Instance.Print && UIManager.Instance.claimPrint) {
			// Every stored ticket whose ID matches gets a claim print.
			foreach(var history in Aptitude.GameController.Instance.gameHistory){
					if(history.ticketId.ToString() == ticketID.ToString())
					{
						UIManager.Instance.printJob.CreateData(history,PrinterJob.PrintType.CLAIM);
					}
				}
			}
		}
		// An open info panel reloads its history, so the claimed ticket's new state shows.
		if(UIManager.Instance.infoPanel.activeSelf)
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
	public void UpdateNotClaimedResponse (string cmd, SFSObject obj)
	{
	}
	public void UpdateDeleteResponse(string tid,int balance)
	{
		if (tid == "0") {
			UpdateStatusMsg(Constants.TICKET_CANCEL_FAILED);
		} else {
			
			Aptitude.GameController.Instance.balance = balance;
			UpdateBalance(balance);
			UpdateStatusMsg(Constants.TICKET_CANCELED);
			if(UIManager.Instance.infoPanel.activeSelf)
			{
				UIManager.Instance.OnHistoryPressed(true);
			}
			if(UIManager.Instance.Print && UIManager.Instance.cancelPrint){
				foreach(var history in Aptitude.GameController.Instance.gameHistory){
					if(history.ticketId.ToString() == tid)
					{
						UIManager.Instance.printJob.CreateData(history,PrinterJob.PrintType.CANCEL);
					}
				}
			}
		}
		Debug.Log (balance);
		Debug.Log (tid+" delete ticket");
		// If several tickets share the ID, the last match is removed. With none, Remove(null)
		// simply returns false.
		MultiBet multi = null;
		foreach(var data in Aptitude.GameController.Instance.multiBetHistory)
		{
			if(data.ticketID == tid)
			{
				multi = data;
			}
		}
		Aptitude.GameController.Instance.multiBetHistory.Remove(multi);
	}
	public void UpdateRebetResponse (ISFSArray seatsChipsArr, int bal,int betInplay)
	{
		if (seatsChipsArr != null && seatsChipsArr.Count > 0) {
			foreach (SFSObject data in seatsChipsArr) {
				// The server sends each seat's full stake, which replaces the local value.
				string seatNo = data.GetText ("seat");
				int seatChip = data.GetInt ("bet");
				UpdateChipsOnSeat (seatNo, seatChip);
				seatBetDict.Remove(seatNo);
				seatBetDict.Add(seatNo,seatChip);
			}
		}
		Aptitude.GameController.Instance.balance = bal;
		UpdateBalance(Aptitude.GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
	}
	public void UpdateClrSbResponse(int bal, string seatNo, int lastBet, int betInplay)
	{
		// Zero or less means the seat is empty, so its button is cleared and its entry dropped. A
		// positive value becomes the seat's stake and its button is rewound to it.
		if (lastBet <= 0) {
			revertUISelectionSystem (seatNo);
		}
		// Shows the current local balance. The bal argument is not applied.
		UpdateBalance(Aptitude.GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
		if (seatBetDict.ContainsKey (seatNo) && lastBet <= 0) {
			seatBetDict.Remove (seatNo);
		}
		if (lastBet > 0) {
			seatBetDict.Remove (seatNo);
			seatBetDict.Add (seatNo, lastBet);
			OnUndo (seatNo, lastBet);
		}
	}
	public void UpdateBetArrResponse (ISFSArray bets, int betInplay, int bal)
	{
		if (bets != null && bets.Count > 0) {
			foreach (SFSObject data in bets) {
				int seatChip = data.GetInt ("bet");
				string seatNo = data.GetText ("seat");
				UpdateChipsOnSeat (seatNo, seatChip);
				seatBetDict.Remove(seatNo);
				seatBetDict.Add(seatNo,seatChip);
			}
		}
		Aptitude.GameController.Instance.balance = bal;
		UpdateBalance(Aptitude.GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
		GroupBtnScript.RefreshInfoUI();
	}
	public void UpdateClrMbResponse(ISFSArray undobets,int bal,int betInplay)
	{
		if (undobets != null && undobets.Count > 0) {
			foreach (SFSObject undobet in undobets) {
				int seatChip = undobet.GetInt ("bet");
				string seatNo = undobet.GetText ("seat");
				UpdateChipsOnSeat (seatNo, seatChip);
				seatBetDict.Remove(seatNo);
				// Seats reduced to zero are left out of the dictionary, so the count check below
				// sees an empty board.
				if(seatChip > 0){
					seatBetDict.Add(seatNo,seatChip);
				}
			}
		}
		Aptitude.GameController.Instance.balance = bal;
		Debug.Log("OnExtensionResponse : clrmb Ack..... "+betInplay);
		UpdateBalance(Aptitude.GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
		GroupBtnScript.RefreshInfoUI();
		if (seatBetDict.Count <= 0) {
			EnablePlayButton (ButtonType.CLEAR, false);
			EnablePlayButton (ButtonType.DOUBLE, false);
			EnablePlayButton (ButtonType.BET, false);
		}
	}
	public void UpdateRandomBetResponse (ISFSArray randomBets, int bal,int betInplay)
	{
		if (randomBets != null && randomBets.Count > 0) {
			foreach (SFSObject solo in randomBets) {
				int seatChip = solo.GetInt ("bet");
				string seatNo = solo.GetText ("seat");
				UpdateChipsOnSeat (seatNo, seatChip);
				seatBetDict.Remove(seatNo);
				seatBetDict.Add(seatNo,seatChip);
			}
		}
		Aptitude.GameController.Instance.balance = bal;
		UpdateBalance(Aptitude.GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
	}
	public void UpdatePaySlipResponse (string cmd, SFSObject obj)
	{
		
	}
	public void UpdateBetResponse (int bal, int betInplay)
	{
	}
	public void UpdateStopBettingResponse ()
	{
		// false skips the status message and only raises the blockers.
		DisableUI (false);
	}
	public void UpdateBetNotSavedResponse ()
	{
	}
	public IEnumerator StartCountdown ()
	{
		// Checked once per second. STOP_COUNTDOWN, set at zero or by StopGame, ends the loop.
		while (gameTime > 0 && (gameState == GameState.STOP_BETTING || gameState == GameState.COUNTDOWN)) {
			yield return new WaitForSeconds (1f);
			UpdateGameTimer (1, false);
			UpdateTimer (gameTime);
			// Time drops by exactly 1 per tick, so the 15 and 5 second marks fire whenever the
			// round started above them.
			if (gameTime == 15) {
				AudioManager.Instance.PlayEffects (Effects.FINAL_CHANCE);
				UpdateStatusMsg (Constants.LAST_CHANCE);
			}
			// Chips still in play at 5 seconds were never submitted, because BetBtnPressed zeroes
			// inPlay after submitting. They are returned to the balance and the board is cleared.
			if (gameTime == 5) {
				Aptitude.GameController.Instance.balance += inPlay;
				seatBetDict.Clear();
				inPlay = 0;
				UpdateInPlayChips(inPlay);
				UpdateBalance(Aptitude.GameController.Instance.balance);		
				Clear (true);

			}
			if (gameTime <= 5) {
				gameState = GameState.STOP_BETTING;
			}
			if (gameTime <= 0) {
				gameState = GameState.STOP_COUNTDOWN;
			}
		}
	}
	public void UpdateGameTimer (int seconds, bool hide)
	{
		lock (lock_) {
			gameTime -= seconds;
			// Clamped so a larger step cannot push the timer below zero. The hide flag has no
			// effect here.
			if (gameTime < 0) {
				gameTime = 0;
			}
		}
	}
	public void SendBetRequest(string seat,Action<Exception> onError){
		if (gameState == GameState.COUNTDOWN) {
			try {
				// Validation runs before anything changes, so a rejected bet leaves balance,
				// inPlay and the seat untouched. Seat "3" holding 20 with curChip 10 ends at 30.
				int singleChipBet = curChip;
				ValidateSingleBet (singleChipBet, seat);
				inPlay += singleChipBet;
				Aptitude.GameController.Instance.balance -= singleChipBet;
				UpdateBalance (Aptitude.GameController.Instance.balance);
				UpdateInPlayChips (inPlay);
				
				int currentSeatvalue = 0;
				if (seatBetDict.ContainsKey (seat)) {
					currentSeatvalue = seatBetDict [seat];
				}
				currentSeatvalue += singleChipBet;
				seatBetDict [seat] = currentSeatvalue;
				UpdateChipsOnSeat (seat, currentSeatvalue);
			} catch (Exception e) {
				Debug.Log (e.ToString ());
				onError (e);
			}
		}
	}
	public void SendBetRequest(string seat,int currentBet,Action<Exception> onError){
		if (gameState == GameState.COUNTDOWN) {
			try {
				// Only the difference is new: the limit check adds the old stake back to it.
				ValidateSingleBet (currentBet - (seatBetDict.ContainsKey(seat) ? seatBetDict[seat] : 0), seat);
				// Seat 20 and currentBet 50: validation checks 30 against the balance and 30 + 20
				// = 50 against the limit. The old 20 is refunded and 50 charged, a net cost of 30.
				if(seatBetDict.ContainsKey(seat))
				{
					inPlay -= seatBetDict[seat];
					Aptitude.GameController.Instance.balance += seatBetDict [seat];
				}
				inPlay += currentBet;
				Aptitude.GameController.Instance.balance -= currentBet;
				UpdateBalance (Aptitude.GameController.Instance.balance);
				UpdateInPlayChips (inPlay);
				seatBetDict [seat] = currentBet;
				UpdateChipsOnSeat (seat, currentBet);
			} catch (Exception e) {
				Debug.Log (e.ToString ());
				onError (e);
			}
		}
	}
	/// <summary>
	/// The stake is added to the seat's in seatBetDict and the group shows the seat's total.
	/// </summary>
	public void SendGroupBetRequest(string seat,string GroupName,Action<Exception> onError){
		AudioManager.Instance.PlayMusic(Music.BUTTON);
		if (gameState == GameState.COUNTDOWN) {
			try {
				int singleChipBet = curChip;
				// The group flag does not change how ValidateSingleBet checks the seat.
				ValidateSingleBet (curChip, seat,true);
				inPlay += singleChipBet;
				Aptitude.GameController.Instance.balance -= singleChipBet;
				UpdateBalance (Aptitude.GameController.Instance.balance);
				UpdateInPlayChips (inPlay);

				int currentSeatvalue = 0;
				if (seatBetDict.ContainsKey (seat)) {
					currentSeatvalue = seatBetDict [seat];
				}
				currentSeatvalue += singleChipBet;
				seatBetDict [seat] = currentSeatvalue;
				// The button updated is the one found by GroupName, not by seat.
				UpdateChipsOnSeat (GroupName, currentSeatvalue);
			} catch (Exception e) {
				Debug.Log ("single Bet request"+e.ToString ());
				onError (e);
			}
		}
	}
	public void SendBetArrayRequest(int section,bool row,int tab,string name,Action<Exception> onError){
		if (gameState == GameState.COUNTDOWN) {
			try {
				int tempDeductBalSums = 0;
				int totalChipsOnSeat = curChip;
				string seat = null;
				// Checks the whole five-seat cost up front, so the loop never stakes only part of
				// the set.
				ValidateOEBet (section, row, tab, name);
				for (int j = 0; j < 10; j++) {
					
					seat = null;
					if (name == "E") {

						// "E" stakes the even digits 0, 2, 4, 6 and 8. With curChip 10 each gets
						// 10 more, and 50 is charged.
						if (j % 2 == 0) {
							seat = j.ToString ();
							totalChipsOnSeat = curChip;
							if (seatBetDict.ContainsKey (seat)) {
								totalChipsOnSeat += seatBetDict [seat];
							}
							UpdateChipsOnSeat (seat, totalChipsOnSeat);
							seatBetDict [seat] = totalChipsOnSeat;
							tempDeductBalSums += curChip;
						}

					} else {
						if (j % 2 != 0) {
							seat = j.ToString ();
							totalChipsOnSeat = curChip;
							if (seatBetDict.ContainsKey (seat)) {
								totalChipsOnSeat += seatBetDict [seat];
							}
							UpdateChipsOnSeat (seat, totalChipsOnSeat);
							seatBetDict [seat] = totalChipsOnSeat;
							tempDeductBalSums += curChip;
						}
					}
				}
				// Charged once after the loop, summed from the seats staked.
				Aptitude.GameController.Instance.balance -= tempDeductBalSums;
				inPlay += tempDeductBalSums;
				UpdateBalance (Aptitude.GameController.Instance.balance);
				UpdateInPlayChips (inPlay);
				GroupBtnScript.RefreshInfoUI ();
			} catch (Exception e) {
				Debug.Log (e.ToString ());
				onError (e);
			}
		}
	}
	public void SendAllBetRequest()
	{
		ISFSArray betArr = new SFSArray ();
		// previousBet is replaced only by a non-empty board, so an empty submit keeps the last
		// board available for Repeat.
		if ( seatBetDict.Count > 0 ) {
			EnablePlayButton(ButtonType.REPEAT, true);
			EnablePlayButton(ButtonType.BET, false);
			previousBet.Clear();
			foreach(KeyValuePair<string, int> seatbet in seatBetDict)
			{
				previousBet.Add(seatbet.Key, seatbet.Value);
			}
		}
		foreach (KeyValuePair<string,int> seatbets in seatBetDict)
		{
			ISFSObject seatbetObj = new SFSObject ();
			seatbetObj.PutText ("seat", seatbets.Key);
			seatbetObj.PutInt ("bet", seatbets.Value);
			betArr.AddSFSObject (seatbetObj);
		}
		ISFSObject multibetRequest = new SFSObject ();
		multibetRequest.PutSFSArray ("bets", betArr);
		multibetRequest.PutUtfString ("cmd", "bet");
		// The request is sent even when the array is empty.
		SFSConnect.Instance.SendExtensionRequest ("PRINTER_BET", multibetRequest);
	}
	public void SendRandomBetRequest(int section, ISFSArray betArray, int tripleBetTabIndex, int prevRandBets,List<string> prevBetSeatList,int reqChips, int prevBet){
		if (gameState == GameState.COUNTDOWN) {
			// The section's current seats are zeroed so the new random picks replace them.
			if (betArray.Count > 0) {
				foreach (string prevBetSeat in prevBetSeatList) {
					seatBetDict.Remove (prevBetSeat);
					UpdateChipsOnSeat (prevBetSeat, 0);
				}
			}
			ISFSObject randomBetRequest = new SFSObject();
			randomBetRequest.PutSFSArray ("bets", betArray);
			randomBetRequest.PutInt ("section", section);
			randomBetRequest.PutInt ("tab_index", tripleBetTabIndex);
			randomBetRequest.PutUtfString ("cmd", "randomBet");
			// The section's old stake is refunded before the picks are charged. Old 30, four picks
			// of 10: refund 30, charge 40, net cost 10.
			Aptitude.GameController.Instance.balance += prevRandBets;
			inPlay -= prevRandBets;
			int currentRandBetsums = 0;
			bool maxLimitReached = false;
			if (betArray != null && betArray.Count > 0) {
				foreach (SFSObject solo in betArray) {
					bool isLimitReached = false;
					var seat_chip = solo.GetInt("bet");
					var seat_no = solo.GetText("seat");
					// The limit depends on the seat name's length: 1 for single, 2 for double, 3
					// for triple. Other lengths are not checked.
					switch(seat_no.Length)
					{
						case 1:
						if(seat_chip > GameController.Instance.singleBetLimit)
						{							
							isLimitReached = true;
						}	
						break;
						case 2:
						if(seat_chip > GameController.Instance.doubleBetLimit)
						{
							isLimitReached = true;
						}
						break;
						case 3:
						if(seat_chip > GameController.Instance.tripleBetLimit)
						{
							isLimitReached = true;
						}
						break;
					}
					// A pick over its limit is skipped, not staked, and only sets the max-limit
					// message.
					if(!isLimitReached)
					{
						seatBetDict[seat_no] = seat_chip;
						UpdateChipsOnSeat(seat_no,seat_chip);
						currentRandBetsums += seat_chip;
					}
					else
					{
						maxLimitReached = isLimitReached;
					}
				}
			}
				Aptitude.GameController.Instance.balance -= currentRandBetsums;
				inPlay += currentRandBetsums;
			UpdateBalance (Aptitude.GameController.Instance.balance);
			UpdateInPlayChips (inPlay);
			if (maxLimitReached) {
				UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
			}
		}
	}
	
	public void SendClearRequest(bool betClr = false)
	{
		// Clears nothing outside COUNTDOWN.
		if(gameState == GameState.COUNTDOWN)
		{
		ISFSObject clr = new SFSObject ();
		clr.PutUtfString ("cmd", "clear");
		// betClr true means the chips were already submitted, so inPlay is dropped without a
		// refund. Otherwise the chips return to the balance.
		if (betClr) {
			inPlay = 0;
			UpdateInPlayChips(inPlay);
			UpdateBalance(Aptitude.GameController.Instance.balance);
			
		} else {
				Aptitude.GameController.Instance.balance += inPlay;
			inPlay = 0;
			UpdateInPlayChips(inPlay);
			UpdateBalance(Aptitude.GameController.Instance.balance);
		}
		// Wipes seat buttons and seatBetDict. Passing false re-enables INFO.
		Clear (false);
		}
	}

	public void SendClearSingleBetRequest(int lastBet, string seat,bool Group = false)
	{
		ISFSObject clrsb = new SFSObject ();
		clrsb.PutText ("seatno",seat);
		clrsb.PutInt ("lastbet",lastBet);
		clrsb.PutUtfString ("cmd", "clrsb");
		// The refund applies even when lastBet is 0 or less.
		Aptitude.GameController.Instance.balance += lastBet;
		inPlay -= lastBet;
		UpdateBalance(Aptitude.GameController.Instance.balance);
		UpdateInPlayChips(inPlay);
		if(lastBet > 0){
			// For a single seat, the seat must already be in seatBetDict, or the indexer throws
			// KeyNotFoundException. The entry can reach 0 and still stays in the dictionary. Group
			// undos leave the dictionary to the caller.
			if(!Group)
			{
				int oldChip = seatBetDict[seat];
				oldChip -= lastBet;
				seatBetDict[seat] = oldChip;
				OnUndo(seat,oldChip);
			}
		}
	}
	public void SendUndoGroupBetRequest (ISFSArray betArray)
	{
		ISFSObject clr = new SFSObject ();
		clr.PutSFSArray ("undobets", betArray);
		clr.PutUtfString ("cmd", "clrmb");
		int remainingChips;
		int overallChips = 0;
		if (betArray != null && betArray.Count > 0) {
			foreach (SFSObject solo in betArray) {
				int undoChips = solo.GetInt ("bet");
				string seatNo = solo.GetText ("seat");
				overallChips += undoChips;
				// Every undone seat must be in seatBetDict. Seats at or below zero are then
				// removed.
				remainingChips = seatBetDict [seatNo];
				remainingChips -= undoChips;
				seatBetDict [seatNo] = remainingChips;
				if (remainingChips <= 0) seatBetDict.Remove (seatNo);
				OnUndo (seatNo, remainingChips);
			}
		}
		Aptitude.GameController.Instance.balance += overallChips;
		inPlay -= overallChips;
		UpdateBalance(Aptitude.GameController.Instance.balance);
		UpdateInPlayChips(inPlay);
		GroupBtnScript.RefreshInfoUI();
		if (seatBetDict.Count <= 0) {
			EnablePlayButton (ButtonType.CLEAR, false);
			EnablePlayButton (ButtonType.DOUBLE, false);
			EnablePlayButton (ButtonType.BET, false);
		}
		Debug.Log (seatBetDict.Count + " seatbet");
	}
	public void SendDoubleRequest(Action<Exception> onError)
	{
		if (gameState == GameState.COUNTDOWN) {
			try {
				ValidateDoubleBet();
				ISFSObject doubleRequest = new SFSObject ();
				doubleRequest.PutUtfString ("cmd", "double");
				int chipsRequired = 0;

				List<string> seatNoForDouble = new List<string>();

				// Seats qualify in the dictionary's enumeration order while the running total of
				// current stakes fits the balance. With balance 50 and stakes 20, 20, 20, the
				// totals 20, 40, 60 admit the first two seats. Once the total passes the balance,
				// no later seat qualifies.
				foreach(KeyValuePair<string, int> seatbet in seatBetDict)
				{
					chipsRequired += seatbet.Value;
					if(chipsRequired <= Aptitude.GameController.Instance.balance)
					{
						seatNoForDouble.Add(seatbet.Key);
					}
				}
				Debug.Log("chipsRequired after: "+chipsRequired);
					int overallChips = 0;
					bool maxLimitReached = false;
					foreach(string seatN in seatNoForDouble)
					{
						bool isLimitReached = false;
						int seatChips =0;
						if(seatBetDict.ContainsKey(seatN)){
							seatChips = seatBetDict[seatN];
						}
						// Doubling a seat costs its current stake again, so overallChips grows by
						// seatChips, not by doubledChips.
						int doubledChips = seatChips*2;
						Debug.Log("doubledChips: "+doubledChips+",tripleBetLimit: "+Aptitude.GameController.Instance.tripleBetLimit);
						switch(seatN.Length)
						{
							case 1:
							if(doubledChips > GameController.Instance.singleBetLimit)
							{							
								isLimitReached = true;
							}	
							break;
							case 2:
							if(doubledChips > GameController.Instance.doubleBetLimit)
							{
								isLimitReached = true;
							}
							break;
							case 3:
							if(doubledChips > GameController.Instance.tripleBetLimit)
							{
								isLimitReached = true;
							}
							break;
						}
						if(!isLimitReached)
						{
							UpdateChipsOnSeat(seatN,doubledChips);
							seatBetDict[seatN] = doubledChips;
							overallChips += seatChips;
						}
						else
						{
							maxLimitReached = isLimitReached;
						}
					}
				Debug.Log("chipsRequired: "+chipsRequired+", balance: "+Aptitude.GameController.Instance.balance);
				// Signals a partial double. The affordable seats are still doubled and charged
				// below.
				if (chipsRequired > Aptitude.GameController.Instance.balance) {
					UpdateStatusMsg(Constants.NOT_ENOUGH_POINTS);
				}
				// Shown after the points message, so this message wins when both apply.
				if(maxLimitReached)
				{
					UpdateStatusMsg(Constants.MAX_LIMIT_REACHED);
				}
					Aptitude.GameController.Instance.balance -= overallChips;
					inPlay += overallChips;
					UpdateBalance(Aptitude.GameController.Instance.balance);
					UpdateInPlayChips(inPlay);
			} catch (Exception e) {
				onError (e);
			}
		}
	}
	public void SendRebetRequest(Action<Exception> onError)
	{
		if (gameState == GameState.COUNTDOWN) {
			try {
				int refundedChips = 0;
				List<string> betSeatAray = new List<string>();
				int rebetChipSum = 0;
				ValidateRebet();
				foreach(KeyValuePair<string, int> seatbet in seatBetDict)
				{
					refundedChips += seatbet.Value;
					betSeatAray.Add(seatbet.Key);
				}
				// Current seats are zeroed on screen first, so a seat missing from previousBet
				// ends at 0, not at its old stake.
				foreach(string seatNumber in betSeatAray)
				{
					seatBetDict[seatNumber] = 0;
					UpdateChipsOnSeat(seatNumber, 0);
				}
				// Refunds the current board, then charges previousBet in full. ValidateRebet has
				// already checked the net cost.
				Aptitude.GameController.Instance.balance += refundedChips;
				inPlay -= refundedChips;
				seatBetDict.Clear();

				foreach(KeyValuePair<string, int> seatbet in previousBet)
				{
					int chips = seatbet.Value;
					string seatN = seatbet.Key;
					UpdateChipsOnSeat(seatN,chips);
					seatBetDict[seatN] = chips;
					rebetChipSum += chips;
				}

				Aptitude.GameController.Instance.balance -= rebetChipSum;
				inPlay += rebetChipSum;
				UpdateBalance(Aptitude.GameController.Instance.balance);
				UpdateInPlayChips(inPlay);
			} catch (Exception e) {
				onError (e);
			}
		}
	}
	
	public void ValidateSingleBet(int bet,string seat, bool groupB=false)
	{
		int totBet = bet;
		// Only the new chips are compared with the balance. The seat's existing stake counts only
		// toward the limit.
		if (totBet > Aptitude.GameController.Instance.balance) {
			throw new NotEnoughCoinsException ();
		}
		if (seatBetDict.ContainsKey (seat)) {
			totBet += seatBetDict [seat];
		}

		// A singleBetLimit of 100 with 90 already on "5" rejects a bet of 20, since 110 > 100.
		// Names longer than 3 characters skip the limit check.
		switch(seat.Length)
		{
			case 1:
			if(totBet > Aptitude.GameController.Instance.singleBetLimit)
			{
				throw new MaxLimitReachedException();
			}	
			break;
			case 2:
			if(totBet > Aptitude.GameController.Instance.doubleBetLimit)
			{
				throw new MaxLimitReachedException();
			}
			break;
			case 3:
			if(totBet > Aptitude.GameController.Instance.tripleBetLimit)
			{
				throw new MaxLimitReachedException();
			}
			break;
		}
	}
	private void ValidateOEBet(int section,bool row,int tab,string name)
	{
		// Five seats, the odd or the even digits, so five chips must fit the balance.
		int tempBetVal = curChip*5;
		if (tempBetVal > Aptitude.GameController.Instance.balance) {
			throw new NotEnoughCoinsException ();
		}
		
		//for odd and even
		List<string> singleSeatsArr = new List<string> ();
		singleSeatsArr.Clear ();
		for (int j = 0; j < 10; j++) {
			string s = null;
			if (name == "E") {
				s = j.ToString ();
				if (j % 2 == 0) singleSeatsArr.Add (s);
			} else {
				s = j.ToString ();
				if (j % 2 != 0) singleSeatsArr.Add (s);
			}
		}
		// Each seat is also checked alone against the balance and its single limit. The first
		// failure is rethrown.
		foreach (string seatNo in singleSeatsArr) {
			try {
				ValidateSingleBet (curChip,seatNo);
			}catch(Exception e){
				Debug.Log(e.ToString());
				throw e;
			}
		}
	}

	public void ValidateMultiBet(int section,bool row,int tab,string name)
	{
		// Ten seats per row or column, so ten chips must fit the balance.
		int tempBetVal = curChip*10;
		string s = null;
		if (tempBetVal > Aptitude.GameController.Instance.balance) {
			throw new NotEnoughCoinsException ();
		}
		for (int j = 0; j < 10; j++) {
			s = null;
			// Only sections 2 and 3 build seat names. In row mode, section 2 with name "3" gives
			// "30"–"39". In column mode it gives "03", "13" … "93". Section 3 with tab 2 in row
			// mode gives "240"–"249".
			if (row) {
				if (section == 2) {
					s = (j + (Convert.ToInt32 (name) * 10)).ToString ("D2");
				} else if (section == 3) {
					int multi = (tab == 0) ? 0 : tab * 100;
					s = (multi + (j + (Convert.ToInt32 (name) * 10))).ToString ("D3");
				}
			} else {
				if (section == 2) {
					s = ((j * 10) + Convert.ToInt32 (name)).ToString ("D2");
				} else if (section == 3) {
					int multi = (tab == 0) ? 0 : tab * 100;
					s = (multi + ((j * 10) + Convert.ToInt32 (name))).ToString ("D3");
				}
			}
			
			try {
				ValidateSingleBet (curChip, s);
			}catch(Exception e){
				Debug.Log(e.ToString());
				throw e;
			}
		}
	}
	public void ValidateRandBet(int section,int randBetChip)
	{
		List<string> seatArr = null;
		List<string> seats = new List<string> ();
		int startIndex = 0;
		int endIndex = 0;

		//Sec1
		if (section == 1) {
			startIndex = 0;
			endIndex = GameController.Instance.section1Slots.Count;
			seatArr = new List<string> (GameController.Instance.section1Slots);
		} else if (section == 2) {
			startIndex = 0;
			endIndex = GameController.Instance.section2Slots.Count;
			seatArr = new List<string> (GameController.Instance.section2Slots);
		} else if (section == 3) {
			//Sec3
			startIndex = GameController.Instance.tripleBetTabIndex * 100;
			endIndex = (GameController.Instance.tripleBetTabIndex + 1) * 100;
			seatArr = new List<string> ();
			for (int i = startIndex; i < endIndex; i++) {
				seatArr.Add (GameController.Instance.section3Slots [i]);
			}
		} 
		else if (section == 4) {
			//Sec4
			startIndex = 0;
			endIndex = GameController.Instance.section4Slots.Count;
			seatArr = new List<string> (GameController.Instance.section4Slots);
		} 
		else if (section == 5) {
			//Sec5
			startIndex = 0;
			endIndex = GameController.Instance.section5Slots.Count;
			seatArr = new List<string> (GameController.Instance.section5Slots);	
		} 
		else if (section == 6) {
			//Sec6
			startIndex = 0;
			endIndex = GameController.Instance.section6Slots.Count;
			seatArr = new List<string> (GameController.Instance.section6Slots);
		} 
		
		// Chips already on this section count toward what the new picks may spend, since
		// SendRandomBetRequest refunds them first.
		int prevRandomBetChips = 0;
		foreach (string kvalue in seatArr) {
			if (seatBetDict.ContainsKey(kvalue)) {
				prevRandomBetChips += seatBetDict[kvalue];
			}
		}
		//Random amount betting
		for (int i = 0; i < randBetChip; i++) {	
			int randIndex = UnityEngine.Random.Range (0, seatArr.Count);
			string pickedSeat = seatArr [randIndex];
			seats.Add (pickedSeat);
			seatArr.Remove (pickedSeat);
		}
		int requestedChips = 0;
		int includedBetsChips = 0;
		// Picks are counted in curChip steps. Balance 25, section stake 10, curChip 10, four
		// picks: 10, 20 and 30 fit within 35, and 40 does not, so three fit.
		foreach (var radS in seats) {
			requestedChips += curChip;
			if (requestedChips <= Aptitude.GameController.Instance.balance + prevRandomBetChips) {
				includedBetsChips++;
			}
			
		}
		// Throws only when not even one pick fits.
		if (includedBetsChips <= 0) {
			throw new NotEnoughCoinsException ();
		}
	}
	public void ValidateDoubleBet()
	{
		int chipsRequired = 0;
		List<string> seatNoForDouble = new List<string>();
		// Passes when at least the first seat in enumeration order can be doubled, mirroring
		// SendDoubleRequest's selection.
		foreach(KeyValuePair<string, int> seatbet in seatBetDict)
		{
			chipsRequired += seatbet.Value;
			if(chipsRequired <= Aptitude.GameController.Instance.balance)
			{
				seatNoForDouble.Add(seatbet.Key);
			}
		}
		if (seatNoForDouble.Count <= 0) {
			throw new NotEnoughCoinsException ();
		}
	}
	public void ValidateRebet()
	{
		int chipsRequired = 0;
		foreach(KeyValuePair<string, int> seatbet in seatBetDict)
		{
			chipsRequired += seatbet.Value;
		}
		int chipsRequired_reBet = 0;
		foreach(KeyValuePair<string, int> seatbet in previousBet)
		{
			chipsRequired_reBet += seatbet.Value;
		}
		// The current board is refunded before the charge, so the repeated total is checked
		// against balance plus the board.
		if (chipsRequired_reBet > Aptitude.GameController.Instance.balance + chipsRequired) {
			throw new NotEnoughCoinsException ();
		}
	}
	public void UIUpdate(ISFSObject dt, int bal, int betInplay)
	{
		int bet = dt.GetInt ("bet");
		int section = dt.GetInt ("section");
		string seatno = dt.GetText ("seatno");
		Aptitude.GameController.Instance.balance = bal;
		UpdateBalance(Aptitude.GameController.Instance.balance);
		UpdateInPlayChips(betInplay);
		// The server's stake replaces the local value for this seat.
		seatBetDict[seatno] = bet;
		
		// For a three-digit seat the first digit picks the tab. Seat "305" is looked up as
		// InnerFrame/305 in tab 3 of RightPanel.
		if(seatno.Length == 3) //section3
		{
			
			string tabId = Convert.ToString(Math.Floor(Convert.ToInt32 (seatno)/100f) *100);
			int activeTabId = Convert.ToInt32(seatno.Substring(0,1));
			tripleNumberPanelSwitch panelSwitch = GameObject.Find("RightPanel").GetComponent<tripleNumberPanelSwitch>();
			GameObject tabPanel = panelSwitch.GetTabById(activeTabId);
			ButtonSTW seatButton = tabPanel.transform.Find("InnerFrame/"+seatno).GetComponent<ButtonSTW>();
			seatButton.valueUpdates (bet);
		}
		else
		{
			// Other seats are found by name anywhere in the scene. An unknown name makes Find
			// return null and the call throw.
			if ( GameObject.Find (seatno).GetComponent<ButtonSTW>() ) {
				ButtonSTW seatButton = GameObject.Find (seatno).GetComponent<ButtonSTW>();
				seatButton.valueUpdates (bet);
			}
		}
	}
	private void DisableUI(bool notification = true){
		DisableInputFields();
		// Set before UpdateMsg, so the STOP_BETTING branch runs and raises the blockers.
		gameState = GameState.STOP_BETTING;
		AudioManager.Instance.PlayEffects (Effects.NO_MORE_BET);

		if (notification) {
			UpdateMsg ();
		} else {
			EnableBlocker (true);
		}
		UIManager.Instance.OnCloseInfoDialog();
		EnablePlayButton (ButtonType.CLEAR, false);
		EnablePlayButton (ButtonType.DOUBLE, false);
		EnablePlayButton (ButtonType.INFO, false);
		EnablePlayButton (ButtonType.REPEAT, false);
		EnablePlayButton (ButtonType.ODDS, false);
		EnablePlayButton (ButtonType.EVENS, false);
		EnablePlayButton (ButtonType.BET, false);
		UIManager.Instance.header.GetComponent<Header>().EnableCloseGameBtn(false);
	}

	/// <summary>
	/// Only the dictionary is rebuilt here. The cards are repainted when Highlight calls
	/// ShowSpinHistory after the spin.
	/// </summary>
	private void UpdateSpinHistory(List<SpinHistory> dt){
		spinHistoryDict.Clear ();
		int count = 0;
		foreach (SpinHistory sh in dt)
		{
			spinHistoryDict.Add(count,sh);
			count++;
		}
	}
	private String gameTypeID(){
		return "SW";
	}
	public void ShowSpinHistory(bool showAnim)
	{
		// Keys index gamePlayHis, so the history must not hold more entries than there are cards,
		// unless gamePlayHis is empty and nothing is drawn.
		foreach (KeyValuePair<int,SpinHistory > sh in spinHistoryDict) {

			UpdateGamePlayHistory (sh.Key, sh.Value.luckyNo, sh.Value.bonusSpin, sh.Value.drawTime);
		}
		if(showAnim)
		{
			ShowScoreCardAnim();
		}
	}
	public void ShowScoreCardAnim()
	{
		// Moves the card row one card width left and tweens it back over 0.75 seconds. A width of
		// 80 starts it at x − 80. The first card stays transparent until the tween ends and needs
		// a CanvasGroup.
		Transform parent = gamePlayHis[0].transform.parent;
		Vector3 previousPos = parent.localPosition;
		Vector3 Size = gamePlayHis[0].GetComponent<RectTransform>().sizeDelta;
		gamePlayHis[0].GetComponent<CanvasGroup>().alpha = 0;
		parent.localPosition = new Vector3(parent.localPosition.x - Size.x , parent.localPosition.y);
		LeanTween.moveLocalX (parent.gameObject, previousPos.x, 0.75f).setOnComplete (() => {
			gamePlayHis [0].GetComponent<CanvasGroup> ().alpha = 1;
		});
	}
	public void Clear (bool timeOver = false)
	{
		// ClrAction reads seatBetDict, so it must run before the clear.
		ClrAction (timeOver);
		seatBetDict.Clear ();
	}
	private IEnumerator WaitForGameOver(string lucky, int winAmount, int singleWin,int doubleWin, int tripleWin, bool hasWin, int bal)
	{
		Debug.Log ("WaitForGameOver");
		// Polls every frame until StartCountdown, or another writer of gameTime, brings it to
		// zero.
		while (gameTime > 0) {
			yield return null;
		}
		// The win text appears 11 seconds later, after the wheel and highlight sequence.
		if (hasWin) {
			StartCoroutine (UpdateWin (winAmount));
		} else {
			winTxt.text = string.Empty;
		}
		// Only the stored balance changes now. RevealResult refreshes the display 8 seconds into
		// the spin.
		Aptitude.GameController.Instance.balance = bal;
		Debug.Log (Aptitude.GameController.Instance.balance + " balance");
		
		HighlightReset ();
		StartWheelRotation (lucky, winAmount, singleWin, doubleWin, tripleWin);
	}
	private void HighlightReset()
	{
		highlight.GetComponent<HighlightSTW>().Reset();
	}
	private IEnumerator UpdateWin (int win)
	{
		winTxt.text = string.Empty;
		yield return new WaitForSeconds (11f);
		winTxt.text = win.ToString ();
	}
	public Aptitude.RandomBet GenRandomBet (int section,int chip,Action<Exception> onError)
	{
		int requestedChips = 0;
		ISFSArray betArray = new SFSArray ();
		int prevRandomBetChips = 0;
		// The balance is captured before SendRandomBetRequest moves it, so FULL and PARTIAL are
		// judged against the starting balance.
		int bal = Aptitude.GameController.Instance.balance;
		try {
			// Throws when no pick fits. The catch then sends the exception to onError, betArray
			// stays empty and NONE is returned.
			ValidateRandBet (section, chip); //for balance overflow check;
			List<string> seatArr = null;
			List<string> seats = new List<string> ();
			int startIndex = 0;
			int endIndex = 0;
			//Sec1
			if (section == 1) {
				startIndex = 0;
				endIndex = GameController.Instance.section1Slots.Count;
				seatArr = new List<string> (GameController.Instance.section1Slots);
			} else if (section == 2) {
				startIndex = 0;
				endIndex = GameController.Instance.section2Slots.Count;
				seatArr = new List<string> (GameController.Instance.section2Slots);
			} else if (section == 3) {
				//Sec3
				startIndex = GameController.Instance.tripleBetTabIndex * 100;
				endIndex = (GameController.Instance.tripleBetTabIndex + 1) * 100;
				seatArr = new List<string> ();
				for (int i = startIndex; i < endIndex; i++) {
					seatArr.Add (GameController.Instance.section3Slots [i]);
				}
			} else if (section == 4) {
				//Sec4
				startIndex = 0;
				endIndex = GameController.Instance.section4Slots.Count;
				seatArr = new List<string> (GameController.Instance.section4Slots);
			} else if (section == 5) {
				//Sec5
				startIndex = 0;
				endIndex = GameController.Instance.section5Slots.Count;
				seatArr = new List<string> (GameController.Instance.section5Slots);	
			} else if (section == 6) {
				//Sec6
				startIndex = 0;
				endIndex = GameController.Instance.section6Slots.Count;
				seatArr = new List<string> (GameController.Instance.section6Slots);
			}
			List<string> prevSeats = new List<string> ();
			foreach (string kvalue in seatArr) {
				if (seatBetDict.ContainsKey (kvalue)) {
					prevRandomBetChips += seatBetDict [kvalue];
					prevSeats.Add (kvalue);
				}
			}
			//Random amount betting
			for (int i = 0; i < chip; i++) {	
				int randIndex = UnityEngine.Random.Range (0, seatArr.Count);
				string pickedSeat = seatArr [randIndex];
				seats.Add (pickedSeat);
				seatArr.Remove (pickedSeat);
			}
			
			// Picks are added while the running curChip total fits the balance plus the section's
			// old stake. Which seats were picked does not change how many fit, so this agrees with
			// ValidateRandBet.
			foreach (var randSeat in seats) {
				requestedChips += curChip;
				if (requestedChips <= Aptitude.GameController.Instance.balance + prevRandomBetChips) {
					SFSObject data = new SFSObject ();
					data.PutText ("seat", randSeat);
					data.PutInt ("bet", curChip);
					betArray.AddSFSObject (data);
				}
			}
			SendRandomBetRequest(section, betArray, Aptitude.GameController.Instance.tripleBetTabIndex, prevRandomBetChips, prevSeats, requestedChips, prevRandomBetChips);
		} catch (Exception e) {
			onError (e);
		}

		// FULL when every pick fit. Balance 25, stake 10, curChip 10 and four picks put three
		// seats in betArray, but 40 > 35 gives PARTIAL.
		if(betArray.Count > 0 && requestedChips <= bal + prevRandomBetChips )
		{
			return Aptitude.RandomBet.FULL;
		}
		else if (betArray.Count > 0)
		{
			return Aptitude.RandomBet.PARTIAL;
		}
		return Aptitude.RandomBet.NONE;
	}
	private void revertUISelectionSystem(string seatNo){
		// An object named seatNo must exist. The fallback runs when that object has no ButtonSTW
		// and picks notResBtns by name: "50" → 0, "100" → 1 … "900" → 9, and any other name → 0.
		if ( GameObject.Find(seatNo).GetComponent<ButtonSTW>() ) {
			ButtonSTW seatButton = GameObject.Find(seatNo).GetComponent<ButtonSTW>();
			seatButton.clear();
		} else {
			int notResBtnIndex = 0;
			if(seatNo == "50"){
				notResBtnIndex = 0;
			}
			else if(seatNo == "100"){
				notResBtnIndex = 1;
			}
			else if(seatNo == "200"){
				notResBtnIndex = 2;
			}
			else if(seatNo == "300"){
				notResBtnIndex = 3;
			}
			else if(seatNo == "400"){
				notResBtnIndex = 4;
			}
			else if(seatNo == "500"){
				notResBtnIndex = 5;
			}
			else if(seatNo == "600"){
				notResBtnIndex = 6;
			}
			else if(seatNo == "700"){
				notResBtnIndex = 7;
			}
			else if(seatNo == "800"){
				notResBtnIndex = 8;
			}
			else if(seatNo == "900"){
				notResBtnIndex = 9;
			}
			ButtonSTW seatButton = Aptitude.GameController.Instance.notResBtns[notResBtnIndex].GetComponent<ButtonSTW>();
			seatButton.clear();
		}
	}
	private void OnUndo (string seatNo, int chip)
	{
		// The seat must exist at BetContainer/seatNo, or Find returns null and the call throws.
		if ( GameObject.Find("BetContainer/"+seatNo).GetComponent<ButtonSTW>() ) {
			ButtonSTW seatButton = GameObject.Find("BetContainer/"+seatNo).GetComponent<ButtonSTW>();
			seatButton.OnUndo (chip);
		}
	}
	private void UpdateChipsOnSeat (string seatNo, int chip)
	{
		// Any stake change hides the last round's win label.
		EnableWinLabel(false);
		ButtonSTW btn = GameObject.Find("BetContainer/"+seatNo).GetComponent<ButtonSTW>();
		if ( btn) {
			btn.valueUpdates (chip);
		}
	}
	void HandleHistory (ISFSObject dt)
	{
		Debug.Log (dt);
	}

	public void StartWheelRotation (string luckyNo, int totalWon, int single, int doubleW, int triple)
	{
		wheel.GetComponent<WheelSTW>().CancelTweens();
		// All three values parse the same string, and int.Parse throws on a non-numeric lucky
		// number. Highlight later joins them into the three-copy string that HighlightWonNumber
		// cuts down.
		int outerData = int.Parse(luckyNo);
		int midData =  int.Parse(luckyNo);
		int innerData = int.Parse(luckyNo);
		AudioManager.Instance.wheelSpinSound.Play();
		Result.text = String.Empty;
		spinScriptCS3.temp = innerData;
		// The result text is set hidden now and revealed by RevealResult after 8 seconds.
		showResultTxt(luckyNo,totalWon);
		spinScriptCS3.startRotation(innerData.ToString(),3);

		// The centre animation depends on the controller's player bonus flag, not on
		// powerSpinMode.
		if(Aptitude.GameController.Instance.playerBonus)
		{
			wheel.GetComponent<WheelSTW>().StartCenterWheelRotation("2xAnim");
		}
		else
		{
			wheel.GetComponent<WheelSTW>().StartCenterWheelRotation("Idle");
		}
		StartCoroutine(Highlight(outerData.ToString(),midData.ToString(),innerData.ToString(),totalWon,single,doubleW,triple));
	}

	private IEnumerator Highlight (String outer, String mid, String inner, int totalWon, int single, int doubleW, int triple)
	{
		// About 10 seconds after the spin starts, the winning slot is highlighted and the win
		// resolved. The dialog follows 3 seconds later, and everything is turned off 6 seconds
		// after that. These waits use scaled time, while RevealResult uses real time, so they
		// drift apart when Time.timeScale is not 1.
		yield return new WaitForSeconds(5f);
		highlight.SetActive(true);
        yield return new WaitForSeconds(1f);
		UpdatePowerModeOnSpin(powerSpinValue,powerSpinMode);
		yield return new WaitForSeconds(4f);
		highlight.GetComponent<HighlightSTW>().frame.SetActive(true);
		highlight.GetComponent<HighlightSTW>().PlayHighlightAnim();
		highlight.GetComponent<HighlightSTW>().HighLightBG.SetActive(true);
		HighlightWonNumber(outer+mid+inner, totalWon);

		if (singleBetWinChips >= 900) {
			wheel.GetComponent<WheelSTW>().ThrowCoins();
		}
		EnableWinLabel (true);
		UpdatePowerModeAfterSpin(powerSpinMode,powerSpinValue);
		ShowSpinHistory(false);
		AudioManager.Instance.PlayEffects(Effects.AFTER_SPIN_STW);
		yield return new WaitForSeconds (6f);
		highlight.GetComponent<HighlightSTW>().HighLightBG.SetActive(false);
		highlight.GetComponent<HighlightSTW>().StopHighlightAnim();
		// Switches off the animation and outline of the first scene object named after the winning
		// digit, undoing what HighlightWonNumber enabled.
		GameObject.Find(inner).GetComponent<Animator>().enabled = false;
		GameObject.Find(inner).GetComponent<Outline>().enabled = false;
	}

	private void showResultTxt(String number, int totalWon){
		Result.gameObject.SetActive(false);
		wheel.GetComponent<WheelSTW>().powerSpinImg.gameObject.SetActive(false);
			Result.text = number;
		StartCoroutine(RevealResult(number, totalWon));
	}

	private IEnumerator RevealResult(String number, int totalWon){
		yield return new WaitForSecondsRealtime(8f);
		// ClearBtnPressed can re-enable REPEAT, so the next line turns it off again. Swapping them
		// would leave Repeat available.
		ClearBtnPressed();
		EnablePlayButton(ButtonType.REPEAT, false);
		AudioManager.Instance.wheelSpinSound.Stop ();
		// Cancels earlier tweens, then snaps the text to zero scale, shows it and grows it to full
		// size over 0.3 seconds.
		LeanTween.cancel (Result.gameObject);
		LeanTween.scale(Result.gameObject, new Vector3(0,0,0),0f).setOnComplete(() => {
			Result.gameObject.SetActive(true);
			LeanTween.scale(Result.gameObject, new Vector3(1,1,1),0.3f);
			Debug.Log(number+" res");
		});
		UpdateBalance (Aptitude.GameController.Instance.balance);
		UpdateInPlayChips (inPlay);
	}
	
	public void ClearHistory()
	{
		// Blanks ten cards, so gamePlayHis needs at least ten entries. Empty data gives colour 0,
		// and bonus 1 hides the power icon.
		for(int i=0; i<10; i++)
		{
			UpdateGamePlayHistory (i, "",1,"");
		}
		spinHistoryDict.Clear();
	}
	public void StopGame ()
	{
		AudioManager.Instance.Mute(true);
		// STOP_COUNTDOWN ends the countdown loop at its next check and blocks every betting
		// method.
		gameState = GameState.STOP_COUNTDOWN;
	}
	public void Reset ()
	{
		// Returns to the first chip value, the same default Init picks.
		if (selectedChip != null) {
			curChip = selectedChip [0].GetComponent<HoverButton> ().chips;
		}
	}
	public void ClearGame(){
		// History is blanked first, then Clear wipes the board, then Reset restores the default
		// chip.
		ClearHistory();
		Clear(false);
		Reset();
	}
}
