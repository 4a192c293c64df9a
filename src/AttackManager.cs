/*
 * Runs one raid against StaticGameUtility.targetCastle. Start copies the castle's gold and mana,
 * spreads them evenly over the defender rooms that hold a gold or mana generator or storage, and
 * counts the starting rooms. Each RoomDamaged call then moves part of a room's share into
 * raidedGold and raidedMana, in proportion to the damage dealt. Update grades stars every frame
 * and ends the attack on victory, timeout or spent forces. EndAttack, also reached through
 * Retreat, acts once: it pays out or reports the result, broadcasts to IAttackHandler listeners
 * and finally clears targetCastle, which must come last because the earlier steps read it.
 */
using gameConfig;
using System.Collections.Generic;
using UnityEngine;

public class AttackManager : GameViewBehaviour, IRoomDamagedHandler  {
	public int battleLastsSeconds;
	public double startTime;

	int availableGold;
	int availableMana;
	int availableTrophy;
	bool attackEnded;

	/// <summary>
	/// Time at which the inventory was first seen empty with nothing of the attacker left on the
	/// field; the attack ends 5 seconds later, so last hits can still land.
	/// </summary>
	double? forcesDepletedAt;

	/// <summary>
	/// Room count taken at Start; it is the denominator for the half-destroyed star.
	/// </summary>
	int initialBuildingCount;
	int oldStarCount;

	public static bool tutorialFirstAttack = false;
	public static bool tutorialCinematic = false;
	/// <summary>
	/// Keeps the cinematic's completion broadcasts from firing again on later frames.
	/// </summary>
	bool tutorialFightEnded;

	// Gold/mana left in defense building
	Dictionary<GameObject, float> goldInRoom = new Dictionary<GameObject, float> ();
	Dictionary<GameObject, float> manaInRoom = new Dictionary<GameObject, float> ();

	[HideInInspector] public float raidedMana = 0;
	[HideInInspector] public float raidedGold = 0;
	/// <summary>
	/// Even share of the castle's gold for each loot room, set in Start; dealing a room's full
	/// forceToEndure in damage yields about this much.
	/// </summary>
	float avgGold;
	float avgMana;

	private new void Start () {
		AttackInventory.GetSingleton ().SetTroopHousings (StaticGameUtility.economyData.troopHousings);

		startTime = Helper.GetDebuggedTimestamp ();
		availableGold = StaticGameUtility.targetCastle.gold;
		availableMana = StaticGameUtility.targetCastle.mana;
		availableTrophy = StaticGameUtility.targetCastle.trophy;

		raidedMana = 0;
		raidedGold = 0;


		GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IAttackHandler>((x, y) => x.OnAttackStarted(this));

		initialBuildingCount = Target.GetTargetsWithAllTags (Target.Team.Defender, new List<Target.TargetTag> {Target.TargetTag.Room}, true).Count;

		if (tutorialCinematic) {
			// In the tutorial cinematic, two whelp ammo prefabs appear 3.5 seconds in, 20 units
			// up, at x 2 and x -5.
			DelayThenDo (3.5f, () => {
				var ammoConfig = AttackInventory.GetSingleton ().GetAmmoConfig (AerialLauncher.AmmoType.WHELP);
				GameObject ammo = Instantiate (ammoConfig.ammoPrefab);
				ammo.transform.position = new Vector3 (2, 20, 0);

				ammo = Instantiate (ammoConfig.ammoPrefab);
				ammo.transform.position = new Vector3 (-5, 20, 0);
			});
		}

		// Calculate initial gold/mana
		foreach (var target in Target.GetTargetsWithAnyTag (Target.Team.Defender, new List<Target.TargetTag> { Target.TargetTag.Room })) {
			// Keys are the room's game object, so a room with both a generator and a storage of
			// the same resource is counted once.
			foreach (var rg in target.GetGameObject().GetComponents<ResourceGenerator>()) {
				if (rg.resourceType == ResourceManager.ResourceType.GOLD) {
					goldInRoom[rg.gameObject] = 0;
				} else if (rg.resourceType == ResourceManager.ResourceType.MANA) {
					manaInRoom[rg.gameObject] = 0;
				}
			}
			foreach (var rs in target.GetGameObject().GetComponents<ResourceStorage>()) {
				if (rs.resourceType == ResourceManager.ResourceType.GOLD) {
					goldInRoom[rs.gameObject] = 0;
				} else if (rs.resourceType == ResourceManager.ResourceType.MANA) {
					manaInRoom[rs.gameObject] = 0;
				}
			}
		}

		// Example: 3000 gold over 4 gold rooms gives avgGold 750, and each of those rooms starts
		// with 750.
		avgGold = (float) availableGold / (float) goldInRoom.Count;
		avgMana = (float) availableMana / (float) manaInRoom.Count;

		// The keys are copied to a list first, so the loop can write values without enumerating
		// the dictionary it is changing.
		var keys = new List<GameObject> (goldInRoom.Keys);
		foreach (var k in keys) {
			goldInRoom[k] = avgGold;
		}

		keys = new List<GameObject> (manaInRoom.Keys);
		foreach (var k in keys) {
			manaInRoom[k] = avgMana;
		}
	}

	private void Update () {
		int numAttackingPieces = Target.GetTargetsWithAnyTag (Target.Team.Attacker, new List<Target.TargetTag> { Target.TargetTag.Troop, Target.TargetTag.Projectile }).Count;

		if (tutorialCinematic) {
			// The cinematic ends only after 20 seconds and once no troop or projectile of the
			// attacker is left. The objective is completed twice, now and 5 seconds later. The
			// early return keeps star and end checks out of the cinematic.
			if (!tutorialFightEnded && Helper.GetDebuggedTimestamp () - startTime > 20 && numAttackingPieces == 0) {
				GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => x.OnTutorialObjectiveCompleted());
				DelayThenDo (5, delegate () {
					GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => x.OnTutorialObjectiveCompleted());
				});
				tutorialFightEnded = true;
			}
			return;
		}

		var starCount = GetStarCount ();
		// Compared with last frame's count, so each rise fires one broadcast with the new total; a
		// jump from 0 to 2 stars fires once, with 2.
		if (starCount > oldStarCount) {
			GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IAttackHandler>((x, y) => x.OnStarAchieved(starCount));
		}
		var numRooms = Target.GetTargetsWithAllTags (Target.Team.Defender, new List<Target.TargetTag> { Target.TargetTag.Room }, true).Count;

		// EndAttack returns early once attackEnded is set, so the repeat calls on later frames
		// after a victory have no effect.
		if (numRooms == 0) {
			EndAttack (GameConfigs.Outcome.VICTORY, starCount);
		}

		if (!attackEnded && GetTimeLeft () <= 0 && !tutorialFirstAttack) {
			LogResult ("battle_out_of_time");
			EndAttack (GameConfigs.Outcome.OUT_OF_TIME, starCount);
		}

		if (!attackEnded && forcesDepletedAt != null && forcesDepletedAt.Value + 5 < Helper.GetDebuggedTimestamp ()) {
			LogResult ("battle_forces_depleted");
			EndAttack (GameConfigs.Outcome.FORCES_DEPLETED, starCount);
		} else if (!GameEditorSettings.IS_EDITOR && forcesDepletedAt == null && AttackInventory.GetSingleton ().IsDepleted () && numAttackingPieces == 0 && !tutorialFirstAttack) {
			forcesDepletedAt = Helper.GetDebuggedTimestamp ();
		}

		oldStarCount = starCount;
	}

	/// <summary>
	/// Returns 0 to 3 stars: one for half or fewer of the starting rooms left, one more when none
	/// are left, and one when no Room_HQ target remains. Example: 10 rooms at start and 5 left
	/// gives 1 star; 0 left with the HQ gone gives 3.
	/// </summary>
	int GetStarCount () {
		int starCount = 0;

		var numRooms = Target.GetTargetsWithAllTags (Target.Team.Defender, new List<Target.TargetTag> { Target.TargetTag.Room }, true).Count;

		if ((float) numRooms / (float) initialBuildingCount <= 0.5f) {
			starCount ++;
		}

		if (numRooms == 0) {
			starCount ++;
		}

		var numHQ = Target.GetTargetsWithAllTags (Target.Team.Defender, new List<Target.TargetTag> { Target.TargetTag.Room_HQ }, true).Count;

		if (numHQ == 0) {
			starCount ++;
		}

		return starCount;
	}

	/// <summary>
	/// Seconds left in the battle; the value goes negative once battleLastsSeconds have passed.
	/// </summary>
	double GetTimeLeft () {
		return battleLastsSeconds - (Helper.GetDebuggedTimestamp () - startTime);
	}

	void EndAttack (GameConfigs.Outcome outcome, int starCount) {
		if (tutorialCinematic) {
			return;
		}
		if (attackEnded) {
			return;
		}
		attackEnded = true;

		// Loot is truncated to whole units before it is paid out, and before Retreat logs it.
		raidedGold = (int) raidedGold;
		raidedMana = (int) raidedMana;

		// Any star turns the outcome into a victory, so a retreat or timeout with one star still
		// pays the loot.
		if (starCount > 0) {
			outcome = GameConfigs.Outcome.VICTORY;
		}

		// handle the rewards
		if (outcome == GameConfigs.Outcome.VICTORY) {
			StaticGameUtility.AddResource (ResourceManager.ResourceType.GOLD, (int) raidedGold);
			StaticGameUtility.AddResource (ResourceManager.ResourceType.MANA, (int) raidedMana);
		} else {
			// Without a victory this manager's object is deactivated, which stops its Update.
			gameObject.SetActive (false);
		}
		SaveGameStateManager.GetSingleton ().SaveTroopHousingDataAfterAttack ();

		// if the current target is a PVE Castle, add those rewards directly to the player
		if (TutorialManager.tutorialState == TutorialManager.TutorialState.Done && StaticGameUtility.targetCastle.isPve ()) {
			var targetCastle = StaticGameUtility.targetCastle as StaticGameUtility.PveCastleToAttack;

			if (outcome == GameConfigs.Outcome.VICTORY) {
				PVEProgressionHelper.CompletedLevel (targetCastle.levelId, starCount, (int) raidedGold, (int) raidedMana);
			}
		}

		// notify the server
		if (!StaticGameUtility.targetCastle.isPve ()) {
			NetworkManager.GetSingleton ().DoEndAttack (outcome, starCount);
		}

		GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IAttackHandler>((x, y) => x.OnAttackEnded(this, outcome == GameConfigs.Outcome.VICTORY));

		// Special case: did we just finish the tutorial attack?
		if (TutorialManager.tutorialState == TutorialManager.TutorialState.FinishAttack) {
			GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ICompleteTutorialObjectiveHandler>((x, y) => x.OnTutorialObjectiveCompleted());
		}

		// clear the reference to the target castle
		StaticGameUtility.targetCastle = null;
	}

	public void Retreat () {
		// Ends the attack with the stars held so far. LogResult runs after EndAttack, so it
		// records the truncated loot.
		EndAttack (GameConfigs.Outcome.RETREAT, GetStarCount());
		LogResult ("battle_retreat");
	}

	public void Return () {
		// Restores normal game speed before going back to the main view.
		Time.timeScale = 1;
		GUIViewController.GetSingleton ().ToMain ();
	}

	void LogResult (string message) {
		LoggingHelper.Logger.Log (message, new Dictionary<string,object> {
			{"time_left", GetTimeLeft()},
			{"loot_gold", raidedGold},
			{"loot_mana", raidedMana}
		});
	}

	public void RoomDamaged (BuildingPiece piece, float damage) {
		// Only damage within the room's forceToEndure counts: with forceToEndure 100, forceTaken
		// 110 and a hit of 30, only 20 counts.
		if (piece.forceTaken > piece.forceToEndure) {
			damage -= (piece.forceTaken - piece.forceToEndure);
		}

		if (goldInRoom.ContainsKey (piece.gameObject)) {
			// Loot is proportional to the fraction of endurance dealt: avgGold 750 and 20 damage
			// out of 100 gives 150 gold. The looted effect is sized at a fifth of that amount.
			float goldGot = avgGold * (damage / piece.forceToEndure);
			goldInRoom[piece.gameObject] -= goldGot;

			raidedGold += goldGot;

			GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ISpawnEffectHandler>((x, y) => x.SpawnEffect(EffectManager.EffectType.GoldLooted, piece.transform.position, goldGot / 5f, 0));
		}

		if (manaInRoom.ContainsKey(piece.gameObject)) {
			float manaGot = avgMana * (damage / piece.forceToEndure);
			manaInRoom[piece.gameObject] -= manaGot;

			raidedMana += manaGot;

			GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ISpawnEffectHandler>((x, y) => x.SpawnEffect(EffectManager.EffectType.ManaLooted, piece.transform.position, manaGot / 5f, 0));
		}
	}
}
