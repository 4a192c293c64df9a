using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

/// <summary>
/// The tutorial's speech bubble (IDisplayTutorialDialogHandler): shows a line with its character,
/// blocks the game behind it when asked, and, for a tap-to-advance line, completes the line when
/// the bubble is tapped. Lines wait while the player is on the start or register screen, unless
/// the tutorial is asking for the username there.
/// </summary>
public class TutorialDialogController : GameViewBehaviour, IDisplayTutorialDialogHandler, IViewTransitionHandler {

	public enum TutorialCharacter {
		Advisor,
		King,
		Enemy
	}

	[System.Serializable]
	public class CharacterPortrait {
		public TutorialCharacter character;
		public Sprite sprite;
	}

	public GameObject dialogRoot;
	public RectTransform bubble;
	public Text dialogText;
	public Button speechBubbleButton;
	public Image characterImage;
	public Text characterName;
	public List<CharacterPortrait> portraits = new List<CharacterPortrait>();
	// Shown on lines that a tap finishes.
	public GameObject tapToContinueIcon;
	// Full-screen graphic behind the bubble that takes the taps meant for the game.
	public GameObject interactionBlocker;

	public Vector3 defaultPosition = new Vector3(0, -150, 0);
	public Vector3 topLeftPosition = new Vector3(-250, 200, 0);
	public Vector3 bottomRightPosition = new Vector3(250, -200, 0);

	private bool lineShowing;
	private bool tapToAdvance;
	private bool keepBlocking;

	private bool linePending;
	private TutorialCharacter pendingCharacter;
	private string pendingKey;
	private bool pendingBlock, pendingTapToAdvance, pendingKeepBlocking, pendingTopLeft, pendingBottomRight;

	protected override void Awake() {
		base.Awake();
		if (speechBubbleButton != null) {
			speechBubbleButton.gameObject.name = "tutorial speech bubble button";
			speechBubbleButton.onClick.AddListener(OnSpeechBubbleClicked);
		}
		SetVisible(false);
		SetBlocking(false);
	}

	public void OnDisplayTutorialDialog(TutorialCharacter character, string dialogKey, bool blockInteraction, bool requireTaskCompletionToContinue,
	                                    bool keepBlockingAfterLine, bool displayOnTopLeft, bool displayOnBottomRight) {
		pendingCharacter = character;
		pendingKey = dialogKey;
		pendingBlock = blockInteraction;
		pendingTapToAdvance = !requireTaskCompletionToContinue;
		pendingKeepBlocking = keepBlockingAfterLine;
		pendingTopLeft = displayOnTopLeft;
		pendingBottomRight = displayOnBottomRight;
		linePending = true;

		if (CanShowInView(currentGameView)) {
			ShowPendingLine();
		}
	}

	public void OnHideTutorialDialog() {
		linePending = false;
		lineShowing = false;
		SetVisible(false);
		SetBlocking(keepBlocking);
	}

	public void OnHideViewUI(GameViewController.GameView view, GameViewController.GameView nextView, bool showTransitionUI) {
	}

	public void OnDisplayNewUI(GameViewController.GameView view, GameViewController.GameView oldView, bool showTransitionUI) {
		if (!CanShowInView(view)) {
			// The line comes back when a castle view is entered.
			if (lineShowing) {
				linePending = true;
				lineShowing = false;
				SetVisible(false);
				SetBlocking(false);
			}
		} else if (linePending) {
			ShowPendingLine();
		}
	}

	// Called by the speech bubble's button.
	public void OnSpeechBubbleClicked() {
		if (!lineShowing || !tapToAdvance) {
			return;
		}
		// One tap completes one line.
		lineShowing = false;
		BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => {
			x.OnTutorialObjectiveCompleted();
		});
	}

	private bool CanShowInView(GameViewController.GameView view) {
		if (view == GameViewController.GameView.None || view == GameViewController.GameView.Start) {
			return false;
		}
		if (view == GameViewController.GameView.Register) {
			return TutorialManager.tutorialState == TutorialManager.TutorialState.SelectUsername;
		}
		return true;
	}

	private void ShowPendingLine() {
		linePending = false;
		lineShowing = true;
		tapToAdvance = pendingTapToAdvance;
		keepBlocking = pendingKeepBlocking;

		if (dialogText != null) {
			dialogText.text = GetLocalizedText(pendingKey);
		}
		if (characterName != null) {
			characterName.text = GetLocalizedText("tutorial.character." + pendingCharacter.ToString().ToLower());
		}
		if (characterImage != null) {
			CharacterPortrait portrait = portraits.Find(x => x.character == pendingCharacter);
			characterImage.sprite = portrait != null ? portrait.sprite : null;
		}
		if (tapToContinueIcon != null) {
			tapToContinueIcon.SetActive(tapToAdvance);
		}

		Transform placed = bubble != null ? bubble : (dialogRoot != null ? dialogRoot.transform : transform);
		if (pendingTopLeft) {
			placed.localPosition = topLeftPosition;
		} else if (pendingBottomRight) {
			placed.localPosition = bottomRightPosition;
		} else {
			placed.localPosition = defaultPosition;
		}

		SetBlocking(pendingBlock);
		SetVisible(true);
	}

	private void SetVisible(bool visible) {
		// The root is a child: this object stays active to hear the tutorial.
		if (dialogRoot != null && dialogRoot != gameObject) {
			dialogRoot.SetActive(visible);
		}
		if (animator != null) {
			animator.SetBool("showing", visible);
		}
	}

	private void SetBlocking(bool blocking) {
		if (interactionBlocker != null) {
			interactionBlocker.SetActive(blocking);
		}
	}
}
