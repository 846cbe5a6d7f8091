using UnityEngine;

/// <summary>
/// The 52 Cards result mark: the background shown behind a won card.
/// </summary>
public class HighlightFC : MonoBehaviour
{
    public GameObject HighLightBG;

    /// <summary>
    /// Hides the mark before the next draw is revealed.
    /// </summary>
    public void Reset()
    {
        HighLightBG.SetActive(false);
    }
}
