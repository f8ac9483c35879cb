/*
 * Host side of the engine stand-in: the lifecycle (Awake, OnEnable, Start, OnDisable, OnDestroy),
 * the frame loop with its fixed order, coroutines, deferred destroys, Instantiate with
 * serialized-field copy, scenes built by host-registered builders, Resources, and the input feed.
 * The Player (example/) and the tests drive it; the game's scripts never call it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameStep = 1f / 60f;
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Behaviour> pendingStarts = new List<Behaviour>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
        internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
        static readonly List<KeyValuePair<string, AsyncOperation>> sceneLoads = new List<KeyValuePair<string, AsyncOperation>>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
        internal static int building, buildingAssets, frame;
        static DateTime lastFrameReal = DateTime.UtcNow;
        static GameObject pressed;

        /// <summary>Name of the scene last loaded.</summary>
        public static string ActiveScene { get; private set; } = string.Empty;

        // ---- host API: scenes, assets, frames -------------------------------------------------

        public static void RegisterScene(string name, Action build) { sceneBuilders[name] = build; }

        public static void RegisterResource(string path, Object asset) { resources[path] = asset; }

        /// <summary>Builds objects as assets (prefabs): not in any scene, no lifecycle, no physics.</summary>
        public static T Asset<T>(Func<T> build)
        {
            buildingAssets++;
            try { return build(); } finally { buildingAssets--; }
        }

        /// <summary>Loads a scene at once, as the engine does with the first scene.</summary>
        public static void LoadScene(string name)
        {
            foreach (var r in roots.Where(r => !r.keep && !r.asset).ToList()) DestroyNow(r);
            ActiveScene = name;
            Build(sceneBuilders[name]);
        }

        /// <summary>Runs a builder with lifecycle calls held back until all of it exists, as a
        /// scene file is loaded whole before Awake.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0) foreach (var r in roots.ToList()) if (r.Live) Activate(r);
        }

        /// <summary>Destroys every object (kept ones too) and drops pending work; time goes on.</summary>
        public static void Reset()
        {
            foreach (var r in roots.Where(r => !r.asset).ToList()) DestroyNow(r);
            coroutines.Clear(); pendingStarts.Clear(); pendingDestroys.Clear(); sceneLoads.Clear();
            Input.EndFrame();
            pressed = null;
            ActiveScene = string.Empty;
        }

        public static void Run(float seconds)
        {
            for (int i = 0, n = Mathf.CeilToInt(seconds / FrameStep - 0.001f); i < n; i++) Step();
        }

        /// <summary>Runs frames until the condition holds or the time runs out; true when it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            for (float t = 0; t < maxSeconds; t += FrameStep)
            {
                if (condition()) return true;
                Step();
            }
            return condition();
        }

        /// <summary>Most free pool workers seen: fewer free means work on another thread is running.</summary>
        static int idleWorkers;

        static bool WorkersBusy()
        {
            System.Threading.ThreadPool.GetAvailableThreads(out int free, out int _);
            idleWorkers = Math.Max(idleWorkers, free);
            return free < idleWorkers;
        }

        /// <summary>Runs one frame; while work on another thread runs (a WWW request, say), frames
        /// keep real time, as on a device.</summary>
        public static void Step()
        {
            if (WorkersBusy())
            {
                var wait = lastFrameReal.AddSeconds(FrameStep) - DateTime.UtcNow;
                if (wait > TimeSpan.Zero) System.Threading.Thread.Sleep(wait);
            }
            lastFrameReal = DateTime.UtcNow;
            frame++;
            // Game time moves a fixed 1/60 s each frame whatever real time passed, unlike Unity,
            // where deltaTime follows the real length of the frame.
            Time.Advance(FrameStep);
            foreach (var load in sceneLoads.ToList())
            {
                sceneLoads.Remove(load);
                LoadScene(load.Key);
                load.Value.isDone = true;
            }
            RunStarts();
            // Physics steps exactly once a frame and no FixedUpdate message is sent in this stub,
            // unlike Unity, which steps physics zero or more times a frame on its fixed timestep
            // and calls FixedUpdate before each step.
            Physics2D.Step(FrameStep);
            RunStarts();
            foreach (var b in Behaviours().Where(b => b.started).ToList()) if (b.notified) Send(b, "Update");
            RunCoroutines(false);
            RunStarts();
            foreach (var b in Behaviours().Where(b => b.started).ToList()) if (b.notified) Send(b, "LateUpdate");
            RunCoroutines(true);
            foreach (var o in pendingDestroys.ToList()) DestroyNow(o);
            pendingDestroys.Clear();
            Input.EndFrame();
        }

        // ---- host API: input ----------------------------------------------------------------

        public static void PointerMove(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

        /// <summary>Presses at a screen point, on the UI element target if given (its pointer handlers run).</summary>
        public static void PointerDown(float x, float y, GameObject target = null)
        {
            PointerMove(x, y);
            Input.down = true;
            pressed = target;
            // The handlers run on the given target directly, with no raycast, whereas Unity's
            // EventSystem picks the target by raycasting at the pointer position.
            if (target != null)
                foreach (var h in target.GetComponents<EventSystems.IPointerDownHandler>())
                    h.OnPointerDown(new EventSystems.PointerEventData(x, y));
        }

        /// <summary>
        /// Only pointer-up handlers run here; Unity's EventSystem also sends IPointerClickHandler a
        /// click when the pointer is released over the object it was pressed on.
        /// </summary>
        public static void PointerUp()
        {
            Input.up = true;
            var target = pressed;
            pressed = null;
            if (target != null && !target.destroyed)
                foreach (var h in target.GetComponents<EventSystems.IPointerUpHandler>())
                    h.OnPointerUp(new EventSystems.PointerEventData(Input.mousePosition.x, Input.mousePosition.y));
        }

        public static void KeyDown(KeyCode key) { Input.keys.Add(key); }

        public static void SetGyroscope(bool supported) { SystemInfo.supportsGyroscope = supported; }

        public static void SetAttitude(Quaternion attitude) { Input.gyro.attitude = attitude; }

        // ---- host API: looking at the world -----------------------------------------------------

        /// <summary>Every object of the scene (and kept ones) that is active in the hierarchy.</summary>
        public static IEnumerable<GameObject> LiveObjects()
        {
            var stack = new Stack<GameObject>(roots.Where(r => !r.asset && !r.destroyed).Reverse());
            while (stack.Count > 0)
            {
                var g = stack.Pop();
                if (!g.activeInHierarchy) continue;
                yield return g;
                for (int i = g.transform.children.Count - 1; i >= 0; i--) stack.Push(g.transform.children[i].gameObject);
            }
        }

        static IEnumerable<Behaviour> Behaviours() { return LiveObjects().SelectMany(g => g.components).OfType<Behaviour>(); }

        // ---- lifecycle --------------------------------------------------------------------------

        internal static void AddRoot(GameObject g) { if (!roots.Contains(g)) roots.Add(g); }
        internal static void RemoveRoot(GameObject g) { roots.Remove(g); }

        internal static void Attached(Behaviour b)
        {
            if (building > 0 || !b.go.Live) return;
            if (!b.awoken) { b.awoken = true; Send(b, "Awake"); }
            if (b.enabled && !b.notified && b.go.Live && !b.destroyed)
            {
                b.notified = true;
                Send(b, "OnEnable");
                if (!b.started && !b.startPending) { b.startPending = true; pendingStarts.Add(b); }
            }
        }

        internal static void Activate(GameObject g)
        {
            if (building > 0 || !g.Live) return;
            foreach (var c in g.components.ToList()) if (c is Behaviour b && !b.destroyed) Attached(b);
            foreach (var child in g.transform.children.ToList()) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject g)
        {
            if (building > 0) return;
            foreach (var c in g.components.ToList())
            {
                if (!(c is Behaviour b)) continue;
                if (b.notified) { b.notified = false; Send(b, "OnDisable"); }
                if (!g.Live && b is MonoBehaviour m) StopCoroutines(m);
            }
            foreach (var child in g.transform.children.ToList()) Deactivate(child.gameObject);
        }

        static void RunStarts()
        {
            foreach (var b in pendingStarts.ToList())
            {
                if (b.destroyed) { pendingStarts.Remove(b); continue; }
                if (!b.isActiveAndEnabled) continue;
                pendingStarts.Remove(b);
                b.startPending = false;
                b.started = true;
                if (Send(b, "Start") is IEnumerator routine) StartCoroutine((MonoBehaviour)b, routine);
            }
        }

        /// <summary>Calls a message method, looked up from the most derived class upward (private too).</summary>
        internal static object Send(Component c, string message, params object[] args)
        {
            var type = c.GetType();
            var key = type.FullName + "." + message + args.Length;
            if (!messages.TryGetValue(key, out var method))
            {
                for (var t = type; t != null && t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
                messages[key] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(c, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); return null; }
        }

        internal static void SendToObject(GameObject g, string message, object arg)
        {
            foreach (var c in g.components.ToList()) if (c is MonoBehaviour m && !m.destroyed && g.Live) Send(m, message, arg);
        }

        // ---- destroy ----------------------------------------------------------------------------

        internal static void DestroyLater(Object o)
        {
            if (o && !pendingDestroys.Contains(o)) pendingDestroys.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o) return;
            if (o is GameObject g)
            {
                Deactivate(g);
                DestroyTree(g);
                var p = g.transform.parent;
                if (p != null) p.children.Remove(g.transform); else RemoveRoot(g);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.notified) { b.notified = false; Send(b, "OnDisable"); }
                    if (b is MonoBehaviour m) StopCoroutines(m);
                    if (b.awoken) Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject g)
        {
            foreach (var child in g.transform.children.ToList()) DestroyTree(child.gameObject);
            foreach (var c in g.components.ToList())
            {
                if (c is MonoBehaviour m) StopCoroutines(m);
                if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
                c.destroyed = true;
            }
            g.destroyed = true;
        }

        // ---- coroutines -------------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            coroutines.Remove(co);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var co in coroutines.Where(c => c.owner == (object)owner).ToList()) StopCoroutine(co);
        }

        static bool Ready(Coroutine co, bool endOfFrame)
        {
            var w = co.waitFor;
            if (w is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (w == null) return co.yieldFrame < frame;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt;
            if (w is WaitUntil u) return u.predicate();
            if (w is Coroutine other) return other.done;
            if (w is AsyncOperation op) return op.isDone;
            return co.yieldFrame < frame;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var co in coroutines.ToList())
            {
                if (co.done) continue;
                bool ready;
                try { ready = Ready(co, endOfFrame); }
                catch (Exception e) { Debug.LogException(e); StopCoroutine(co); continue; }
                if (ready) Advance(co);
            }
        }

        /// <summary>Runs the routine up to its next yield that has to wait.</summary>
        static void Advance(Coroutine co)
        {
            while (!co.done)
            {
                var top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); StopCoroutine(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { StopCoroutine(co); return; }
                    continue;
                }
                var y = top.Current;
                co.waitFor = y;
                co.yieldFrame = frame;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds s) { co.resumeAt = Time.time + s.seconds; return; }
                if ((y is Coroutine || y is AsyncOperation) && Ready(co, false)) continue;
                return;
            }
        }

        // ---- scenes -----------------------------------------------------------------------------

        internal static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            sceneLoads.Add(new KeyValuePair<string, AsyncOperation>(name, op));
            return op;
        }

        // ---- Instantiate ------------------------------------------------------------------------

        internal static Object Clone(Object original)
        {
            if (original is GameObject g) return CloneTree(g);
            if (original is Component c)
            {
                var copy = CloneTree(c.gameObject);
                int index = c.gameObject.components.IndexOf(c);
                return copy.components[index];
            }
            if (original is ScriptableObject so)
            {
                var copy = (Object)Activator.CreateInstance(so.GetType(), true);
                CopyFields(so, copy, new Dictionary<Object, Object>());
                return copy;
            }
            throw new ArgumentException("Cannot instantiate " + original);
        }

        static GameObject CloneTree(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            building++;
            try
            {
                copy = CopyObject(original, null, map);
                copy.name = original.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            }
            finally { building--; }
            if (building == 0) Activate(copy);
            return copy;
        }

        static GameObject CopyObject(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(original.name, original.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            copy.asset = false;
            copy.tag = original.tag;
            copy.SetActive(original.activeSelf);
            if (parent != null) copy.transform.SetParent(parent, false);
            map[original] = copy;
            map[original.transform] = copy.transform;
            foreach (var c in original.components.Skip(1))
            {
                var added = copy.AddComponentCore(c.GetType());
                if (c is Behaviour b) ((Behaviour)added).enabled = b.enabled;
                map[c] = added;
            }
            foreach (var child in original.transform.children) CopyObject(child.gameObject, copy.transform, map);
            return copy;
        }

        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.IsNotSerialized && !f.IsInitOnly && Serializable(f.FieldType))
                        yield return f;
        }

        static bool Serializable(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsGenericType) return false;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>Serialized lists, arrays, strings and [Serializable] classes are never null, as
        /// the engine's deserializer leaves them.</summary>
        internal static object InitSerialized(object target, int depth)
        {
            foreach (var f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                var t = f.FieldType;
                if (t == typeof(string)) f.SetValue(target, string.Empty);
                else if (t.IsArray) f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType) f.SetValue(target, Activator.CreateInstance(t));
                else if (!t.IsValueType && depth < 7) f.SetValue(target, InitSerialized(Activator.CreateInstance(t, true), depth + 1));
            }
            return target;
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                var copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list)
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (var item in list) copy.Add(CopyValue(item, map));
                return copy;
            }
            var clone = Activator.CreateInstance(t, true);
            CopyFields(v, clone, map);
            return clone;
        }
    }
}
