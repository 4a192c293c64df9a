using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// Controller for the room inspect window.
/// </summary>
public class UIRoomInspectWindow : GameViewBehaviour, IInspectRoomHandler, IEnterTutorialStateHandler {

	/// <summary>
	/// The name of the room.
	/// </summary>
	public Text roomName;

	/// <summary>
	/// The upgrade button.
	/// </summary>
	public Button upgradeButton;

	/// <summary>
	/// The train button.
	/// </summary>
	public Button trainButton;

	/// <summary>
	/// The sprite of the room.
	/// </summary>
	public Image sprite;

	/// <summary>
	/// The upgrade cost.
	/// </summary>
	public Text upgradeCost;

	/// <summary>
	/// The upgrade time.
	/// </summary>
	public Text upgradeTime;

	/// <summary>
	/// The upgrade root.
	/// </summary>
	public GameObject upgradeRoot;

	/// <summary>
	/// The speed up building root.
	/// </summary>
	public GameObject speedUpBuildingRoot;

	/// <summary>
	/// The speed up building cost.
	/// </summary>
	public Text speedUpBuildingCost;

	/// <summary>
	/// The speed up training root.
	/// </summary>
	public GameObject speedUpTrainingRoot;

	/// <summary>
	/// The speed up training cost.
	/// </summary>
	public Text speedUpTrainingCost;

	/// <summary>
	/// The room description.
	/// </summary>
	public Text roomDescription;

	/// <summary>
	/// The room level.
	/// </summary>
	public Text roomLevel;

	/// <summary>
	/// The building bar.
	/// </summary>
	public Image buildingBar;
	
	/// <summary>
	/// The building label.
	/// </summary>
	public Text buildingLabel;
	
	/// <summary>
	/// The time label.
	/// </summary>
	public Text timeLabel;

	/// <summary>
	/// The current building piece.
	/// </summary>
	private BuildingPiece currentBuildingPiece;
	
	/// <summary>
	/// The troop trainer.
	/// </summary>
	private TroopTrainer troopTrainer;

	/// <summary>
	/// The housing root.
	/// </summary>
	public GameObject housingRoot;

	/// <summary>
	/// The housing units.
	/// </summary>
	public List<UIQueueUnit> housingUnits;

	/// <summary>
	/// The queue units.
	/// </summary>
	public List<UIQueueUnit> queueUnits;

	/// <summary>
	/// The housing capacity.
	/// </summary>
	public Text housingCapacity;

	/// <summary>
	/// The gold icon.
	/// </summary>
	public Image goldIcon;
	
	/// <summary>
	/// The mana icon.
	/// </summary>
	public Image manaIcon;

	/// <summary>
	/// The problem label.
	/// </summary>
	public Text problemLabel;

	/// <summary>
	/// The tutorial flag.
	/// </summary>
	private bool tutorialGoToTrain;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () {
		// Hide broadcasts OnHideInspectRoom to every handler, this window included, so the window
		// starts closed.
		Hide();
	}

	/// <summary>
	/// Hide window.
	/// </summary>
	public void Hide() {
		// During the tutorial's GoToTrain step the window cannot be closed. Train clears the flag
		// before calling Hide.
		if (tutorialGoToTrain) {
			return;
		}
		BroadcastToAllGameObjectsWithInterface<IInspectRoomHandler>(delegate(IInspectRoomHandler x, bool dummy) {
			x.OnHideInspectRoom();
		});
	}

	/// <summary>
	/// Raises the display inspect room event.
	/// </summary>
	/// <param name="buildingPiece">Building piece.</param>
	public void OnDisplayInspectRoom(BuildingPiece buildingPiece) {
		currentBuildingPiece = buildingPiece;
		roomName.text = GetLocalizedText("building." + buildingPiece.type.ToString().ToLower() + ".name");
		int buildingLevelLimit = ConstructionSingleton.GetSingleton().GetBuildingLevelLimit(buildingPiece.type);
		upgradeButton.gameObject.SetActive(true);
		// An upgrade needs four things: the room is below its level cap, it is built, it is not
		// already upgrading, and it has no troops in training.
		upgradeButton.interactable = buildingPiece.buildingLevel < buildingLevelLimit &&
			buildingPiece.isBuilt && !buildingPiece.isUpgrading &&
			(buildingPiece.GetComponent<TroopTrainer>() == null ||
			 buildingPiece.GetComponent<TroopTrainer>().trainingQueue.Count == 0);
		speedUpBuildingRoot.SetActive(false);
		speedUpTrainingRoot.SetActive(false);
		// Cost and time come from the next level's configuration. This is reached only when the
		// level-cap check above has passed.
		if (upgradeButton.interactable) {
			Configurations.BuildingConfiguration configuration = Configurations.GetSingleton().GetBuildingConfigurations(
				buildingPiece.type, buildingPiece.buildingLevel + 1);
			upgradeRoot.SetActive(true);
			upgradeCost.text = "" + configuration.buildingCost;
			if (configuration.costResource == ResourceManager.ResourceType.GOLD) {
				DyeToGold(upgradeCost);
			} else if (configuration.costResource == ResourceManager.ResourceType.MANA) {
				DyeToMana(upgradeCost);
			}
			goldIcon.enabled = configuration.costResource == ResourceManager.ResourceType.GOLD;
			manaIcon.enabled = configuration.costResource == ResourceManager.ResourceType.MANA;
			upgradeTime.text = "" + FormatTime(Configurations.GetSingleton().GetBuildingConfigurations(
				buildingPiece.type, buildingPiece.buildingLevel + 1).buildingTime.ToInt(), false);
		} else {
			upgradeRoot.SetActive(false);
			// A room that is being built or upgraded shows the speed-up offer in place of the
			// upgrade button.
			if (buildingPiece.isUpgrading || !buildingPiece.isBuilt) {
				upgradeButton.gameObject.SetActive(false);
				speedUpBuildingRoot.SetActive(true);
				speedUpBuildingCost.text = "" + ResourceManager.GetCrystalCostForTime(
					currentBuildingPiece.GetTimeLeft());
			}
		}
		trainButton.gameObject.SetActive(buildingPiece.GetComponent<TroopTrainer>() != null);
		trainButton.interactable = !buildingPiece.isUpgrading && buildingPiece.isBuilt;
		animator.SetBool("showing", true);
		animator.SetBool("show_bar", false);
		roomDescription.text = GetLocalizedText("building." + buildingPiece.type.ToString().ToLower() + ".description");
		roomLevel.text = "" + buildingPiece.buildingLevel;
		TroopHousing troopHousing = buildingPiece.GetComponent<TroopHousing>();
		troopTrainer = buildingPiece.GetComponent<TroopTrainer>();
		housingRoot.SetActive(troopHousing != null);

		if (troopHousing != null) {
			// Housed troops are counted per type. Each distinct type takes one housingUnits slot,
			// so the list needs at least as many slots as there are housed types.
			Dictionary<AerialLauncher.AmmoType, int> housedUnitDictionary = new Dictionary<AerialLauncher.AmmoType, int>();
			for (int i = 0; i < troopHousing.housedTroops.Count; i++) {
				if (!housedUnitDictionary.ContainsKey(troopHousing.housedTroops[i])) {
					housedUnitDictionary.Add(troopHousing.housedTroops[i], 0);
				}
				housedUnitDictionary[troopHousing.housedTroops[i]]++;
			}
			int index = 0;
			foreach (KeyValuePair<AerialLauncher.AmmoType, int> pair in housedUnitDictionary) {
				housingUnits[index].gameObject.SetActive(true);
				housingUnits[index++].SetUnit(pair.Key, pair.Value, null);
			}
			// Hides slots left over from a previously inspected room.
			for (int i = index; i < housingUnits.Count; i++) {
				housingUnits[i].gameObject.SetActive(false);
			}

			// A room with a TroopTrainer counts its queue as well; a plain housing counts its troops.
			housingCapacity.text = "" + (troopTrainer != null ? troopTrainer.GetUsedCapacity() : troopHousing.GetHousedCount()) + "/" + troopHousing.capacity;
		}

		if (troopTrainer != null) {
			Dictionary<AerialLauncher.AmmoType, int> unitDictionary = new Dictionary<AerialLauncher.AmmoType, int>();
			// uniqueUnits keeps the queue's first-seen order, which Dictionary enumeration does
			// not promise. Slot order follows it.
			List<AerialLauncher.AmmoType> uniqueUnits = new List<AerialLauncher.AmmoType>();
			AerialLauncher.AmmoType[] troopArray = troopTrainer.trainingQueue.ToArray();
			for (int i = 0; i < troopArray.Length; i++) {
				if (!unitDictionary.ContainsKey(troopArray[i])) {
					unitDictionary.Add(troopArray[i], 0);
					uniqueUnits.Add(troopArray[i]);
				}
				unitDictionary[troopArray[i]]++;
			}
			// Slots beyond the number of distinct queued types are hidden. Types beyond the slot
			// count are not shown.
			for (int i = 0; i < queueUnits.Count; i++) {
				if (unitDictionary.Count > i) {
					queueUnits[i].gameObject.SetActive(true);
					queueUnits[i].SetUnit(uniqueUnits[i], unitDictionary[uniqueUnits[i]], troopTrainer.Dequeue);
				} else {
					queueUnits[i].gameObject.SetActive(false);
				}
			}
			// The training speed-up is offered only for a non-empty queue. Its root was hidden
			// earlier in this method.
			if (troopArray.Length > 0) {
				speedUpTrainingRoot.SetActive(true);
				speedUpTrainingCost.text = "" + ResourceManager.GetCrystalCostForTime(troopTrainer.GetTimeLeft());
			}
		}

		if (troopTrainer != null && TroopTrainer.troopHousingsFull) {
			problemLabel.text = GetLocalizedText("main.inspect.cannot_build_more_troops");
		} else {
			problemLabel.text = string.Empty;
		}
		// Opening the NEST inspector during GoToTrain completes the tutorial objective.
		if (tutorialGoToTrain && buildingPiece.type == BuildingPiece.BuildingType.NEST) {
			BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>(
				delegate(ICompleteTutorialObjectiveHandler x, bool dummy) {
					x.OnTutorialObjectiveCompleted();
				});
		}
	}

	/// <summary>
	/// Raises Update event.
	/// </summary>
	private void Update() {
		// While a room is shown, progress and speed-up prices are refreshed every frame, in the
		// same branch order as UIRoomHud.
		if (currentBuildingPiece != null) {
			if (!currentBuildingPiece.isBuilt) {
				animator.SetBool("show_bar", true);
				double progress = (Helper.GetDebuggedTimestamp() - currentBuildingPiece.buildingStartedTimestamp) /
					currentBuildingPiece.buildingTime;
				buildingBar.fillAmount = (float) progress;
				buildingLabel.text = GetLocalizedText("main.building");
				int timeRemaining = Mathf.RoundToInt(
					(float) (currentBuildingPiece.buildingStartedTimestamp + currentBuildingPiece.buildingTime -
					                Helper.GetDebuggedTimestamp()));
				timeLabel.text = FormatTime(timeRemaining, false);
				speedUpBuildingCost.text = ResourceManager.GetCrystalCostForTime(
					currentBuildingPiece.GetTimeLeft()).ToString();
			} else if (currentBuildingPiece.isUpgrading) {
				animator.SetBool("show_bar", true);
				double progress = (Helper.GetDebuggedTimestamp() - currentBuildingPiece.upgradeStartedTimestamp) /
					currentBuildingPiece.upgradeTime;
				buildingBar.fillAmount = (float) progress;
				buildingLabel.text = GetLocalizedText("main.upgrading");
				int timeRemaining = Mathf.RoundToInt(
					(float) (currentBuildingPiece.upgradeStartedTimestamp + currentBuildingPiece.upgradeTime - Helper.GetDebuggedTimestamp()));
				timeLabel.text = FormatTime(timeRemaining, false);
				speedUpBuildingCost.text = ResourceManager.GetCrystalCostForTime(
					currentBuildingPiece.GetTimeLeft()).ToString();
			} else if (troopTrainer != null && troopTrainer.trainingQueue.Count > 0) {
				animator.SetBool("show_bar", true);
				double progress = (Helper.GetDebuggedTimestamp() - troopTrainer.trainingStarted) /
					troopTrainer.trainingTimeForCurrent;
				buildingBar.fillAmount = (float) progress;
				buildingLabel.text = GetLocalizedText("main.training");
				// While housing is full, the training speed-up price is not refreshed.
				if (TroopTrainer.troopHousingsFull) {
					timeLabel.text = "!!!";
				} else {
					int timeRemaining = Mathf.RoundToInt(troopTrainer.trainingTimeForEntireQueue);
					timeLabel.text = FormatTime(timeRemaining, false);
					speedUpTrainingCost.text = ResourceManager.GetCrystalCostForTime(
						troopTrainer.GetTimeLeft()).ToString();
				}
			} else {
				// Once nothing is in progress, both speed-up offers are removed.
				animator.SetBool("show_bar", false);
				speedUpTrainingRoot.SetActive(false);
				speedUpBuildingRoot.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Raises the hide inspect room event.
	/// </summary>
	public void OnHideInspectRoom() {
		animator.SetBool("showing", false);
		animator.SetBool("show_bar", false);
		currentBuildingPiece = null;
	}

	/// <summary>
	/// Upgrade this instance.
	/// </summary>
	public void Upgrade() {
		// This hides through the broadcast rather than Hide, so the tutorial flag cannot keep the
		// window open.
		currentBuildingPiece.Upgrade();
		BroadcastToAllGameObjectsWithInterface<IInspectRoomHandler>(delegate(IInspectRoomHandler x, bool dummy) {
			x.OnHideInspectRoom();
		});
	}

	/// <summary>
	/// Speeds up building.
	/// </summary>
	public void SpeedUpBuilding() {
		// The room completes and the window is rebuilt only when the crystal payment callback
		// reports success.
		ResourceManager.GetSingleton().UseCrystalsForTime(currentBuildingPiece.GetTimeLeft(), delegate(bool yes) {
			if (yes) {
				currentBuildingPiece.InstantComplete();
				OnDisplayInspectRoom(currentBuildingPiece);
			}
		});
	}

	/// <summary>
	/// Speeds up training.
	/// </summary>
	public void SpeedUpTraining() {
		TroopTrainer trainer = currentBuildingPiece.GetComponent<TroopTrainer>();
		// The trainer is captured before payment, and the queue is completed only on success.
		ResourceManager.GetSingleton().UseCrystalsForTime(trainer.GetTimeLeft(), delegate(bool yes) {
			if (yes) {
				trainer.InstantCompleteQueue();
				OnDisplayInspectRoom(currentBuildingPiece);
			}
		});
	}

	/// <summary>
	/// Train this instance.
	/// </summary>
	public void Train() {
		// The tutorial lock is cleared first; otherwise the Hide call below would return early and
		// leave the window open.
		if (tutorialGoToTrain && currentBuildingPiece.type == BuildingPiece.BuildingType.NEST) {
			tutorialGoToTrain = false;
		}
		BroadcastToAllGameObjectsWithInterface<IShowTrainWindowHandler>(delegate(IShowTrainWindowHandler x, bool y) {
			x.OnShowTrainWindow(currentBuildingPiece);
		});
		Hide();
	}

	/// <summary>
	/// Takes a focused blur snapshot.
	/// </summary>
	public void BlurSnapshot() {
		BroadcastToAllGameObjectsWithInterface<ITakeBlurSnapshotHandler>(delegate(ITakeBlurSnapshotHandler x, bool y) {
			x.OnTakeBlurSnapshot();
		});
	}

	/// <summary>
	/// Raises the enter tutorial state event.
	/// </summary>
	/// <param name="tutorialManager">Tutorial manager.</param>
	/// <param name="newState">New state.</param>
	public void OnEnterTutorialState(TutorialManager tutorialManager, TutorialManager.TutorialState newState) {
		// Only GoToTrain sets the flag. Other states leave it unchanged, and only Train clears it.
		if (newState == TutorialManager.TutorialState.GoToTrain) {
			tutorialGoToTrain = true;
		}
	}
}
