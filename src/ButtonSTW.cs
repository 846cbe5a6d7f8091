using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A Spin 2 Win seat button ("0" to "9"): its seat is its GameObject's name. A tap stakes the
/// current chip on it; in keyboard mode its input field takes a typed stake instead.
/// </summary>
public class ButtonSTW : MonoBehaviour
{
    public InputField inputField;
    public Text valueTxt;

    private GameSpinPrint game;

    public string seat
    {
        get { return gameObject.name; }
    }

    private GameSpinPrint SpinToWin
    {
        get
        {
            if (game == null)
            {
                game = FindObjectOfType<GameSpinPrint>();
            }
            return game;
        }
    }

    void Awake()
    {
        GameSpinPrint.betButtons.Add(this);
        GetComponent<Button>().onClick.AddListener(OnSeatClicked);
        inputField.onEndEdit.AddListener(OnStakeTyped);
    }

    void OnDestroy()
    {
        GameSpinPrint.betButtons.Remove(this);
    }

    private void OnSeatClicked()
    {
        if (SpinToWin != null)
        {
            SpinToWin.SendBetRequest(seat, SpinToWin.OnError);
        }
    }

    /// <summary>
    /// A typed stake replaces the seat's stake; an empty or non-numeric entry changes nothing.
    /// </summary>
    private void OnStakeTyped(string text)
    {
        int stake;
        if (SpinToWin == null || UIManager.Instance.inputType != INPUT_TYPE.KEYBOARD
            || !int.TryParse(text, out stake) || stake <= 0)
        {
            return;
        }
        SpinToWin.SendBetRequest(seat, stake, SpinToWin.OnError);
        inputField.text = string.Empty;
    }

    /// <summary>
    /// Shows the seat's stake; a stake lights the screen's Bet, Clear and Double buttons.
    /// </summary>
    public void valueUpdates(int chip)
    {
        if (chip <= 0)
        {
            clear();
            return;
        }
        valueTxt.gameObject.SetActive(true);
        valueTxt.text = chip.ToString();
        UIManager.Instance.EnablePlayButton(ButtonType.BET, true);
        UIManager.Instance.EnablePlayButton(ButtonType.CLEAR, true);
        UIManager.Instance.EnablePlayButton(ButtonType.DOUBLE, true);
    }

    /// <summary>
    /// chip is what is left on the seat after the undo.
    /// </summary>
    public void OnUndo(int chip)
    {
        valueUpdates(chip);
    }

    /// <summary>
    /// Undoes this seat (the scene wires it to the seat's right click): its unsent stake goes back
    /// to the balance, and an empty board switches Bet, Clear and Double off.
    /// </summary>
    public void Remove()
    {
        int stake;
        if (SpinToWin == null || !SpinToWin.seatBetDict.TryGetValue(seat, out stake))
        {
            return;
        }
        SpinToWin.SendClearSingleBetRequest(stake, seat);
        SpinToWin.seatBetDict.Remove(seat);
        if (SpinToWin.seatBetDict.Count == 0)
        {
            SpinToWin.ClrAction();
        }
    }

    public void clear()
    {
        valueTxt.text = string.Empty;
        valueTxt.gameObject.SetActive(false);
        inputField.text = string.Empty;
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
}
