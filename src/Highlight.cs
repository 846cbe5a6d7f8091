using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Triple Chance result marks: one per wheel ring, each showing its digit in its first child's
/// text, and the frame around them that animates while shown.
/// </summary>
public class Highlight : MonoBehaviour
{
    public GameObject frame;
    public GameObject outerHighlight;
    public GameObject midHighlight;
    public GameObject innerHighlight;

    /// <summary>
    /// Hides the marks and their digits before the next draw is revealed.
    /// </summary>
    public void Reset()
    {
        Hide(outerHighlight);
        Hide(midHighlight);
        Hide(innerHighlight);
        frame.SetActive(false);
    }

    /// <summary>
    /// The new round: the frame stops; the digits stay until the next draw.
    /// </summary>
    public void StopHighlightAnim()
    {
        frame.SetActive(false);
    }

    private static void Hide(GameObject mark)
    {
        mark.transform.GetChild(0).GetComponent<Text>().text = string.Empty;
        mark.SetActive(false);
    }
}
