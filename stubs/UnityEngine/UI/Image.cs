// Stand-in for Unity's UI Image (UnityEngine.UI): keeps its sprite and fill amount (nothing is drawn).
namespace UnityEngine.UI {
    public class Image : Graphic {
        private Sprite m_Sprite;
        private float m_FillAmount = 1f;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

        // 0..1 (values outside are clamped).
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }

        // Would size the rectangle to the sprite's pixels; the stand-in's sprites are placeholders without pixels,
        // so the rectangle keeps the size the scene gave it.
        public void SetNativeSize() { }
    }
}
