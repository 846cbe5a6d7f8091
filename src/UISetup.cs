using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A Triple Chance seat button ("7", "07", "472"): its seat is its GameObject's name. A tap stakes
/// the current chip on it; in keyboard mode it also opens its input field, which takes a typed stake.
/// </summary>
public class UISetup : MonoBehaviour
{
    public bool redBtn;
    public InputField inputField;
    public Text valueTxt;

    private Game game;

    public string seat
    {
        get { return gameObject.name; }
    }

    private Game TripleChance
    {
        get
        {
            if (game == null)
            {
                game = FindObjectOfType<Game>();
            }
            return game;
        }
    }

    void Awake()
    {
        Game.betButtons.Add(this);
        GetComponent<Button>().onClick.AddListener(OnSeatClicked);
        inputField.onEndEdit.AddListener(OnStakeTyped);
    }

    void OnDestroy()
    {
        Game.betButtons.Remove(this);
    }

    private void OnSeatClicked()
    {
        if (TripleChance != null)
        {
            TripleChance.SendBetRequest(seat, TripleChance.OnError);
        }
        if (UIManager.Instance.inputType == INPUT_TYPE.KEYBOARD)
        {
            numberSelection();
        }
    }

    /// <summary>
    /// A typed stake replaces the seat's stake; an empty or non-numeric entry changes nothing.
    /// </summary>
    private void OnStakeTyped(string text)
    {
        int stake;
        if (TripleChance == null || UIManager.Instance.inputType != INPUT_TYPE.KEYBOARD
            || !int.TryParse(text, out stake) || stake <= 0)
        {
            return;
        }
        TripleChance.SendBetRequest(seat, stake, TripleChance.OnError);
        inputField.text = string.Empty;
    }

    /// <summary>
    /// Shows the seat's stake; a stake lights the seat and the screen's Bet, Clear and Double
    /// buttons. flag is unused: every caller passes false.
    /// </summary>
    public void valueUpdates(int chip, bool flag)
    {
        if (chip <= 0)
        {
            clear();
            return;
        }
        valueTxt.gameObject.SetActive(true);
        valueTxt.text = chip.ToString();
        if (TripleChance != null)
        {
            GetComponent<Image>().sprite = redBtn ? TripleChance.redSelectedImg : TripleChance.greenSelectedImg;
            TripleChance.SwitchDoubleBtn(true);
        }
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
    /// Takes the stake off the display and gives the seat back its own colour, which also removes
    /// the last draw's marks.
    /// </summary>
    public void clear()
    {
        valueTxt.text = string.Empty;
        valueTxt.gameObject.SetActive(false);
        inputField.text = string.Empty;
        if (TripleChance != null)
        {
            GetComponent<Image>().sprite = redBtn ? TripleChance.redImg : TripleChance.greenImg;
        }
    }

    /// <summary>
    /// Keyboard entry: opens the seat's input field and gives it the focus, so the screen's arrow
    /// and Tab keys move on from this seat.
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
}
