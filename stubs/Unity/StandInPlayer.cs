// Stand-in for the Unity player loop: Awake/OnEnable/Start/Update/OnDisable/OnDestroy messages,
// coroutines, animators, deferred Destroy and scene loads, frames paced at the target frame rate,
// and a queue of work handed back to the loop's thread. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public static class StandInPlayer
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        /// <summary>The objects at the top of the hierarchy, in load order.</summary>
        public static IReadOnlyList<GameObject> Roots { get { return roots; } }

        /// <summary>Destroys every object, DontDestroyOnLoad ones too, as a new start of the player.</summary>
        public static void Restart()
        {
            foreach (var go in roots.ToList()) DestroyTree(go);
            DestroyPending();
            SceneManagement.SceneManager.LoadSceneAsync(-1);
            Input.EndFrame();
            quit = false;
            errors.Clear();
        }
        internal static readonly List<Object> toDestroy = new List<Object>();
        private static readonly ConcurrentQueue<Action> mainThread = new ConcurrentQueue<Action>();
        private static readonly Stopwatch clock = Stopwatch.StartNew();
        private static double nextFrameAt;
        internal static int loading;
        /// <summary>Exceptions thrown by the app's messages and callbacks, as Unity logs them.</summary>
        public static readonly List<Exception> errors = new List<Exception>();
        public static bool quit;

        internal static void AddRoot(GameObject go) { if (!roots.Contains(go)) roots.Add(go); }

        /// <summary>Runs an action on the player loop's thread at the next frame.</summary>
        public static void Post(Action a) { mainThread.Enqueue(a); }

        /// <summary>Runs frames for the given time.</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds;
            do Frame(); while (Time.time < end - 1e-4f && !quit);
        }

        /// <summary>Runs frames until the condition holds or the time runs out; true if it held.</summary>
        public static bool RunUntil(Func<bool> condition, float seconds)
        {
            float end = Time.time + seconds;
            while (Time.time < end && !quit)
            {
                if (condition()) return true;
                Frame();
            }
            return condition();
        }

        /// <summary>
        /// Without a positive target the rate here is 30 frames a second, whereas Unity then runs
        /// at the platform's default rate.
        /// </summary>
        static int FrameRate { get { return Application.targetFrameRate > 0 ? Application.targetFrameRate : 30; } }

        public static void Frame()
        {
            // Time advances by exactly one frame's length each frame, however long the frame
            // really took, whereas Unity measures deltaTime.
            float dt = 1f / FrameRate;
            double now = clock.Elapsed.TotalSeconds;
            if (nextFrameAt > now) Thread.Sleep(TimeSpan.FromSeconds(nextFrameAt - now));
            nextFrameAt = Math.Max(now, nextFrameAt) + dt;

            while (mainThread.TryDequeue(out Action a)) Safe(a);
            var all = Behaviours();
            foreach (var mb in all)
                if (!mb.startCalled && mb.awoken && mb.isActiveAndEnabled && mb != null)
                {
                    mb.startCalled = true;
                    object r = Send(mb, "Start");
                    if (r is IEnumerator e) mb.StartCoroutine(e);
                }
            // Only Start and Update are sent here; Unity also sends FixedUpdate and LateUpdate.
            foreach (var mb in all)
                if (mb.startCalled && mb.isActiveAndEnabled && mb != null) Send(mb, "Update");
            foreach (var mb in all)
                foreach (var co in mb.coroutines.ToList())
                    if (mb.gameObject.activeInHierarchy && mb != null) co.Step();
            foreach (var anim in LiveObjects().SelectMany(g => g.GetComponents<Animator>()).ToList())
                Safe(anim.Evaluate);
            DestroyPending();
            SceneManagement.SceneManager.LoadPending();
            Time.time += dt;
            Time.deltaTime = dt;
            Input.EndFrame();
        }

        internal static List<MonoBehaviour> Behaviours()
        {
            return roots.ToList().SelectMany(r => r.Tree()).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
        }

        /// <summary>Every object of the loaded scenes that is active in the hierarchy.</summary>
        internal static List<GameObject> LiveObjects()
        {
            return roots.ToList().SelectMany(r => r.Tree()).Where(g => g.activeInHierarchy).ToList();
        }

        internal static void DestroyPending()
        {
            while (toDestroy.Count > 0)
            {
                var o = toDestroy[0];
                toDestroy.RemoveAt(0);
                if (o.destroyed) continue;
                if (o is GameObject go) DestroyTree(go);
                else if (o is Component c)
                {
                    // A single destroyed component gets OnDestroy with no OnDisable first here,
                    // whereas Unity sends OnDisable to an enabled component before OnDestroy.
                    if (c is MonoBehaviour mb) Kill(mb);
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
            }
        }

        internal static void DestroyTree(GameObject go)
        {
            if (go.activeInHierarchy) Deactivate(go);
            foreach (var g in go.Tree().ToList())
            {
                foreach (var mb in g.components.OfType<MonoBehaviour>().ToList()) Kill(mb);
                foreach (var c in g.components) c.destroyed = true;
                g.destroyed = true;
            }
            if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            roots.Remove(go);
        }

        static void Kill(MonoBehaviour mb)
        {
            mb.StopAllCoroutines();
            if (mb.awoken) Send(mb, "OnDestroy");
        }

        internal static void Activate(GameObject go)
        {
            if (loading > 0 || !go.InScene || !go.activeInHierarchy) return;
            foreach (var c in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (!go.activeInHierarchy) return;
                if (!c.awoken) { c.awoken = true; Send(c, "Awake"); }
                SyncEnabled(c);
            }
            foreach (var child in go.transform.children.ToList())
                if (child.gameObject.active) Activate(child.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (var g in go.Tree().ToList())
                foreach (var c in g.components.OfType<MonoBehaviour>().ToList())
                {
                    c.StopAllCoroutines();
                    SyncEnabled(c);
                }
        }

        internal static void SyncEnabled(MonoBehaviour c)
        {
            bool on = c.awoken && c.isActiveAndEnabled && !c.destroyed;
            if (on == c.enabledCalled) return;
            c.enabledCalled = on;
            Send(c, on ? "OnEnable" : "OnDisable");
        }

        /// <summary>Builds a scene: the objects made inside get their messages only once it is whole.</summary>
        public static void Build(Action builder)
        {
            loading++;
            var before = roots.ToList();
            try { builder(); }
            finally { loading--; }
            foreach (var go in roots.Except(before).ToList()) Activate(go);
        }

        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static object Send(object target, string message)
        {
            var key = (target.GetType(), message);
            if (!methods.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = target.GetType(); t != null && m == null; t = t.BaseType)
                    m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[key] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(target, null); }
            catch (TargetInvocationException e) { Report(e.InnerException); return null; }
        }

        internal static void Safe(Action a)
        {
            try { a(); }
            catch (Exception e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Console.Error.WriteLine(e);
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly IEnumerator root;
        private readonly MonoBehaviour owner;
        private readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        private float waitUntil = -1;
        private object waitingOn;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            root = routine;
            stack.Push(routine);
        }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal void Step()
        {
            if (done) return;
            if (waitUntil >= 0) { if (Time.time + 1e-4f < waitUntil) return; waitUntil = -1; }
            if (waitingOn is Coroutine c && !c.done) return;
            if (waitingOn is AsyncOperation op && !op.isDone) return;
            waitingOn = null;
            while (!done)
            {
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception e) { StandInPlayer.Report(e); Stop(); return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                object cur = stack.Peek().Current;
                if (cur is IEnumerator nested) { stack.Push(nested); continue; }
                if (cur is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                else if (cur is Coroutine || cur is AsyncOperation) waitingOn = cur;
                return;
            }
        }
    }

    public static class Time
    {
        /// <summary>
        /// Plain writable fields that the loop sets here; Unity's are read-only properties.
        /// </summary>
        public static float time, deltaTime;
    }
}
