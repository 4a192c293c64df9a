/*
 * Fills one unit slot of the training window and passes taps to a stored callback. Until SetUnit
 * runs, onTrain is null and a tap does nothing. Awake registers OnClick with the button once.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

/// <summary>
/// One unit of the training window: its name, mana cost and training time; tapping trains it.
/// </summary>
public class UITrainUnitButton : GameViewBehaviour {

	public Button button;
	public Text unitName;
	public Text costLabel;
	public Text timeLabel;

	private AerialLauncher.AmmoType ammoType;
	private Action<AerialLauncher.AmmoType> onTrain;

	public AerialLauncher.AmmoType unitType {
		get { return ammoType; }
	}

	protected override void Awake() {
		base.Awake();
		if (button == null) {
			button = GetComponent<Button>();
		}
		button.onClick.AddListener(OnClick);
	}

	public void SetUnit(AerialLauncher.AmmoType ammoType, int cost, int trainingSeconds, bool canTrain, Action<AerialLauncher.AmmoType> onTrain) {
		this.ammoType = ammoType;
		this.onTrain = onTrain;
		// The unit's enum name is lowercased into the key, so each unit type needs its own
		// localized text entry.
		unitName.text = GetLocalizedText("unit." + ammoType.ToString().ToLower() + ".name");
		costLabel.text = "" + cost;
		DyeToMana(costLabel);
		timeLabel.text = FormatTime(trainingSeconds, false);
		// When canTrain is false the button is not interactable, so taps never reach OnClick.
		button.interactable = canTrain;
	}

	public void OnClick() {
		if (onTrain != null) {
			onTrain(ammoType);
		}
	}
}
