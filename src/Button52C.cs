using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A 52 Cards seat button (suit digit and value, "0" + "12"): its seat is its GameObject's name. A
/// tap stakes the current chip on it; in keyboard mode its input field takes a typed stake
/// instead. suiteImg and valueTxt show the card; the stake shows on the chip badge valueChipG,
/// whose first child is its text.
/// </summary>
public class Button52C : MonoBehaviour
{
    public InputField inputField;
    public GameObject valueChipG;
    public Image suiteImg;
    public Text valueTxt;

    private Game52C game;

    public string seat
    {
        get { return gameObject.name; }
    }

    private Game52C Cards
    {
        get
        {
            if (game == null)
            {
                game = FindObjectOfType<Game52C>();
            }
            return game;
        }
    }

    void Awake()
    {
        Game52C.betButtons.Add(this);
        GetComponent<Button>().onClick.AddListener(OnSeatClicked);
        inputField.onEndEdit.AddListener(OnStakeTyped);
    }

    void OnDestroy()
    {
        Game52C.betButtons.Remove(this);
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
    /// Shows the seat's stake; a stake lights the screen's Bet, Clear and Double buttons. flag is
    /// unused: every caller passes false.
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
    /// Empties the seat for a new board; once the time is over it also stops taking bets.
    /// </summary>
    public void clear(bool timeOver)
    {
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
        valueChipG.SetActive(chip > 0);
        valueChipG.transform.GetChild(0).GetComponent<Text>().text = chip > 0 ? chip.ToString() : string.Empty;
    }
}
