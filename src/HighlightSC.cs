using UnityEngine;

/// <summary>
/// The 16 Cards result mark: the frame and the background behind the won card, and the win
/// animation on this object's Animator.
/// </summary>
public class HighlightSC : MonoBehaviour
{
    public Transform frame;
    public GameObject HighLightBG;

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
        frame.gameObject.SetActive(false);
        HighLightBG.SetActive(false);
        GetComponent<Animator>().Play(IdleState);
    }
}
