using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    /// <summary>
    /// A Roulette outside bet (a column, a dozen, a half, a colour, a parity or a split): its name
    /// is the group's key, ConnectButtons the numbers it covers. A tap stakes the current chip on
    /// the group.
    /// </summary>
    public class ButtonConnecter : MonoBehaviour
    {
        public enum GroupBetType
        {
            C1,
            C2,
            C3,
            R1,
            R2,
            R3,
            FH,
            SH,
            RED,
            BLACK,
            ODD,
            EVEN
        }

        public GroupBetType _groupBetTypes;
        public string[] ConnectButtons = new string[0];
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
            GameR.grpBetButtons.Add(this);
            GetComponent<Button>().onClick.AddListener(OnGroupClicked);
        }

        void OnDestroy()
        {
            GameR.grpBetButtons.Remove(this);
        }

        private void OnGroupClicked()
        {
            if (Roulette != null)
            {
                Roulette.SendGroupBetRequest(seat, seat, BetButton.ShowError);
            }
        }

        /// <summary>
        /// Shows the group's stake; a stake lights the screen's Bet and Clear buttons. flag is
        /// unused: every caller passes false.
        /// </summary>
        public void valueUpdates(int chip, bool flag)
        {
            valueTxt.gameObject.SetActive(chip > 0);
            valueTxt.text = chip > 0 ? chip.ToString() : string.Empty;
            if (chip > 0)
            {
                UIManager.Instance.EnablePlayButton(ButtonType.BET, true);
                UIManager.Instance.EnablePlayButton(ButtonType.CLEAR, true);
            }
        }

        /// <summary>
        /// chip is what is left on the group after the undo.
        /// </summary>
        public void OnUndo(int chip)
        {
            valueUpdates(chip, false);
        }

        public void clear()
        {
            valueUpdates(0, false);
        }
    }
}
