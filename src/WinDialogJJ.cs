using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 12 Cards' win box: the amount won and, on a power spin, its multiplier.
/// </summary>
public class WinDialogJJ : MonoBehaviour
{
    public Text winTxt;
    public Text powerSpinTxt;

    public void EnableDialog(bool enable)
    {
        gameObject.SetActive(enable);
    }

    /// <summary>
    /// Fills the box and opens it: the screen only closes it.
    /// </summary>
    public void SetWinData(int totalWin, int powerSpinValue)
    {
        winTxt.text = totalWin.ToString();
        powerSpinTxt.text = powerSpinValue > 1 ? powerSpinValue + "X" : string.Empty;
        EnableDialog(true);
    }
}
