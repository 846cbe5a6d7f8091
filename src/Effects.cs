/// <summary>
/// Round and result sounds played through AudioManager.PlayEffects.
/// </summary>
public enum Effects
{
    PLACE_BETS,
    FINAL_CHANCE,
    NO_MORE_BET,
    WHEEL2,
    WIN,
    WIN_JJ,
    AFTER_SPIN_STW,
    RED,
    BLACK,
    GREEN
}
