// Stand-in for UnityEngine.Animator, AnimatorStateInfo, AnimationClip and StateMachineBehaviour (Unity is
// not available here): no controller asset; the animator holds its parameters and the current state (layer 0
// only), and the host declares states, their clips and behaviours with AddState.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class AnimationClip : Object
    {
        public AnimationClip() { }
        /// <summary>Makes a clip of the given length (Unity computes it from the clip's curves).</summary>
        public AnimationClip(string name, float length) { this.name = name; this.length = Math.Max(0f, length); }

        public float length { get; private set; }
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        readonly float stateLength;

        internal AnimatorStateInfo(string state, float length) { this.state = state; stateLength = length; }

        /// <summary>Matches the state's name or its "Base Layer." path.</summary>
        public bool IsName(string name) { return state != null && (name == state || name == "Base Layer." + state); }
        /// <summary>Length in seconds of the state's clip; 0 when it has none.</summary>
        public float length { get { return stateLength; } }
    }

    /// <summary>Base of behaviours the host attaches to an animator's states (Unity keeps them in the controller).</summary>
    public abstract class StateMachineBehaviour : ScriptableObject
    {
        /// <summary>Called when the animator leaves the state the behaviour is attached to.</summary>
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    /// <summary>
    /// With no states declared, Play accepts any state name; once states are declared, the first is the
    /// default (current) state, Play of an unknown name only warns, and Play of another state calls
    /// OnStateExit on the behaviours of the state being left. A state whose clip has played to its end goes
    /// back to the first state (an exit-time transition). Triggers stay set until ResetTrigger, as no
    /// transition consumes them; GetBool reads bools and triggers.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        sealed class State
        {
            public string name;
            public AnimationClip motion;
            public StateMachineBehaviour[] behaviours = new StateMachineBehaviour[0];
        }

        Dictionary<string, bool> flags = new Dictionary<string, bool>();
        List<State> states = new List<State>();
        State current;
        float stateTime;

        /// <summary>Declares a state with its clip (may be null) and behaviours (not a Unity member).</summary>
        public void AddState(string stateName, AnimationClip motion, params StateMachineBehaviour[] behaviours)
        {
            var s = new State { name = stateName, motion = motion, behaviours = behaviours ?? new StateMachineBehaviour[0] };
            states.RemoveAll(x => x.name == stateName);
            states.Add(s);
            if (current == null || current.name == stateName) current = s;
        }

        public void SetBool(string name, bool value) { flags[name] = value; }
        public bool GetBool(string name) { return flags.TryGetValue(name, out var v) && v; }
        public void SetTrigger(string name) { flags[name] = true; }
        public void ResetTrigger(string name) { flags[name] = false; }
        readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        public void SetInteger(string name, int value) { integers[name] = value; }
        public int GetInteger(string name) { return integers.TryGetValue(name, out var v) ? v : 0; }

        public void Play(string stateName)
        {
            var next = states.Find(s => s.name == stateName);
            if (next == null)
            {
                if (states.Count > 0) { Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName); return; }
                next = new State { name = stateName };
            }
            if (current != null && current.name == stateName) return;
            var left = current;
            current = next;
            stateTime = 0f;
            if (left == null) return;
            foreach (var b in left.behaviours)
            {
                try { b.OnStateExit(this, Info(left), 0); }
                catch (Exception ex) { Debug.LogException(ex); }
            }
        }

        internal override void EngineFrame(float deltaTime)
        {
            if (!enabled || current == null || current.motion == null) return;
            stateTime += deltaTime;
            if (stateTime >= current.motion.length) Play(states[0].name);
        }

        /// <summary>Leaves recorder playback mode; the stand-in never enters it (StartPlayback is not used), so nothing changes.</summary>
        public void StopPlayback() { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (layerIndex != 0) { Debug.LogError("Invalid Layer Index '" + layerIndex + "'"); return default(AnimatorStateInfo); }
            return current == null ? default(AnimatorStateInfo) : Info(current);
        }

        static AnimatorStateInfo Info(State s) { return new AnimatorStateInfo(s.name, s.motion != null ? s.motion.length : 0f); }

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            flags = new Dictionary<string, bool>();
            states = new List<State>(states);
            current = states.Count > 0 ? states[0] : null;
            stateTime = 0f;
        }
    }
}
