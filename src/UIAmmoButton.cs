/*
 * Drives one ammo button: during the Attack view it shows the inventory count for its ammo type
 * and enables itself only when the attack inventory can spawn that type. A click broadcasts the
 * type to every ISelectAmmoHandler, and each button then sets its own animator flag. Clicks can
 * also complete the current tutorial objective.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UIAmmoButton : GameViewBehaviour, ISelectAmmoHandler {

	public AerialLauncher.AmmoType ammoType;

	public Text label;
	public Text count;

	public Image sprite;

	public Image selected;

	public void SetAmmoType(AerialLauncher.AmmoType ammoType) {
		this.ammoType = ammoType;
		// The key uses the lowercased enum name, so AMMO_STONE gives "unit.ammo_stone.name".
		label.text = GetLocalizedText("unit." + ammoType.ToString().ToLower() + ".name");

		OnClearAmmoSelection();

		animator.SetTrigger("Normal");	// Show not alarmed...
	}

	void Update () {

		// Outside the Attack view, the count text and interactable state keep their last values.
		if (currentGameView != GameViewController.GameView.Attack) {
			// Don't waste performance-- we don't need accurate information at all times.
			return;
		}

		AttackInventory inventory = AttackInventory.GetSingleton();

		if (inventory != null) {
			count.text = "" + inventory.GetCurrentCount(ammoType);
		}

		// The button is disabled whenever no inventory singleton exists.
		GetComponent<Button>().interactable = AttackInventory.GetSingleton() != null && AttackInventory.GetSingleton().CanSpawn(ammoType);
	}

	// Update color depending on whether it's selected and has a count > 0.
	public void OnAmmoSelected(AerialLauncher.AmmoType ammoType) {
		if (animator == null) {
			return;
		}
		
		// This button also receives its own broadcast, so only the clicked type ends up marked
		// selected.
		if (ammoType == this.ammoType) {
			animator.SetBool("selected", true);
		}
		else {
			animator.SetBool("selected", false);
		}
	}

	public void OnClearAmmoSelection() {
		if (animator == null) {
			return;
		}
		
		animator.SetBool("selected", false);
	}

	public void OnClick() {

		BroadcastToAllGameObjectsWithInterface<ISelectAmmoHandler>((x, y) => {
			x.OnAmmoSelected(ammoType);
		});

		// Tutorial - these if statements could probably be part of their own little interface-based thing.
		if (tutorialClickDone == false) {
			// The flag lets each button instance complete at most one tutorial objective.
			if (TutorialManager.tutorialState == TutorialManager.TutorialState.SelectAmmo && ammoType == AerialLauncher.AmmoType.AMMO_STONE) {
				tutorialClickDone = true;

				// Complete objective
				BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler> ((x, y) => {
					x.OnTutorialObjectiveCompleted();
				});
			}
			else if (TutorialManager.tutorialState == TutorialManager.TutorialState.SelectWhelp && ammoType == TutorialManager.TutorialDragonType) {
				tutorialClickDone = true;
				// Complete objective
				BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler> ((x, y) => {
					x.OnTutorialObjectiveCompleted();
				});
			}
		}
	}

	/// <summary>
	/// Starts false and is only ever set to true.
	/// </summary>
	private bool tutorialClickDone;

}
