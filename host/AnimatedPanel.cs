// Stands in for the show/hide animation clips of the scene's views and windows: an Animator's bool shows the content.
using UnityEngine;

/// <summary>
/// The view and window scripts show and hide their parts with <c>animator.SetBool(…)</c>; in Unity
/// their clips move the content in and out of the screen. Here the content's CanvasGroup follows
/// the bool, so a hidden part neither shows nor catches clicks, and its objects stay active.
/// </summary>
public class AnimatedPanel : MonoBehaviour {
    public Animator source;
    public string parameter = "showing"; // null: no parameter, anyOf alone decides
    public GameObject content;
    // When set, the content shows only while one of these bools is set too; the clip goes back to its
    // start (these bools cleared) when the parameter is cleared.
    public string[] anyOf;

    CanvasGroup group;

    void Start() {
        if (source == null) {
            source = GetComponent<Animator>();
        }
        if (content == null) {
            content = gameObject;
        }
        group = content.GetComponent<CanvasGroup>();
        if (group == null) {
            group = content.AddComponent<CanvasGroup>();
        }
        Apply();
    }

    void LateUpdate() {
        Apply();
    }

    void Apply() {
        if (group == null || source == null) {
            return;
        }
        bool show = parameter == null || source.GetBool(parameter);
        if (anyOf != null) {
            bool any = false;
            foreach (string name in anyOf) {
                any |= source.GetBool(name);
                if (!show) {
                    source.SetBool(name, false);
                }
            }
            show &= any;
        }
        group.alpha = show ? 1f : 0f;
        group.blocksRaycasts = show;
        group.interactable = show;
    }
}
