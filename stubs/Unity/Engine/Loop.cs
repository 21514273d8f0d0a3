// Stands in for Unity's engine core: the player loop, Time, coroutines and yield instructions, plus the stand-in's hooks
// (UnityEngine.StandIn: PlayerLoop, MainThread, Keys, Settings, DeviceLog).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Delta;
        internal static int s_Frame;

        public static float time { get { return (float)s_Time; } }
        /// <summary>
        /// After the first frame this is always FrameTime (1/30 s), however much real time passed,
        /// unlike Unity, where it is the measured time of the last frame.
        /// </summary>
        public static float deltaTime { get { return (float)s_Delta; } }
        /// <summary>
        /// Same as time, since timeScale is never applied in this stub; in Unity the scaled and
        /// unscaled clocks part once timeScale is not 1.
        /// </summary>
        public static float unscaledTime { get { return (float)s_Time; } }
        public static float unscaledDeltaTime { get { return (float)s_Delta; } }
        /// <summary>
        /// This is the game clock, which moves by FrameTime each frame, not wall-clock seconds
        /// since startup as in Unity.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)s_Time; } }
        /// <summary>
        /// Only stored: time and deltaTime never scale by it, unlike Unity, where a timeScale of
        /// 0.5 halves deltaTime and 0 stops time.
        /// </summary>
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get { return s_Frame; } }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Routine;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal object m_Wait;
        internal double m_ResumeAt;
        internal int m_YieldFrame;
        internal bool m_Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public virtual void Reset() { }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        double m_Until = -1;
        public float waitTime { get; set; }
        public WaitForSecondsRealtime(float time) { waitTime = time; }
        public override bool keepWaiting
        {
            get
            {
                if (m_Until < 0)
                {
                    // The deadline is set on the first check from the loop's game clock, not from
                    // real time as in Unity, so the wait ends only as frames advance that clock.
                    m_Until = Time.s_Time + waitTime;
                }
                bool wait = Time.s_Time < m_Until;
                if (!wait)
                {
                    m_Until = -1;
                }
                return wait;
            }
        }
        public override void Reset() { m_Until = -1; }
    }

    public sealed class WaitUntil : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitUntil(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return !m_Predicate(); } }
    }

    public sealed class WaitWhile : CustomYieldInstruction
    {
        readonly Func<bool> m_Predicate;
        public WaitWhile(Func<bool> predicate) { m_Predicate = predicate; }
        public override bool keepWaiting { get { return m_Predicate(); } }
    }

    // Finished by whoever does the work (Complete, on the loop's thread); coroutines that yield it wait for isDone.
    public class AsyncOperation : YieldInstruction
    {
        volatile bool m_IsDone;
        Action<AsyncOperation> m_Completed;

        public bool isDone { get { return m_IsDone; } }
        public float progress { get { return m_IsDone ? 1f : m_Progress; } }
        internal float m_Progress;
        public int priority { get; set; }
        /// <summary>
        /// Only stored: a false value neither holds progress at 0.9 nor delays isDone, unlike
        /// Unity's scene loads.
        /// </summary>
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone) value(this); else m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        protected internal void Complete()
        {
            if (m_IsDone)
            {
                return;
            }
            m_IsDone = true;
            var c = m_Completed;
            m_Completed = null;
            c?.Invoke(this);
        }
    }
}

namespace UnityEngine.StandIn
{
    public static class PlayerLoop
    {
        public const float FrameTime = 1f / 30f;

        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static readonly List<Timer> s_Timers = new List<Timer>();
        static readonly List<Timer> s_EndTimers = new List<Timer>();
        static volatile bool s_Quit;

        sealed class Timer
        {
            internal MonoBehaviour Owner;
            internal string Name;
            internal Action Action;
            internal double Due;
            internal float Rate;
        }

        // While a wait command runs, frames back to back instead of at real pace (env READBOOK_FAST_CLOCK=1 or the
        // setting FAST_CLOCK); between commands the loop keeps real pace, so game time tracks the commands sent.
        public static bool FastClock { get; set; } = Settings.Get("FAST_CLOCK", "0") is "1" or "true" or "True";
        public static bool IsQuitting { get { return s_Quit; } }
        // Raised once each frame, after the behaviours' Update (tweens, players that are not behaviours).
        public static event Action Frame;

        public static void Quit() { s_Quit = true; }

        public static void Run(Func<bool> betweenFrames)
        {
            var clock = Stopwatch.StartNew();
            double next = 0;
            while (!s_Quit)
            {
                Step();
                if (s_Quit || (betweenFrames != null && !betweenFrames()) || s_Quit)
                {
                    break;
                }
                next += FrameTime;
                if (FastClock && Commands.IsWaiting)
                {
                    next = clock.Elapsed.TotalSeconds;
                }
                else
                {
                    double wait = next - clock.Elapsed.TotalSeconds;
                    if (wait > 0)
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(wait));
                    }
                    else if (wait < -1)
                    {
                        next = clock.Elapsed.TotalSeconds;
                    }
                }
            }
        }

        public static void Step()
        {
            Time.s_Frame++;
            Time.s_Delta = FrameTime;
            Time.s_Time += FrameTime;
            Keys.BeginFrame();
            MainThread.Drain();

            var behaviours = s_Behaviours.ToArray();
            foreach (var b in behaviours)
            {
                if (!b.m_Started && b.m_Awoken && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    if (Messages.Call(b, "Start") is IEnumerator routine)
                    {
                        StartCoroutine(b, routine);
                    }
                }
            }
            foreach (var b in behaviours)
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Messages.Call(b, "Update");
                }
            }
            try
            {
                Frame?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            RunCoroutines(false);
            RunTimers(s_Timers);
            foreach (var b in behaviours)
            {
                if (b.m_Started && b.isActiveAndEnabled)
                {
                    Messages.Call(b, "LateUpdate");
                }
            }
            RunCoroutines(true);
            RunTimers(s_EndTimers);
            Keys.EndFrame();
        }

        internal static void Register(MonoBehaviour b) { s_Behaviours.Add(b); }
        internal static void Unregister(MonoBehaviour b)
        {
            s_Behaviours.Remove(b);
            StopCoroutines(b, null);
            CancelInvoke(b, null);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Routine = routine };
            c.m_Stack.Push(routine);
            s_Coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine c, IEnumerator routine)
        {
            foreach (var co in s_Coroutines)
            {
                if (co.m_Owner == owner && (co == c || (routine != null && co.m_Routine == routine)))
                {
                    co.m_Done = true;
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, string methodName)
        {
            foreach (var co in s_Coroutines)
            {
                if (ReferenceEquals(co.m_Owner, owner) && (methodName == null || co.m_Routine.GetType().Name.Contains("<" + methodName + ">")))
                {
                    co.m_Done = true;
                }
            }
        }

        static void Advance(Coroutine c)
        {
            while (!c.m_Done && c.m_Stack.Count > 0)
            {
                var e = c.m_Stack.Peek();
                bool moved;
                try
                {
                    moved = e.MoveNext();
                }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    c.m_Done = true;
                    return;
                }
                if (!moved)
                {
                    c.m_Stack.Pop();
                    continue;
                }
                var y = e.Current;
                if (y is IEnumerator inner && !(y is CustomYieldInstruction))
                {
                    c.m_Stack.Push(inner);
                    continue;
                }
                c.m_Wait = y;
                c.m_YieldFrame = Time.s_Frame;
                if (y is WaitForSeconds w)
                {
                    c.m_ResumeAt = Time.s_Time + w.m_Seconds;
                }
                return;
            }
            c.m_Done = true;
        }

        static bool Ready(Coroutine c, bool endOfFrame)
        {
            if (c.m_Wait is WaitForEndOfFrame)
            {
                return endOfFrame;
            }
            if (endOfFrame || Time.s_Frame <= c.m_YieldFrame)
            {
                return false;
            }
            switch (c.m_Wait)
            {
                case WaitForSeconds _: return Time.s_Time >= c.m_ResumeAt - 1e-6;
                case CustomYieldInstruction cy: return !cy.keepWaiting;
                case AsyncOperation op: return op.isDone;
                case Coroutine other: return other.m_Done;
                default: return true;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            int count = s_Coroutines.Count;
            for (int i = 0; i < count && i < s_Coroutines.Count; i++)
            {
                var c = s_Coroutines[i];
                if (!c.m_Done && c.m_Owner.m_Destroyed)
                {
                    c.m_Done = true;
                }
                if (!c.m_Done && Ready(c, endOfFrame))
                {
                    Advance(c);
                }
            }
            s_Coroutines.RemoveAll(c => c.m_Done);
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time, float rate)
        {
            var m = Messages.Method(owner.GetType(), methodName);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
                return;
            }
            s_Timers.Add(new Timer { Owner = owner, Name = methodName, Action = () => Messages.Call(owner, methodName), Due = Time.s_Time + time, Rate = rate });
        }

        // Runs an action after some game time, at the end of a frame when asked (Destroy).
        internal static void After(float seconds, Action action, bool endOfFrame)
        {
            var t = new Timer { Action = action, Due = Time.s_Time + seconds, Rate = -1 };
            (endOfFrame ? s_EndTimers : s_Timers).Add(t);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            s_Timers.RemoveAll(t => ReferenceEquals(t.Owner, owner) && (methodName == null || t.Name == methodName));
        }

        internal static bool IsInvoking(MonoBehaviour owner, string methodName)
        {
            return s_Timers.Exists(t => ReferenceEquals(t.Owner, owner) && (methodName == null || t.Name == methodName));
        }

        static void RunTimers(List<Timer> timers)
        {
            foreach (var t in timers.ToArray())
            {
                if (Time.s_Time + 1e-6 < t.Due || !timers.Contains(t))
                {
                    continue;
                }
                if (t.Rate > 0)
                {
                    t.Due += t.Rate;
                }
                else
                {
                    timers.Remove(t);
                }
                if (t.Owner is null || !t.Owner.m_Destroyed)
                {
                    try
                    {
                        t.Action();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
    }

    // Completions of work done on other threads (HTTP, sockets, files) run on the loop at the start of the next frame.
    public static class MainThread
    {
        static readonly ConcurrentQueue<Action> s_Queue = new ConcurrentQueue<Action>();

        public static void Post(Action a)
        {
            if (a != null)
            {
                s_Queue.Enqueue(a);
            }
        }

        internal static void Drain()
        {
            int n = s_Queue.Count;
            while (n-- > 0 && s_Queue.TryDequeue(out var a))
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }

    // The device's keys: Press gives one frame of Input.GetKeyDown (the `key NAME` command).
    public static class Keys
    {
        static readonly HashSet<KeyCode> s_Pending = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>();

        public static void Press(KeyCode key)
        {
            lock (s_Pending)
            {
                s_Pending.Add(key);
            }
        }

        internal static void BeginFrame()
        {
            lock (s_Pending)
            {
                s_Down.UnionWith(s_Pending);
                s_Pending.Clear();
            }
        }

        internal static void EndFrame()
        {
            s_Up.Clear();
            s_Up.UnionWith(s_Down);
            s_Down.Clear();
        }
    }

    // Stand-in settings: env READBOOK_<KEY> first, then Assets/StreamingAssets/standin.json.
    public static class Settings
    {
        static Dictionary<string, string> s_File;

        public static string Get(string key, string def)
        {
            var env = Environment.GetEnvironmentVariable("READBOOK_" + key) ?? Environment.GetEnvironmentVariable("READBOOK_" + key.ToUpperInvariant());
            if (env != null)
            {
                return env;
            }
            return File.TryGetValue(key, out var v) ? v : def;
        }

        static Dictionary<string, string> File
        {
            get
            {
                if (s_File == null)
                {
                    var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    var path = Path.Combine(StreamingAssets, "standin.json");
                    if (System.IO.File.Exists(path))
                    {
                        using (var doc = JsonDocument.Parse(System.IO.File.ReadAllText(path)))
                        {
                            foreach (var p in doc.RootElement.EnumerateObject())
                            {
                                d[p.Name] = p.Value.ValueKind == JsonValueKind.String ? p.Value.GetString() : p.Value.GetRawText();
                            }
                        }
                    }
                    s_File = d;
                }
                return s_File;
            }
        }

        // READBOOK_STREAMING_ASSETS, else the folder Assets/StreamingAssets found walking up from here or the program.
        internal static string StreamingAssets
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("READBOOK_STREAMING_ASSETS");
                if (!string.IsNullOrEmpty(env))
                {
                    return Path.GetFullPath(env);
                }
                foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                {
                    for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    {
                        var p = Path.Combine(dir.FullName, "Assets", "StreamingAssets");
                        if (Directory.Exists(p))
                        {
                            return p;
                        }
                    }
                }
                return Path.GetFullPath(Path.Combine("Assets", "StreamingAssets"));
            }
        }
    }

    // What device stand-ins were asked to do: one line "[device] ..." on stdout.
    public static class DeviceLog
    {
        static readonly object s_Lock = new object();

        public static void Write(string what)
        {
            lock (s_Lock)
            {
                Console.Out.WriteLine("[device] " + what);
                Console.Out.Flush();
            }
        }
    }
}
