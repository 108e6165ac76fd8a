// Stand-in for UnityEngine's Animator and AnimatorStateInfo: not Unity's code.
// There are no animation clips: every state lasts stateLength seconds and then counts as ended.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // Stand-in only: how long each state's animation lasts, in seconds at speed 1.
        public float stateLength = 0.5f;

        // Run-time state: a copy made by Instantiate starts afresh.
        [NonSerialized] private string stateName;
        [NonSerialized] private float stateTime;
        [NonSerialized] private float lastUpdateTime;
        [NonSerialized] private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [NonSerialized] private readonly HashSet<string> triggers = new HashSet<string>();

        public float speed { get; set; } = 1f;

        public void Play(string stateName)
        {
            Play(stateName, -1, 0f);
        }

        // Starts the state at normalizedTime (0 = its start).
        public void Play(string stateName, int layer, float normalizedTime)
        {
            this.stateName = stateName;
            stateTime = normalizedTime * stateLength;
            lastUpdateTime = Time.time;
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
            // The state's clock runs with game time scaled by speed since the last read or Play.
            stateTime += (Time.time - lastUpdateTime) * speed;
            lastUpdateTime = Time.time;
            return new AnimatorStateInfo(stateLength, stateLength > 0f ? stateTime / stateLength : 1f);
        }
    }

    public struct AnimatorStateInfo
    {
        // The state's duration in seconds.
        public float length { get; }

        // Time into the state in loops: 1 or more once the animation has come to its end.
        public float normalizedTime { get; }

        public AnimatorStateInfo(float length, float normalizedTime)
        {
            this.length = length;
            this.normalizedTime = normalizedTime;
        }
    }
}
