// Stand-in of the game engine (UnityEngine): the Animator, standing in for the animator controller and
// its clips too. It keeps its parameters and writes each change to the log; the host gives it states,
// each entered when a trigger of its name is set or a bool of its name turns true, lasting a given
// time, sending its animation events to the scripts on its object and calling its state behaviours on
// enter and on exit.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
    }

    public class ScriptableObject : Object
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>
    /// A state of the stand-in animator: its length in seconds, its animation events (a method
    /// name at a time) and its behaviours.
    /// </summary>
    public class AnimatorState
    {
        public string name;
        public float length;
        public readonly List<(float time, string method)> events = new List<(float, string)>();
        public readonly List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly HashSet<string> triggers = new HashSet<string>();
        readonly Dictionary<string, AnimatorState> states = new Dictionary<string, AnimatorState>();
        AnimatorState current;
        float stateTime;
        int nextEvent;

        public string CurrentState => current?.name;

        /// <summary>
        /// Host side: adds a state with its length and its events, each "time:Method".
        /// </summary>
        public AnimatorState AddState(string stateName, float length, params (float time, string method)[] events)
        {
            var state = new AnimatorState { name = stateName, length = length };
            state.events.AddRange(events.OrderBy(e => e.time));
            states[stateName] = state;
            return state;
        }

        public void SetTrigger(string param)
        {
            Host.Log($"Animator {name}: trigger {param}");
            if (states.TryGetValue(param, out var state)) EnterState(state.name);
            else triggers.Add(param);
        }

        public void ResetTrigger(string param)
        {
            Host.Log($"Animator {name}: reset {param}");
            triggers.Remove(param);
        }

        public void SetBool(string param, bool value)
        {
            Host.Log($"Animator {name}: {param} = {value}");
            bool was = GetBool(param);
            bools[param] = value;
            if (value && !was && states.ContainsKey(param)) EnterState(param);
        }

        public bool GetBool(string param) => bools.TryGetValue(param, out var v) && v;

        /// <summary>
        /// Host side: enters a state by hand, leaving the current one.
        /// </summary>
        public void EnterState(string stateName)
        {
            ExitState();
            current = states[stateName];
            stateTime = 0;
            nextEvent = 0;
            triggers.Remove(stateName);
            foreach (var b in current.behaviours) b.OnStateEnter(this, new AnimatorStateInfo(), 0);
        }

        /// <summary>
        /// Host side: leaves the current state, if any.
        /// </summary>
        public void ExitState()
        {
            var leaving = current;
            current = null;
            if (leaving == null) return;
            foreach (var b in leaving.behaviours) b.OnStateExit(this, new AnimatorStateInfo(), 0);
        }

        internal override void EngineUpdate()
        {
            if (current == null) return;
            var state = current;
            stateTime += Time.deltaTime;
            while (current == state && nextEvent < state.events.Count && state.events[nextEvent].time <= stateTime)
            {
                Host.Send(gameObject, state.events[nextEvent++].method);
            }
            if (current == state && stateTime >= state.length) ExitState();
        }
    }
}
