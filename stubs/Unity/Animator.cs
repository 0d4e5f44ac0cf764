// Stand-in for Unity's Animator: parameters, Play, speed and a plain controller that the host
// gives (parameter values that lead to a state, and StateMachineBehaviours told when a state is
// left). States change on the frame's animation step, after Update. Not Unity's code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        public struct Transition { public string parameter; public object value; public string state; }
        public string defaultState = "Idle";
        public readonly List<Transition> transitions = new List<Transition>();
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();

        /// <summary>When the parameter takes the value, the animator enters the state.</summary>
        public RuntimeAnimatorController When(string parameter, object value, string state)
        {
            transitions.Add(new Transition { parameter = parameter, value = value, state = state });
            return this;
        }
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public bool IsName(string n) { return name == n; }
    }

    public class StateMachineBehaviour
    {
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1;
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        private readonly HashSet<int> changed = new HashSet<int>();
        private string state, pending;
        /// <summary>Stand-in only: where the last Play put the state's clip (0 to 1).</summary>
        public float normalizedTime;

        public bool isInitialized { get { return isActiveAndEnabled; } }
        /// <summary>Stand-in only: the state the animator is in.</summary>
        public string currentState { get { return pending ?? state ?? (runtimeAnimatorController != null ? runtimeAnimatorController.defaultState : null); } }

        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in name) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0)
        {
            pending = stateName;
            this.normalizedTime = normalizedTime;
        }

        public void SetBool(string name, bool value) { Set(StringToHash(name), value); }
        public void SetInteger(string name, int value) { Set(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Set(id, value); }
        public void SetTrigger(string name) { int id = StringToHash(name); parameters[id] = true; changed.Add(id); }

        private void Set(int id, object value)
        {
            if (parameters.TryGetValue(id, out object old) && Equals(old, value)) return;
            parameters[id] = value;
            changed.Add(id);
        }

        internal void Evaluate()
        {
            if (state == null) state = runtimeAnimatorController != null ? runtimeAnimatorController.defaultState : "Idle";
            string target = pending;
            pending = null;
            // A change of any parameter takes the first transition whose parameter has its value.
            if (runtimeAnimatorController != null && changed.Count > 0)
                foreach (var t in runtimeAnimatorController.transitions)
                    if (parameters.TryGetValue(StringToHash(t.parameter), out object v) && Equals(v, t.value)) { target = t.state; break; }
            changed.Clear();
            if (target == null || target == state) return;
            string left = state;
            state = target;
            if (runtimeAnimatorController != null)
                foreach (var b in runtimeAnimatorController.behaviours)
                    b.OnStateExit(this, new AnimatorStateInfo { name = left }, 0);
        }
    }
}
