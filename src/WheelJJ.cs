using UnityEngine;

/// <summary>
/// The 12 Cards wheel's centre: the same as 52 Cards' (its animation, the power-spin badge showing
/// the multiplier's sprite, and the coin shower of a big win); it stops with the wheel's own state.
/// </summary>
public class WheelJJ : Wheel52C
{
    /// <summary>
    /// The centre goes to anim and the wheel itself back to state.
    /// </summary>
    public void StopCenterWheelRotation(string anim, string state)
    {
        centerWheel.Play(anim);
        GetComponent<Animator>().Play(state);
    }
}
