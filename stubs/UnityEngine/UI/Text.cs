// Stand-in for Unity's UI Text (UnityEngine.UI): a label that keeps its string (nothing is drawn).
namespace UnityEngine.UI {
    public class Text : Graphic {
        private string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
