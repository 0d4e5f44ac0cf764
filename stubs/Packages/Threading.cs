// Stand-in for the UnityThreading package (UnityThreadHelper, tasks run on worker threads, the
// Channel type that the app derives from) and for CielaSpike's Thread Ninja Task (a coroutine whose parts after
// Ninja.JumpBack run on a worker thread until Ninja.JumpToUnity). Not those packages' code.
using System;
using System.Collections;

public static class UnityThreadHelper
{
    private static UnityThreading.TaskDistributor distributor;
    public static void EnsureHelper() { if (distributor == null) distributor = new UnityThreading.TaskDistributor(); }
    public static UnityThreading.TaskDistributor TaskDistributor { get { EnsureHelper(); return distributor; } }
}

namespace UnityThreading
{
    public class Task
    {
        protected System.Threading.Tasks.Task inner;
        private readonly Action action;
        protected Task() { }
        public Task(Action action) { this.action = action; }
        public static Task Create(Action action) { return new Task(action); }
        /// <summary>
        /// Runs the action on the .NET thread pool through Task.Run, not on the package's own
        /// worker threads.
        /// </summary>
        internal virtual Task Start() { inner = System.Threading.Tasks.Task.Run(action); return this; }
        public void Wait() { if (inner == null) Start(); inner.Wait(); }
    }

    public class Task<T> : Task
    {
        private readonly Func<T> function;
        public Task(Func<T> function) { this.function = function; }
        internal override Task Start() { inner = System.Threading.Tasks.Task.Run(function); return this; }
        public T Result { get { Wait(); return ((System.Threading.Tasks.Task<T>)inner).Result; } }
    }

    public class TaskDistributor
    {
        public Task Dispatch(Action action) { return Task.Create(action).Start(); }
        public Task<T> Dispatch<T>(Func<T> function) { return (Task<T>)new Task<T>(function).Start(); }
    }

    /// <summary>
    /// Has no members in this stub, unlike the package's Channel, which carries values between
    /// threads.
    /// </summary>
    public class Channel<T> { }
}

namespace CielaSpike
{
    public class Task : IEnumerator
    {
        private readonly IEnumerator routine;
        private System.Threading.Tasks.Task background;
        private bool onWorker, finished;

        public Task(IEnumerator routine) { this.routine = routine; }

        // The app's own markers (CielaSpike.Ninja's JumpBack and JumpToUnity).
        private static object Marker(string name)
        {
            foreach (var a in AppDomain.CurrentDomain.GetAssemblies())
            {
                var t = a.GetType("CielaSpike.Ninja");
                if (t != null) return t.GetField(name).GetValue(null);
            }
            return null;
        }
        private static readonly object JumpBack = Marker("JumpBack"), JumpToUnity = Marker("JumpToUnity");
        public object Current { get; private set; }
        public void Reset() { }

        public bool MoveNext()
        {
            if (background != null)
            {
                if (!background.IsCompleted) { Current = null; return true; }
                background = null;
                if (finished) return false;
            }
            if (onWorker)
            {
                background = System.Threading.Tasks.Task.Run(() =>
                {
                    while (true)
                    {
                        if (!routine.MoveNext()) { finished = true; return; }
                        if (routine.Current == JumpToUnity) { onWorker = false; return; }
                    }
                });
                Current = null;
                return true;
            }
            if (!routine.MoveNext()) return false;
            if (routine.Current == JumpBack) { onWorker = true; return MoveNext(); }
            Current = routine.Current == JumpToUnity ? null : routine.Current;
            return true;
        }
    }
}
