// Stand-in for the Unity engine: the host side that Unity keeps to itself - the frame loop, scene
// loading, message sending, destruction and look-ups. Not Unity API: the player and the tests drive it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static partial class EngineHost
    {
        // ---- settings (kept by Reset) ----
        public static Action<string> Log = s => Console.Out.WriteLine(s);
        public static string HttpProxy;
        public static string PlayerPrefsPath = "playerprefs.txt";
        public static string ApplicationVersion = "1.0";

        // When true, Run keeps pace with real time as RunUntil does (for runs that wait on a server).
        public static bool RealTimePacing;

        // ---- placeholder hooks (cleared by Reset) ----
        public static Dictionary<string, int> ArrayLengths = new Dictionary<string, int>();
        public static int DefaultArrayLength = 10;
        public static Action<Component> ComponentAdded;

        // ---- per-frame hooks for other stand-ins (kept by Reset) ----
        public static event Action PerFrame;
        public static event Action AfterReset;

        public static bool QuitRequested { get; private set; }

        // ---- clock ----
        internal static double s_time, s_unscaledTime;
        internal static float s_deltaTime, s_unscaledDeltaTime, s_timeScale = 1f;
        internal static int s_frame;
        static bool s_inStep, s_inEndOfFrame;

        // ---- objects ----
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        static readonly List<GameObject> s_assetRoots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_live = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> s_startQueue = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, double>> s_destroyQueue = new List<KeyValuePair<Object, double>>();

        // ---- scenes ----
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        internal static string s_activeScene = "";
        static string s_pendingScene;
        static bool s_pendingAdditive;
        static AsyncOperation s_pendingOp;

        // ---- input ----
        internal static HashSet<KeyCode> s_keys = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_pendingKeys = new HashSet<KeyCode>();

        internal static void AddRoot(GameObject go)
        {
            if (!s_roots.Contains(go)) s_roots.Add(go);
        }

        internal static void RemoveRoot(GameObject go) => s_roots.Remove(go);

        // Every root of the scene (DontDestroyOnLoad ones too), in order.
        public static GameObject[] RootObjects() => s_roots.ToArray();

        // ================= builds: creation first, then placeholders, then Awake/OnEnable =================

        static int s_buildDepth;
        static List<Component> s_pending = new List<Component>();

        internal static void BeginBuild() => s_buildDepth++;

        // Components are always made inside a build (AddComponent, a scene, Instantiate).
        internal static void ComponentCreated(Component c) => s_pending.Add(c);

        internal static void EndBuild()
        {
            if (s_buildDepth > 1) { s_buildDepth--; return; }
            try
            {
                // Placeholders may add components; they join the end of the list.
                for (int i = 0; i < s_pending.Count; i++)
                {
                    var c = s_pending[i];
                    if (c.m_destroyed) continue;
                    try { FillPlaceholders(c); }
                    catch (Exception e) { Debug.LogException(e); }
                    c.m_ready = true;
                    try { ComponentAdded?.Invoke(c); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            }
            finally { s_buildDepth--; }
            var list = s_pending;
            s_pending = new List<Component>();
            foreach (var c in list)
                if (c is MonoBehaviour mb) Refresh(mb);
        }

        // ================= messages =================

        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        // A method by name and argument count, any visibility, searched from the type up to its bases.
        internal static MethodInfo FindMethod(Type type, string name, int argCount = 0)
        {
            var key = (type, name, argCount);
            if (s_methods.TryGetValue(key, out var m)) return m;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object) && m == null; t = t.BaseType)
                foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (mi.Name == name && mi.GetParameters().Length == argCount && !mi.ContainsGenericParameters) { m = mi; break; }
            s_methods[key] = m;
            return m;
        }

        static void Send(MonoBehaviour b, string message)
        {
            var m = FindMethod(b.GetType(), message);
            if (m == null) return;
            try
            {
                var r = m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
                if (r is System.Collections.IEnumerator e && message == "Start") b.StartCoroutine(e);
            }
            catch (Exception ex) { Debug.LogException(ex, b); }
        }

        // Brings a behaviour's messages up to date with its state: Awake once when first active in the
        // scene, OnEnable/OnDisable as "enabled and active in hierarchy" changes. An inactive object's
        // coroutines stop.
        internal static void Refresh(MonoBehaviour b)
        {
            if (s_buildDepth > 0 || b.m_destroyed || b.m_destroying || !b.m_ready) return;
            var go = b.m_go;
            if (!go.activeInHierarchy || !go.InScene)
            {
                if (b.m_enableSent) { b.m_enableSent = false; Send(b, "OnDisable"); }
                if (b.m_coroutines.Count > 0) StopAllCoroutines(b);
                return;
            }
            if (!b.m_awakeDone)
            {
                b.m_awakeDone = true;
                s_live.Add(b);
                Send(b, "Awake");
            }
            bool should = b.m_enabled && !b.m_destroyed && !b.m_destroying && go.activeInHierarchy && go.InScene;
            if (should && !b.m_enableSent)
            {
                b.m_enableSent = true;
                if (!b.m_startDone && !b.m_inStartQueue) { b.m_inStartQueue = true; s_startQueue.Add(b); }
                Send(b, "OnEnable");
            }
            else if (!should && b.m_enableSent)
            {
                b.m_enableSent = false;
                Send(b, "OnDisable");
            }
            if (!go.activeInHierarchy && b.m_coroutines.Count > 0) StopAllCoroutines(b);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (s_buildDepth > 0) return;
            var list = new List<MonoBehaviour>();
            CollectBehaviours(go.transform, list);
            foreach (var b in list) Refresh(b);
        }

        static void CollectBehaviours(Transform t, List<MonoBehaviour> list)
        {
            foreach (var c in t.m_go.m_components)
                if (c is MonoBehaviour mb) list.Add(mb);
            foreach (var child in t.m_children) CollectBehaviours(child, list);
        }

        // ================= the frame =================

        public static void Step(float deltaTime)
        {
            if (s_inStep) throw new InvalidOperationException("EngineHost.Step called during a frame");
            s_inStep = true;
            try
            {
                s_unscaledDeltaTime = deltaTime;
                // The given deltaTime is used with no cap. Unity clamps Time.deltaTime to
                // Time.maximumDeltaTime.
                s_deltaTime = deltaTime * s_timeScale;
                s_unscaledTime += deltaTime;
                s_time += s_deltaTime;
                s_frame++;
                s_keys = s_pendingKeys;
                s_pendingKeys = new HashSet<KeyCode>();

                RunPendingSceneLoad();

                var starting = s_startQueue.ToArray();
                s_startQueue.Clear();
                foreach (var b in starting)
                {
                    b.m_inStartQueue = false;
                    if (b.m_destroyed || b.m_startDone || !b.m_enableSent) continue;
                    b.m_startDone = true;
                    Send(b, "Start");
                }

                // No FixedUpdate is ever sent. Unity calls it zero or more times each frame on its
                // fixed time step.
                CallOnLive("Update");
                RunInvokes();
                RunCoroutines(false);
                if (PerFrame != null)
                    foreach (Action a in PerFrame.GetInvocationList())
                    {
                        try { a(); } catch (Exception e) { Debug.LogException(e); }
                    }
                CallOnLive("LateUpdate");
                s_inEndOfFrame = true;
                RunCoroutines(true);
                s_inEndOfFrame = false;
                // Due destroy requests run here, after LateUpdate and the end-of-frame coroutines,
                // and a request made between frames waits for the next Step. Unity carries out
                // Destroy after the current Update loop and before rendering, so its end-of-frame
                // coroutines already find those objects gone.
                RunDestroyQueue();
                s_live.RemoveAll(b => b.m_destroyed);
                s_coroutines.RemoveAll(c => c.m_done);
            }
            finally
            {
                s_inStep = false;
                s_inEndOfFrame = false;
                s_keys.Clear();
            }
        }

        static void CallOnLive(string message)
        {
            foreach (var b in s_live.ToArray())
            {
                if (b.m_destroyed || !b.m_enableSent || !b.m_startDone) continue;
                var m = FindMethod(b.GetType(), message);
                if (m == null) continue;
                try { m.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null); }
                catch (Exception ex) { Debug.LogException(ex, b); }
            }
        }

        // Steps until the clock has advanced by the given seconds. Simulated time, as fast as it goes;
        // only while a WWW download is in flight (or with RealTimePacing) the frames keep pace with
        // real time, so that what happens outside the frame loop can keep up as in the game.
        public static void Run(float seconds, float step = 0.05f)
        {
            double end = s_unscaledTime + seconds, paceStart = -1;
            var wall = new System.Diagnostics.Stopwatch();
            do
            {
                if (RealTimePacing || WWW.s_inFlight > 0)
                {
                    if (paceStart < 0) { paceStart = s_unscaledTime; wall.Restart(); }
                    KeepPace(wall, s_unscaledTime - paceStart);
                }
                else paceStart = -1;
                double left = end - s_unscaledTime;
                Step((float)Math.Max(Math.Min(step, left), 0.0001));
            } while (s_unscaledTime < end - 1e-5);
        }

        // Steps until the condition holds or timeoutSeconds have passed on the clock; returns the
        // condition. The frames keep pace with real time (the clock never runs ahead of the wall
        // clock), so what happens outside the frame loop (a server, HTTP) keeps up with the game.
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds, float step = 0.05f)
        {
            double start = s_unscaledTime, end = start + timeoutSeconds;
            var wall = System.Diagnostics.Stopwatch.StartNew();
            while (!condition())
            {
                if (s_unscaledTime >= end - 1e-5) return false;
                KeepPace(wall, s_unscaledTime - start);
                Step(step);
            }
            return true;
        }

        static void KeepPace(System.Diagnostics.Stopwatch wall, double simulated)
        {
            double ahead = simulated - wall.Elapsed.TotalSeconds;
            if (ahead > 0.001) System.Threading.Thread.Sleep(TimeSpan.FromSeconds(ahead));
        }

        // ================= destruction =================

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (!Object.Alive(obj)) return;
            if (obj is Transform)
            {
                Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                return;
            }
            s_destroyQueue.Add(new KeyValuePair<Object, double>(obj, s_time + delay));
        }

        static void RunDestroyQueue()
        {
            if (s_destroyQueue.Count == 0) return;
            var due = new List<Object>();
            s_destroyQueue.RemoveAll(p =>
            {
                if (p.Value > s_time + 1e-6) return false;
                due.Add(p.Key);
                return true;
            });
            foreach (var o in due) DestroyNow(o);
        }

        internal static void DestroyNow(Object obj)
        {
            if (!Object.Alive(obj) || obj.m_destroying) return;
            switch (obj)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform t:
                    Debug.LogError("Can't destroy Transform component of '" + t.name + "'.");
                    break;
                case Component c:
                    c.m_destroying = true;
                    if (c is MonoBehaviour b)
                    {
                        if (b.m_enableSent) { b.m_enableSent = false; Send(b, "OnDisable"); }
                        if (b.m_awakeDone) Send(b, "OnDestroy");
                        StopAllCoroutines(b);
                    }
                    c.m_go.m_components.Remove(c);
                    c.m_destroyed = true;
                    break;
                default:
                    obj.m_destroyed = true;
                    break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            var objects = new List<GameObject>();
            CollectObjects(go.transform, objects);
            foreach (var o in objects) { o.m_destroying = true; foreach (var c in o.m_components) c.m_destroying = true; }
            var behaviours = new List<MonoBehaviour>();
            CollectBehaviours(go.transform, behaviours);
            foreach (var b in behaviours)
                if (b.m_enableSent) { b.m_enableSent = false; Send(b, "OnDisable"); }
            foreach (var b in behaviours)
                if (b.m_awakeDone) Send(b, "OnDestroy");
            foreach (var b in behaviours) StopAllCoroutines(b);
            go.transform.Detach();
            s_assetRoots.Remove(go);
            foreach (var o in objects)
            {
                o.m_destroyed = true;
                foreach (var c in o.m_components) c.m_destroyed = true;
            }
        }

        static void CollectObjects(Transform t, List<GameObject> list)
        {
            list.Add(t.m_go);
            foreach (var c in t.m_children) CollectObjects(c, list);
        }

        internal static void MarkDontDestroy(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.m_go;
            if ((object)go == null) return;
            go.Root.m_dontDestroy = true;
        }

        // ================= scenes =================

        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;

        // Loads at once: destroys every root not kept by DontDestroyOnLoad, then builds the scene.
        public static void LoadScene(string name) => LoadSceneNow(name, false);

        /// <summary>
        /// A load through here destroys the old roots and builds the new scene before it returns.
        /// Unity's SceneManager.LoadScene completes the load on the next frame instead.
        /// </summary>
        internal static void LoadSceneNow(string name, bool additive)
        {
            if (!s_scenes.TryGetValue(name, out var build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            if (!additive)
                foreach (var root in s_roots.ToArray())
                    if (!root.m_dontDestroy) DestroyNow(root);
            if (!additive) s_activeScene = name;
            BeginBuild();
            try { build(); }
            catch (Exception e) { Debug.LogException(e); }
            finally { EndBuild(); }
        }

        internal static AsyncOperation QueueSceneLoad(string name, bool additive)
        {
            // Only one load can be pending. A newer request marks the earlier operation done
            // without loading its scene or raising completed, whereas Unity carries out each
            // queued async load in turn.
            if (s_pendingOp != null) s_pendingOp.m_done = true;
            s_pendingScene = name;
            s_pendingAdditive = additive;
            s_pendingOp = new AsyncOperation();
            return s_pendingOp;
        }

        static void RunPendingSceneLoad()
        {
            if (s_pendingScene == null) return;
            var op = s_pendingOp;
            if (!op.allowSceneActivation) { op.m_progress = 0.9f; return; }
            var name = s_pendingScene;
            s_pendingScene = null;
            s_pendingOp = null;
            LoadSceneNow(name, s_pendingAdditive);
            op.m_progress = 1f;
            op.m_done = true;
            op.RaiseCompleted();
        }

        // ================= quitting and resetting =================

        public static void Quit()
        {
            if (QuitRequested) return;
            // Quitting here only sets the flag and sends OnApplicationQuit. Nothing stops or
            // unloads, and Step keeps working, whereas a Unity player shuts down.
            QuitRequested = true;
            foreach (var b in s_live.ToArray())
                if (!b.m_destroyed && b.m_awakeDone) Send(b, "OnApplicationQuit");
        }

        public static void Reset()
        {
            // Last made first, so a scene's scripts go before the managers they lean on.
            for (int i = s_roots.Count - 1; i >= 0; i--) DestroyNow(s_roots[i]);
            foreach (var root in s_assetRoots.ToArray()) DestroyNow(root);
            s_roots.Clear();
            s_assetRoots.Clear();
            s_live.Clear();
            s_startQueue.Clear();
            s_destroyQueue.Clear();
            s_coroutines.Clear();
            s_invokes.Clear();
            s_scenes.Clear();
            s_pending = new List<Component>();
            s_buildDepth = 0;
            s_activeScene = "";
            s_pendingScene = null;
            s_pendingOp = null;
            s_keys = new HashSet<KeyCode>();
            s_pendingKeys = new HashSet<KeyCode>();
            EventSystem.s_current = null;
            ArrayLengths.Clear();
            DefaultArrayLength = 10;
            ComponentAdded = null;
            s_time = s_unscaledTime = 0;
            s_deltaTime = s_unscaledDeltaTime = 0;
            s_timeScale = 1f;
            s_frame = 0;
            QuitRequested = false;
            PlayerPrefs.Forget();
            AfterReset?.Invoke();
        }

        // ================= input =================

        // During the next Step, GetKeyDown, GetKey and GetKeyUp all report the key; then it clears.
        public static void PressKey(KeyCode key) => s_pendingKeys.Add(key);

        static readonly Dictionary<string, KeyCode> s_keyNames = BuildKeyNames();

        static Dictionary<string, KeyCode> BuildKeyNames()
        {
            var d = new Dictionary<string, KeyCode>(StringComparer.OrdinalIgnoreCase)
            {
                ["enter"] = KeyCode.KeypadEnter, ["return"] = KeyCode.Return, ["tab"] = KeyCode.Tab,
                ["escape"] = KeyCode.Escape, ["esc"] = KeyCode.Escape, ["space"] = KeyCode.Space,
                ["backspace"] = KeyCode.Backspace, ["delete"] = KeyCode.Delete, ["insert"] = KeyCode.Insert,
                ["home"] = KeyCode.Home, ["end"] = KeyCode.End, ["page up"] = KeyCode.PageUp, ["page down"] = KeyCode.PageDown,
                ["up"] = KeyCode.UpArrow, ["down"] = KeyCode.DownArrow, ["left"] = KeyCode.LeftArrow, ["right"] = KeyCode.RightArrow,
                ["left shift"] = KeyCode.LeftShift, ["right shift"] = KeyCode.RightShift,
                ["left ctrl"] = KeyCode.LeftControl, ["right ctrl"] = KeyCode.RightControl,
                ["left alt"] = KeyCode.LeftAlt, ["right alt"] = KeyCode.RightAlt,
                ["[+]"] = KeyCode.KeypadPlus, ["[-]"] = KeyCode.KeypadMinus, ["[*]"] = KeyCode.KeypadMultiply,
                ["[/]"] = KeyCode.KeypadDivide, ["[.]"] = KeyCode.KeypadPeriod,
            };
            for (char c = 'a'; c <= 'z'; c++) d[c.ToString()] = KeyCode.A + (c - 'a');
            for (int i = 0; i <= 9; i++) { d[i.ToString()] = KeyCode.Alpha0 + i; d["[" + i + "]"] = KeyCode.Keypad0 + i; }
            for (int i = 1; i <= 15; i++) d["f" + i] = KeyCode.F1 + (i - 1);
            return d;
        }

        // Unity's input names ("enter", "up", "[0]", "a") or KeyCode names ("Return", "UpArrow").
        public static bool TryParseKey(string name, out KeyCode key)
        {
            key = KeyCode.None;
            if (string.IsNullOrWhiteSpace(name)) return false;
            name = name.Trim();
            if (s_keyNames.TryGetValue(name, out key)) return true;
            return Enum.TryParse(name, true, out key) && Enum.IsDefined(typeof(KeyCode), key) && !int.TryParse(name, out _);
        }

        internal static KeyCode KeyFromInputName(string name)
        {
            if (name != null && s_keyNames.TryGetValue(name, out var k)) return k;
            throw new ArgumentException("Input Key named: " + name + " is unknown");
        }

        // ================= look-ups =================

        static IEnumerable<GameObject> BreadthFirst(bool activeOnly)
        {
            var queue = new Queue<GameObject>();
            foreach (var r in s_roots)
                if (!r.m_destroyed && (!activeOnly || r.m_activeSelf)) queue.Enqueue(r);
            while (queue.Count > 0)
            {
                var g = queue.Dequeue();
                yield return g;
                foreach (var c in g.m_transform.m_children)
                    if (!activeOnly || c.m_go.m_activeSelf) queue.Enqueue(c.m_go);
            }
        }

        // Scene objects in hierarchy order (depth first), inactive ones too.
        public static List<GameObject> HierarchyOrder()
        {
            var list = new List<GameObject>();
            foreach (var r in s_roots) CollectObjects(r.m_transform, list);
            return list;
        }

        internal static GameObject FindActive(string name)
        {
            if (name.IndexOf('/') < 0)
            {
                foreach (var g in BreadthFirst(true))
                    if (g.m_name == name) return g;
                return null;
            }
            bool anchored = name.StartsWith("/");
            var segs = name.Trim('/').Split('/');
            foreach (var g in BreadthFirst(true))
            {
                if (g.m_name != segs[segs.Length - 1]) continue;
                Transform t = g.m_transform;
                int i = segs.Length - 2;
                for (; i >= 0; i--)
                {
                    t = t.m_parent;
                    if ((object)t == null || t.m_go.m_name != segs[i]) break;
                }
                if (i < 0 && (!anchored || (object)t.m_parent == null)) return g;
            }
            return null;
        }

        internal static GameObject MakeFindPlaceholder(string name)
        {
            var segs = name.Trim('/').Split('/');
            GameObject cur = null;
            foreach (var r in s_roots)
                if (r.m_name == segs[0] && r.m_activeSelf && !r.m_destroyed) { cur = r; break; }
            if ((object)cur == null)
            {
                cur = new GameObject(segs[0], true) { m_placeholder = true };
            }
            for (int i = 1; i < segs.Length; i++)
            {
                GameObject next = null;
                foreach (var c in cur.m_transform.m_children)
                    if (c.m_go.m_name == segs[i] && c.m_go.m_activeSelf) { next = c.m_go; break; }
                cur = (object)next != null ? next : NewPlaceholderChild(segs[i], cur);
            }
            return cur;
        }

        // "Root/child/grandchild" over the scene's objects, active or not (active ones preferred);
        // a bare name finds the first active match breadth first, then an inactive one. Never makes
        // anything.
        public static GameObject FindByPath(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return null;
            var segs = path.Trim().Trim('/').Split('/');
            if (segs.Length == 1)
            {
                foreach (var g in BreadthFirst(true)) if (g.m_name == segs[0]) return g;
                foreach (var g in BreadthFirst(false)) if (g.m_name == segs[0]) return g;
                return null;
            }
            foreach (bool active in new[] { true, false })
                foreach (var r in s_roots)
                    if (r.m_name == segs[0] && r.m_activeSelf == active && !r.m_destroyed)
                    {
                        var found = Descend(r.m_transform, segs, 1);
                        if ((object)found != null) return found;
                    }
            foreach (bool activeOnly in new[] { true, false })
                foreach (var g in BreadthFirst(activeOnly))
                    if (g.m_name == segs[0])
                    {
                        var found = Descend(g.m_transform, segs, 1);
                        if ((object)found != null) return found;
                    }
            return null;
        }

        static GameObject Descend(Transform t, string[] segs, int i)
        {
            if (i == segs.Length) return t.m_go;
            foreach (bool active in new[] { true, false })
                foreach (var c in t.m_children)
                    if (c.m_go.m_name == segs[i] && c.m_go.m_activeSelf == active)
                    {
                        var found = Descend(c, segs, i + 1);
                        if ((object)found != null) return found;
                    }
            return null;
        }

        // "Root/child/..." of an object.
        public static string GetPath(GameObject go)
        {
            if ((object)go == null) return "";
            var parts = new List<string>();
            for (Transform t = go.m_transform; (object)t != null; t = t.m_parent) parts.Insert(0, t.m_go.m_name);
            return string.Join("/", parts);
        }

        internal static List<Object> FindObjectsOfType(Type type, bool includeInactive, bool firstOnly)
        {
            var result = new List<Object>();
            foreach (var g in HierarchyOrder())
            {
                if (!includeInactive && !g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) result.Add(g);
                else
                    foreach (var c in g.m_components)
                        if (type.IsInstanceOfType(c) && !c.m_destroyed && c.m_ready) result.Add(c);
                if (firstOnly && result.Count > 0) break;
            }
            return result;
        }
    }
}
