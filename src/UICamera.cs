using UnityEngine;

/// <summary>
/// Marks the camera that renders the UI canvas; GameViewBehaviour.uiCamera finds it.
/// </summary>
public class UICamera : MonoBehaviour {

	public Camera cam;

	void Awake() {
		if (cam == null) {
			cam = GetComponent<Camera>();
		}
	}
}
