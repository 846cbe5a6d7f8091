using UnityEngine;

/// <summary>
/// The 16 Cards result mark: the frame and the background behind the won card, and the win
/// animation on this object's Animator.
/// </summary>
public class HighlightSC : AnimatedHighlight
{
    public Transform frame;
    public GameObject HighLightBG;

    /// <summary>
    /// Hides the mark before the next draw is revealed.
    /// </summary>
    public void Reset()
    {
        frame.gameObject.SetActive(false);
        HighLightBG.SetActive(false);
        StopHighlightAnim();
    }
}
