using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Triple Chance wheel's centre: its power-spin badge shows the multiplier as text.
/// </summary>
public class Wheel : WheelCentre
{
    public GameObject powerSpin;
    public Text powerSpinTxt;

    protected override GameObject PowerBadge
    {
        get { return powerSpin; }
    }

    protected override void ShowPowerMode(int powerSpinValue, bool powerSpinMode)
    {
        bool show = powerSpinMode && powerSpinValue > 1;
        powerSpin.SetActive(show);
        powerSpinTxt.text = show ? powerSpinValue + "X" : string.Empty;
    }
}
