using UnityEngine;

/// <summary>
/// What every screen's wheel centre shares: its animation, the power-spin badge that shows the
/// round's multiplier, and the coin shower of a big win.
/// </summary>
public abstract class WheelCentre : MonoBehaviour
{
    public Animator centerWheel;
    public GameObject coins;
    public float coinsTime = 3f;

    /// <summary>
    /// The power-spin badge.
    /// </summary>
    protected abstract GameObject PowerBadge { get; }

    /// <summary>
    /// Shows the badge with the multiplier when the round is a power spin, else hides it.
    /// </summary>
    protected abstract void ShowPowerMode(int powerSpinValue, bool powerSpinMode);

    /// <summary>
    /// The round's power mode as it stands before the spin.
    /// </summary>
    public void ShowPowerModeBeforeSpin(int powerSpinValue, bool powerSpinMode)
    {
        ShowPowerMode(powerSpinValue, powerSpinMode);
    }

    /// <summary>
    /// The multiplier the draw was played with.
    /// </summary>
    public void ShowPowerModeAfterSpin(int powerSpinValue, bool powerSpinMode)
    {
        ShowPowerMode(powerSpinValue, powerSpinMode);
    }

    /// <summary>
    /// The new round's power mode.
    /// </summary>
    public void ShowPowerModeOnReset(int powerSpinValue, bool powerSpinMode)
    {
        ShowPowerMode(powerSpinValue, powerSpinMode);
    }

    /// <summary>
    /// While the wheel turns, a power spin's badge swells and settles back.
    /// </summary>
    public void ScalePowerModeOnSpin(int powerSpinValue, bool powerSpinMode)
    {
        ShowPowerMode(powerSpinValue, powerSpinMode);
        if (!powerSpinMode)
        {
            return;
        }
        GameObject badge = PowerBadge;
        LeanTween.cancel(badge);
        LeanTween.scale(badge, new Vector3(1.3f, 1.3f, 1.3f), 0.3f).setOnComplete(() =>
        {
            LeanTween.scale(badge, new Vector3(1f, 1f, 1f), 0.3f);
        });
    }

    public void StartCenterWheelRotation(string anim)
    {
        centerWheel.Play(anim);
    }

    public void StopCenterWheelRotation(string anim)
    {
        centerWheel.Play(anim);
    }

    public void ThrowCoins()
    {
        coins.SetActive(true);
        Invoke("HideCoins", coinsTime);
    }

    /// <summary>
    /// Stops the badge's animation before a new spin and puts the badge back to its size.
    /// </summary>
    public void CancelTweens()
    {
        LeanTween.cancel(PowerBadge);
        PowerBadge.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void HideCoins()
    {
        coins.SetActive(false);
    }
}
