using UnityEngine;

/// <summary>
/// The 12 Cards result mark: the frame around the won card, and the win animation on this object's
/// Animator.
/// </summary>
public class HighLightJJ : AnimatedHighlight
{
    public GameObject frame;

    /// <summary>
    /// Hides the mark before the next draw is revealed.
    /// </summary>
    public void Reset()
    {
        frame.SetActive(false);
        StopHighlightAnim();
    }
}
