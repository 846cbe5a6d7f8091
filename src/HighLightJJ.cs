using UnityEngine;

/// <summary>
/// The 12 Cards result mark: the frame around the won card, and the win animation on this object's
/// Animator.
/// </summary>
public class HighLightJJ : MonoBehaviour
{
    public GameObject frame;

    private const string HighlightState = "Highlight";
    private const string IdleState = "Idle";

    public void PlayHighlightAnim()
    {
        GetComponent<Animator>().Play(HighlightState);
    }

    /// <summary>
    /// Hides the mark before the next draw is revealed.
    /// </summary>
    public void Reset()
    {
        frame.SetActive(false);
        GetComponent<Animator>().Play(IdleState);
    }
}
