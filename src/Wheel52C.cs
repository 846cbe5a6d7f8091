using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The 52 Cards wheel's centre (16 Cards, Spin 2 Win and 12 Cards have the same): its power-spin
/// badge shows the multiplier's sprite (powerValSprite[value - 1], as in the screen's history).
/// </summary>
public class Wheel52C : WheelCentre
{
    public Image powerSpinImg;
    public Sprite[] powerValSprite;

    protected override GameObject PowerBadge
    {
        get { return powerSpinImg.gameObject; }
    }

    protected override void ShowPowerMode(int powerSpinValue, bool powerSpinMode)
    {
        bool show = powerSpinMode && powerSpinValue > 1 && powerSpinValue - 1 < powerValSprite.Length;
        powerSpinImg.gameObject.SetActive(show);
        if (show)
        {
            powerSpinImg.sprite = powerValSprite[powerSpinValue - 1];
        }
    }
}
