using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Double Chance result marks: one per wheel ring, each showing its digit in its first child's
/// text, and the win animation on this object's Animator.
/// </summary>
public class HighlightDC : AnimatedHighlight
{
    public GameObject midHighlight;
    public GameObject innerHighlight;

    /// <summary>
    /// Hides the marks and their digits before the next draw is revealed.
    /// </summary>
    public void Reset()
    {
        Hide(midHighlight);
        Hide(innerHighlight);
        StopHighlightAnim();
    }

    private static void Hide(GameObject mark)
    {
        mark.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        mark.SetActive(false);
    }
}
