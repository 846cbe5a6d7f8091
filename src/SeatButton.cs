using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// What the seat buttons of every screen share: the seat is the GameObject's name; a tap stakes the
/// current chip on it, and in keyboard mode its input field takes a typed stake instead. TScreen is
/// the screen the seat belongs to.
/// </summary>
public abstract class SeatButton<TScreen> : MonoBehaviour where TScreen : MonoBehaviour
{
    public InputField inputField;

    private TScreen screen;

    public string seat
    {
        get { return gameObject.name; }
    }

    protected TScreen GameScreen
    {
        get
        {
            if (screen == null)
            {
                screen = FindObjectOfType<TScreen>();
            }
            return screen;
        }
    }

    /// <summary>
    /// Stakes the screen's current chip on the seat.
    /// </summary>
    protected abstract void StakeChip();

    /// <summary>
    /// Stakes a typed amount on the seat.
    /// </summary>
    protected abstract void StakeTyped(int stake);

    protected virtual void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnSeatClicked);
        inputField.onEndEdit.AddListener(OnStakeTyped);
    }

    protected virtual void OnSeatClicked()
    {
        if (GameScreen != null)
        {
            StakeChip();
        }
    }

    /// <summary>
    /// A typed stake replaces the seat's stake; an empty or non-numeric entry changes nothing.
    /// </summary>
    private void OnStakeTyped(string text)
    {
        int stake;
        if (GameScreen == null || UIManager.Instance.inputType != INPUT_TYPE.KEYBOARD
            || !int.TryParse(text, out stake) || stake <= 0)
        {
            return;
        }
        StakeTyped(stake);
        inputField.text = string.Empty;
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
    /// Keyboard entry: opens the seat's input field and gives it the focus, so the screen's keys
    /// move on from this seat.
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
