using System;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// A Roulette number button ("0" to "36", "37" for 00): a tap stakes the current chip on it; in
    /// keyboard mode its input field takes a typed stake instead.
    /// </summary>
    public class BetButton : SeatButton<GameR>
    {
        public Text valueTxt;

        protected override void Awake()
        {
            GameR.betButtons.Add(this);
            base.Awake();
        }

        void OnDestroy()
        {
            GameR.betButtons.Remove(this);
        }

        protected override void StakeChip()
        {
            GameScreen.SendBetRequest(seat, ShowError);
        }

        protected override void StakeTyped(int stake)
        {
            GameScreen.SendBetRequest(seat, stake, ShowError);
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
                EnablePlayButtons();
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
            if (GameScreen != null && GameScreen.seatBetDict != null)
            {
                GameScreen.seatBetDict.TryGetValue(seat, out chip);
            }
            ShowStake(chip);
        }

        public void clear()
        {
            ShowStake(0);
            inputField.text = string.Empty;
        }

        private void ShowStake(int chip)
        {
            valueTxt.gameObject.SetActive(chip > 0);
            valueTxt.text = chip > 0 ? chip.ToString() : string.Empty;
        }
    }
}
