// Stand-in for the Unity engine: GameObject (components, active state, Find, placeholder mode).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal readonly RectTransform m_transform;
        internal bool m_activeSelf = true;
        // Placeholder mode: GetComponent adds what is missing, Find/GetChild make missing children.
        internal bool m_placeholder;
        // Only meaningful on a root: an asset (prefab) kept out of the scene.
        internal bool m_asset;
        internal bool m_dontDestroy;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object", true) { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (var t in components) AddComponent(t);
        }

        internal GameObject(string name, bool addToScene)
        {
            m_name = name ?? "";
            m_transform = new RectTransform { m_go = this, m_ready = true };
            m_components.Add(m_transform);
            if (addToScene) EngineHost.AddRoot(this);
        }

        public GameObject gameObject => this;
        public Transform transform => m_transform;
        public bool activeSelf => m_activeSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                    if (!t.m_go.m_activeSelf) return false;
                return true;
            }
        }

        internal GameObject Root
        {
            get
            {
                Transform t = m_transform;
                while ((object)t.m_parent != null) t = t.m_parent;
                return t.m_go;
            }
        }

        // In the loaded scene (not destroyed, not part of an asset such as a prefab).
        internal bool InScene => !m_destroyed && !Root.m_asset;

        /// <summary>
        /// Plain string comparison in this stub; Unity also logs an error when the tag is not
        /// defined.
        /// </summary>
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            m_activeSelf = value;
            EngineHost.RefreshTree(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent: " + componentType + " is not a component type");
            if (typeof(Transform).IsAssignableFrom(componentType)) return m_transform;
            if (componentType.IsAbstract || !EngineHost.IsAddable(componentType))
            {
                Debug.LogError("Cannot add component of type '" + componentType.Name + "' to '" + m_name + "': it is abstract");
                return null;
            }
            EngineHost.BeginBuild();
            try
            {
                foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                    foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                        if (req != null && FindComponent(req) == null && EngineHost.IsAddable(req)) AddComponentInternal(req);
                return AddComponentInternal(componentType);
            }
            finally { EngineHost.EndBuild(); }
        }

        // Creates the component; messages and placeholders wait for the end of the current build.
        internal Component AddComponentInternal(Type componentType)
        {
            Component c;
            try { c = (Component)Activator.CreateInstance(componentType, true); }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null) { throw e.InnerException; }
            c.m_go = this;
            m_components.Add(c);
            EngineHost.ComponentCreated(c);
            return c;
        }

        // Lookup without placeholder behaviour.
        internal Component FindComponent(Type type)
        {
            foreach (var c in m_components)
                if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
            return null;
        }

        internal T FindComponent<T>() where T : class
        {
            foreach (var c in m_components)
                if (c is T t && !c.m_destroyed) return t;
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_components)
                if (c is T t && !c.m_destroyed) return t;
            if (m_placeholder && EngineHost.IsAddable(typeof(T)) && !m_destroyed)
                return (T)(object)AddComponent(typeof(T));
            return default;
        }

        public Component GetComponent(Type type)
        {
            var found = FindComponent(type);
            if (found == null && m_placeholder && EngineHost.IsAddable(type) && !m_destroyed) found = AddComponent(type);
            return found;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (var c in m_components)
                if (c is T t && !c.m_destroyed) list.Add(t);
            return list.ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var all = GetComponentsInChildren<T>(includeInactive);
            if (all.Length > 0) return all[0];
            if (m_placeholder && EngineHost.IsAddable(typeof(T)) && (includeInactive || activeInHierarchy))
                return (T)(object)AddComponent(typeof(T));
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(m_transform, includeInactive, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, bool includeInactive, List<T> list)
        {
            if (!includeInactive && !t.m_go.activeInHierarchy) return;
            foreach (var c in t.m_go.m_components)
                if (c is T x && !c.m_destroyed) list.Add(x);
            foreach (var child in t.m_children) Collect(child, includeInactive, list);
        }

        /// <summary>
        /// Unity returns components only from active objects, but this stub also returns ones on
        /// inactive objects in the parent chain.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; (object)t != null; t = t.m_parent)
                foreach (var c in t.m_go.m_components)
                    if (c is T x && !c.m_destroyed) return x;
            return default;
        }

        // Active objects only; a name with '/' is a path. When nothing matches, a blank placeholder
        // of that name is made (scenes are not written, so the objects the code looks up by name
        // come into being on first look-up).
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            return EngineHost.FindActive(name) ?? EngineHost.MakeFindPlaceholder(name);
        }
    }
}
