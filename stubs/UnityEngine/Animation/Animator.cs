// Stand-in for the Unity engine (UnityEngine): Animator and AnimatorStateInfo. Keeps its parameters (triggers,
// bools), speed and the state asked to play per layer; no animation is played, so time does not advance.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly HashSet<string> _triggers = new HashSet<string>();
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        private readonly Dictionary<int, AnimatorStateInfo> _states = new Dictionary<int, AnimatorStateInfo>();

        public float speed = 1f;

        public void SetTrigger(string name)
        {
            _triggers.Add(name);
        }

        public void ResetTrigger(string name)
        {
            _triggers.Remove(name);
        }

        public void SetBool(string name, bool value)
        {
            _bools[name] = value;
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            _states[layer] = new AnimatorStateInfo(stateName, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            AnimatorStateInfo info;
            // A layer never passed to Play gives a default state with normalizedTime 0, while the
            // engine reports the layer's real current state.
            return _states.TryGetValue(layerIndex, out info) ? info : default(AnimatorStateInfo);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly string _stateName;
        private readonly float _normalizedTime;

        internal AnimatorStateInfo(string stateName, float normalizedTime)
        {
            _stateName = stateName;
            _normalizedTime = normalizedTime;
        }

        public float normalizedTime
        {
            get { return _normalizedTime; }
        }
    }
}
