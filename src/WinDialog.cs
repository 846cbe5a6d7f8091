using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The win box of a draw without a power spin: the total won and its share from single, double
/// and triple seats (an empty share shows nothing).
/// </summary>
public class WinDialog : MonoBehaviour
{
    public Text totalWinTxt;
    public Text singleWinTxt;
    public Text doubleWinTxt;
    public Text tripleWinTxt;

    public void EnableDialog(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void SetWinData(string totalWin, string singleWin, string doubleWin, string tripleWin)
    {
        totalWinTxt.text = totalWin;
        singleWinTxt.text = singleWin;
        doubleWinTxt.text = doubleWin;
        tripleWinTxt.text = tripleWin;
    }
}
