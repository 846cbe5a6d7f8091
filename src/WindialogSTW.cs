using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Spin 2 Win's win box: the amount won and, on a power spin, its multiplier.
/// </summary>
public class WindialogSTW : MonoBehaviour
{
    public Text winTxt;
    public Text powerSpinTxt;

    /// <summary>
    /// The closing animation ends with the box hidden.
    /// </summary>
    void Update()
    {
        if (GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("WindialogClose"))
        {
            EnableDialog(false);
        }
    }

    public void EnableDialog(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void SetWinData(string totalWin, int powerSpinValue)
    {
        winTxt.text = totalWin;
        powerSpinTxt.text = powerSpinValue > 1 ? powerSpinValue + "X" : string.Empty;
    }
}
