using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The round timer ring: its fill is the share of the round's time that is left.
/// </summary>
public class Timer : MonoBehaviour
{
    public Image timerImg;

    private int roundTime;
    private int lastSec;

    private static Timer timer;

    public static Timer Instance
    {
        get
        {
            if (timer == null)
            {
                timer = FindObjectOfType<Timer>();
            }
            if (timer == null)
            {
                GameObject timerObj = GameObject.Find("Timer");
                if (timerObj != null)
                {
                    timer = timerObj.GetComponent<Timer>();
                }
            }
            return timer;
        }
    }

    /// <summary>
    /// A value above the previous one starts a new round and becomes its length, so 60 of a 120 s
    /// round shows half a ring.
    /// </summary>
    public void updateImageTimer(int sec)
    {
        if (sec > lastSec || roundTime <= 0)
        {
            roundTime = sec;
        }
        lastSec = sec;
        timerImg.fillAmount = roundTime > 0 ? (float)sec / roundTime : 0f;
    }
}
