// Stand-in for the Unity player loop: scenes, messages, coroutines, deferred destroy and simulated
// time. The host (example/) registers the scenes and drives it; design.md says how it must behave.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Transform> roots = new List<Transform>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool loading;
        internal static string pendingLevel;
        internal static int frameCount;
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();
        private static readonly FrameScheduler scheduler = new FrameScheduler();

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        /// <summary>Takes a template out of the scene: never found, never updated, cloned by Instantiate.</summary>
        public static GameObject MakePrefab(GameObject go)
        {
            go.prefab = true;
            roots.Remove(go.transform);
            return go;
        }

        /// <summary>Ends whatever ran before and starts a new player with the given first scene.</summary>
        public static void Start(string scene)
        {
            End(roots.ToList());
            destroyQueue.Clear(); coroutines.Clear();
            Time.now = 0; frameCount = 0;
            Social.Reset();
            Step(() => Load(scene));
        }

        /// <summary>The player closes: every object hears OnApplicationQuit.</summary>
        public static void Quit()
        {
            // Only OnApplicationQuit is sent and nothing is disabled or destroyed afterwards,
            // whereas Unity then runs OnDisable and OnDestroy as it tears the objects down.
            Step(() => { foreach (Transform t in All()) foreach (Component c in t.gameObject.components.ToList()) Call(c, "OnApplicationQuit", null); });
        }

        public static void Run(double seconds)
        {
            for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0; i--) Step(Frame);
        }

        /// <summary>Runs host work (a click, a key) on the main thread, then the tasks it left.</summary>
        public static void Step(Action work)
        {
            var task = new Task(() => { work(); Flush(); });
            task.Start(scheduler);
            scheduler.Drain();
            if (task.IsFaulted) Report(task.Exception.InnerException);
        }

        public static IEnumerable<Transform> All()
        {
            var list = new List<Transform>();
            foreach (Transform root in roots.ToList()) Collect(root, list);
            return list;
        }

        private static void Collect(Transform t, List<Transform> list)
        {
            list.Add(t);
            foreach (Transform child in t.children.ToList()) Collect(child, list);
        }

        private static void Frame()
        {
            frameCount++;
            Time.now += Time.deltaTime;
            var behaviours = new List<MonoBehaviour>();
            foreach (Transform t in All())
                foreach (Component c in t.gameObject.components)
                    if (c is MonoBehaviour m) behaviours.Add(m);
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started || !b.live) continue;
                b.started = true;
                var routine = Call(b, "Start", null) as IEnumerator;
                if (routine != null) b.StartCoroutine(routine);
            }
            // FixedUpdate runs exactly once per frame, just before Update, and LateUpdate is never
            // sent; Unity runs FixedUpdate on its own fixed step, zero or more times a frame, and
            // sends LateUpdate after Update.
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (MonoBehaviour b in behaviours)
                    if (b.live && b.started && !b.destroyed) Call(b, message, null);
            foreach (bool endOfFrame in new[] { false, true })
                foreach (Coroutine c in coroutines.ToList())
                    if (!c.stopped && !c.done && c.Ready(endOfFrame)) c.Step();
            coroutines.RemoveAll(c => c.stopped || c.done);
            Input.keys.Clear();
        }

        private static void Flush()
        {
            while (destroyQueue.Count > 0)
            {
                var list = destroyQueue.ToList();
                destroyQueue.Clear();
                foreach (Object obj in list)
                {
                    var go = obj as GameObject;
                    // A destroyed component is only marked and removed here, without the OnDisable
                    // and OnDestroy calls and the stopping of coroutines that Unity gives a
                    // destroyed script.
                    if (go == null) { obj.destroyed = true; if (obj is Component c) c.gameObject.components.Remove(c); continue; }
                    if (go.destroyed) continue;
                    Disable(go);
                    MarkDestroyed(go);
                    go.transform.SetParent(null);
                    roots.Remove(go.transform);
                }
            }
            if (pendingLevel != null)
            {
                string level = pendingLevel;
                pendingLevel = null;
                Load(level);
            }
        }

        private static void Load(string scene)
        {
            End(roots.Where(r => !r.gameObject.keep).ToList());
            loading = true;
            try { scenes[scene](); }
            finally { loading = false; }
            foreach (Transform root in roots.ToList()) Enable(root.gameObject);
        }

        /// <summary>Ends these roots as a scene ends: every object disabled first, then destroyed.</summary>
        private static void End(List<Transform> old)
        {
            foreach (Transform root in old) Disable(root.gameObject);
            foreach (Transform root in old) { MarkDestroyed(root.gameObject); roots.Remove(root); }
        }

        private static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList()) MarkDestroyed(child.gameObject);
            foreach (Component c in go.components.ToList())
            {
                if (c.awoken) Call(c, "OnDestroy", null);
                c.destroyed = true;
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
            go.destroyed = true;
        }

        /// <summary>Awake (once) and OnEnable for what has just become active in the scene.</summary>
        internal static void Enable(GameObject go)
        {
            if (loading || !go.InScene || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
            {
                if (!c.awoken) { c.awoken = true; Call(c, "Awake", null); }
                if (c is Behaviour b && b.enabled && !c.live && go.activeInHierarchy) { c.live = true; Call(c, "OnEnable", null); }
            }
            foreach (Transform child in go.transform.children.ToList()) Enable(child.gameObject);
        }

        internal static void Disable(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.components.ToList())
            {
                if (c is Behaviour b) DisableOne(b);
                if (c is MonoBehaviour m) m.StopAllCoroutines();
            }
            foreach (Transform child in go.transform.children.ToList()) Disable(child.gameObject);
        }

        internal static void DisableOne(Behaviour b)
        {
            if (!b.live) return;
            b.live = false;
            Call(b, "OnDisable", null);
        }

        /// <summary>Calls a message by name, private ones and those of base classes included, most derived first.</summary>
        internal static object Call(Component target, string name, object arg)
        {
            Type type = target.GetType();
            var key = (type, name, arg == null);
            if (!methods.TryGetValue(key, out MethodInfo method))
            {
                for (Type t = type; method == null && t != null && t != typeof(Component); t = t.BaseType)
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == (arg == null ? 0 : 1));
                methods[key] = method;
            }
            if (method == null) return null;
            try { return method.Invoke(target, arg == null ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        /// <summary>An exception in a script is logged, as Unity logs it, and the game goes on.</summary>
        internal static void Report(Exception e)
        {
            Debug.Log("Exception: " + e);
        }

        internal static GameObject Clone(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            bool wasLoading = loading;
            loading = true;
            GameObject clone = CloneTree(source, map);
            loading = wasLoading;
            foreach (var pair in map.Where(p => p.Key is Component).ToList()) CopyFields(pair.Key, pair.Value, map);
            return clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name);
            go.activeSelf = source.activeSelf;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType());
                copy.Attach(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.children)
                CloneTree(child.gameObject, map).transform.SetParent(go.transform);
            return go;
        }

        /// <summary>Copies the serialized fields; references into the copied tree point at the copy.</summary>
        private static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        f.SetValue(to, Remap(f.GetValue(from), map));
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Any other reference is shared with the original, while Unity gives the clone its own
            // copy of a serializable class instance and does not copy a dictionary at all.
            return value;
        }

        private sealed class FrameScheduler : TaskScheduler
        {
            private readonly Queue<Task> queue = new Queue<Task>();
            protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool wasQueued) { return false; }
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }

            public void Drain()
            {
                while (true)
                {
                    Task task;
                    lock (queue) { if (queue.Count == 0) return; task = queue.Dequeue(); }
                    TryExecuteTask(task);
                }
            }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly MonoBehaviour owner;
        private readonly IEnumerator routine;
        private object wait;
        private double wakeTime;
        private int wakeFrame;
        internal bool stopped, done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }

        internal void Step()
        {
            while (!stopped && !done)
            {
                bool more = false;
                try { more = routine != null && routine.MoveNext(); }
                catch (Exception e) { Engine.Report(e); }
                if (!more) { done = true; owner.coroutines.Remove(this); return; }
                wait = routine.Current;
                if (wait is Coroutine other && (other.done || other.stopped)) continue;
                if (wait is WaitForSeconds w) wakeTime = Time.now + w.seconds;
                wakeFrame = Engine.frameCount + 1;
                return;
            }
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (wait is WaitForSeconds) return Time.now >= wakeTime - 1e-4;
            if (wait is Coroutine other) return other.done || other.stopped;
            return Engine.frameCount >= wakeFrame;
        }
    }
}
