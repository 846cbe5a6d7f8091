using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Double Chance seat button ("7", "07"): a tap stakes the current chip on it; in keyboard mode
/// its input field takes a typed stake instead.
/// </summary>
public class ButtonDC : SeatButton<GameDC>
{
    public bool redBtn;
    public Text valueTxt;

    protected override void Awake()
    {
        GameDC.betButtons.Add(this);
        base.Awake();
    }

    void OnDestroy()
    {
        GameDC.betButtons.Remove(this);
    }

    protected override void StakeChip()
    {
        GameScreen.SendBetRequest(seat, GameScreen.OnError);
    }

    protected override void StakeTyped(int stake)
    {
        GameScreen.SendBetRequest(seat, stake, GameScreen.OnError);
    }

    /// <summary>
    /// Shows the seat's stake; a stake lights the seat and the screen's Bet, Clear and Double
    /// buttons.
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
        if (GameScreen != null)
        {
            GetComponent<Image>().sprite = redBtn ? GameScreen.redSelectedImg : GameScreen.greenSelectedImg;
        }
        EnablePlayButtons();
    }

    /// <summary>
    /// chip is what is left on the seat after the undo.
    /// </summary>
    public void OnUndo(int chip)
    {
        valueUpdates(chip);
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
