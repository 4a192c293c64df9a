// Stands in for UnityEngine.Animator: keeps the parameters and the state it is told to play; animates nothing.
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class Animator : Behaviour {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;

        // The last state passed to Play, and the last trigger set (for tests).
        public string currentState { get; private set; } = "";
        public string lastTrigger { get; private set; }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }

        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return parameters.TryGetValue(name, out object v) && v is int i ? i : 0; }

        // A trigger stays set until reset (there is no state machine to consume it).
        public void SetTrigger(string name) { parameters[name] = true; lastTrigger = name; }
        public void ResetTrigger(string name) { parameters[name] = false; }

        public void Play(string stateName) { currentState = stateName; }
        public void Play(string stateName, int layer) { Play(stateName); }
    }
}
