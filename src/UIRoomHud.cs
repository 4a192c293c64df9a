/*
 * Drives a status overlay for one building, with health in Attack view, progress and labels in
 * Main view, and hold or selection state in Build view. SetBuilding caches the building's optional
 * components and subscribes to its resource generator, and ReleaseBuilding must later remove that
 * subscription. Update does nothing until a building is set. It then rewrites the bars, labels and
 * animator flags each frame for the current view, and it keeps the overlay positioned over the
 * building. A collection callback shows the collected amount, emits particles and starts a short
 * ramp of the global wind multiplier.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller for the HUD shown on top of rooms.
/// </summary>
public class UIRoomHud : GameViewBehaviour {
	
	/// <summary>
	/// The building bar.
	/// </summary>
	public Image buildingBar;
	
	/// <summary>
	/// The building label.
	/// </summary>
	public Text buildingLabel;
	
	/// <summary>
	/// The gold label.
	/// </summary>
	public Image goldLabel;

	/// <summary>
	/// The mana label.
	/// </summary>
	public Image manaLabel;

	/// <summary>
	/// The time label.
	/// </summary>
	public Text timeLabel;

	/// <summary>
	/// The resource amount label.
	/// </summary>
	public Text resourceAmountLabel;

	/// <summary>
	/// The building piece.
	/// </summary>
	private BuildingPiece buildingPiece;
	
	/// <summary>
	/// The troop trainer.
	/// </summary>
	private TroopTrainer troopTrainer;

	/// <summary>
	/// The resource generator.
	/// </summary>
	private ResourceGenerator resourceGenerator;

	/// <summary>
	/// The troop housing.
	/// </summary>
	private TroopHousing troopHousing;

	/// <summary>
	/// The movable object.
	/// </summary>
	private MovableObject movableObject;
	
	/// <summary>
	/// The hold timer.
	/// </summary>
	public Image holdTimer;

	/// <summary>
	/// The recently collected.
	/// </summary>
	private bool recentlyCollected;

	/// <summary>
	/// The gold particle system.
	/// </summary>
	public ParticleSystem goldParticleSystem;
	
	/// <summary>
	/// The mana particle system.
	/// </summary>
	public ParticleSystem manaParticleSystem;

	/// <summary>
	/// The wind magnitude.
	/// </summary>
	private float? windMagnitude = null;

	/// <summary>
	/// Sets the building.
	/// </summary>
	/// <param name="buildingPiece">Building piece.</param>
	internal void SetBuilding (BuildingPiece buildingPiece)
	{
		// Any of the four components may be missing; Update checks each for null and drops the
		// features that depend on it.
		this.buildingPiece = buildingPiece;
		troopTrainer = buildingPiece.GetComponent<TroopTrainer>();
		resourceGenerator = buildingPiece.GetComponent<ResourceGenerator>();
		troopHousing = buildingPiece.GetComponent<TroopHousing>();
		movableObject = buildingPiece.GetComponent<MovableObject>();
		if (resourceGenerator != null) {
			// This subscription stays active until ReleaseBuilding removes it with the same
			// handler.
			resourceGenerator.RegisterResourceCollectListener(OnCollectResource);
		}
	}

	/// <summary>
	/// Releases the building.
	/// </summary>
	public void ReleaseBuilding() {
		// ReleaseBuilding leaves the cached references in place, so Update keeps drawing this
		// building afterwards.
		if (resourceGenerator != null) {
			resourceGenerator.RemoveResourceCollectListener(OnCollectResource);
		}
	}

	/// <summary>
	/// Raises the collect resource event.
	/// </summary>
	/// <param name="resourceType">Resource type.</param>
	/// <param name="amount">Amount.</param>
	private void OnCollectResource (ResourceManager.ResourceType resourceType, int amount)
	{
		if (resourceType == ResourceManager.ResourceType.GOLD) {
			DyeToGold(resourceAmountLabel);
		} else if (resourceType == ResourceManager.ResourceType.MANA) {
			DyeToMana(resourceAmountLabel);
		}
		// The label is tinted for gold or mana first; other resource types keep the previous tint.
		resourceAmountLabel.text = "" + amount;
		animator.SetTrigger("collect_resource");
		if (resourceType == ResourceManager.ResourceType.GOLD) {
			// Integer division gives one particle per ten units, so 250 gold emits 25 and anything
			// under 10 emits none.
			goldParticleSystem.Emit(amount / 10);
		} else if (resourceType == ResourceManager.ResourceType.MANA) {
			manaParticleSystem.Emit(amount / 10);
		}
		// This restarts the ramp from zero even if one is already running.
		windMagnitude = 0;
	}

	/// <summary>
	/// Gets the building piece.
	/// </summary>
	/// <returns>The building piece.</returns>
	public BuildingPiece GetBuildingPiece() {
		return buildingPiece;
	}

	/// <summary>
	/// Enables the recently collected.
	/// </summary>
	private void EnableRecentlyCollected() {
		// This flag keeps the resource icon visible in Main view after CanCollect turns false.
		recentlyCollected = true;
	}

	/// <summary>
	/// Disables recently collected.
	/// </summary>
	private void DisableRecentlyCollected() {
		recentlyCollected = false;
	}

	/// <summary>
	/// Raises Update event.
	/// </summary>
	void Update () {
		if (buildingPiece == null) {
			return;
		}
		if (currentGameView == GameViewController.GameView.Attack) {
			goldLabel.enabled = false;
			manaLabel.enabled = false;
			// The bar shows remaining health, so forceTaken 30 of forceToEndure 120 gives 0.75 and
			// sets "injured".
			float healthPercentage = 1 - (buildingPiece.forceTaken / buildingPiece.forceToEndure);
			animator.SetBool("injured", healthPercentage < 1);
			buildingBar.fillAmount = healthPercentage;
			animator.SetBool("building", false);
			buildingLabel.text = string.Empty;
			timeLabel.text = string.Empty;
		} else if (currentGameView == GameViewController.GameView.Main) {
			animator.SetBool("injured", false);
			if (!buildingPiece.isBuilt) {
				animator.SetBool("building", true);
				// For example, a start at 100, a buildingTime of 50 and a current time of 125 give
				// 0.5, and the remaining time is 100 + 50 - 125 = 25.
				double progress = (Helper.GetDebuggedTimestamp() - buildingPiece.buildingStartedTimestamp) /
					buildingPiece.buildingTime;
				buildingBar.fillAmount = (float) progress;
				buildingLabel.text = GetLocalizedText("main.building");
				animator.SetBool("full", false);
				int timeRemaining = Mathf.RoundToInt(
					(float) (buildingPiece.buildingStartedTimestamp + buildingPiece.buildingTime - Helper.GetDebuggedTimestamp()));
				timeLabel.text = FormatTime(timeRemaining, false);
			} else if (buildingPiece.isUpgrading) {
				animator.SetBool("building", true);
				double progress = (Helper.GetDebuggedTimestamp() - buildingPiece.upgradeStartedTimestamp) /
					buildingPiece.upgradeTime;
				buildingBar.fillAmount = (float) progress;
				buildingLabel.text = GetLocalizedText("main.upgrading");
				animator.SetBool("full", false);
				int timeRemaining = Mathf.RoundToInt(
					(float) (buildingPiece.upgradeStartedTimestamp + buildingPiece.upgradeTime - Helper.GetDebuggedTimestamp()));
				timeLabel.text = FormatTime(timeRemaining, false);
			} else if (troopTrainer != null && troopTrainer.trainingQueue.Count > 0) {
				animator.SetBool("building", true);
				double progress = (Helper.GetDebuggedTimestamp() - troopTrainer.trainingStarted) /
					troopTrainer.trainingTimeForCurrent;
				buildingBar.fillAmount = (float) progress;
				buildingLabel.text = GetLocalizedText("main.training");
				animator.SetBool("full", false);
				// When housing is full, the timer shows "!!!" and the bar still shows progress on
				// the current troop.
				if (TroopTrainer.troopHousingsFull) {
					timeLabel.text = "!!!";
				} else {
					// The label shows the time for the whole queue, while the bar shows only the
					// current troop.
					int timeRemaining = Mathf.RoundToInt(troopTrainer.trainingTimeForEntireQueue);
					timeLabel.text = FormatTime(timeRemaining, false);
				}
			} else if (troopHousing != null) {
				if (TroopTrainer.troopHousingsFull) {
					buildingLabel.text = "Full!";
				} else {
					buildingLabel.text = string.Empty;
				}
				animator.SetBool("building", false);
				animator.SetBool("full", TroopTrainer.troopHousingsFull);
				timeLabel.text = string.Empty;
			} else {
				animator.SetBool("building", false);
				buildingLabel.text = string.Empty;
				animator.SetBool("full", false);
				timeLabel.text = string.Empty;
			}

			if (resourceGenerator == null)
			{
				goldLabel.enabled = false;
				manaLabel.enabled = false;
			}
			else
			{
				// At most one icon shows, matching the generator's resource, and only while it can
				// be collected or was recently collected.
				goldLabel.enabled = resourceGenerator.resourceType == ResourceManager.ResourceType.GOLD &&
					(resourceGenerator.CanCollect() || recentlyCollected);
				manaLabel.enabled = resourceGenerator.resourceType == ResourceManager.ResourceType.MANA &&
					(resourceGenerator.CanCollect() || recentlyCollected);
			}
		} else {
			animator.SetBool("building", false);
			animator.SetBool("injured", false);
			animator.SetBool("full", false);
			goldLabel.enabled = false;
			manaLabel.enabled = false;
			buildingLabel.text = string.Empty;
			timeLabel.text = string.Empty;
		}

		if (currentGameView == GameViewController.GameView.Build &&
		    movableObject != null && movableObject.movable) {
			if (movableObject.holding && !movableObject.selected) {
				float holdTime = Time.time - movableObject.holdStartedAt;
				// Doubling makes the ring fill in half a second, and a hold of 0.25 seconds gives
				// 0.5.
				holdTimer.fillAmount = holdTime * 2;
			} else {
				holdTimer.fillAmount = 1;
			}
			animator.SetBool("selected", movableObject.selected || movableObject.holding);
			animator.SetBool("moving", movableObject.moving);
		} else {
			animator.SetBool("selected", false);
			animator.SetBool("moving", false);
		}

		// This runs in every view once a building is set, so the overlay follows the building's
		// transform.
		AnchorUIElementToWorldSpace (transform, buildingPiece.transform, 0, 100, 0.25f, 1.5f);

		if (windMagnitude != null) {
			windMagnitude += Time.deltaTime;
			// The multiplier is written before the check, so the last value written is 1 or
			// slightly more.
			WindZoneAdjuster.windPowerMultiplier = windMagnitude.Value;
			if (windMagnitude >= 1) {
				windMagnitude = null;
			}
		}
	}
}
