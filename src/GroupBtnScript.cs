using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row or column selector beside a number board: shows the total staked on the seats it covers.
/// The screens call RefreshInfoUI whenever several seats change at once.
/// </summary>
public class GroupBtnScript : MonoBehaviour
{
    public string[] seats;
    public Text totalTxt;

    private static readonly List<GroupBtnScript> shown = new List<GroupBtnScript>();

    void OnEnable()
    {
        shown.Add(this);
        RefreshInfo();
    }

    void OnDisable()
    {
        shown.Remove(this);
    }

    /// <summary>
    /// Brings every shown selector's total up to date with the open screen's stakes.
    /// </summary>
    public static void RefreshInfoUI()
    {
        foreach (GroupBtnScript groupBtn in shown.ToArray())
        {
            groupBtn.RefreshInfo();
        }
    }

    private void RefreshInfo()
    {
        if (UIManager.Instance == null || seats == null)
        {
            return;
        }
        Dictionary<string, int> stakes = UIManager.Instance.seatBetDict;
        int total = 0;
        foreach (string seat in seats)
        {
            int stake;
            if (stakes != null && stakes.TryGetValue(seat, out stake))
            {
                total += stake;
            }
        }
        totalTxt.text = total > 0 ? total.ToString() : string.Empty;
    }
}
