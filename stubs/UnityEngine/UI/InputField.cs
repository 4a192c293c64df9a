// Stand-in for Unity's UI InputField (UnityEngine.UI): holds the typed text; setting a new text raises onValueChanged.
using UnityEngine.Events;

namespace UnityEngine.UI {
    public class InputField : Selectable {
        public class OnChangeEvent : UnityEvent<string> { }
        public class SubmitEvent : UnityEvent<string> { }

        private string m_Text = "";
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public string text {
            get { return m_Text; }
            set {
                string v = value ?? "";
                if (v == m_Text) return;
                m_Text = v;
                m_OnValueChanged.Invoke(m_Text);
            }
        }

        public OnChangeEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
        // Raised by whoever ends the editing (the scene or a test), with the final text.
        public SubmitEvent onEndEdit { get { return m_OnEndEdit; } set { m_OnEndEdit = value; } }
    }
}
