// Stands in for the Unity editor's scene and prefab authoring: small helpers the Init scene is built with.
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Building blocks of the Init scene: plain objects, UI elements laid out in pixels around their
/// parent's centre, labels, buttons, and prefabs (assets outside the scene).
/// </summary>
public static class SceneKit {

    public static GameObject Obj(string name, Transform parent = null) {
        GameObject go = new GameObject(name);
        if (parent != null) {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    public static GameObject Obj(string name, Transform parent, Vector3 localPosition) {
        GameObject go = Obj(name, parent);
        go.transform.localPosition = localPosition;
        return go;
    }

    public static T Add<T>(GameObject go) where T : Component {
        return go.AddComponent<T>();
    }

    // A UI element: pos is the centre's offset from the parent's centre, in pixels.
    public static GameObject UI(string name, Transform parent, Vector2 pos, Vector2 size) {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent, false);
        RectTransform rt = (RectTransform)go.transform;
        rt.sizeDelta = size;
        rt.anchoredPosition = pos;
        return go;
    }

    // A full-size UI panel without a graphic (a view root or a window's frame).
    public static GameObject Panel(string name, Transform parent) {
        return UI(name, parent, Vector2.zero, new Vector2(Screen.width, Screen.height));
    }

    // A plain image that does not catch clicks.
    public static Image Picture(string name, Transform parent, Vector2 pos, Vector2 size) {
        Image image = UI(name, parent, pos, size).AddComponent<Image>();
        image.raycastTarget = false;
        return image;
    }

    public static Text Label(string name, Transform parent, Vector2 pos, string text = "", float width = 200f) {
        Text label = UI(name, parent, pos, new Vector2(width, 30f)).AddComponent<Text>();
        label.text = text;
        label.raycastTarget = false;
        return label;
    }

    // A button with its image (what a click hits) and an optional click listener.
    public static Button Button(string name, Transform parent, Vector2 pos, Vector2 size, UnityAction onClick = null) {
        GameObject go = UI(name, parent, pos, size);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        if (onClick != null) {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    public static Toggle Toggle(string name, Transform parent, Vector2 pos, Vector2 size, UnityAction<bool> onChanged = null) {
        GameObject go = UI(name, parent, pos, size);
        go.AddComponent<Image>();
        Toggle toggle = go.AddComponent<Toggle>();
        if (onChanged != null) {
            toggle.onValueChanged.AddListener(onChanged);
        }
        return toggle;
    }

    // A root canvas drawn by the UI camera; a higher order is drawn on top.
    public static Canvas CanvasRoot(string name, Camera uiCamera, int sortingOrder) {
        GameObject go = new GameObject(name, typeof(RectTransform));
        RectTransform rt = (RectTransform)go.transform;
        rt.sizeDelta = new Vector2(Screen.width, Screen.height);
        rt.position = new Vector3(uiCamera.transform.position.x, uiCamera.transform.position.y, 0f);
        Canvas canvas = go.AddComponent<Canvas>();
        canvas.worldCamera = uiCamera;
        canvas.sortingOrder = sortingOrder;
        return canvas;
    }

    // ---- prefabs ----

    // Starts a prefab: an inactive root, so nothing added under it wakes up.
    public static GameObject BeginPrefab(string name) {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    public static GameObject BeginUIPrefab(string name, Vector2 size) {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        ((RectTransform)go.transform).sizeDelta = size;
        return go;
    }

    // Makes it an asset outside the scene (registered under "Prefabs/<name>"), active when instantiated.
    public static GameObject EndPrefab(GameObject go) {
        return EndPrefab(go, "Prefabs/" + go.name);
    }

    public static GameObject EndPrefab(GameObject go, string path) {
        Resources.Register(path, go);
        go.SetActive(true);
        return go;
    }
}
