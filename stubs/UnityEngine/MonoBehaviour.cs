// Stands in for UnityEngine.MonoBehaviour: a script component. The engine loop (Engine) finds its messages
// (Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy, ...) by name and runs its coroutines.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class MonoBehaviour : Behaviour {
        internal bool m_awakeCalled;    // Awake has been started
        internal bool m_awakeDone;      // Awake has returned
        internal bool m_onEnableCalled; // OnEnable sent and not yet matched by OnDisable
        internal bool m_started;
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) {
            if (routine == null) return null;
            if (ReferenceEquals(m_gameObject, null) || m_destroyed || !m_gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(this, routine);
            m_coroutines.Add(co);
            Engine.AdvanceCoroutine(co);
            return co;
        }

        public void StopAllCoroutines() {
            foreach (Coroutine co in m_coroutines) co.done = true;
            m_coroutines.Clear();
        }

    }
}
