using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A button that asks for the hand cursor while the pointer is over it.
/// </summary>
public class HandCursorButton : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    /// <summary>
    /// True while the pointer is over any such button.
    /// </summary>
    public static bool handCursor { get; private set; }

    public void OnPointerEnter(PointerEventData eventData)
    {
        handCursor = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        handCursor = false;
    }
}
