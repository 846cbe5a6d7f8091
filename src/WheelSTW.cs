/// <summary>
/// The Spin 2 Win wheel's centre: the same as 52 Cards' (its animation, the power-spin badge showing
/// the multiplier's sprite, and the coin shower of a big win).
/// </summary>
public class WheelSTW : Wheel52C
{
}
