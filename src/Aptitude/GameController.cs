/*
 * Receives the game server's extension replies over a SmartFoxServer connection and turns each one
 * into client state and UI updates. It also fetches the day's ticket history over HTTP for
 * printing. The first GameController found in the scene is reached through Instance. Awake hooks
 * the ping-pong lag callback, but the reply handler is attached only between AddListener and
 * RemoveListener. OnExtensionResponse keeps balance, bet limits, spinID and the saved-ticket
 * records current and hands each reply's fields to UIManager. loadHistory builds a request for the
 * current game type, loadData parses the JSON into gameHistory, and the print helpers then pick
 * tickets from that list by the gameID, ticketID or allClaimTickets values set beforehand.
 */
using Sfs2X.Core;
using UnityEngine;
using Sfs2X.Entities.Data;
using System.Collections.Generic;
using UnityEngine.UI;
using Sfs2X.Entities;

using System;

using System.Collections;
using SFSLitJson;
using System.Globalization;

namespace Aptitude
{
    /// <summary>
    /// Holds the client-side session state that the reply handler writes: user, balance, bet
    /// limits, current round ids and ticket history. Other components can read this state through
    /// Instance.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        /// <summary>
        /// Sent as the username in the history request URL, and passed to the UI with the "init"
        /// reply.
        /// </summary>
        public string userName
        {
            get;
            set;
        }
        /// <summary>
        /// Overwritten by most server replies. "transfer_points" is the only case that adds to the
        /// held value instead of replacing it.
        /// </summary>
        public int balance
        {
            get;
            set;
        }
        public int tripleBetTabIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Looks the controller up with FindObjectOfType on first access and caches it in
        /// gameController. While none exists, the lookup runs again on every access and returns
        /// null.
        /// </summary>
        public static GameController Instance
        {
            get
            {
                if (gameController == null)
                {
                    gameController = FindObjectOfType<GameController>();
                }
                return gameController;
            }
        }

        private static GameController gameController;
        /// <summary>
        /// Taken from the GameManager on the object named Canvas in Start.
        /// </summary>
        private GameManager gameMan;

        public GameObject[] notResBtns;
        /// <summary>
        /// Rules text from "init" and "reset"; only the "init" path passes it on to the UI.
        /// </summary>
        private string rules;

        /// <summary>
        /// Per-section bet limits, refreshed by both "init" and "reset".
        /// </summary>
        public int singleBetLimit;
        public int doubleBetLimit;
        public int tripleBetLimit;

        /// <summary>
        /// Seat labels per betting section, filled once in Start. The two- and three-digit lists
        /// are zero-padded, so 7 becomes "07" or "007".
        /// </summary>
        public List<string> section1Slots = new List<string>();
        public List<string> section2Slots = new List<string>();
        public List<string> section3Slots = new List<string>();
        public List<string> section4Slots = new List<string>();
        public List<string> section5Slots = new List<string>();
        public List<string> section6Slots = new List<string>();

        private string valueSection;
        /// <summary>
        /// Prize per section from the "init" reply's prize_chips. Only the first prize seen for a
        /// section is kept, and "reset" does not change this map.
        /// </summary>
        public Dictionary<int, int> betPriceMap = new Dictionary<int, int>();
        /// <summary>
        /// One MultiBet per saved ticket, appended in arrival order by "bet_saved" with that
        /// ticket's seats and chips; nothing in this class removes entries.
        /// </summary>
        public LinkedList<MultiBet> multiBetHistory = new LinkedList<MultiBet>();
        public List<string> assginedGames = new List<string>();
        /// <summary>
        /// Tickets parsed from the last web history response. loadData clears and refills it, and
        /// the print helpers search it.
        /// </summary>
        public List<GameHistory> gameHistory = new List<GameHistory>();

        public GameObject alertBox;
        public Text alertMsgTxt;

        /// <summary>
        /// Lets OnPingPong act on a single lag sample. Once true, later samples are ignored until
        /// it is set back to false.
        /// </summary>
        public bool lagProcessed;
        /// <summary>
        /// Taken from the "psa" flag of each "lucky" reply.
        /// </summary>
        public bool playerBonus;

        [HideInInspector]
        public string nextSpin;
        [HideInInspector]
        public string nextSpinHis;
        // Each saved ticket's draw time by ticket id, as its "bet_saved" reply gives it.
        private Dictionary<int, string> ticketDrawTimes = new Dictionary<int, string>();

        [HideInInspector]
        public string ticketID;
        public string gameID;

        /// <summary>
        /// PrintAllTickets prints matching tickets in the order of this list, numbering each by its
        /// index here.
        /// </summary>
        public List<int> allClaimTickets = new List<int>();
        /// <summary>
        /// Current round id as text: the server's numeric id with a two-letter game code inserted
        /// at its middle, as shown in the "init" case.
        /// </summary>
        public string spinID;
        #region Print Jobs

        /// <summary>
        /// Prefix for the history web request built in loadHistory.
        /// </summary>
        public const string baseURL = "http://lottery-host.example/admin_office/api/";
        /// <summary>
        /// Page count of the last history response, at 200 entries per page.
        /// </summary>
        public int totalPages;
        public int currentpageNumber;
        public int totalCurrentEntry;
        public int currentOffset;
        #endregion
        #region Ping-Pong handling

        /// <summary>
        /// Time the last spawn request was sent; set and logged by SendSpawnRequest.
        /// </summary>
        private DateTime requesTime;
        private DateTime responceTime;
        #endregion


        /// <summary>
        /// Subscribes to ping-pong lag reports as soon as the object wakes, independently of
        /// AddListener. Lag is therefore watched even while extension replies are not.
        /// </summary>
        private void Awake()
        {
            SFSConnect.Instance.onPingPong += OnPingPong;
        }

        /// <summary>
        /// Caches the GameManager, stops the wheel spin sound and fills the six seat-label lists.
        /// The fill methods append, so running them again would duplicate every label.
        /// </summary>
        void Start()
        {
            gameMan = GameObject.Find("Canvas").GetComponent<GameManager>();
            AudioManager.Instance.wheelSpinSound.Stop();

            InitSec1BetSlots();
            InitSec2BetSlots();
            InitSec3BetSlots();
            InitSec4BetSlots();
            InitSec5BetSlots();
            InitSec6BetSlots();
        }


        /// <summary>
        /// Ten single-digit labels, "0" to "9", with no padding.
        /// </summary>
        private void InitSec1BetSlots()
        {
            for (int i = 0; i < 10; i++)
            {
                section1Slots.Add(i + "");
            }
        }

        /// <summary>
        /// One hundred labels, "00" to "99"; D2 pads each number to two digits.
        /// </summary>
        private void InitSec2BetSlots()
        {
            for (int i = 0; i < 100; i++)
            {
                section2Slots.Add(i.ToString("D2"));
            }
        }
        /// <summary>
        /// One thousand labels, "000" to "999"; D3 pads each number to three digits.
        /// </summary>
        private void InitSec3BetSlots()
        {
            for (int i = 0; i < 1000; i++)
            {
                section3Slots.Add(i.ToString("D3"));
            }
        }


        /// <summary>
        /// Twelve labels in three runs: 00-03, 10-13 and 20-23. The first digit runs 0-2 and the
        /// second 0-3.
        /// </summary>
        private void InitSec4BetSlots()
        {
            for (int i = 0; i <= 3; i++)
            {
                section4Slots.Add(i.ToString("D2"));
            }
            for (int i = 10; i <= 13; i++)
            {
                section4Slots.Add(i.ToString("D2"));
            }
            for (int i = 20; i <= 23; i++)
            {
                section4Slots.Add(i.ToString("D2"));
            }
        }

        /// <summary>
        /// Sixteen labels in four runs of four: the first digit runs 0-3 and the second 0-3, from
        /// "00" to "33".
        /// </summary>
        private void InitSec5BetSlots()
        {
            for (int i = 0; i <= 3; i++)
            {
                section5Slots.Add(i.ToString("D2"));
            }
            for (int i = 10; i <= 13; i++)
            {
                section5Slots.Add(i.ToString("D2"));
            }
            for (int i = 20; i <= 23; i++)
            {
                section5Slots.Add(i.ToString("D2"));
            }
            for (int i = 30; i <= 33; i++)
            {
                section5Slots.Add(i.ToString("D2"));
            }
        }

        /// <summary>
        /// Fifty-two labels built by concatenation rather than padding: a prefix 0-3 followed by 0
        /// through 12. Each prefix therefore gives "00" to "09" style two-character labels, then
        /// three-character ones such as "010", "011" and "012".
        /// </summary>
        private void InitSec6BetSlots()
        {
            for (int i = 0; i < 13; i++)
            {
                section6Slots.Add("0" + i);
            }
            for (int i = 0; i < 13; i++)
            {
                section6Slots.Add("1" + i);
            }
            for (int i = 0; i < 13; i++)
            {
                section6Slots.Add("2" + i);
            }
            for (int i = 0; i < 13; i++)
            {
                section6Slots.Add("3" + i);
            }
        }

        /// <summary>
        /// Each call adds one more subscription. Pair every call with RemoveListener, or the
        /// handler runs more than once per reply.
        /// </summary>
        public void AddListener()
        {
            SFSConnect.Instance.onExtensionResponse += OnExtensionResponse;
        }

        /// <summary>
        /// Detaches the reply handler. It is called on a lag timeout, on the "stop" reply and in
        /// Disconnect.
        /// </summary>
        public void RemoveListener()
        {
            SFSConnect.Instance.onExtensionResponse -= OnExtensionResponse;
        }

        /// <summary>
        /// Handling PING PONG Response
        /// </summary>
        public void OnPingPong(int lagValue)
        {

            // Acts only while a game timer is running and no lag sample has been handled yet.
            if (UIManager.Instance.gameTime > 0 && lagProcessed == false)
            {

                // lagValue arrives in milliseconds; for example, 5500 becomes 5.5 seconds.
                float lagValueInSecond = lagValue / 1000f;
                // Above five seconds the session is torn down with the same steps as the "stop"
                // reply, except that the lobby banner flag is not set.
                if (lagValueInSecond > 5)
                {

                    Debug.Log("Lag greater than 5 secs");


                    // Detaching first means no further replies reach this controller while the
                    // game is cleared and the lobby restored.
                    RemoveListener();
                    UIManager.Instance.ClearGame();
                    UIManager.Instance.StopGame();
                    StopAllCoroutines();
                    // Cancels every pending Invoke on the connection component.
                    SFSConnect.Instance.CancelInvoke();
                    UIManager.Instance.EnableHeader(false);
                    UIManager.Instance.RestLoginAndLobby(true, false);
                    UIManager.Instance.frontPanel.SetActive(true);
                    UIManager.Instance.retryConPanel.SetActive(true);
                    UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("Unable to connect server...");
                    UIManager.Instance.alertDialog.GetComponent<AlertDialog>().ButtonEnable(true);
                    UIManager.Instance.alertDialog.SetActive(true);
                }
                else
                {
                    // Otherwise the timer is adjusted by the lag rounded up to whole seconds; for
                    // example, 1.2 s becomes 2.
                    UIManager.Instance.UpdateGameTimer(Mathf.CeilToInt(lagValueInSecond), true);
                }
                // Set in both branches, so only one lag sample is applied each time the flag is
                // cleared.
                lagProcessed = true;
            }

        }


        /// <summary>
        /// Dispatches on the command name. Any exception thrown while reading a reply is logged and
        /// the rest of that reply is dropped, but fields assigned before the throw keep their new
        /// values.
        /// </summary>
        private void OnExtensionResponse(string cmd, ISFSObject dt)
        {
            try
            {
                Debug.Log("OnExtensionResponse :cmd - " + cmd);
                switch (cmd)
                {
                    // Balance arrives as a long here and is narrowed to int.
                    case "max_bet":
                        balance = (int)dt.GetLong("balance");
                        UIManager.Instance.UpdateBalance(balance);
                        UIManager.Instance.UpdateStatusMsg("Maximum Bet Limit Reached For This Game");
                        break;
                    // Adds the transferred points to the held balance; for example, 500 held plus
                    // 200 transferred gives 700.
                    case "transfer_points":

                        int transferPoints = dt.GetInt("transfer_points");
                        balance = balance + transferPoints;
                        UIManager.Instance.UpdateBalance(balance);
                        Debug.Log(transferPoints);
                        UIManager.Instance.UpdateStatusMsg("Rs." + transferPoints + " has be added to your balance.");

                        break;

                    // Sets up a session from one reply: balance, limits, rules, prize map,
                    // auto-claim state, round id and past results. All of it reaches the UI in a
                    // single UpdateInitResponse call.
                    case "init":

                        Debug.Log(DateTime.Now + " spwan request end");

                        int powerSpinValue = 0;

                        int userId = dt.GetInt("id");
                        User user = SFSConnect.Instance.GetUserById(userId);
                        // In this case balance is read as an int, whereas "max_bet" and
                        // "bet_saved" read it as a long.
                        balance = dt.GetInt("balance");
                        int totalInPlayPoints = dt.GetInt("inPlay");
                        int timeSec = dt.GetInt("sec");
                        rules = dt.GetText("rules");
                        singleBetLimit = dt.GetInt("single_bet_limit");
                        doubleBetLimit = dt.GetInt("double_bet_limit");
                        tripleBetLimit = dt.GetInt("triple_bet_limit");
                        bool isPowerSpin = dt.GetBool("power_spin_mode");

                        Debug.Log(singleBetLimit);
                        Debug.Log(doubleBetLimit);
                        Debug.Log(tripleBetLimit);

                        ISFSArray prizeChips = dt.GetSFSArray("prize_chips");
                        // An absent or empty prize_chips array leaves betPriceMap as it was.
                        if (prizeChips != null && prizeChips.Count > 0)
                        {
                            int prize = 0;
                            int section = 0;
                            foreach (SFSObject obj in prizeChips)
                            {
                                prize = obj.GetInt("prize");
                                section = obj.GetInt("section");
                                // Keeps the first prize for a section; a repeated section in this
                                // reply or a later "init" is ignored.
                                if (!betPriceMap.ContainsKey(section))
                                {
                                    betPriceMap.Add(section, prize);
                                }
                            }
                        }

                        nextSpin = dt.GetText("next_spin");

                        UIManager.Instance.AutoClaim = dt.GetBool("auto_claim");
                        Debug.Log("next spin " + nextSpin);
                        // Only the off state is pushed to the header checkbox here; an on value
                        // leaves the checkbox as it was.
                        if (!UIManager.Instance.AutoClaim)
                        {
                            UIManager.Instance.header.GetComponent<Header>().autoClaimCheckBox.isOn = false;
                        }

                        // Without a game_id key, spinID keeps its previous value.
                        if (dt.ContainsKey("game_id"))
                        {
                            spinID = dt.GetLong("game_id").ToString();
                            // Splits the digits at the middle with the shorter half first. For
                            // example, 12345 gives mid 2, "12" and "345", so JEETO yields
                            // "12TC345".
                            int mid = spinID.Length / 2;
                            string firstHalf = spinID.Substring(0, mid);
                            string secondHalf = spinID.Substring(mid, spinID.Length - mid);
                            // Game types with no case here leave spinID as plain digits.
                            switch (UIManager.Instance.gameType)
                            {
                                case UIManager.GameType.JEETO:
                                    spinID = firstHalf + "TC" + secondHalf;
                                    break;
                                case UIManager.GameType.GameS2W_P:
                                    spinID = firstHalf + "SW" + secondHalf;
                                    break;
                                case UIManager.GameType.DOUBLE_CHANCE_P:
                                    spinID = firstHalf + "DC" + secondHalf;
                                    break;
                                case UIManager.GameType.GameJJ:
                                    spinID = firstHalf + "JJ" + secondHalf;
                                    break;
                                case UIManager.GameType.GameJJ16C:
                                    spinID = firstHalf + "SC" + secondHalf;
                                    break;
                                case UIManager.GameType.GameJJ52C:
                                    spinID = firstHalf + "FC" + secondHalf;
                                    break;
                                case UIManager.GameType.RT1:
                                    spinID = firstHalf + "RT" + secondHalf;
                                    break;
                                case UIManager.GameType.AB1:
                                    spinID = firstHalf + "AB" + secondHalf;
                                    break;

                            }


                        }
                        Debug.Log(spinID + " :spinID");




                        // Past results become SpinHistory entries in the order the server sends
                        // them.
                        List<SpinHistory> spinHistory = new List<SpinHistory>();
                        ISFSArray spinResults = dt.GetSFSArray("result");
                        foreach (ISFSObject spinResult in spinResults)
                        {
                            string drawTime = spinResult.GetText("time");
                            SpinHistory spin = new SpinHistory(spinResult.GetText("lucky_no"), spinResult.GetInt("bonus"), drawTime);
                            spinHistory.Add(spin);

                        }




                        int spinNo = dt.GetInt("spin_no");
                        string spinNoText = spinNo.ToString();
                        // The spin number (as text), the started flag and the timer seconds go to
                        // the UI unchanged.
                        bool started = dt.GetBool("started");

                        // powerSpinValue is always 0 at this point; "init" never reads a power spin
                        // value.
                        UIManager.Instance.UpdateInitResponse(userName, balance, totalInPlayPoints, spinNoText, timeSec,
                            rules, singleBetLimit, doubleBetLimit, tripleBetLimit, isPowerSpin, powerSpinValue, spinHistory, started, spinID, nextSpin);



                        break;

                    case "timer":
                        break;
                    case "lucky":
                        // The value under the "tc" key is passed to the UI as luckyNo.
                        string luckyNo = dt.GetText("tc");
                        bool hasWon = false;
                        int win = 0;
                        int singleBetWon = 0;
                        int doubleBetWon = 0;
                        int tripleBetWon = 0;

                        int andarWon = 0;
                        int baharWon = 0;

                        TotalWinAmount totalWinAmount = new TotalWinAmount();
                        playerBonus = dt.GetBool("psa");
                        // A "win" key marks the reply as a win. Without it, every win amount stays
                        // 0 and hasWon stays false.
                        if (dt.ContainsKey("win"))
                        {
                            hasWon = true;
                            win = dt.GetInt("win");
                            Debug.Log(win + " won");
                            singleBetWon = dt.GetInt("single_bet_won");
                            doubleBetWon = dt.GetInt("double_bet_won");
                            tripleBetWon = dt.GetInt("triple_bet_won");
                            totalWinAmount.singleWin = singleBetWon;
                            totalWinAmount.doubleWin = doubleBetWon;
                            totalWinAmount.tripleWin = tripleBetWon;

                            // Andar and bahar amounts are optional even within a win reply; each
                            // is read only when its key is present.
                            if (dt.ContainsKey("andhar_bet_won"))
                            {
                                Debug.Log("has andar won");
                                andarWon = dt.GetInt("andhar_bet_won");
                                totalWinAmount.andarWin = andarWon;
                            }
                            if (dt.ContainsKey("bahar_bet_won"))
                            {
                                Debug.Log("has bahar won");
                                baharWon = dt.GetInt("bahar_bet_won");
                                totalWinAmount.baharWin = baharWon;
                            }
                        }


                        balance = dt.GetInt("balance");
                        // The round number "gid" is handed to the UI as text.
                        string gid = dt.GetInt("gid").ToString();
                        // The drawn round, written as its tickets' game ids are: the auto-claim slips are picked by it.
                        gameID = spinID;
                        // Reuses the spin list variables for this reply's "lucky_nos" array, built
                        // the same way as in "init".
                        spinResults = dt.GetSFSArray("lucky_nos");

                        spinHistory = new List<SpinHistory>();
                        foreach (ISFSObject spinResult in spinResults)
                        {
                            string drawTime = spinResult.GetText("time");
                            SpinHistory spin = new SpinHistory(spinResult.GetText("lucky_no"), spinResult.GetInt("bonus"), drawTime);
                            spinHistory.Add(spin);

                        }
                        // Power spin counts as on only when psv is above 1; a psv of 0 or 1 means
                        // off.
                        powerSpinValue = dt.GetInt("psv");
                        if (powerSpinValue > 1)
                        {
                            isPowerSpin = true;
                        }
                        else
                        {
                            isPowerSpin = false;
                        }

                        UIManager.Instance.UpdateLuckyResponse(luckyNo, hasWon,
                            win, totalWinAmount, spinHistory, balance, gid, isPowerSpin, powerSpinValue);
                        break;

                    // Passes the whole reply object on so the UI can read the bet details itself.
                    case "betting":


                        balance = dt.GetInt("balance");
                        int inplay = dt.GetInt("inplay");


                        UIManager.Instance.UpdateBettingResponse(dt, balance, inplay);

                        break;
                    // The seat array and the new totals for the doubled bets go to the UI as
                    // received.
                    case "double":
                        ISFSArray seatArrays = dt.GetSFSArray("seats");


                        balance = dt.GetInt("balance");
                        inplay = dt.GetInt("inplay");

                        UIManager.Instance.UpdateDoubleResponse(balance, inplay, seatArrays);

                        break;

                    // In-play is updated before balance, and the board is cleared last.
                    case "clear":

                        totalInPlayPoints = dt.GetInt("inplay");
                        UIManager.Instance.UpdateInPlayChips(totalInPlayPoints);
                        balance = dt.GetInt("balance");
                        UIManager.Instance.UpdateBalance(balance);
                        UIManager.Instance.ClearGame();

                        break;
                    // Ends the session and returns to login and lobby with the retry panel and
                    // alert. It also sets the lobby's showBanner flag, which the lag path does
                    // not.
                    case "stop":
                        RemoveListener();
                        UIManager.Instance.ClearGame();
                        UIManager.Instance.StopGame();
                        StopAllCoroutines();
                        SFSConnect.Instance.CancelInvoke();
                        UIManager.Instance.lobby.GetComponent<LobbyCS>().showBanner = true;
                        UIManager.Instance.EnableHeader(false);
                        UIManager.Instance.RestLoginAndLobby(true, false);
                        UIManager.Instance.frontPanel.SetActive(true);
                        UIManager.Instance.retryConPanel.SetActive(true);
                        UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("Unable to connect server...");
                        UIManager.Instance.alertDialog.GetComponent<AlertDialog>().ButtonEnable(true);
                        UIManager.Instance.alertDialog.SetActive(true);
                        break;
                    case "bonus":
                        break;

                    // Starts the next round: refreshes limits, round number, timer, round id, next
                    // draw time and power-spin state. Unlike "init", it reads game_id without
                    // checking that the key exists.
                    case "reset":
                        isPowerSpin = false;
                        powerSpinValue = 1;
                        prizeChips = dt.GetSFSArray("prize_chips");
                        if (prizeChips != null && prizeChips.Count > 0)
                        {
                            int prize = 0;
                            int section = 0;
                            foreach (SFSObject obj in prizeChips)
                            {
                                prize = obj.GetInt("prize");
                                section = obj.GetInt("section");
                            }
                        }
                        rules = dt.GetText("rules");
                        singleBetLimit = dt.GetInt("single_bet_limit");
                        doubleBetLimit = dt.GetInt("double_bet_limit");
                        tripleBetLimit = dt.GetInt("triple_bet_limit");
                        spinNo = dt.GetInt("spin_no");
                        spinNoText = spinNo.ToString();
                        timeSec = dt.GetInt("sec");

                        // Formatted with the same middle-split rule and game codes as in "init".
                        spinID = dt.GetLong("game_id").ToString();
                        int spinIdMid = spinID.Length / 2;
                        string spinIdFirstHalf = spinID.Substring(0, spinIdMid);
                        string spinIdSecondHalf = spinID.Substring(spinIdMid, spinID.Length - spinIdMid);
                        switch (UIManager.Instance.gameType)
                        {
                            case UIManager.GameType.JEETO:
                                spinID = spinIdFirstHalf + "TC" + spinIdSecondHalf;
                                break;
                            case UIManager.GameType.DOUBLE_CHANCE_P:
                                spinID = spinIdFirstHalf + "DC" + spinIdSecondHalf;
                                break;
                            case UIManager.GameType.GameS2W_P:
                                spinID = spinIdFirstHalf + "SW" + spinIdSecondHalf;
                                break;
                            case UIManager.GameType.GameJJ:
                                spinID = spinIdFirstHalf + "JJ" + spinIdSecondHalf;
                                break;
                            case UIManager.GameType.GameJJ16C:
                                spinID = spinIdFirstHalf + "SC" + spinIdSecondHalf;
                                break;
                            case UIManager.GameType.GameJJ52C:
                                spinID = spinIdFirstHalf + "FC" + spinIdSecondHalf;
                                break;
                            case UIManager.GameType.RT1:
                                spinID = spinIdFirstHalf + "RT" + spinIdSecondHalf;
                                break;
                            case UIManager.GameType.AB1:
                                spinID = spinIdFirstHalf + "AB" + spinIdSecondHalf;
                                break;
                        }
                        nextSpin = dt.GetText("next_spin");
                        Debug.Log(nextSpin + " ext spin");
                        isPowerSpin = dt.GetBool("power_spin_mode");
                        // The power spin value is read only in power-spin mode; otherwise it is 1.
                        if (isPowerSpin)
                        {
                            powerSpinValue = dt.GetInt("power_spin_value");
                        }
                        else
                        {
                            powerSpinValue = 1;
                        }
                        UIManager.Instance.UpdateResetResponse(spinNoText, timeSec, isPowerSpin, powerSpinValue, spinID, nextSpin);
                        break;

                    case "history":
                        break;

                    case "max":
                        break;
                    // Records a ticket the server accepted. It formats the ticket's game id,
                    // remembers its draw time, totals its chips, groups its seats and hands a new
                    // GameHistory to the UI.
                    case "bet_saved":
                        ISFSObject betData = dt.GetSFSObject("bet_data");
                        // Logs every key of bet_data.
                        for (int i = 0; i < betData.GetKeys().Length; i++)
                        {
                            Debug.Log(betData.GetKeys().GetValue(i));
                        }
                        // Here game_id is read as an int from bet_data, unlike the long read in
                        // "init" and "reset"; the middle split is the same.
                        string gameId = betData.GetInt("game_id").ToString();
                        int gameIdMid = gameId.Length / 2;
                        string gameIdFirstHalf = gameId.Substring(0, gameIdMid);
                        string gameIdSecondHalf = gameId.Substring(gameIdMid, gameId.Length - gameIdMid);
                        switch (UIManager.Instance.gameType)
                        {
                            case UIManager.GameType.JEETO:
                                gameId = gameIdFirstHalf + "TC" + gameIdSecondHalf;
                                break;
                            case UIManager.GameType.DOUBLE_CHANCE_P:
                                gameId = gameIdFirstHalf + "DC" + gameIdSecondHalf;
                                break;
                            case UIManager.GameType.GameS2W_P:
                                gameId = gameIdFirstHalf + "SW" + gameIdSecondHalf;
                                break;
                            case UIManager.GameType.GameJJ:
                                gameId = gameIdFirstHalf + "JJ" + gameIdSecondHalf;
                                break;
                            case UIManager.GameType.GameJJ16C:
                                gameId = gameIdFirstHalf + "SC" + gameIdSecondHalf;
                                break;
                            case UIManager.GameType.GameJJ52C:
                                gameId = gameIdFirstHalf + "FC" + gameIdSecondHalf;
                                break;
                            case UIManager.GameType.RT1:
                                gameId = gameIdFirstHalf + "RT" + gameIdSecondHalf;
                                break;
                        }
                        long tickedid = betData.GetLong("ticket_id");
                        string ticketDrawTime = betData.GetText("next_spin");
                        // Keyed by the ticket id narrowed to int; a repeated id overwrites the
                        // earlier draw time.
                        ticketDrawTimes[(int)tickedid] = ticketDrawTime;
                        string ticketTime = betData.GetText("ticket_time");
                        int playedChips = 0;
                        ISFSArray betSeats = betData.GetSFSArray("seats");
                        List<Bets> bets1 = new List<Bets>();
                        List<Bets> bets2 = new List<Bets>();
                        List<Bets> bets3 = new List<Bets>();
                        List<GroupBets> groupBets = new List<GroupBets>();
                        Dictionary<string, int> ticketSeats = new Dictionary<string, int>();
                        foreach (SFSObject seat in betSeats)
                        {

                            string seatNo = seat.GetText("seat");
                            // Chips arrive as a float and are truncated; for example, 2.9 becomes
                            // 2.
                            int chips = (int)seat.GetFloat("chips");
                            string group = seat.GetText("groupId");
                            playedChips = playedChips + chips;
                            // If a seat appears twice in one ticket, ticketSeats keeps only its
                            // last chip value, while playedChips still adds every entry.
                            ticketSeats[seatNo] = chips;
                            // Group-based game types keep each seat together with its group. Other
                            // types sort seats by label length into single, double and triple
                            // lists, and a label of any other length goes into none of them.
                            switch (UIManager.Instance.gameType)
                            {
                                case UIManager.GameType.GameJJ:
                                case UIManager.GameType.RT1:
                                case UIManager.GameType.GameJJ16C:
                                case UIManager.GameType.GameJJ52C:
                                    GroupBets groupBet = new GroupBets(group, seatNo, chips, 0);
                                    groupBets.Add(groupBet);
                                    break;
                                default:
                                    Bets bet = new Bets(seatNo, chips, 0);
                                    if (seatNo.Length == 1)
                                    {
                                        bets1.Add(bet);
                                    }
                                    else if (seatNo.Length == 2)
                                    {
                                        bets2.Add(bet);
                                    }
                                    else if (seatNo.Length == 3)
                                    {
                                        bets3.Add(bet);
                                    }
                                    break;
                            }
                        }

                        // Built with zero winnings, unclaimed, no lucky number and not cancelled.
                        // It uses the same argument order as the history entries in loadData.
                        GameHistory gameHistory = new GameHistory(gameId, playedChips, 0, false, (int)tickedid,
                            bets1, bets2, bets3, string.Empty, 0, ticketDrawTime, ticketTime, false, 0.0, groupBets, true, 0, 0);

                        // ticketID, balance and the next draw text come from the reply's top
                        // level, not from bet_data.
                        ticketID = dt.GetLong("ticket_id").ToString();
                        balance = (int)dt.GetLong("balance");
                        Debug.Log(balance);
                        Debug.Log(ticketID + " bet saved");
                        nextSpinHis = dt.GetText("next_spin");
                        // The draw's result marks the seats of every ticket saved for it.
                        multiBetHistory.AddLast(new MultiBet(ticketID, ticketSeats));
                        UIManager.Instance.UpdateBetSavedResponse(gameHistory, balance, ticketID, nextSpinHis);
                        break;
                    // Applies the server's balance and shows a slow-network alert with its button
                    // enabled.
                    case "bet_not_saved":
                        balance = (int)dt.GetLong("balance");
                        UIManager.Instance.UpdateBalance(balance);
                        UIManager.Instance.alertDialog.GetComponent<AlertDialog>().SetText("Slow Network Connection");
                        UIManager.Instance.alertDialog.GetComponent<AlertDialog>().ButtonEnable(true);
                        UIManager.Instance.alertDialog.SetActive(true);
                        break;

                    // A ticket id of 0 leaves the balance unchanged; ticketID is still updated and
                    // passed on.
                    case "claim_ticket":
                        ticketID = dt.GetLong("ticket_id").ToString();
                        if (dt.GetLong("ticket_id").ToString() != "0")
                        {
                            balance = (int)dt.GetLong("balance");
                        }
                        UIManager.Instance.UpdateClaimTicketResponse(ticketID, balance);
                        break;

                    case "auto_claim":
                        UIManager.Instance.AutoClaim = dt.GetBool("auto_claim");
                        Debug.Log("res AutoClaim: " + UIManager.Instance.AutoClaim);
                        // The status message reports the state the server confirmed, not the state
                        // that was requested.
                        if (UIManager.Instance.AutoClaim)
                        {
                            UIManager.Instance.UpdateStatusMsg("AUTO CLAIM ENABLED");
                        }
                        else
                        {
                            UIManager.Instance.UpdateStatusMsg("AUTO CLAIM DISABLED");
                        }
                        // The checkbox becomes interactable again only after the server has
                        // confirmed the new state.
                        UIManager.Instance.header.GetComponent<Header>().autoClaimCheckBox.interactable = true;
                        Debug.Log(dt.GetBool("auto_claim") + " auto claim");

                        break;

                    case "claim_today_tickets":

                        balance = (int)dt.GetLong("balance");
                        UIManager.Instance.UpdateBalance(balance);
                        // When both Print and claimPrint are on, the day's history is loaded and
                        // printed as ALL_CLAIM once it arrives. The status message below appears
                        // straight away, before that load finishes.
                        if (UIManager.Instance.Print && UIManager.Instance.claimPrint)
                        {
                            loadHistory(PrinterJob.PrintType.ALL_CLAIM);
                        }
                        UIManager.Instance.UpdateStatusMsg(Constants.ALL_TICKETS_CLAIMED);
                        // History is refreshed only if the info panel is showing.
                        if (UIManager.Instance.infoPanel.activeSelf)
                        {
                            UIManager.Instance.OnHistoryPressed(true);
                        }
                        break;

                    // Follows the same rule as "claim_ticket": a zero ticket id keeps the current
                    // balance.
                    case "delete":
                        string deleteTicketID = dt.GetLong("ticket_id").ToString();
                        if (dt.GetLong("ticket_id").ToString() != "0")
                        {
                            balance = (int)dt.GetLong("balance");
                        }
                        UIManager.Instance.UpdateDeleteResponse(deleteTicketID, balance);
                        break;

                    // The re-placed seats and the new totals go to the UI as received.
                    case "reBet":
                        ISFSArray seatArrayRebet = dt.GetSFSArray("seats");
                        balance = dt.GetInt("balance");
                        inplay = dt.GetInt("inplay");

                        UIManager.Instance.UpdateRebetResponse(seatArrayRebet, balance, inplay);

                        break;

                    // The balance, the cleared seat, the bet removed from it and the new in-play
                    // total go to the UI together.
                    case "clrsb":
                        balance = dt.GetInt("balance");
                        string clearedSeatNo = dt.GetText("seatno");
                        int lastBet = dt.GetInt("bet");
                        inplay = dt.GetInt("inplay");

                        UIManager.Instance.UpdateClrSbResponse(balance, clearedSeatNo, lastBet, inplay);

                        break;
                    case "betarr":
                        ISFSArray betsArr = dt.GetSFSArray("bets");
                        inplay = dt.GetInt("inplay");
                        balance = dt.GetInt("balance");
                        UIManager.Instance.UpdateBetArrResponse(betsArr, inplay, balance);

                        break;


                    case "clrmb":
                        ISFSArray bets = dt.GetSFSArray("bets");
                        balance = dt.GetInt("balance");
                        inplay = dt.GetInt("inplay");
                        UIManager.Instance.UpdateClrMbResponse(bets, balance, inplay);

                        break;



                    // Has the same shape as "clrmb": a bets array, balance and in-play go straight
                    // to the UI.
                    case "randomBet":
                        ISFSArray randombets = dt.GetSFSArray("bets");
                        balance = dt.GetInt("balance");
                        inplay = dt.GetInt("inplay");
                        UIManager.Instance.UpdateRandomBetResponse(randombets, balance, inplay);

                        break;


                    // Each pay-slip array is passed with its section number, 1 to 3.
                    case "paySlip":
                        ISFSArray sbPaySlip = dt.GetSFSArray("sb_pay_slip");
                        ISFSArray dbPaySlip = dt.GetSFSArray("db_pay_slip");
                        ISFSArray tbPaySlip = dt.GetSFSArray("tb_pay_slip");
                        UIManager.Instance.PopulatePaySlip(sbPaySlip, 1);
                        UIManager.Instance.PopulatePaySlip(dbPaySlip, 2);
                        UIManager.Instance.PopulatePaySlip(tbPaySlip, 3);
                        break;


                    // Only logs the balance and in-play values; no state changes.
                    case "bet":
                        Debug.Log("balkance: " + dt.GetInt("balance"));
                        Debug.Log("inplay: " + dt.GetInt("inplay"));
                        break;


                    // Carries no fields that are read here; only the UI reacts to it.
                    case "stop_betting":
                        UIManager.Instance.UpdateStopBettingResponse();
                        break;
                }//switch

            }//try block
            catch (Exception ex)
            {
                Debug.Log("Exception handling response: " + ex.Message + " >>> " + ex.StackTrace);
            }
        }//OnExtensionResponse


        /// <summary>
        /// Requests today's ticket history for the current user and game type. loadData then parses
        /// it into gameHistory and runs the print job for printType.
        /// </summary>
        public void loadHistory(PrinterJob.PrintType printType)
        {

            // timeStamp is local midnight today, counted in milliseconds from the epoch with no
            // time-zone conversion. For example, one day after the epoch gives 86400000.
            var epoch = new DateTime(1970, 1, 1);
            var currentDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
            TimeSpan ts = currentDate - epoch;
            // The "####" format writes the whole number with no group separators or decimals.
            string timeStamp = ts.TotalMilliseconds.ToString("####");



            // A UTC time with milliseconds, in invariant culture, goes into the time parameter.
            string date = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

            string url;
            // The game code in the query depends on gameType; JEETO and any unlisted type share
            // the default case.
            switch (UIManager.Instance.gameType)
            {
                case UIManager.GameType.JEETO:
                default:
                    // fromDate and toDate carry the same day value, so the request covers a single
                    // day.
                    url = baseURL + "printerGameResult.php?username=" + userName + "&game=TC1&fromDate=" + timeStamp
               + "&toDate=" + timeStamp + "&time=" + date;
                    break;
                case UIManager.GameType.GameS2W_P:
                    url = baseURL + "printerGameResult.php?username=" + userName + "&game=STW1&fromDate=" + timeStamp
               + "&toDate=" + timeStamp + "&time=" + date;
                    break;

                case UIManager.GameType.DOUBLE_CHANCE_P:
                    url = baseURL + "printerGameResult.php?username=" + userName + "&game=DC1&fromDate=" + timeStamp
               + "&toDate=" + timeStamp + "&time=" + date;
                    break;

                case UIManager.GameType.GameJJ:
                    url = baseURL + "printerGameResult.php?username=" + userName + "&game=JJ1&fromDate=" + timeStamp
               + "&toDate=" + timeStamp + "&time=" + date;
                    break;
                case UIManager.GameType.GameJJ16C:
                    url = baseURL + "printerGameResult.php?username=" + userName + "&game=SC1&fromDate=" + timeStamp
               + "&toDate=" + timeStamp + "&time=" + date;
                    break;
                case UIManager.GameType.GameJJ52C:
                    url = baseURL + "printerGameResult.php?username=" + userName + "&game=FC1&fromDate=" + timeStamp
               + "&toDate=" + timeStamp + "&time=" + date;
                    break;
                case UIManager.GameType.RT1:
                    url = baseURL + "printerGameResult.php?username=" + userName + "&game=RT1&fromDate=" + timeStamp
               + "&toDate=" + timeStamp + "&time=" + date;
                    break;
                case UIManager.GameType.AB1:
                    url = baseURL + "printerGameResult.php?username=" + userName + "&game=AB1&fromDate=" + timeStamp
               + "&toDate=" + timeStamp + "&time=" + date;
                    break;
            }

            // Constructing a WWW starts the download at once; loadData waits for it inside a
            // coroutine.
            WWW request = new WWW(url);
            Debug.Log(url);
            StartCoroutine(loadData(request, printType));
        }

        /// <summary>
        /// Returns the body text once the request is done. loadData calls it only after waiting for
        /// isDone.
        /// </summary>
        string jsonData(WWW request)
        {
            if (request.isDone)
            {

                return request.text;
            }
            else
            {
                return "not loaded";
            }
        }

        IEnumerator loadData(WWW request, PrinterJob.PrintType printType)
        {
            // Yields once per frame until the download completes.
            while (!request.isDone)
            {
                yield return null;
            }

            string data = jsonData(request);
            // Disposed after its text has been read; the request must not be touched afterwards.
            request.Dispose();

            // Parsed with LitJson. A body that is not valid JSON throws here, and the coroutine
            // stops before gameHistory is changed.
            JsonData jsondata = JsonMapper.ToObject(data);

            // The previous list is cleared only after the response has parsed.
            gameHistory.Clear();
            totalCurrentEntry = 0;
            JsonData jdata = jsondata["data"];
            int totalEntrys = (int)jsondata["totalCount"];
            totalPages = 0;


            Debug.Log(totalEntrys + " total entrys");
            // Counts 200-entry pages. For example, 450 entries give two full pages plus a
            // remainder of 50, so totalPages is 3; 400 give 2; 0 give 0.
            while (totalEntrys > 200)
            {
                totalPages = totalPages + 1;
                totalEntrys = totalEntrys - 200;
            }
            if (totalEntrys > 0)
            {
                totalPages = totalPages + 1;
            }


            // Each element of "data" becomes one GameHistory. A value with an unexpected JSON type
            // makes its cast throw, which stops the coroutine and leaves the list partly filled.
            for (int i = 0; i < jdata.Count; i++)
            {
                int tId = (int)jdata[i]["ticketId"];
                int playedChips = (int)jdata[i]["playedChips"];
                int winChips = (int)jdata[i]["winChips"];
                bool claimed = (bool)jdata[i]["claimed"];
                int gameIdNumber = (int)jdata[i]["gameId"];
                double stokezPoints = (double)jdata[i]["stokezPoints"];
                string luckyNo = (string)jdata[i]["luckyNo"];
                int bonusSpinVal = (int)jdata[i]["bonusSpinVal"];
                // The web response carries no draw time: each ticket takes the one its own
                // "bet_saved" reply gave, and a ticket not saved in this run shows none.
                string drawTime;
                ticketDrawTimes.TryGetValue(tId, out drawTime);
                string ticketTime = (string)jdata[i]["ticketTime"];
                bool canceled = (bool)jdata[i]["cancelled"];
                bool hasBonus = (bool)jdata[i]["bonusSpin"];
                int startChips = (int)jdata[i]["startChips"];
                int endChips = (int)jdata[i]["endChips"];
                List<Bets> bet1 = new List<Bets>();
                List<Bets> bet2 = new List<Bets>();
                List<Bets> bet3 = new List<Bets>();
                List<GroupBets> grpBets = new List<GroupBets>();

                // Uses the same middle-split formatting as spinID, so these ids can be compared
                // with gameID in PrintTickets.
                string gameId = gameIdNumber.ToString();

                switch (UIManager.Instance.gameType)
                {
                    case UIManager.GameType.JEETO:

                        int mid = gameId.Length / 2;
                        string firstHalf = gameId.Substring(0, mid);
                        string secondHalf = gameId.Substring(mid, gameId.Length - mid);
                        gameId = firstHalf + "TC" + secondHalf;
                        break;

                    case UIManager.GameType.GameS2W_P:

                        mid = gameId.Length / 2;
                        firstHalf = gameId.Substring(0, mid);
                        secondHalf = gameId.Substring(mid, gameId.Length - mid);
                        gameId = firstHalf + "SW" + secondHalf;
                        break;

                    case UIManager.GameType.DOUBLE_CHANCE_P:

                        mid = gameId.Length / 2;
                        firstHalf = gameId.Substring(0, mid);
                        secondHalf = gameId.Substring(mid, gameId.Length - mid);
                        gameId = firstHalf + "DC" + secondHalf;
                        break;

                    case UIManager.GameType.GameJJ:

                        mid = gameId.Length / 2;
                        firstHalf = gameId.Substring(0, mid);
                        secondHalf = gameId.Substring(mid, gameId.Length - mid);
                        gameId = firstHalf + "JJ" + secondHalf;
                        break;
                    case UIManager.GameType.GameJJ16C:

                        mid = gameId.Length / 2;
                        firstHalf = gameId.Substring(0, mid);
                        secondHalf = gameId.Substring(mid, gameId.Length - mid);
                        gameId = firstHalf + "SC" + secondHalf;
                        break;
                    case UIManager.GameType.GameJJ52C:

                        mid = gameId.Length / 2;
                        firstHalf = gameId.Substring(0, mid);
                        secondHalf = gameId.Substring(mid, gameId.Length - mid);
                        gameId = firstHalf + "FC" + secondHalf;
                        break;

                    case UIManager.GameType.RT1:

                        mid = gameId.Length / 2;
                        firstHalf = gameId.Substring(0, mid);
                        secondHalf = gameId.Substring(mid, gameId.Length - mid);
                        gameId = firstHalf + "RT" + secondHalf;
                        break;

                }


                // Plain bets are split by seat label length, as in "bet_saved".
                for (int j = 0; j < jdata[i]["bets"].Count; j++)
                {
                    string seatNo = (string)jdata[i]["bets"][j]["seatNo"];
                    int chips = (int)jdata[i]["bets"][j]["chips"];
                    double prize = (int)jdata[i]["bets"][j]["prize"];

                    Bets bet = new Bets(seatNo, chips, prize);
                    if (seatNo.Length == 1)
                    {
                        bet1.Add(bet);
                    }
                    else if (seatNo.Length == 2)
                    {
                        bet2.Add(bet);
                    }
                    else if (seatNo.Length == 3)
                    {
                        bet3.Add(bet);
                    }
                }
                // Each list is put in numeric seat order by sort.
                bet1 = sort(bet1);
                bet2 = sort(bet2);
                bet3 = sort(bet3);
                // Group bets are kept in the order the server sends them, without sorting.
                for (int j = 0; j < jdata[i]["groupBets"].Count; j++)
                {
                    string group = (string)jdata[i]["groupBets"][j]["group"];
                    string seatNo = (string)jdata[i]["groupBets"][j]["seatNo"];
                    int chips = (int)jdata[i]["groupBets"][j]["chips"];
                    double prize = (double)jdata[i]["groupBets"][j]["prize"];

                    GroupBets groupBet = new GroupBets(group, seatNo, chips, prize);
                    grpBets.Add(groupBet);

                }
                GameHistory gameHistory = new GameHistory(gameId, playedChips, winChips, claimed, tId,
                    bet1, bet2, bet3, luckyNo, bonusSpinVal, drawTime, ticketTime, canceled, stokezPoints, grpBets, hasBonus, startChips, endChips);
                this.gameHistory.Add(gameHistory);
            }

            // Printing happens only when UIManager's Print flag is on; the list is filled either
            // way.
            if (UIManager.Instance.Print)
            {
                // BETSAVED prints each history entry whose ticket id, as text, equals ticketID.
                if (printType == PrinterJob.PrintType.BETSAVED)
                {
                    foreach (GameHistory ticket in gameHistory)
                    {
                        if (ticket.ticketId.ToString() == ticketID)
                        {
                            UIManager.Instance.printJob.CreateData(ticket, printType);
                        }
                    }

                }

                else if (printType == PrinterJob.PrintType.AUTO_CLAIM)
                {
                    PrintTickets(printType);
                }
                else if (printType == PrinterJob.PrintType.ALL_CLAIM)
                {
                    PrintAllTickets(printType);

                }
            }

        }
        /// <summary>
        /// Runs for AUTO_CLAIM jobs after loadData has refilled gameHistory.
        /// </summary>
        void PrintTickets(PrinterJob.PrintType printType)
        {
            int i = 0;
            foreach (GameHistory ticket in gameHistory)
            {
                if (ticket.gameId == gameID && ticket.winChips > 0)
                {
                    // Only the won tickets whose formatted game id equals gameID are printed; i counts
                    // the printed tickets, not their position in the list.
                    UIManager.Instance.printJob.CreateData(ticket, printType, i);
                    i++;
                }
            }
        }

        /// <summary>
        /// Walks allClaimTickets in order and prints every history entry that matches, numbered by
        /// its index j. An id absent from the history leaves a gap in the numbering, and an id
        /// listed twice prints twice.
        /// </summary>
        void PrintAllTickets(PrinterJob.PrintType printType)
        {
            for (int j = 0; j < allClaimTickets.Count; j++)
            {
                foreach (GameHistory ticket in gameHistory)
                {
                    if (ticket.ticketId == allClaimTickets[j])
                    {
                        UIManager.Instance.printJob.CreateData(ticket, printType, j);
                    }
                }
            }
        }


        /// <summary>
        /// Returns 0 for text that is not an integer, because TryParse leaves its output at 0 on
        /// failure.
        /// </summary>
        int parseStrin(string data)
        {
            int outData;
            int.TryParse(data, out outData);
            return outData;
        }

        /// <summary>
        /// Bubble sort, in place, by numeric seat value; it returns the same list it was given. For
        /// example, "12", "03", "5" becomes "03", "5", "12". Equal values such as "07" and "7" keep
        /// their order, and a non-numeric label sorts as 0.
        /// </summary>
        public List<Bets> sort(List<Bets> unsorted)
        {

            int d;
            Bets swapVal;
            for (int pass = 1; pass <= unsorted.Count; pass++)
            {
                for (d = 0; d < unsorted.Count - pass; d++)
                {
                    if (parseStrin(unsorted[d].seatNo) > parseStrin(unsorted[d + 1].seatNo))
                    {
                        swapVal = unsorted[d];
                        unsorted[d] = unsorted[d + 1];
                        unsorted[d + 1] = swapVal;
                    }
                }
            }
            return unsorted;
        }

        /// <summary>
        /// Sending history and paySlip request
        /// </summary>
        public void SendHistoryRequest()
        {
        }

        /// <summary>
        /// Sends an empty paySlip request; the reply is handled by the "paySlip" case.
        /// </summary>
        public void SendPaySlipRequest()
        {
            SFSConnect.Instance.SendExtensionRequest("paySlip", new SFSObject());
        }

        /// <summary>
        /// Asks the server to spawn this client. The send time is logged here and again when the
        /// "init" reply arrives.
        /// </summary>
        public void SendSpawnRequest()
        {
            requesTime = System.DateTime.Now;
            Debug.Log(requesTime + " : reques time");
            SFSObject objOut = new SFSObject();
            objOut.PutUtfString("cmd", "spawnMe");
            SFSConnect.Instance.SendExtensionRequest("PRINTER_SPAWN_ME", objOut);

            Debug.Log(System.DateTime.Now + " spwan request");

        }


        private void OnUserLeaveRoom(BaseEvent evt)
        {
            Debug.Log("OnUserLeaveRoom");
        }
        /// <summary>
        /// Detaches the reply handler, then closes the connection through SFSConnect's own quit
        /// routine.
        /// </summary>
        public void Disconnect()
        {
            Debug.Log("player ------------ Disconnect");
            RemoveListener();
            SFSConnect.Instance.OnApplicationQuit();


        }

        /// <summary>
        /// Unity calls this when the application quits; the connection is shut down the same way as
        /// in Disconnect, without removing the listener first.
        /// </summary>
        void OnApplicationQuit()
        {
            SFSConnect.Instance.OnApplicationQuit();
        }
    }

}//namespace
