using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A 12 Cards seat button ("vs": value, suit): its seat is its GameObject's name. A tap stakes the
/// current chip on it; in keyboard mode its input field takes a typed stake instead. The stake
/// shows on the chip badge the screen gives it (an Image with a Text child).
/// </summary>
public class ButtonJJ : MonoBehaviour
{
    public InputField inputField;
    public GameObject valueChipG;

    /// <summary>
    /// Row and column bets that covered this seat this round, the last one's kind (row or column)
    /// and their group buttons' names, as the screen records them.
    /// </summary>
    public int groupBetCount;
    public bool lastbetGroup;
    public List<string> parentName = new List<string>();

    private const string EmptyBadge = "";

    private GameJoker game;

    public string seat
    {
        get { return gameObject.name; }
    }

    private GameJoker Cards
    {
        get
        {
            if (game == null)
            {
                game = FindObjectOfType<GameJoker>();
            }
            return game;
        }
    }

    void Awake()
    {
        GameJoker.betButtons.Add(this);
        GetComponent<Button>().onClick.AddListener(OnSeatClicked);
        inputField.onEndEdit.AddListener(OnStakeTyped);
    }

    void OnDestroy()
    {
        GameJoker.betButtons.Remove(this);
    }

    private void OnSeatClicked()
    {
        if (Cards != null)
        {
            Cards.SendBetRequest(seat, Cards.OnError);
        }
    }

    /// <summary>
    /// A typed stake replaces the seat's stake; an empty or non-numeric entry changes nothing.
    /// </summary>
    private void OnStakeTyped(string text)
    {
        int stake;
        if (Cards == null || UIManager.Instance.inputType != INPUT_TYPE.KEYBOARD
            || !int.TryParse(text, out stake) || stake <= 0)
        {
            return;
        }
        Cards.SendBetRequest(seat, stake, Cards.OnError);
        inputField.text = string.Empty;
    }

    /// <summary>
    /// Shows the seat's stake; a stake lights the screen's play buttons. flag is unused: every
    /// caller passes false.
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
    /// A stake on the board lights the screen's Bet, Clear and Double buttons.
    /// </summary>
    public static void EnablePlayButtons()
    {
        UIManager.Instance.EnablePlayButton(ButtonType.BET, true);
        UIManager.Instance.EnablePlayButton(ButtonType.CLEAR, true);
        UIManager.Instance.EnablePlayButton(ButtonType.DOUBLE, true);
    }

    /// <summary>
    /// chip is what is left on the seat after the undo.
    /// </summary>
    public void OnUndo(int chip)
    {
        valueUpdates(chip, false);
    }

    /// <summary>
    /// Empties the seat for a new board; once the time is over it also stops taking bets.
    /// </summary>
    public void clear(bool timeOver)
    {
        groupBetCount = 0;
        lastbetGroup = false;
        parentName.Clear();
        ShowStake(0);
        inputField.text = string.Empty;
        GetComponent<Button>().interactable = !timeOver;
    }

    /// <summary>
    /// true when betting closes: the seat takes no more taps until it is cleared for a new round.
    /// </summary>
    public void clearPlay(bool enable)
    {
        GetComponent<Button>().interactable = !enable;
    }

    /// <summary>
    /// Keyboard entry: opens the seat's input field and gives it the focus, so the screen's arrow
    /// keys move on from this seat.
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
        valueChipG.GetComponent<Image>().enabled = chip > 0;
        valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip > 0 ? chip.ToString() : EmptyBadge;
    }
}
