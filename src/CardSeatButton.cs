using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A card seat button of the 12, 16 and 52 cards screens: its stake shows on the chip badge the
/// screen gives it (valueChipG, whose first child is its text), and it stops taking taps when
/// betting closes.
/// </summary>
public abstract class CardSeatButton<TScreen> : SeatButton<TScreen> where TScreen : MonoBehaviour
{
    public GameObject valueChipG;

    protected abstract void ShowStake(int chip);

    /// <summary>
    /// Shows the seat's stake; a stake lights the screen's Bet, Clear and Double buttons. flag is
    /// unused: every caller passes false.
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
    /// Empties the seat for a new board; once the time is over it also stops taking bets.
    /// </summary>
    public virtual void clear(bool timeOver)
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
}
