using UnityEngine;

/// <summary>
/// The Spin 2 Win result mark: the frame and the background behind the won number, and the win
/// animation on this object's Animator.
/// </summary>
public class HighlightSTW : MonoBehaviour
{
    public GameObject frame;
    public GameObject HighLightBG;

    private const string HighlightState = "Highlight";
    private const string IdleState = "Idle";

    public void PlayHighlightAnim()
    {
        GetComponent<Animator>().Play(HighlightState);
    }

    public void StopHighlightAnim()
    {
        GetComponent<Animator>().Play(IdleState);
    }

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
