using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// A Roulette number button ("0" to "36", "37" for 00): its seat is its GameObject's name. A tap
    /// stakes the current chip on it; in keyboard mode its input field takes a typed stake instead.
    /// </summary>
    public class BetButton : MonoBehaviour
    {
        public InputField inputField;
        public Text valueTxt;

        private GameR game;

        public string seat
        {
            get { return gameObject.name; }
        }

        private GameR Roulette
        {
            get
            {
                if (game == null)
                {
                    game = FindObjectOfType<GameR>();
                }
                return game;
            }
        }

        void Awake()
        {
            GameR.betButtons.Add(this);
            GetComponent<Button>().onClick.AddListener(OnSeatClicked);
            inputField.onEndEdit.AddListener(OnStakeTyped);
        }

        void OnDestroy()
        {
            GameR.betButtons.Remove(this);
        }

        private void OnSeatClicked()
        {
            if (Roulette != null)
            {
                Roulette.SendBetRequest(seat, ShowError);
            }
        }

        /// <summary>
        /// A typed stake replaces the seat's stake; an empty or non-numeric entry changes nothing.
        /// </summary>
        private void OnStakeTyped(string text)
        {
            int stake;
            if (Roulette == null || UIManager.Instance.inputType != INPUT_TYPE.KEYBOARD
                || !int.TryParse(text, out stake) || stake <= 0)
            {
                return;
            }
            Roulette.SendBetRequest(seat, stake, ShowError);
            inputField.text = string.Empty;
        }

        /// <summary>
        /// The screen keeps its own error report private; a refused bet is told in its status line.
        /// </summary>
        public static void ShowError(Exception e)
        {
            UIManager.Instance.UpdateStatusMsg(e is MaxLimitReachedException ? Constants.MAX_LIMIT_REACHED : Constants.NOT_ENOUGH_POINTS);
        }

        /// <summary>
        /// Shows the seat's stake; a stake lights the screen's Bet, Clear and Double buttons. flag
        /// is unused: every caller passes false.
        /// </summary>
        public void valueUpdates(int chip, bool flag)
        {
            ShowStake(chip);
            if (chip > 0)
            {
                UIManager.Instance.EnablePlayButton(ButtonType.BET, true);
                UIManager.Instance.EnablePlayButton(ButtonType.CLEAR, true);
                UIManager.Instance.EnablePlayButton(ButtonType.DOUBLE, true);
            }
        }

        /// <summary>
        /// chip is what is left on the seat after the undo.
        /// </summary>
        public void OnUndo(int chip)
        {
            valueUpdates(chip, false);
        }

        /// <summary>
        /// Brings the shown stake in line with the screen's record of the seat.
        /// </summary>
        public void CheckForBet()
        {
            int chip = 0;
            if (Roulette != null && Roulette.seatBetDict != null)
            {
                Roulette.seatBetDict.TryGetValue(seat, out chip);
            }
            ShowStake(chip);
        }

        public void clear()
        {
            ShowStake(0);
            inputField.text = string.Empty;
        }

        /// <summary>
        /// Keyboard entry: opens the seat's input field and gives it the focus, so the screen's
        /// arrow keys move on from this seat.
        /// </summary>
        public void numberSelection()
        {
            inputField.gameObject.SetActive(true);
            inputField.text = string.Empty;
            EventSystem.current.SetSelectedGameObject(inputField.gameObject, new BaseEventData(EventSystem.current));
            inputField.ActivateInputField();
        }

        public void DisableInputField()
        {
            inputField.gameObject.SetActive(false);
        }

        private void ShowStake(int chip)
        {
            valueTxt.gameObject.SetActive(chip > 0);
            valueTxt.text = chip > 0 ? chip.ToString() : string.Empty;
        }
    }
}
