// Stands in for UnityEngine.Animator: keeps the parameters it is given; animates nothing.
using System.Collections.Generic;

namespace UnityEngine {
    public sealed class Animator : Behaviour {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        // The last trigger set (for tests).
        public string lastTrigger { get; private set; }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return parameters.TryGetValue(name, out object v) && v is bool b && b; }

        public void SetFloat(string name, float value) { parameters[name] = value; }
        public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) && v is float f ? f : 0f; }

        // A trigger stays set (there is no state machine to consume it).
        public void SetTrigger(string name) { parameters[name] = true; lastTrigger = name; }
    }
}
