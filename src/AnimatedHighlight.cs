using UnityEngine;

/// <summary>
/// A result mark whose win animation runs on this object's Animator.
/// </summary>
public abstract class AnimatedHighlight : MonoBehaviour
{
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
}
