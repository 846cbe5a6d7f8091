// Stand-in for the Unity engine: what scene and prefab files would give - placeholders for the
// serialized fields that nothing set, and Instantiate's copy of a hierarchy with its field values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int ArtArrayLength = 64;

        static bool IsEngineBase(Type t) =>
            t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) ||
            t == typeof(MonoBehaviour) || t == typeof(UIBehaviour) || t == typeof(Transform);

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        // A component type that GetComponent on a placeholder (or a placeholder field) may add.
        internal static bool IsAddable(Type t) =>
            typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters &&
            t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t.GetConstructor(Type.EmptyTypes) != null;

        static bool IsSerializedField(FieldInfo f) =>
            !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static readonly Dictionary<Type, FieldInfo[]> s_placeholderFields = new Dictionary<Type, FieldInfo[]>();
        static readonly Dictionary<Type, FieldInfo[]> s_copyFields = new Dictionary<Type, FieldInfo[]>();

        // Serialized fields the scene would have set (public or [SerializeField], not [HideInInspector]),
        // a base class's before its subclass's.
        static FieldInfo[] PlaceholderFields(Type type)
        {
            if (s_placeholderFields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                list.InsertRange(0, Array.FindAll(t.GetFields(InstanceFields), f => IsSerializedField(f) && !f.IsDefined(typeof(HideInInspector), true)));
            return s_placeholderFields[type] = list.ToArray();
        }

        // Fields Instantiate copies: the serialized ones of the program's types, all state of the
        // engine's own component types (except events: a copy has no runtime listeners).
        static FieldInfo[] CopyFields(Type type)
        {
            if (s_copyFields.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(InstanceFields))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) continue;
                    if (!IsEngineType(t) && !(f.IsPublic || f.IsDefined(typeof(SerializeField), true))) continue;
                    // Delegate and UnityEvent fields are skipped for every type, unlike Unity,
                    // whose Instantiate copies a UnityEvent together with the listeners set in the
                    // Inspector.
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType) || typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) continue;
                    list.Add(f);
                }
            return s_copyFields[type] = list.ToArray();
        }

        static bool IsPrefabName(string field) =>
            field.EndsWith("prefab", StringComparison.OrdinalIgnoreCase) || field.EndsWith("prefabs", StringComparison.OrdinalIgnoreCase);

        static bool IsSceneObjectType(Type t) => typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t);

        static int? ExplicitLength(Component c, FieldInfo f)
        {
            if (ArrayLengths.TryGetValue(c.GetType().Name + "." + f.Name, out var n)) return n;
            if (ArrayLengths.TryGetValue(f.DeclaringType.Name + "." + f.Name, out n)) return n;
            return null;
        }

        static void FillPlaceholders(Component c)
        {
            foreach (var f in PlaceholderFields(c.GetType()))
            {
                var ft = f.FieldType;
                bool prefab = IsPrefabName(f.Name);
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if ((object)f.GetValue(c) != null) continue;
                    var v = MakePlaceholder(c, f.Name, ft, prefab);
                    if ((object)v != null) f.SetValue(c, v);
                }
                else if (ft.IsArray && ft.GetArrayRank() == 1)
                {
                    var elem = ft.GetElementType();
                    bool color = elem == typeof(Color) || elem == typeof(Color32);
                    if (!color && !typeof(Object).IsAssignableFrom(elem)) continue;
                    var arr = (Array)f.GetValue(c);
                    var len = ExplicitLength(c, f);
                    int made = 0;
                    if (arr == null || (len.HasValue && arr.Length != len.Value))
                    {
                        int n = len ?? (color || !IsSceneObjectType(elem) ? ArtArrayLength : DefaultArrayLength);
                        var fresh = Array.CreateInstance(elem, n);
                        if (arr != null) { made = Math.Min(arr.Length, n); Array.Copy(arr, fresh, made); }
                        arr = fresh;
                        f.SetValue(c, arr);
                        if (color)
                            for (int i = made; i < n; i++)
                                arr.SetValue(elem == typeof(Color) ? (object)Color.white : new Color32(255, 255, 255, 255), i);
                    }
                    if (color) continue;
                    for (int i = 0; i < arr.Length; i++)
                        if ((object)arr.GetValue(i) == null)
                            arr.SetValue(MakePlaceholder(c, f.Name + "[" + i + "]", elem, prefab), i);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var elem = ft.GetGenericArguments()[0];
                    if (!typeof(Object).IsAssignableFrom(elem)) continue;
                    var list = (IList)f.GetValue(c);
                    var len = ExplicitLength(c, f);
                    if (list == null || len.HasValue)
                    {
                        int n = len ?? (IsSceneObjectType(elem) ? DefaultArrayLength : ArtArrayLength);
                        if (list == null) { list = (IList)Activator.CreateInstance(ft); f.SetValue(c, list); }
                        while (list.Count > n) list.RemoveAt(list.Count - 1);
                        while (list.Count < n) list.Add(null);
                    }
                    for (int i = 0; i < list.Count; i++)
                        if ((object)list[i] == null)
                            list[i] = MakePlaceholder(c, f.Name + "[" + i + "]", elem, prefab);
                }
            }
        }

        // A blank object for an empty field: a child of the owner's object (or, for a prefab, an asset
        // kept out of the scene), with the field's component; or a blank asset (Sprite, AudioClip...).
        static Object MakePlaceholder(Component owner, string name, Type type, bool prefab)
        {
            if (type == typeof(GameObject)) return NewPlaceholderObject(name, owner.m_go, prefab);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (typeof(Transform).IsAssignableFrom(type)) return NewPlaceholderObject(name, owner.m_go, prefab).transform;
                if (!IsAddable(type)) return null;
                if (!IsEngineType(type))
                {
                    // A field that points back at a type it was made for gets that object, not a new one.
                    int depth = 0;
                    for (var o = owner; (object)o != null; o = o.m_placeholderOwner, depth++)
                        if (type.IsInstanceOfType(o)) return o;
                    if (depth > 8) return null;
                    var single = ExistingSingleton(type);
                    if ((object)single != null) return single;
                }
                var go = NewPlaceholderObject(name, owner.m_go, prefab);
                var comp = go.AddComponentInternal(type);
                comp.m_placeholderOwner = owner;
                return comp;
            }
            if (type.IsAbstract || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        // For a manager type with a static Instance (a singleton), the one that exists: a field of that
        // type would be wired to it in a scene, and a second one would take over Instance.
        static Component ExistingSingleton(Type type)
        {
            const BindingFlags statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy;
            object current = null;
            bool singleton = false;
            foreach (var n in new[] { "Instance", "instance" })
            {
                var p = type.GetProperty(n, statics);
                var f = type.GetField(n, statics);
                if (p != null && type.IsAssignableFrom(p.PropertyType) && p.GetIndexParameters().Length == 0)
                {
                    // The getter is not called (it may make one); an auto-property's field is read.
                    singleton = true;
                    current = p.DeclaringType.GetField("<" + n + ">k__BackingField", statics)?.GetValue(null);
                }
                else if (f != null && type.IsAssignableFrom(f.FieldType)) { singleton = true; current = f.GetValue(null); }
                if (current is Component live && !live.m_destroyed) return live;
            }
            if (!singleton) return null;
            foreach (var g in HierarchyOrder())
                foreach (var c in g.m_components)
                    if (c.GetType() == type && !c.m_destroyed && (object)c.m_placeholderOwner == null) return c;
            foreach (var c in s_pending)
                if (c.GetType() == type && !c.m_destroyed && (object)c.m_placeholderOwner == null && c.m_go.InScene) return c;
            return null;
        }

        static GameObject NewPlaceholderObject(string name, GameObject parent, bool asset)
        {
            if (asset) return NewAssetObject(name);
            return NewPlaceholderChild(name, parent);
        }

        internal static GameObject NewPlaceholderChild(string name, GameObject parent)
        {
            var go = new GameObject(name, false) { m_placeholder = true };
            go.m_transform.Attach(parent.m_transform);
            return go;
        }

        // A prefab-like asset: active, in placeholder mode, outside the scene.
        internal static GameObject NewAssetObject(string name)
        {
            var go = new GameObject(name, false) { m_placeholder = true, m_asset = true };
            s_assetRoots.Add(go);
            return go;
        }

        // ================= Instantiate =================

        internal static Object InstantiateObject(Object original, Transform parent, bool worldPositionStays)
        {
            if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            switch (original)
            {
                case GameObject go:
                    return CloneHierarchy(go, parent, worldPositionStays, null);
                case Component c:
                    Object result = null;
                    CloneHierarchy(c.m_go, parent, worldPositionStays, map => result = map[c]);
                    return result;
                default:
                    var copy = original.CloneAsset();
                    copy.name = original.name + "(Clone)";
                    return copy;
            }
        }

        static GameObject CloneHierarchy(GameObject src, Transform parent, bool worldPositionStays, Action<Dictionary<Object, Object>> seeMap)
        {
            BeginBuild();
            try
            {
                var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
                var pairs = new List<KeyValuePair<Component, Component>>();
                bool placeholder = src.m_placeholder || ((object)parent != null && parent.m_go.m_placeholder);
                var root = CopyNode(src.m_transform, null, map, pairs, placeholder);
                root.m_name = src.m_name + "(Clone)";
                if ((object)parent != null)
                {
                    root.m_transform.Attach(parent);
                    // Only the world position is carried over here. The clone keeps the original's
                    // local rotation, whereas Unity's Instantiate with instantiateInWorldSpace
                    // also keeps the world rotation.
                    if (worldPositionStays) root.m_transform.position = src.m_transform.position;
                }
                else AddRoot(root);
                foreach (var p in pairs) CopyComponent(p.Key, p.Value, map);
                seeMap?.Invoke(map);
                return root;
            }
            finally { EndBuild(); }
        }

        static GameObject CopyNode(Transform t, Transform newParent, Dictionary<Object, Object> map,
            List<KeyValuePair<Component, Component>> pairs, bool placeholder)
        {
            var src = t.m_go;
            var g = new GameObject(src.m_name, false)
            {
                m_activeSelf = src.m_activeSelf,
                m_placeholder = placeholder || src.m_placeholder,
                tag = src.tag,
                layer = src.layer,
            };
            map[src] = g;
            map[t] = g.m_transform;
            pairs.Add(new KeyValuePair<Component, Component>(t, g.m_transform));
            if ((object)newParent != null) g.m_transform.Attach(newParent);
            foreach (var c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                var nc = g.AddComponentInternal(c.GetType());
                map[c] = nc;
                pairs.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (var child in t.m_children) CopyNode(child, g.m_transform, map, pairs, placeholder);
            return g;
        }

        static void CopyComponent(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Transform ft && to is Transform tt)
            {
                tt.m_localPosition = ft.m_localPosition;
                tt.m_localRotation = ft.m_localRotation;
                tt.m_localScale = ft.m_localScale;
            }
            if (from is Behaviour fb && to is Behaviour tb) tb.m_enabled = fb.m_enabled;
            foreach (var f in CopyFields(from.GetType()))
                if (TryCopyValue(f.GetValue(from), f.FieldType, map, 0, out var v)) f.SetValue(to, v);
        }

        // A serialized value as Unity would copy it: engine objects re-pointed into the copy, arrays,
        // lists and [Serializable] classes copied deeply; values Unity does not serialize are left alone.
        static bool TryCopyValue(object value, Type declared, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = null;
            // A null array, list or [Serializable] object returns false, so the new component
            // keeps whatever its own constructor set. Unity serializes such fields as an empty
            // array, an empty list or a default instance, so its copy does not hold null there.
            if (value == null)
                return typeof(Object).IsAssignableFrom(declared) || declared == typeof(string);
            var type = value.GetType();
            if (value is Object o) { result = map.TryGetValue(o, out var m) ? m : o; return true; }
            if (value is string || type.IsPrimitive || type.IsEnum || value is decimal) { result = value; return true; }
            if (type.IsValueType)
            {
                result = value;
                return IsEngineType(type) || type.IsSerializable;
            }
            if (depth > 7) return false;
            if (type.IsArray && type.GetArrayRank() == 1)
            {
                var elem = type.GetElementType();
                var src = (Array)value;
                var arr = Array.CreateInstance(elem, src.Length);
                for (int i = 0; i < src.Length; i++)
                {
                    if (!TryCopyValue(src.GetValue(i), elem, map, depth + 1, out var e)) return false;
                    arr.SetValue(e, i);
                }
                result = arr;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elem = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value)
                {
                    if (!TryCopyValue(item, elem, map, depth + 1, out var e)) return false;
                    list.Add(e);
                }
                result = list;
                return true;
            }
            if (type.IsSerializable && !type.IsAbstract && type.Assembly != typeof(object).Assembly &&
                !typeof(Delegate).IsAssignableFrom(type) && !typeof(Events.UnityEventBase).IsAssignableFrom(type))
            {
                var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true)
                    : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(InstanceFields))
                        if (IsSerializedField(f) && TryCopyValue(f.GetValue(value), f.FieldType, map, depth + 1, out var v))
                            f.SetValue(copy, v);
                result = copy;
                return true;
            }
            return false;
        }
    }
}
