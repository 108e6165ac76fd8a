// Stand-in for UnityEngine's Animator and AnimatorStateInfo: not Unity's code.
// There are no animation clips: every state lasts StateLength seconds.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // How long each state's animation lasts, in seconds.
        private const float StateLength = 0.5f;

        // Run-time state: a copy made by Instantiate starts afresh.
        [NonSerialized] private string stateName;
        [NonSerialized] private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] private readonly HashSet<string> triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
        }

        // With no state machine to consume it, the trigger stays set.
        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public void SetFloat(string name, float value)
        {
            floats[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo(StateLength);
        }
    }

    public struct AnimatorStateInfo
    {
        // The state's duration in seconds: code that waits this long sees the animation end.
        public float length { get; }

        public AnimatorStateInfo(float length)
        {
            this.length = length;
        }
    }
}
