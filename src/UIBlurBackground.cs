using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The blurred picture of the game behind windows (ITakeBlurSnapshotHandler). No frame is
/// captured here: the snapshot is a blank, dimmed placeholder image that is shown.
/// </summary>
public class UIBlurBackground : GameViewBehaviour, ITakeBlurSnapshotHandler {

	public Image image;
	public Color placeholderColor = new Color(0.2f, 0.2f, 0.2f, 0.6f);

	protected override void Awake() {
		base.Awake();
		if (image == null) {
			image = GetComponent<Image>();
		}
	}

	public void OnTakeBlurSnapshot() {
		if (image != null) {
			image.sprite = null;
			image.color = placeholderColor;
			// A picture only: the windows' own backgrounds take the taps.
			image.raycastTarget = false;
			image.enabled = true;
		}
	}
}
