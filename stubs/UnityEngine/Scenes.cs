// Stand-in of the Unity engine: the frame loop, object lifecycle, Instantiate/Destroy, scene loading and the scene
// wiring of serialized fields (what a saved scene or prefab would hold).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Not a Unity class: it drives the loop itself, one call of Frame per virtual frame, in place
    /// of Unity's player loop.
    /// </summary>
    public static class Scenes
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object obj, float due)> toDestroy = new List<(Object, float)>();
        static readonly Queue<Action> mainThread = new Queue<Action>();
        static readonly SemaphoreSlim posted = new SemaphoreSlim(0);
        static int pendingRequests;
        static int loadingDepth;
        static readonly List<Component> loadingAdded = new List<Component>();
        internal static readonly HashSet<string> CoroutineMessages = new HashSet<string> { "Start", "OnEnable", "Awake" };

        /// <summary>How many elements the wiring gives a serialized array or List; the host may change it.</summary>
        public static int ArraySize = 32;
        /// <summary>Sizes for particular fields ("Type.field" → size), set by the host where a job needs it.</summary>
        public static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>();
        /// <summary>Fields ("Type.field") that the current scene leaves empty, as a saved scene may; set by the scene's
        /// builder, cleared when the next scene loads.</summary>
        public static readonly HashSet<string> LeftEmpty = new HashSet<string>();
        /// <summary>Called for every frame after Update and the coroutines (the tween library hooks in here).</summary>
        public static event Action Updating;
        public static int FrameCount { get; private set; }

        internal static void Register(GameObject g)
        {
            objects.Add(g);
        }
        public static IEnumerable<GameObject> All() { return objects.Where(g => !g.destroyed).ToList(); }

        // ---- main loop dispatch (network callbacks come back on the main loop) ----
        public static void Post(Action a) { lock (mainThread) mainThread.Enqueue(a); posted.Release(); }
        /// <summary>Marks a request in flight: frames wait (boundedly) for its reply so that virtual time stays in step.</summary>
        public static void BeginRequest() { Interlocked.Increment(ref pendingRequests); }
        public static void EndRequest(Action onMainLoop) { Post(() => { Interlocked.Decrement(ref pendingRequests); onMainLoop(); }); }

        static void RunPosted()
        {
            // Unlike Unity, a frame may block for up to three seconds of real time for a network
            // reply, so that virtual time does not run ahead of it.
            if (Volatile.Read(ref pendingRequests) > 0 && mainThreadCount() == 0) posted.Wait(3000);
            while (true)
            {
                Action a;
                lock (mainThread) { if (mainThread.Count == 0) break; a = mainThread.Dequeue(); }
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
            while (posted.CurrentCount > 0) posted.Wait(0);
        }
        static int mainThreadCount() { lock (mainThread) return mainThread.Count; }

        // ---- lifecycle ----
        static IEnumerable<MonoBehaviour> Behaviours(GameObject g) { return g.components.OfType<MonoBehaviour>(); }

        internal static void Added(Component c)
        {
            if (loadingDepth > 0) { loadingAdded.Add(c); return; }
            Wire(c, 0);
            if (c is MonoBehaviour m && c.gameObject.activeInHierarchy) Awake(m);
        }

        static void Awake(MonoBehaviour m)
        {
            if (m.awoken || m.destroyed) return;
            m.awoken = true;
            Messages.Call(m, "Awake", null);
            if (m.enabled && m.gameObject.activeInHierarchy && !m.destroyed) Messages.Call(m, "OnEnable", null);
        }

        internal static void ActiveChanged(GameObject g, bool nowActive)
        {
            if (loadingDepth > 0) return;
            foreach (GameObject x in Hierarchy(g).ToList())
            {
                if (x != g && !x.activeSelfValue) continue;
                foreach (MonoBehaviour m in Behaviours(x).ToList())
                {
                    if (nowActive) { if (!m.awoken) Awake(m); else if (m.enabled) Messages.Call(m, "OnEnable", null); }
                    else if (m.awoken)
                    {
                        if (m.enabled) Messages.Call(m, "OnDisable", null);
                        foreach (var c in m.coroutines.ToArray()) c.Stop();
                    }
                }
            }
        }

        static IEnumerable<GameObject> Hierarchy(GameObject g)
        {
            yield return g;
            foreach (Transform c in g.transform.children.ToList())
                if (c.gameObject.activeSelfValue || true)
                    foreach (var x in Hierarchy(c.gameObject)) yield return x;
        }

        internal static void Destroy(Object obj, float t) { toDestroy.Add((obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject g)
            {
                foreach (Transform c in g.transform.children.ToArray()) DestroyNow(c.gameObject);
                bool active = g.activeInHierarchy;
                foreach (Component c in g.components.ToArray()) DestroyComponent(c, active);
                g.transform.parent?.children.Remove(g.transform);
                g.destroyed = true;
                objects.Remove(g);
            }
            else if (obj is Component c && !(c is Transform))
            {
                DestroyComponent(c, c.gameObject.activeInHierarchy);
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c, bool active)
        {
            if (c is MonoBehaviour m && m.awoken)
            {
                if (active && m.enabled) Messages.Call(m, "OnDisable", null);
                Messages.Call(m, "OnDestroy", null);
                m.coroutines.Clear();
                m.invokes.Clear();
            }
            c.destroyed = true;
        }

        // ---- the frame ----
        public static void Frame()
        {
            FrameCount++;
            Time.Advance();
            RunPosted();
            var live = objects.Where(g => g.activeInHierarchy).SelectMany(Behaviours).Where(m => m.enabled && m.awoken).ToList();
            foreach (var m in live) if (!m.started && !m.destroyed) { m.started = true; Messages.Call(m, "Start", null); }
            // Physics steps once per frame here, before FixedUpdate, and sends its trigger and
            // collision messages before FixedUpdate too; Unity may run several fixed steps a frame
            // or none, and calls FixedUpdate ahead of each physics step.
            Physics2D.Step();
            foreach (var m in live) if (Ready(m)) Messages.Call(m, "FixedUpdate", null);
            foreach (var m in live) if (Ready(m)) Messages.Call(m, "Update", null);
            foreach (var m in objects.SelectMany(Behaviours).ToList())
            {
                foreach (var c in m.coroutines.ToArray()) if (!c.AtEndOfFrame) c.Tick();
                foreach (var i in m.invokes.ToArray())
                {
                    if (i.Due > Time.time || m.destroyed) continue;
                    if (i.Repeat < 0) m.invokes.Remove(i); else i.Due += Math.Max(i.Repeat, 0.0001f);
                    Messages.Call(m, i.Method, null);
                }
            }
            Updating?.Invoke();
            foreach (var m in live) if (Ready(m)) Messages.Call(m, "LateUpdate", null);
            foreach (var m in objects.SelectMany(Behaviours).ToList())
                foreach (var c in m.coroutines.ToArray()) if (c.AtEndOfFrame) c.Tick();
            foreach (var d in toDestroy.Where(d => d.due <= Time.time).ToList()) { toDestroy.Remove(d); DestroyNow(d.obj); }
            SceneManagement.SceneManager.RunPendingLoad();
        }
        static bool Ready(MonoBehaviour m) { return !m.destroyed && m.enabled && m.started && m.gameObject.activeInHierarchy; }

        // ---- scene loading ----
        /// <summary>Builds objects as a saved scene would: everything is created and wired first, then woken.</summary>
        public static void Build(Action builder)
        {
            loadingDepth++;
            try { builder(); }
            finally { loadingDepth--; }
            if (loadingDepth > 0) return;
            var added = loadingAdded.ToList();
            loadingAdded.Clear();
            foreach (var c in added) Wire(c, 0);
            foreach (var c in added.OfType<MonoBehaviour>()) if (c.gameObject.activeInHierarchy) Awake(c);
        }

        internal static void UnloadScene()
        {
            LeftEmpty.Clear();
            foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.persistent).ToList()) DestroyNow(g);
            toDestroy.Clear();
        }

        // ---- wiring ----
        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField));
        }
        static bool IsProjectType(Type t) { return t.Assembly != typeof(Object).Assembly && !t.IsAbstract; }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        internal static void Wire(Component c, int depth)
        {
            if (depth > 6 || !IsProjectType(c.GetType())) return;
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                Type ft = f.FieldType;
                object current = f.GetValue(c);
                // Every empty serialized reference gets an object, which Unity never does, since
                // there an unassigned field stays null; here only the names in LeftEmpty stay
                // empty.
                if (current is Object o && o || LeftEmpty.Contains(f.DeclaringType.Name + "." + f.Name)) continue;
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    f.SetValue(c, Make(ft, f.Name, c, depth, true));
                }
                else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()) && (current == null || ((Array)current).Length == 0))
                {
                    Type et = ft.GetElementType();
                    int n = Size(c, f);
                    Array a = Array.CreateInstance(et, n);
                    for (int i = 0; i < n; i++) a.SetValue(Make(et, f.Name + i, c, depth, false), i);
                    f.SetValue(c, a);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && typeof(Object).IsAssignableFrom(ft.GetGenericArguments()[0])
                         && (current == null || ((IList)current).Count == 0))
                {
                    Type et = ft.GetGenericArguments()[0];
                    var list = (IList)(current ?? Activator.CreateInstance(ft));
                    int n = Size(c, f);
                    for (int i = 0; i < n; i++) list.Add(Make(et, f.Name + i, c, depth, false));
                    f.SetValue(c, list);
                }
            }
        }
        static int Size(Component c, FieldInfo f)
        {
            return ArraySizes.TryGetValue(c.GetType().Name + "." + f.Name, out int n) ? n : ArraySize;
        }

        static Object Make(Type t, string name, Component owner, int depth, bool useExisting)
        {
            if (t == typeof(GameObject)) return Child(owner, name).gameObject;
            if (typeof(Component).IsAssignableFrom(t))
            {
                if (useExisting && IsProjectType(t))
                {
                    // The scene's own instance before one kept across loads.
                    var existing = objects.Where(g => !g.destroyed).OrderBy(g => g.transform.root.gameObject.persistent)
                        .SelectMany(g => g.components).FirstOrDefault(t.IsInstanceOfType);
                    if (existing != null) return existing;
                }
                if (t.IsAbstract || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)) return null;
                Transform child = Child(owner, name);
                if (t == typeof(Transform) || t == typeof(RectTransform)) return child;
                var comp = (Component)Activator.CreateInstance(t, true);
                comp.gameObjectValue = child.gameObject;
                child.gameObject.components.Add(comp);
                if (loadingDepth > 0) loadingAdded.Add(comp);
                else { Wire(comp, depth + 1); if (comp is MonoBehaviour m && m.gameObject.activeInHierarchy) Awake(m); }
                return comp;
            }
            if (t.IsAbstract) return null;
            var asset = (Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }

        static Transform Child(Component owner, string name)
        {
            var g = new GameObject(name);
            g.transform.SetParent(owner.transform, false);
            return g.transform;
        }

        // ---- Instantiate ----
        internal static Object Clone(Object original, Transform parent)
        {
            GameObject source = original is GameObject g ? g : (original as Component)?.gameObject;
            if (source == null)
            {
                // An asset that is neither a GameObject nor a component comes back blank apart
                // from its name, whereas Unity's Instantiate copies its serialized fields.
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            loadingDepth++;
            GameObject clone;
            try { clone = CopyTree(source, map); }
            finally { loadingDepth--; }
            clone.name = source.name + "(Clone)";
            foreach (var pair in map.ToList()) if (pair.Key is Component sc && !(sc is Transform)) CopyFields(sc, (Component)pair.Value, map);
            var added = map.Values.OfType<Component>().ToList();
            foreach (var c in added) loadingAdded.Remove(c);
            clone.transform.SetParent(parent, false);
            if (loadingDepth == 0)
            {
                foreach (var m in added.OfType<MonoBehaviour>()) if (m.gameObject.activeInHierarchy) Awake(m);
            }
            else loadingAdded.AddRange(added);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
            copy.activeSelfValue = source.activeSelfValue;
            map[source] = copy;
            RectTransform st = (RectTransform)source.transform, ct = (RectTransform)copy.transform;
            ct.localPosition = st.localPosition; ct.localRotation = st.localRotation; ct.localScale = st.localScale;
            ct.anchorMin = st.anchorMin; ct.anchorMax = st.anchorMax; ct.pivot = st.pivot; ct.sizeDelta = st.sizeDelta;
            map[st] = ct;
            foreach (Component c in source.components.Skip(1))
            {
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                nc.gameObjectValue = copy;
                copy.components.Add(nc);
                map[c] = nc;
            }
            foreach (Transform child in st.children)
            {
                var cc = CopyTree(child.gameObject, map);
                cc.transform.SetParent(ct, false);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    bool engineField = t.Assembly == typeof(Object).Assembly;
                    if (!engineField && !IsSerialized(f)) continue;
                    if (f.IsInitOnly && !engineField) continue;
                    if (engineField && (f.Name == "coroutines" || f.Name == "invokes" || f.Name.Contains("awoken") || f.Name.Contains("started")
                                        || f.Name.Contains("gameObjectValue") || f.Name.Contains("enabledValue"))) continue;
                    f.SetValue(to, Map(f.GetValue(from), map));
                }
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Array a && !(value is string))
            {
                var copy = (Array)a.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Map(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var x in list) copy.Add(Map(x, map));
                return copy;
            }
            return value;
        }
    }

    /// <summary>A running coroutine: what it waits on decides when it goes on, as in Unity.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object waitingOn;
        float resumeAt;
        internal readonly IEnumerator Routine;
        internal readonly string MethodName;
        internal bool Done;
        internal bool AtEndOfFrame { get { return waitingOn is WaitForEndOfFrame; } }

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            Routine = routine;
            MethodName = routine.GetType().Name.Split('>')[0].TrimStart('<');
            stack.Push(routine);
        }

        internal void Stop() { Done = true; owner.coroutines.Remove(this); }

        bool Waiting()
        {
            switch (waitingOn)
            {
                case null: return false;
                case WaitForSeconds w: return Time.time < resumeAt;
                case Coroutine c: return !c.Done;
                case AsyncOperation op: return !op.isDone;
                default: return false;
            }
        }

        int steppedFrame = -1;
        internal void Tick() { if (!Done && steppedFrame != Scenes.FrameCount && !Waiting()) Step(); }

        internal void Step()
        {
            steppedFrame = Scenes.FrameCount;
            waitingOn = null;
            while (!Done && stack.Count > 0)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); Stop(); return; }
                if (Done) return;
                if (!more) { stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is Coroutine)) { stack.Push(nested); continue; }
                waitingOn = y ?? this;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                if (y == null) waitingOn = Next;
                return;
            }
            if (stack.Count == 0) Stop();
        }
        static readonly object Next = new object();
    }
}
