using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 52 Cards wheel's centre (16 Cards, Spin 2 Win and 12 Cards have the same): its animation,
/// the power-spin badge showing the multiplier's sprite (powerValSprite[value - 1], as in the
/// screen's history), and the coin shower of a big win.
/// </summary>
public class Wheel52C : MonoBehaviour
{
    public Animator centerWheel;
    public Image powerSpinImg;
    public Sprite[] powerValSprite;
    public GameObject coins;
    public float coinsTime = 3f;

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
        GameObject badge = powerSpinImg.gameObject;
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
        LeanTween.cancel(powerSpinImg.gameObject);
        powerSpinImg.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void HideCoins()
    {
        coins.SetActive(false);
    }

    private void ShowPowerMode(int powerSpinValue, bool powerSpinMode)
    {
        bool show = powerSpinMode && powerSpinValue > 1 && powerSpinValue - 1 < powerValSprite.Length;
        powerSpinImg.gameObject.SetActive(show);
        if (show)
        {
            powerSpinImg.sprite = powerValSprite[powerSpinValue - 1];
        }
    }
}
