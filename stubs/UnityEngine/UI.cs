// Stand-in for the Unity engine: the UI components (Text, Image, Button, Toggle, InputField, Slider,
// Selectable navigation, layout groups, ScrollRect). Nothing is drawn; each keeps its state and
// raises its events.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's UI components as plain state holders with no drawing. Toggle, InputField
    /// and Slider setters raise onValueChanged only when the stored value actually changes, and
    /// their WithoutNotify variants store the value silently. Pointer and submit handlers act only
    /// while the component is active and interactable. Keyboard navigation is taken from sibling
    /// order and the parent's grid width.
    /// </summary>
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        public Material material { get; set; }
        /// <summary>
        /// Both cross-fades do nothing here, whereas Unity tweens the renderer's alpha or colour
        /// over the given duration.
        /// </summary>
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { }
        public void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha) { }
        public virtual void SetAllDirty() { }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }

    public class Text : MaskableGraphic
    {
        string m_text = "";
        public virtual string text { get => m_text; set => m_text = value ?? ""; }
        public int fontSize { get; set; } = 14;
        public TextAnchor alignment { get; set; }
        public FontStyle fontStyle { get; set; }
        public Font font { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public float lineSpacing { get; set; } = 1f;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }

        float m_fillAmount = 1f;
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get => m_override ?? sprite; set => m_override = value; }
        Sprite m_override;
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public int fillOrigin { get; set; }
        public bool fillClockwise { get; set; } = true;
        public bool preserveAspect { get; set; }
        public float fillAmount { get => m_fillAmount; set => m_fillAmount = Mathf.Clamp01(value); }
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
    }

    public class Shadow : UIBehaviour
    {
        public Color effectColor { get; set; } = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1, -1);
        public bool useGraphicAlpha { get; set; } = true;
    }

    public class Outline : Shadow { }

    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
        public Mode mode { get; set; }
        public Selectable selectOnUp { get; set; }
        public Selectable selectOnDown { get; set; }
        public Selectable selectOnLeft { get; set; }
        public Selectable selectOnRight { get; set; }
        public static Navigation defaultNavigation => new Navigation { mode = Mode.Automatic };
    }

    public class Selectable : UIBehaviour, IPointerDownHandler
    {
        public bool interactable { get; set; } = true;
        public Navigation navigation { get; set; } = Navigation.defaultNavigation;
        public Graphic targetGraphic { get; set; }

        // Interactable, and no CanvasGroup above forbids it.
        public virtual bool IsInteractable()
        {
            if (!interactable) return false;
            for (var t = transform; (object)t != null; t = t.m_parent)
            {
                var g = t.m_go.FindComponent<CanvasGroup>();
                if ((object)g != null && g.enabled)
                {
                    if (!g.interactable) return false;
                    if (g.ignoreParentGroups) break;
                }
            }
            return true;
        }

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Any pointer button selects here, even when navigation mode is None; Unity's Selectable
        /// ignores all but the left button and does not select when the mode is None.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable()) Select();
        }

        public Selectable FindSelectableOnLeft() => Find(navigation.selectOnLeft, -1, false);
        public Selectable FindSelectableOnRight() => Find(navigation.selectOnRight, 1, false);
        public Selectable FindSelectableOnUp() => Find(navigation.selectOnUp, -1, true);
        public Selectable FindSelectableOnDown() => Find(navigation.selectOnDown, 1, true);

        // An explicit neighbour wins; otherwise the active sibling Selectables in sibling order:
        // left/right = previous/next, up/down = a row of the parent's grid (constraintCount) away.
        Selectable Find(Selectable explicitTarget, int direction, bool vertical)
        {
            // Unity reads the explicit targets only in Explicit mode, where a null target gives
            // null, and searches by screen position otherwise, with Horizontal mode finding
            // nothing up or down and Vertical mode nothing left or right. Here an explicit target
            // wins in any mode, and every mode but None and Explicit walks sibling order.
            if (explicitTarget) return explicitTarget;
            var mode = navigation.mode;
            if (mode == Navigation.Mode.None || mode == Navigation.Mode.Explicit) return null;
            var parent = transform.m_parent;
            if ((object)parent == null) return null;
            var siblings = new List<Selectable>();
            foreach (var child in parent.m_children)
            {
                if (!child.m_go.activeInHierarchy) continue;
                var s = child.m_go.FindComponent<Selectable>();
                if ((object)s != null && s.enabled) siblings.Add(s);
            }
            int index = siblings.IndexOf(this);
            if (index < 0) return null;
            // Alone over a selectable parent (a seat's input field), it has the parent's place.
            var under = parent.m_go.FindComponent<Selectable>();
            if (siblings.Count == 1 && (object)under != null && under.enabled) return under.Find(null, direction, vertical);
            int step = 1;
            if (vertical)
            {
                var grid = parent.m_go.FindComponent<GridLayoutGroup>();
                if ((object)grid != null && grid.constraintCount > 0) step = grid.constraintCount;
            }
            int target = index + direction * step;
            return target >= 0 && target < siblings.Count ? siblings[target] : null;
        }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        void Press()
        {
            if (!IsActive() || !IsInteractable()) return;
            onClick.Invoke();
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Press();
        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff { get; set; }
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public class ToggleEvent : UnityEvent<bool> { }

        bool m_isOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        /// <summary>
        /// The group is only stored: turning a toggle on leaves the others in its group on, unlike
        /// Unity, which switches them off and honours allowSwitchOff.
        /// </summary>
        public ToggleGroup group { get; set; }

        public bool isOn
        {
            get => m_isOn;
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }

        public void SetIsOnWithoutNotify(bool value) => m_isOn = value;

        void Flip()
        {
            if (IsActive() && IsInteractable()) isOn = !isOn;
        }

        public virtual void OnPointerClick(PointerEventData eventData) => Flip();
        public virtual void OnSubmit(BaseEventData eventData) => Flip();
    }

    public class InputField : Selectable, IPointerClickHandler, ISelectHandler, IDeselectHandler
    {
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public enum InputType { Standard, AutoCorrect, Password }
        public enum LineType { SingleLine, MultiLineSubmit, MultiLineNewline }
        public enum CharacterValidation { None, Integer, Decimal, Alphanumeric, Name, EmailAddress }
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        string m_text = "";
        [System.NonSerialized] bool m_focused;

        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        public ContentType contentType { get; set; }
        public InputType inputType { get; set; }
        public LineType lineType { get; set; }
        public CharacterValidation characterValidation { get; set; }
        public bool readOnly { get; set; }
        public Text textComponent { get; set; }
        public Graphic placeholder { get; set; }
        public int caretPosition { get; set; }

        public string text
        {
            get => m_text;
            set
            {
                var v = value ?? "";
                // Only the length limit is applied here; Unity's setter also filters by
                // characterValidation and contentType and strips line breaks from single-line
                // fields.
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (v == m_text) return;
                m_text = v;
                onValueChanged.Invoke(v);
            }
        }

        public void SetTextWithoutNotify(string value) => m_text = value ?? "";

        public bool isFocused
        {
            get
            {
                var es = EventSystem.s_current;
                return m_focused && es && es.currentSelectedGameObject == gameObject;
            }
        }

        /// <summary>
        /// Focus is set at once with no checks; Unity skips fields that are inactive, not
        /// interactable or lack a text component, and activates them on the next update.
        /// </summary>
        public void ActivateInputField()
        {
            Select();
            m_focused = true;
        }

        public void DeactivateInputField() => m_focused = false;

        public virtual void OnPointerClick(PointerEventData eventData) => ActivateInputField();
        public virtual void OnSelect(BaseEventData eventData) => m_focused = true;
        public virtual void OnDeselect(BaseEventData eventData) => m_focused = false;
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float> { }

        float m_value;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }

        public float value
        {
            get => m_value;
            set
            {
                var v = Mathf.Clamp(value, minValue, maxValue);
                if (wholeNumbers) v = Mathf.Round(v);
                if (v == m_value) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }

        public float normalizedValue
        {
            get => maxValue == minValue ? 0f : (m_value - minValue) / (maxValue - minValue);
            set => this.value = minValue + Mathf.Clamp01(value) * (maxValue - minValue);
        }

        /// <summary>
        /// Unlike Unity, this does not round when wholeNumbers is set, and changing minValue or
        /// maxValue never re-clamps the stored value.
        /// </summary>
        public void SetValueWithoutNotify(float v) => m_value = Mathf.Clamp(v, minValue, maxValue);
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        public TextAnchor childAlignment { get; set; }
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; }
        public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        public Vector2 spacing { get; set; }
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        public float spacing { get; set; }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;
        public float verticalNormalizedPosition { get; set; } = 1f;
        public float horizontalNormalizedPosition { get; set; }
        public Vector2 normalizedPosition
        {
            get => new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition);
            set { horizontalNormalizedPosition = value.x; verticalNormalizedPosition = value.y; }
        }
        public void StopMovement() { }
    }

    public static class LayoutRebuilder
    {
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform rect) { }
    }
}
