using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The won card's flash: its Image steps through the frames a few times and ends on the first.
/// </summary>
public class SpriteChangeJJ : MonoBehaviour
{
    public Sprite[] frames;
    public float frameTime = 0.15f;
    public int loops = 3;

    private IEnumerator flash;

    public void PlayAnimation()
    {
        if (frames == null || frames.Length == 0 || !gameObject.activeInHierarchy)
        {
            return;
        }
        if (flash != null)
        {
            StopCoroutine(flash);
        }
        flash = Animate();
        StartCoroutine(flash);
    }

    private IEnumerator Animate()
    {
        Image image = GetComponent<Image>();
        for (int loop = 0; loop < loops; loop++)
        {
            foreach (Sprite frame in frames)
            {
                image.sprite = frame;
                yield return new WaitForSeconds(frameTime);
            }
        }
        image.sprite = frames[0];
        flash = null;
    }
}
