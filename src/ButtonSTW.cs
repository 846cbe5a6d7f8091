using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A Spin 2 Win seat button ("0" to "9"): a tap stakes the current chip on it; in keyboard mode its
/// input field takes a typed stake instead.
/// </summary>
public class ButtonSTW : SeatButton<GameSpinPrint>
{
    public Text valueTxt;

    protected override void Awake()
    {
        GameSpinPrint.betButtons.Add(this);
        base.Awake();
    }

    void OnDestroy()
    {
        GameSpinPrint.betButtons.Remove(this);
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
    /// Undoes this seat (the scene wires it to the seat's right click): its unsent stake goes back
    /// to the balance, and an empty board switches Bet, Clear and Double off.
    /// </summary>
    public void Remove()
    {
        int stake;
        if (GameScreen == null || !GameScreen.seatBetDict.TryGetValue(seat, out stake))
        {
            return;
        }
        GameScreen.SendClearSingleBetRequest(stake, seat);
        GameScreen.seatBetDict.Remove(seat);
        if (GameScreen.seatBetDict.Count == 0)
        {
            GameScreen.ClrAction();
        }
    }

    public void clear()
    {
        valueTxt.text = string.Empty;
        valueTxt.gameObject.SetActive(false);
        inputField.text = string.Empty;
    }
}
