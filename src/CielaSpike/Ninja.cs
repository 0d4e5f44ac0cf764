/*
 * Supplies two marker objects and extension methods that wrap an IEnumerator in a Task and start
 * that Task as a coroutine on a MonoBehaviour.
 */
using System.Collections;
using UnityEngine;

namespace CielaSpike
{
    public static class Ninja
    {
        public static readonly object JumpToUnity;
        public static readonly object JumpBack;

        /// <summary>
        /// Each marker is a distinct plain object, so it can only be recognised by reference
        /// equality.
        /// </summary>
        static Ninja()
        {
            JumpToUnity = new object();
            JumpBack = new object();
        }
    }

    public static class ThreadNinjaMonoBehaviourExtensions
    {
        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine, out Task task)
        {
            task = new Task(routine);
            // The Task itself is passed to StartCoroutine, so Unity steps the Task rather than the
            // raw routine.
            return behaviour.StartCoroutine(task);
        }

        public static Coroutine StartCoroutineAsync(this MonoBehaviour behaviour, IEnumerator routine)
        {
            Task task;
            return StartCoroutineAsync(behaviour, routine, out task);
        }
    }
}
