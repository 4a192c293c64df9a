using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Common base of the game's scripts: the current view, scene-wide events, dialogs, texts and
/// small UI helpers.
/// </summary>
public class GameViewBehaviour : MonoBehaviour {

	public static GameViewController.GameView currentGameView = GameViewController.GameView.None;

	private static readonly Color goldColor = new Color(1f, 0.82f, 0.2f);
	private static readonly Color manaColor = new Color(0.4f, 0.65f, 1f);

	private static int nextDialogWindowId = 1;
	private static UICamera cachedUICamera;

	private Animator ownAnimator;

	// The object's own Animator; subclasses may point it elsewhere.
	public Animator animator {
		get {
			if (ownAnimator == null) {
				ownAnimator = GetComponent<Animator>();
			}
			return ownAnimator;
		}
		set { ownAnimator = value; }
	}

	// The camera of the UI canvas; when the scene has none, the main camera serves.
	public static UICamera uiCamera {
		get {
			if (cachedUICamera == null) {
				cachedUICamera = FindObjectOfType<UICamera>();
			}
			if (cachedUICamera == null && Camera.main != null) {
				cachedUICamera = Camera.main.gameObject.AddComponent<UICamera>();
				cachedUICamera.cam = Camera.main;
			}
			return cachedUICamera;
		}
	}

	public static GameViewData gameViewData {
		get { return GameViewData.GetSingleton(); }
	}

	protected virtual void Awake() {
		ownAnimator = GetComponent<Animator>();
	}

	// Hook for subclasses that release what they registered.
	protected virtual void OnDestroy() {
	}

	#region views

	public void RequestGameView(GameViewController.GameView view, GameViewController.GameViewChangeSource source) {
		GameViewController.ChangeGameView(view, source);
	}

	#endregion

	#region events

	// Calls every live, enabled component in the scene that implements T.
	public static void BroadcastToAllGameObjectsWithInterface<T>(Action<T, bool> callback) where T : IEventSystemHandler {
		foreach (UnityEngine.Object found in FindObjectsOfType(typeof(T))) {
			CallIfLive(found, callback);
		}
	}

	// Calls every live, enabled component under root (root included) that implements T.
	public void BroadcastToHierarchy<T>(GameObject root, Action<T, bool> callback) where T : IEventSystemHandler {
		if (root == null) {
			return;
		}
		foreach (T found in root.GetComponentsInChildren<T>()) {
			CallIfLive(found as UnityEngine.Object, callback);
		}
	}

	public static List<GameObject> GetAllGameObjectsWithInterface<T>() where T : IEventSystemHandler {
		List<GameObject> gameObjects = new List<GameObject>();
		foreach (UnityEngine.Object found in FindObjectsOfType(typeof(T))) {
			Component component = found as Component;
			if (component != null && !gameObjects.Contains(component.gameObject)) {
				gameObjects.Add(component.gameObject);
			}
		}
		return gameObjects;
	}

	private static void CallIfLive<T>(UnityEngine.Object found, Action<T, bool> callback) {
		// An earlier handler may have destroyed or disabled this one.
		if (found == null || !(found is T)) {
			return;
		}
		Behaviour behaviour = found as Behaviour;
		if (behaviour != null && (!behaviour.enabled || !behaviour.gameObject.activeInHierarchy)) {
			return;
		}
		// As with ExecuteEvents, a failing handler is logged and the others still hear the event.
		try {
			callback((T)(object)found, true);
		} catch (Exception e) {
			Debug.LogException(e);
		}
	}

	public static void PlayWorldSoundEvent(string key, Vector3 position, float volume) {
		BroadcastToAllGameObjectsWithInterface<IPlaySoundHandler>((x, y) => {
			x.OnPlayWorldSoundEvent(key, position, volume);
		});
	}

	#endregion

	#region timing

	public void DelayThenDo(float seconds, Action action) {
		StartCoroutine(DelayThenDoRoutine(seconds, action));
	}

	private IEnumerator DelayThenDoRoutine(float seconds, Action action) {
		yield return new WaitForSeconds(seconds);
		action();
	}

	// "1d 2h", "1h 2m", "3m 4s" or "5s"; with allUnits every unit from the largest down.
	public static string FormatTime(int seconds, bool allUnits) {
		if (seconds < 0) {
			seconds = 0;
		}
		int[] amounts = { seconds / 86400, seconds / 3600 % 24, seconds / 60 % 60, seconds % 60 };
		string[] units = { "d", "h", "m", "s" };

		int first = 0;
		while (first < amounts.Length - 1 && amounts[first] == 0) {
			first++;
		}
		int last = allUnits ? amounts.Length - 1 : Mathf.Min(first + 1, amounts.Length - 1);

		List<string> parts = new List<string>();
		for (int i = first; i <= last; i++) {
			parts.Add(amounts[i] + units[i]);
		}
		return string.Join(" ", parts.ToArray());
	}

	#endregion

	#region texts and dialogs

	public string GetLocalizedText(string key) {
		return LanguageController.GetText(key);
	}

	public int ShowDialogWindow(string text, List<DialogButton> buttons, bool cancellable = true, Action<string> inputCallback = null) {
		int windowId = nextDialogWindowId++;
		BroadcastToAllGameObjectsWithInterface<IDialogWindowHandler>((x, y) => {
			x.OnDialogWindowShown(windowId, text, buttons, cancellable, inputCallback);
		});
		return windowId;
	}

	public void HideDialogWindow(int windowId) {
		BroadcastToAllGameObjectsWithInterface<IDialogWindowHandler>((x, y) => {
			x.OnDialogWindowHidden(windowId);
		});
	}

	public void DyeToGold(Text text) {
		text.color = goldColor;
	}

	public void DyeToMana(Text text) {
		text.color = manaColor;
	}

	#endregion

	#region placement

	// Puts a UI element over a world object: offsets in screen pixels, and a scale that follows the
	// main camera's zoom (100 pixels per world unit is scale 1), clamped to minScale..maxScale.
	public void AnchorUIElementToWorldSpace(Transform uiElement, Transform worldObject, float screenOffsetX, float screenOffsetY, float minScale, float maxScale) {
		Camera worldCamera = Camera.main;
		if (worldCamera == null || uiElement == null || worldObject == null) {
			return;
		}

		Vector3 screenPoint = worldCamera.WorldToScreenPoint(worldObject.position);
		screenPoint.x += screenOffsetX;
		screenPoint.y += screenOffsetY;

		UICamera ui = uiCamera;
		Vector3 position = (ui != null && ui.cam != null && ui.cam != worldCamera) ? ui.cam.ScreenToWorldPoint(screenPoint) : screenPoint;
		position.z = uiElement.position.z;
		uiElement.position = position;

		float pixelsPerUnit = Screen.height / (2f * worldCamera.orthographicSize);
		float scale = Mathf.Clamp(pixelsPerUnit / 100f, minScale, maxScale);
		uiElement.localScale = new Vector3(scale, scale, 1f);
	}

	#endregion
}
