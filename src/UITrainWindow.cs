using UnityEngine;
using UnityEngine.UI;

using System.Collections.Generic;

/// <summary>
/// The training window of a room with a TroopTrainer (IShowTrainWindowHandler): a button per unit
/// the trainer allows, and its queue, refreshed when a unit is queued, trained or dequeued.
/// </summary>
public class UITrainWindow : GameViewBehaviour, IShowTrainWindowHandler, ITrainUnitHandler {

	public GameObject windowRoot;
	public Text title;
	public Text capacityLabel;
	public Text queueTimeLabel;
	public Text problemLabel;
	public Button closeButton;
	// Slots for the units; more are copied from the first when a trainer allows more.
	public List<UITrainUnitButton> unitButtons = new List<UITrainUnitButton>();
	public List<UIQueueUnit> queueUnits = new List<UIQueueUnit>();

	private BuildingPiece currentBuilding;
	private TroopTrainer trainer;
	private int shownQueueCount = -1;

	public bool isShowing {
		get { return trainer != null; }
	}

	protected override void Awake() {
		base.Awake();
		if (closeButton != null) {
			closeButton.onClick.AddListener(Hide);
		}
		SetVisible(false);
	}

	public void OnShowTrainWindow(BuildingPiece piece) {
		TroopTrainer pieceTrainer = piece != null ? piece.GetComponent<TroopTrainer>() : null;
		if (pieceTrainer == null) {
			return;
		}
		currentBuilding = piece;
		trainer = pieceTrainer;

		if (title != null) {
			title.text = GetLocalizedText("building." + piece.type.ToString().ToLower() + ".name");
		}
		SetVisible(true);
		BroadcastToAllGameObjectsWithInterface<ITakeBlurSnapshotHandler>((x, y) => {
			x.OnTakeBlurSnapshot();
		});
		Refresh();
	}

	public void OnUnitQueued(AerialLauncher.AmmoType type) {
		// The tutorial's training step is done once a unit is queued.
		if (TutorialManager.tutorialState == TutorialManager.TutorialState.TrainWhelps) {
			BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => x.OnTutorialObjectiveCompleted());
		}
		if (trainer != null) {
			Refresh();
		}
	}

	// Called by the close button.
	public void Hide() {
		currentBuilding = null;
		trainer = null;
		SetVisible(false);
	}

	public void Train(AerialLauncher.AmmoType type) {
		if (trainer != null) {
			trainer.Train(type);
		}
	}

	void Update() {
		if (trainer == null) {
			if (currentBuilding != null) {
				Hide();
			}
			return;
		}
		// Training and dequeuing change the queue without an event.
		if (trainer.trainingQueue.Count != shownQueueCount) {
			Refresh();
		}
		if (queueTimeLabel != null) {
			queueTimeLabel.text = trainer.trainingQueue.Count > 0 ? FormatTime(Mathf.RoundToInt((float)trainer.GetTimeLeft()), false) : string.Empty;
		}
	}

	private void Refresh() {
		shownQueueCount = trainer.trainingQueue.Count;
		RefreshUnitButtons();
		RefreshQueue();

		if (capacityLabel != null) {
			capacityLabel.text = CanAskTrainer() ? trainer.GetUsedCapacity() + "/" + trainer.capacity : "";
		}
		if (problemLabel != null) {
			problemLabel.text = TroopTrainer.troopHousingsFull ? GetLocalizedText("main.inspect.cannot_build_more_troops") : string.Empty;
		}
	}

	private void RefreshUnitButtons() {
		List<AerialLauncher.AmmoType> units = trainer.allowedUnits;
		while (unitButtons.Count < units.Count && unitButtons.Count > 0) {
			UITrainUnitButton copy = Instantiate(unitButtons[0], unitButtons[0].transform.parent);
			unitButtons.Add(copy);
		}

		for (int i = 0; i < unitButtons.Count; i++) {
			if (i < units.Count) {
				AerialLauncher.AmmoType type = units[i];
				Configurations.BaseTrainedConfiguration config = Configurations.GetSingleton().GetBaseTrainedConfigurations(type, UpgradeManager.GetSingleton().GetTroopLevel(type));
				bool canTrain = !CanAskTrainer() || trainer.HasRoomToTrain(type);
				unitButtons[i].gameObject.SetActive(true);
				unitButtons[i].SetUnit(type, config.cost, config.buildingTime.ToInt(), canTrain, Train);
			} else {
				unitButtons[i].gameObject.SetActive(false);
			}
		}
	}

	// The queue grouped by type in queue order, one slot a type.
	private void RefreshQueue() {
		List<AerialLauncher.AmmoType> types = new List<AerialLauncher.AmmoType>();
		Dictionary<AerialLauncher.AmmoType, int> counts = new Dictionary<AerialLauncher.AmmoType, int>();
		foreach (AerialLauncher.AmmoType type in trainer.trainingQueue) {
			if (!counts.ContainsKey(type)) {
				counts.Add(type, 0);
				types.Add(type);
			}
			counts[type]++;
		}

		for (int i = 0; i < queueUnits.Count; i++) {
			if (i < types.Count) {
				queueUnits[i].gameObject.SetActive(true);
				queueUnits[i].SetUnit(types[i], counts[types[i]], trainer.Dequeue);
			} else {
				queueUnits[i].gameObject.SetActive(false);
			}
		}
	}

	// A trainer linked with housing counts its housed troops only once it has found its housing.
	private bool CanAskTrainer() {
		return !trainer.linkCapacityWithHousing || trainer.GetComponent<TroopHousing>() != null;
	}

	private void SetVisible(bool visible) {
		if (windowRoot != null && windowRoot != gameObject) {
			windowRoot.SetActive(visible);
		}
		if (animator != null) {
			animator.SetBool("showing", visible);
		}
	}
}
