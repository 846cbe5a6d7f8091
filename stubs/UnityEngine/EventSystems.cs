// Stand-in for the Unity engine: the UI event system (selection, event data, handler interfaces).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public interface IEventSystemHandler { }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }

    public class BaseEventData
    {
        readonly EventSystem m_eventSystem;
        public BaseEventData(EventSystem eventSystem) { m_eventSystem = eventSystem; }
        public bool used { get; private set; }
        public void Use() => used = true;
        public GameObject selectedObject => m_eventSystem != null ? m_eventSystem.currentSelectedGameObject : null;
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left = 0, Right = 1, Middle = 2 }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public int clickCount { get; set; } = 1;
        public GameObject pointerEnter { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public class EventSystem : UIBehaviour
    {
        internal static EventSystem s_current;
        GameObject m_selected;

        // Made on first use (a DontDestroyOnLoad root "EventSystem") when the scene has none.
        public static EventSystem current
        {
            // Unity's getter returns null when no event system exists rather than creating one.
            get
            {
                if (s_current) return s_current;
                s_current = (EventSystem)FindObjectOfType(typeof(EventSystem));
                if (s_current) return s_current;
                var go = new GameObject("EventSystem");
                DontDestroyOnLoad(go);
                s_current = go.AddComponent<EventSystem>();
                return s_current;
            }
            set => s_current = value;
        }

        public bool alreadySelecting { get; private set; }
        public bool sendNavigationEvents { get; set; } = true;
        public GameObject firstSelectedGameObject { get; set; }
        public GameObject currentSelectedGameObject => m_selected ? m_selected : null;

        void OnEnable()
        {
            if (!s_current) s_current = this;
        }

        public void SetSelectedGameObject(GameObject selected) => SetSelectedGameObject(selected, new BaseEventData(this));

        public void SetSelectedGameObject(GameObject selected, BaseEventData pointer)
        {
            // Unlike Unity, which logs an error before returning, a nested call made from a select
            // or deselect handler returns here silently.
            if (alreadySelecting || (object)selected == (object)m_selected) return;
            alreadySelecting = true;
            try
            {
                var old = m_selected;
                m_selected = selected;
                if (old)
                    foreach (var h in old.GetComponents<IDeselectHandler>()) h.OnDeselect(pointer);
                if (selected)
                    foreach (var h in selected.GetComponents<ISelectHandler>()) h.OnSelect(pointer);
            }
            finally { alreadySelecting = false; }
        }

        /// <summary>
        /// Always false in this stub; Unity reports whether the pointer is over an object hit by
        /// its raycasters.
        /// </summary>
        public bool IsPointerOverGameObject() => false;
    }
}
