// Stand-in for the Unity engine: the player loop. The example and the tests drive the engine through
// Host: a new play, loading mode, frames, messages sent to objects, and the devices' input.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameLength = 0.02f; // seconds of real time per frame
        public static event Action<string> Reported; // every Debug.Log line, "OpenURL <url>", "Quit"

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Component> starts = new List<Component>();
        internal static readonly List<Object> doomed = new List<Object>();
        internal static bool loading = true;
        internal static int frame;
        static readonly Dictionary<(Type, string), (MethodInfo method, int parameters)> messages = new();

        internal static void Report(string line) => Reported?.Invoke(line);

        /// <summary>As Unity's domain reload: the game assemblies' static fields go back to default, and so do
        /// those of the stand-ins outside UnityEngine; then every stand-in type's static Reset() (if it has one)
        /// puts its state back to its start. Then loading mode: no lifecycle message is sent.</summary>
        public static void NewPlay(params Assembly[] game)
        {
            objects.Clear();
            coroutines.Clear();
            starts.Clear();
            doomed.Clear();
            loading = true;
            frame = 0;
            foreach (var t in typeof(Host).Assembly.GetTypes())
            {
                if (t.Namespace != "UnityEngine" && t.Namespace?.StartsWith("UnityEngine.") != true) ResetStatics(t);
                t.GetMethod("Reset", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(null, null);
            }
            foreach (var a in game)
                foreach (var t in a.GetTypes()) ResetStatics(t);
        }

        /// <summary>Static fields to default; constants and readonly fields are kept.</summary>
        static void ResetStatics(Type t)
        {
            if (t.ContainsGenericParameters) return;
            foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
        }

        /// <summary>Ends loading: Awake for every component of every object active in the hierarchy, then
        /// OnEnable, in creation order.</summary>
        public static void StartPlay()
        {
            loading = false;
            Wake(objects.ToArray().SelectMany(g => g.components).ToList());
        }

        /// <summary>One frame: pending Starts, FixedUpdate and the physics step (not while timeScale is 0),
        /// Update, coroutines, LateUpdate, end-of-frame coroutines, pending Destroys.</summary>
        public static void Frame()
        {
            if (loading) StartPlay();
            frame++;
            Time.deltaTime = FrameLength * Time.timeScale;
            Time.now += Time.deltaTime;
            Time.real += FrameLength;
            Input.down.Clear();
            Input.down.UnionWith(Input.pressed);
            Input.pressed.Clear();
            while (starts.Count > 0)
            {
                var pending = starts.ToArray();
                starts.Clear();
                foreach (var c in pending)
                    if (c.isOn && !c.started)
                    {
                        c.started = true;
                        Call(c, "Start");
                    }
            }
            var live = objects.ToArray().SelectMany(g => g.components).Where(c => c.started).ToArray();
            if (Time.timeScale != 0)
            {
                Each(live, "FixedUpdate");
                Physics.Simulate(Time.fixedDeltaTime);
            }
            Each(live, "Update");
            Resume(false);
            Each(live, "LateUpdate");
            Resume(true);
            while (doomed.Count > 0)
            {
                var list = doomed.ToArray();
                doomed.Clear();
                foreach (var o in list) Bury(o);
            }
        }

        /// <summary>Frames for that much real time.</summary>
        public static void Run(float seconds)
        {
            for (int n = (int)Math.Ceiling(seconds / FrameLength - 1e-4); n > 0; n--) Frame();
        }

        /// <summary>Calls the method of that name (any access) on every enabled component of an active object,
        /// with the argument when the method takes one.</summary>
        public static void Send(GameObject target, string message, object argument = null)
        {
            if (!target.activeInHierarchy) return;
            foreach (var c in target.components.ToArray())
                if (c is not Behaviour b || b.enabledField) Call(c, message, argument);
        }

        /// <summary>Live objects in creation order.</summary>
        public static IEnumerable<GameObject> Objects => objects.ToArray();

        /// <summary>Input.GetKeyDown(key) is true in the next frame only.</summary>
        public static void PressKey(KeyCode key) => Input.pressed.Add(key);
        public static void SetAxis(string name, float value) => Input.axes[name] = value;
        public static Vector3 Acceleration { set => Input.acceleration = value; }

        static void Each(Component[] live, string message)
        {
            foreach (var c in live)
                if (c.isOn) Call(c, message);
        }

        internal static void Call(Component c, string name, object argument = null)
        {
            var key = (c.GetType(), name);
            if (!messages.TryGetValue(key, out var m))
            {
                MethodInfo found = null;
                for (var t = key.Item1; found == null && t != typeof(Component); t = t.BaseType)
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name);
                messages[key] = m = (found, found?.GetParameters().Length ?? 0);
            }
            if (m.method == null) return;
            var result = m.method.Invoke(c, BindingFlags.DoNotWrapExceptions, null, m.parameters == 0 ? null : new[] { argument }, null);
            if (result is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
        }

        internal static void Refresh(GameObject g) => Wake(g.Tree(true));

        /// <summary>Awake for those on objects active in the hierarchy (once), then OnEnable/OnDisable where
        /// that changed.</summary>
        internal static void Wake(List<Component> list)
        {
            if (loading) return;
            foreach (var c in list)
                if (!c.awoken && !c.destroyed && c.owner.activeInHierarchy)
                {
                    c.awoken = true;
                    Call(c, "Awake");
                }
            foreach (var c in list) Apply(c);
        }

        internal static void Apply(Component c, bool dying = false)
        {
            if (loading) return;
            bool live = !dying && !c.destroyed && c.owner.activeInHierarchy;
            if (!live && c is MonoBehaviour mb) mb.StopAllCoroutines();
            bool on = live && c.awoken && (c is not Behaviour b || b.enabledField);
            if (on == c.isOn) return;
            c.isOn = on;
            if (!on) Call(c, "OnDisable");
            else
            {
                Call(c, "OnEnable");
                if (!c.started) starts.Add(c);
            }
        }

        static void Bury(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject g)
            {
                var list = g.Tree(true);
                foreach (var c in list) Apply(c, true);
                g.transform.parentRef?.children.Remove(g.transform);
                g.transform.parentRef = null;
                foreach (var c in list)
                {
                    c.destroyed = c.owner.destroyed = true;
                    objects.Remove(c.owner);
                }
            }
            else if (o is Component c)
            {
                if (c is Transform) return;
                Apply(c, true);
                c.destroyed = true;
                c.owner.components.Remove(c);
            }
            else o.destroyed = true;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
        {
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co)
        {
            if (!co.routine.MoveNext())
            {
                co.done = true;
                return;
            }
            co.wait = co.routine.Current;
            co.frame = frame;
            co.until = co.wait is WaitForSeconds w ? Time.now + w.seconds : co.wait is WaitForSecondsRealtime r ? Time.real + r.seconds : 0;
        }

        /// <summary>Resumes the coroutines whose wait is over: those of earlier frames, or at the end of the
        /// frame those waiting for it.</summary>
        static void Resume(bool endOfFrame)
        {
            foreach (var co in coroutines.ToArray())
                if (!co.done && (co.wait is WaitForEndOfFrame) == endOfFrame && (endOfFrame || co.frame < frame) && Ready(co)) Step(co);
            coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine co) => co.wait switch
        {
            WaitForSeconds => Time.now >= co.until - 1e-5,
            WaitForSecondsRealtime => Time.real >= co.until - 1e-5,
            WaitUntil u => u.predicate(),
            Coroutine other => other.done,
            _ => true,
        };
    }

    /// <summary>A running coroutine, as StartCoroutine returns it.</summary>
    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }

    /// <summary>Waits in scaled time (stands still while timeScale is 0).</summary>
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) => seconds = time;
    }

    public sealed class WaitForEndOfFrame { }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }
}
