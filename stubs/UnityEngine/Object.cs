// Stand-in for the Unity engine: Object, Component, Behaviour and MonoBehaviour
// ("destroyed equals null", Instantiate/Destroy, coroutines and Invoke by method name).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;
        internal int m_id = ++s_nextId;
        internal bool m_destroyed;
        internal bool m_destroying;
        internal string m_name = "";

        public string name
        {
            get => this is Component c && (object)c.m_go != null ? c.m_go.m_name : m_name;
            set { if (this is Component c && (object)c.m_go != null) c.m_go.m_name = value; else m_name = value ?? ""; }
        }

        public int GetInstanceID() => m_id;

        internal static bool Alive(Object o) => (object)o != null && !o.m_destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = !Alive(a), bn = !Alive(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);

        public static implicit operator bool(Object o) => Alive(o);

        public override bool Equals(object other) => other is Object o ? this == o : other == null && m_destroyed;

        public override int GetHashCode() => m_id;

        public override string ToString() => name + " (" + GetType().FullName + ")";

        // A copy of a plain asset (Sprite, AudioClip...): same field values, a new identity.
        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_id = ++s_nextId;
            copy.m_destroyed = copy.m_destroying = false;
            return copy;
        }

        public static Object Instantiate(Object original) => EngineHost.InstantiateObject(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => EngineHost.InstantiateObject(original, parent, false);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) => EngineHost.InstantiateObject(original, parent, instantiateInWorldSpace);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Place(EngineHost.InstantiateObject(original, null, false), position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)EngineHost.InstantiateObject(original, null, false);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)EngineHost.InstantiateObject(original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)EngineHost.InstantiateObject(original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Place(EngineHost.InstantiateObject(original, null, false), position, rotation);

        static Object Place(Object o, Vector3 position, Quaternion rotation)
        {
            var t = o is GameObject g ? g.transform : (o as Component)?.transform;
            if ((object)t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }

        public static void Destroy(Object obj) => EngineHost.QueueDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => EngineHost.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineHost.DestroyNow(obj);
        /// <summary>
        /// The flag is ignored, since both overloads make the same call; Unity refuses to destroy
        /// an asset unless this flag is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => EngineHost.DestroyNow(obj);
        public static void DontDestroyOnLoad(Object target) => EngineHost.MarkDontDestroy(target);

        public static T FindObjectOfType<T>() where T : Object => (T)EngineHost.FindObjectsOfType(typeof(T), false, true).FirstOrNull();
        public static T[] FindObjectsOfType<T>() where T : Object => EngineHost.FindObjectsOfType(typeof(T), false, false).ToArrayOf<T>();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => EngineHost.FindObjectsOfType(typeof(T), includeInactive, false).ToArrayOf<T>();
        public static Object FindObjectOfType(Type type) => EngineHost.FindObjectsOfType(type, false, true).FirstOrNull();
        public static Object[] FindObjectsOfType(Type type) => EngineHost.FindObjectsOfType(type, false, false).ToArray();
    }

    static class ListExtensions
    {
        internal static Object FirstOrNull(this List<Object> list) => list.Count > 0 ? list[0] : null;
        internal static T[] ToArrayOf<T>(this List<Object> list) where T : Object
        {
            var a = new T[list.Count];
            for (int i = 0; i < a.Length; i++) a[i] = (T)list[i];
            return a;
        }
    }

    public class Component : Object
    {
        internal GameObject m_go;
        // False while the component waits for its placeholders at the end of a build.
        internal bool m_ready;
        // The component whose empty field this component was made for (placeholders only).
        internal Component m_placeholderOwner;

        public GameObject gameObject => m_go;
        public Transform transform => m_go.transform;
        public string tag { get => m_go.tag; set => m_go.tag = value; }
        public bool CompareTag(string tag) => m_go.CompareTag(tag);

        public T GetComponent<T>() => m_go.GetComponent<T>();
        public Component GetComponent(Type type) => m_go.GetComponent(type);
        public bool TryGetComponent<T>(out T component) => m_go.TryGetComponent(out component);
        public T[] GetComponents<T>() => m_go.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => m_go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => m_go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour mb) EngineHost.Refresh(mb);
            }
        }

        public bool isActiveAndEnabled => m_enabled && Alive(this) && m_go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awakeDone, m_enableSent, m_startDone, m_inStartQueue;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (!Alive(this) || !m_go.activeInHierarchy || !m_go.InScene)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return EngineHost.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = EngineHost.FindMethod(GetType(), methodName, value == null ? 0 : 1)
                    ?? EngineHost.FindMethod(GetType(), methodName, 1);
            if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
            var co = StartCoroutine(routine);
            if (co != null) co.m_methodName = methodName;
            return co;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (var co in m_coroutines.ToArray())
                if (ReferenceEquals(co.m_routine, routine)) EngineHost.StopCoroutine(co);
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_owner == this) EngineHost.StopCoroutine(routine);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (var co in m_coroutines.ToArray())
                if (co.m_methodName == methodName) EngineHost.StopCoroutine(co);
        }

        public void StopAllCoroutines() => EngineHost.StopAllCoroutines(this);

        public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time, -1f);
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => EngineHost.CancelInvoke(this, null);
        public void CancelInvoke(string methodName) => EngineHost.CancelInvoke(this, methodName);
        public bool IsInvoking() => EngineHost.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => EngineHost.IsInvoking(this, methodName);
    }
}
