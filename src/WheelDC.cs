/// <summary>
/// The Double Chance wheel's centre: the same as Triple Chance's (its animation, the power-spin
/// badge with its multiplier, and the coin shower of a big win).
/// </summary>
public class WheelDC : Wheel
{
}
