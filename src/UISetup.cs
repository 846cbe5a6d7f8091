using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Triple Chance seat button ("7", "07", "472"): a tap stakes the current chip on it; in keyboard
/// mode it also opens its input field, which takes a typed stake.
/// </summary>
public class UISetup : SeatButton<Game>
{
    public bool redBtn;
    public Text valueTxt;

    protected override void Awake()
    {
        Game.betButtons.Add(this);
        base.Awake();
    }

    void OnDestroy()
    {
        Game.betButtons.Remove(this);
    }

    protected override void StakeChip()
    {
        GameScreen.SendBetRequest(seat, GameScreen.OnError);
    }

    protected override void StakeTyped(int stake)
    {
        GameScreen.SendBetRequest(seat, stake, GameScreen.OnError);
    }

    protected override void OnSeatClicked()
    {
        base.OnSeatClicked();
        if (UIManager.Instance.inputType == INPUT_TYPE.KEYBOARD)
        {
            numberSelection();
        }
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
        if (GameScreen != null)
        {
            GetComponent<Image>().sprite = redBtn ? GameScreen.redSelectedImg : GameScreen.greenSelectedImg;
            GameScreen.SwitchDoubleBtn(true);
        }
        EnablePlayButtons();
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
        if (GameScreen != null)
        {
            GetComponent<Image>().sprite = redBtn ? GameScreen.redImg : GameScreen.greenImg;
        }
    }
}
