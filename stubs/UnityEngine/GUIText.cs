// Stands in for UnityEngine.GUIText (legacy on-screen text): keeps its text; draws nothing.
namespace UnityEngine {
    public class GUIText : Behaviour {
        public string text { get; set; } = "";
    }
}
