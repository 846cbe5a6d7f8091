using UnityEngine;

/// <summary>
/// The Spin 2 Win result mark: the frame and the background behind the won number, and the win
/// animation on this object's Animator.
/// </summary>
public class HighlightSTW : AnimatedHighlight
{
    public GameObject frame;
    public GameObject HighLightBG;

    /// <summary>
    /// Hides the mark before the next draw is revealed.
    /// </summary>
    public void Reset()
    {
        frame.SetActive(false);
        HighLightBG.SetActive(false);
        StopHighlightAnim();
    }
}
