// Stand-in for the Unity engine: Transform and RectTransform (hierarchy, local values; positions
// simply add up along the parents, no layout).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;

        internal Transform() { }

        public Transform parent
        {
            get => m_parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while ((object)t.m_parent != null) t = t.m_parent;
                return t;
            }
        }

        public int childCount => m_children.Count;

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == (object)m_parent) return;
            if ((object)p != null && p.IsChildOf(this))
            {
                Debug.LogError("Cannot make '" + name + "' a child of its own descendant '" + p.name + "'");
                return;
            }
            var worldPos = position;
            var worldRot = rotation;
            Detach();
            Attach(p);
            if (worldPositionStays)
            {
                position = worldPos;
                rotation = worldRot;
            }
            EngineHost.RefreshTree(m_go);
        }

        internal void Detach()
        {
            if ((object)m_parent != null) m_parent.m_children.Remove(this);
            else EngineHost.RemoveRoot(m_go);
            m_parent = null;
        }

        internal void Attach(Transform p)
        {
            m_parent = p;
            if ((object)p != null)
            {
                p.m_children.Add(this);
                m_go.m_asset = false;
            }
            else if (!m_go.m_asset) EngineHost.AddRoot(m_go);
        }

        public bool IsChildOf(Transform p)
        {
            for (var t = this; (object)t != null; t = t.m_parent)
                if ((object)t == (object)p) return true;
            return false;
        }

        public Transform GetChild(int index)
        {
            if (index < 0) throw new UnityException("Transform child out of bounds");
            if (index >= m_children.Count)
            {
                // Unity always throws for an index past the end. On a placeholder this instead
                // makes blank children named child0, child1... until the index exists.
                if (!m_go.m_placeholder) throw new UnityException("Transform child out of bounds");
                while (m_children.Count <= index)
                    EngineHost.NewPlaceholderChild("child" + m_children.Count, m_go);
            }
            return m_children[index];
        }

        // Children by name (inactive ones too), "a/b" walks down. On a placeholder the missing
        // children along the path are made.
        public Transform Find(string n)
        {
            if (n == null) return null;
            var cur = this;
            foreach (var seg in n.Split('/'))
            {
                if (seg.Length == 0) continue;
                Transform next = null;
                foreach (var c in cur.m_children)
                    if (c.m_go.m_name == seg) { next = c; break; }
                if ((object)next == null)
                {
                    if (!m_go.m_placeholder) return null;
                    next = EngineHost.NewPlaceholderChild(seg, cur.m_go).transform;
                }
                cur = next;
            }
            return cur;
        }

        public Transform FindChild(string n) => Find(n);

        public IEnumerator GetEnumerator() => m_children.ToArray().GetEnumerator();

        public int GetSiblingIndex()
        {
            if ((object)m_parent != null) return m_parent.m_children.IndexOf(this);
            return EngineHost.s_roots.IndexOf(m_go);
        }

        public void SetSiblingIndex(int index)
        {
            var list = (object)m_parent != null ? null : EngineHost.s_roots;
            if (list == null)
            {
                var siblings = m_parent.m_children;
                siblings.Remove(this);
                siblings.Insert(Mathf.Clamp(index, 0, siblings.Count), this);
            }
            else if (list.Remove(m_go)) list.Insert(Mathf.Clamp(index, 0, list.Count), m_go);
        }

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void DetachChildren()
        {
            foreach (var c in m_children.ToArray()) c.SetParent(null, true);
        }

        public Vector3 localPosition { get => m_localPosition; set => m_localPosition = value; }
        public Vector3 localScale { get => m_localScale; set => m_localScale = value; }
        public Quaternion localRotation { get => m_localRotation; set => m_localRotation = value; }

        public Vector3 position
        {
            // Parent rotation and scale are ignored: local (1,0,0) under a parent at (5,0,0) gives
            // (6,0,0) even if the parent is rotated or scaled, where Unity rotates and scales the
            // offset first.
            get => (object)m_parent == null ? m_localPosition : m_parent.position + m_localPosition;
            set => m_localPosition = (object)m_parent == null ? value : value - m_parent.position;
        }

        public Quaternion rotation
        {
            get => (object)m_parent == null ? m_localRotation : m_parent.rotation * m_localRotation;
            set => m_localRotation = (object)m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => m_localRotation.eulerAngles; set => m_localRotation = Quaternion.Euler(value); }

        public Vector3 lossyScale
        {
            get
            {
                var s = m_localScale;
                for (var t = m_parent; (object)t != null; t = t.m_parent)
                    s = new Vector3(s.x * t.m_localScale.x, s.y * t.m_localScale.y, s.z * t.m_localScale.z);
                return s;
            }
        }

        public void Rotate(Vector3 eulers) => Rotate(eulers, Space.Self);
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) m_localRotation = m_localRotation * q;
            else rotation = q * rotation;
        }
        public void Rotate(float xAngle, float yAngle, float zAngle) => Rotate(new Vector3(xAngle, yAngle, zAngle), Space.Self);
        public void Rotate(Vector3 axis, float angle) => m_localRotation = m_localRotation * Quaternion.AngleAxis(angle, axis);

        /// <summary>
        /// Adds the vector to the local position unchanged. Unity's Translate(Vector3) moves along
        /// the object's own rotated axes by default.
        /// </summary>
        public void Translate(Vector3 translation) => m_localPosition += translation;
    }

    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get => new Vector2(m_localPosition.x, m_localPosition.y);
            set => m_localPosition = new Vector3(value.x, value.y, m_localPosition.z);
        }

        /// <summary>
        /// Built from sizeDelta and pivot alone. In Unity, stretched anchors also widen the rect,
        /// and offsetMin and offsetMax stay tied to sizeDelta and anchoredPosition; here all of
        /// these are separate stored values.
        /// </summary>
        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);

        public void SetSizeWithCurrentAnchors(Axis axis, float size) =>
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
    }

    public class UnityException : System.Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
    }
}
