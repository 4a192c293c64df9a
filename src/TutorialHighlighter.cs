using UnityEngine;

/// <summary>
/// Points at the tutorial's highlight targets (ITutorialHighlightHandler): its marker follows the
/// TutorialHighlightTarget of the line's id until the line is hidden.
/// </summary>
public class TutorialHighlighter : GameViewBehaviour, ITutorialHighlightHandler, IDisplayTutorialDialogHandler {

	// The marker shown over the target (an arrow or ring on the UI canvas).
	public RectTransform marker;
	public float screenOffsetX = 0f;
	public float screenOffsetY = 60f;

	private TutorialHighlightTarget target;

	protected override void Awake() {
		base.Awake();
		// A pointer only: taps go through it to what it points at.
		if (marker != null) {
			foreach (UnityEngine.UI.Graphic graphic in marker.GetComponentsInChildren<UnityEngine.UI.Graphic>(true)) {
				graphic.raycastTarget = false;
			}
		}
		SetMarkerVisible(false);
	}

	public void OnTutorialHighlightTarget(string highlightId) {
		// GetTarget needs at least one target to have woken.
		target = FindObjectOfType<TutorialHighlightTarget>() != null ? TutorialHighlightTarget.GetTarget(highlightId) : null;
		if (target == null) {
			Debug.LogWarning("Nothing to highlight for " + highlightId);
			SetMarkerVisible(false);
			return;
		}
		if (target.animator != null) {
			target.animator.SetTrigger("highlight");
		}
		SetMarkerVisible(true);
		FollowTarget();
	}

	public void OnDisplayTutorialDialog(TutorialDialogController.TutorialCharacter character, string dialogKey, bool blockInteraction,
	                                    bool requireTaskCompletionToContinue, bool keepBlockingAfterLine, bool displayOnTopLeft, bool displayOnBottomRight) {
	}

	public void OnHideTutorialDialog() {
		target = null;
		SetMarkerVisible(false);
	}

	void LateUpdate() {
		if (target == null) {
			if (marker != null && marker.gameObject.activeSelf) {
				SetMarkerVisible(false);
			}
			return;
		}
		FollowTarget();
	}

	private void FollowTarget() {
		if (marker == null) {
			return;
		}
		if (target.transform is RectTransform) {
			// A UI target: the marker sits on it, lifted by the offset.
			marker.position = target.transform.position;
			marker.localPosition += new Vector3(screenOffsetX, screenOffsetY, 0);
		} else {
			AnchorUIElementToWorldSpace(marker, target.transform, screenOffsetX, screenOffsetY, 1f, 1f);
		}
	}

	private void SetMarkerVisible(bool visible) {
		if (marker != null && marker.gameObject != gameObject) {
			marker.gameObject.SetActive(visible);
		}
	}
}
