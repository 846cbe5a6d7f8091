using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The win box of a power spin: the total won and the multiplier.
/// </summary>
public class Windialog2X : MonoBehaviour
{
    public Text winTxt;
    public Text powerSpinTxt;

    public void EnableDialog(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void SetWinData(string totalWin, int powerSpinValue)
    {
        winTxt.text = totalWin;
        powerSpinTxt.text = powerSpinValue + "X";
    }
}
