// Stand-in for Unity's PointerInputModule (UnityEngine.EventSystems): keeps one PointerEventData per pointer and builds
// the mouse's state (position, raycast, button presses) each frame.
using System.Collections.Generic;

namespace UnityEngine.EventSystems {
    public abstract class PointerInputModule : BaseInputModule {
        public const int kMouseLeftId = -1;
        public const int kMouseRightId = -2;
        public const int kMouseMiddleId = -3;

        protected Dictionary<int, PointerEventData> m_PointerData = new Dictionary<int, PointerEventData>();

        private readonly MouseState m_MouseState = new MouseState();

        // The pointer's data; true when it was created now.
        protected bool GetPointerData(int id, out PointerEventData data, bool create) {
            if (!m_PointerData.TryGetValue(id, out data) && create) {
                data = new PointerEventData(eventSystem) { pointerId = id };
                m_PointerData.Add(id, data);
                return true;
            }
            return false;
        }

        // The three mouse buttons' data at the mouse position, with what the event system finds there.
        protected virtual MouseState GetMousePointerEventData(int id) {
            PointerEventData leftData;
            bool created = GetPointerData(kMouseLeftId, out leftData, true);
            leftData.Reset();
            Vector2 pos = Input.mousePosition;
            if (created) leftData.position = pos;
            // Unlike Unity, which sets the position to (-1, -1) and the delta to zero while the
            // cursor is locked, this stub always takes the mouse position and its change.
            leftData.delta = pos - leftData.position;
            leftData.position = pos;
            leftData.scrollDelta = Input.mouseScrollDelta;
            leftData.button = PointerEventData.InputButton.Left;
            if (eventSystem != null) eventSystem.RaycastAll(leftData, m_RaycastResultCache);
            leftData.pointerCurrentRaycast = FindFirstRaycast(m_RaycastResultCache);
            m_RaycastResultCache.Clear();

            PointerEventData rightData, middleData;
            GetPointerData(kMouseRightId, out rightData, true);
            CopyFromTo(leftData, rightData);
            rightData.button = PointerEventData.InputButton.Right;
            GetPointerData(kMouseMiddleId, out middleData, true);
            CopyFromTo(leftData, middleData);
            middleData.button = PointerEventData.InputButton.Middle;

            m_MouseState.SetButtonState(PointerEventData.InputButton.Left, StateForMouseButton(0), leftData);
            m_MouseState.SetButtonState(PointerEventData.InputButton.Right, StateForMouseButton(1), rightData);
            m_MouseState.SetButtonState(PointerEventData.InputButton.Middle, StateForMouseButton(2), middleData);
            return m_MouseState;
        }

        /// <summary>
        /// Unity's CopyFromTo also copies pointerEnter; this stub has no such field, so it copies
        /// only these four values.
        /// </summary>
        private static void CopyFromTo(PointerEventData from, PointerEventData to) {
            to.position = from.position;
            to.delta = from.delta;
            to.scrollDelta = from.scrollDelta;
            to.pointerCurrentRaycast = from.pointerCurrentRaycast;
        }

        // Whether the mouse button went down and/or up this frame.
        protected PointerEventData.FramePressState StateForMouseButton(int buttonId) {
            bool pressed = Input.GetMouseButtonDown(buttonId);
            bool released = Input.GetMouseButtonUp(buttonId);
            if (pressed && released) return PointerEventData.FramePressState.PressedAndReleased;
            if (pressed) return PointerEventData.FramePressState.Pressed;
            if (released) return PointerEventData.FramePressState.Released;
            return PointerEventData.FramePressState.NotChanged;
        }

        // Each mouse button's press state this frame and its pointer data.
        protected class MouseState {
            /// <summary>
            /// Unlike Unity's MouseState, which keeps a list of ButtonState entries read through
            /// GetButtonState, this stub keeps two dictionaries read by GetState and GetData; a
            /// button never set reads as NotChanged with null data.
            /// </summary>
            private readonly Dictionary<PointerEventData.InputButton, PointerEventData.FramePressState> m_States =
                new Dictionary<PointerEventData.InputButton, PointerEventData.FramePressState>();
            private readonly Dictionary<PointerEventData.InputButton, PointerEventData> m_Data =
                new Dictionary<PointerEventData.InputButton, PointerEventData>();

            public void SetButtonState(PointerEventData.InputButton button, PointerEventData.FramePressState stateForMouseButton, PointerEventData data) {
                m_States[button] = stateForMouseButton;
                m_Data[button] = data;
            }

            internal PointerEventData.FramePressState GetState(PointerEventData.InputButton button) {
                PointerEventData.FramePressState s;
                return m_States.TryGetValue(button, out s) ? s : PointerEventData.FramePressState.NotChanged;
            }

            internal PointerEventData GetData(PointerEventData.InputButton button) {
                PointerEventData d;
                return m_Data.TryGetValue(button, out d) ? d : null;
            }
        }
    }
}
