// Stands in for UnityEngine.Coroutine / YieldInstruction / WaitForSeconds: a running iterator and what it waits for.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class YieldInstruction {
    }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int resumeFrame;        // resume no earlier than this frame
        internal float resumeTime;       // resume no earlier than this (scaled) time
        internal Coroutine waitingFor;   // resume when that coroutine ends
        internal WWW waitingForWWW;      // resume when the request is done

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready {
            get {
                if (Time.frameCount < resumeFrame || Time.time < resumeTime) return false;
                if (waitingFor != null && !waitingFor.done) return false;
                if (waitingForWWW != null && !waitingForWWW.isDone) return false;
                return true;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}
