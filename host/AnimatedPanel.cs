// Stands in for the show/hide animation clips of the scene's windows: the Animator's bool switches the window's content.
using UnityEngine;

/// <summary>
/// The window scripts show and hide themselves with <c>animator.SetBool("showing", …)</c>; in
/// Unity their clips move the content in and out of the screen. Here the content object is
/// switched on while the bool is set, so a hidden window neither shows nor catches clicks.
/// </summary>
public class AnimatedPanel : MonoBehaviour {
    public Animator source;
    public string parameter = "showing";
    public GameObject content;
    // The bool's value when nothing has set it yet.
    public bool shownAtStart;

    void Awake() {
        if (source == null) {
            source = GetComponent<Animator>();
        }
        if (shownAtStart && source != null) {
            source.SetBool(parameter, true);
        }
        Apply();
    }

    void LateUpdate() {
        Apply();
    }

    void Apply() {
        if (source == null || content == null) {
            return;
        }
        bool show = source.GetBool(parameter);
        if (content.activeSelf != show) {
            content.SetActive(show);
        }
    }
}
