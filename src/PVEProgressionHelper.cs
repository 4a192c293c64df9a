/*
 * Tracks single-player level progress. Level ids are cached in configuration order, and an index
 * maps to an id through that cache. Completion records in StaticGameUtility.completedPVELevels
 * hold stars and loot per id. CompletedLevel creates or updates a record, saves it through
 * NetworkManager and notifies every IPVELevelCompleted object.
 */
using System.Collections.Generic;
using System.Security.Policy;
using UnityEngine;

public static class PVEProgressionHelper
{
	private static List<string> ids = new List<string>();

	private static List<string> GetLevelIds() {
		// The cache is filled only while it is empty, so later configuration changes are not
		// picked up. An empty configuration list makes the fetch repeat on each call.
		if (ids.Count == 0) {
			Configurations.GetSingleton().GetLevelConfigs().ForEach (x => {
				ids.Add (x.id);
			});
		}
		return ids;
	}

	public static int GetStarsForLevel(int levelIndex) {
		foreach (var pve in StaticGameUtility.completedPVELevels) {
			if (pve.levelId == GetLevelIds()[levelIndex]) {
				return pve.stars;
			}

		}

		// A level with no completion record has 0 stars.
		return 0;
	}

	public static StaticGameUtility.CompletedPVELevel GetLevelProgressionInfo(string levelId) {
		return StaticGameUtility.completedPVELevels.Find (x => x.levelId == levelId);
	}

	public static bool IsPlayable(int levelIndex) {
		//If levelIndex is playable doesn't help if the first one is unplayable
		foreach (var id in GetLevelIds()) {
			if (id == GetLevelIds()[levelIndex]) {
				return true;
			}
			//If one missing we can't play past this line
			if(GetLevelProgressionInfo (id) == null) {
				return false;	
			}
		}

		return false;
	}

	public static string GetLevelIdFor(int levelIndex) {
		return GetLevelIds()[levelIndex];
	}

	public static Configurations.LevelConfiguration GetLevelInfoFor(int levelIndex) {
		return Configurations.GetSingleton().GetLevelConfigs().Find (x => x.id == GetLevelIdFor(levelIndex));
	}

	private static void SetLevelInfo(StaticGameUtility.CompletedPVELevel info, int stars, int lootedMana, int lootedGold) {
		info.stars = Mathf.Max (info.stars, stars);
		// The best star count is kept, and loot accumulates over repeated completions.
		info.lootedGold += lootedGold;
		info.lootedMana += lootedMana;
	}

	public static void CompletedLevel(string levelId, int stars, int lootedGold, int lootedMana) {
		StaticGameUtility.CompletedPVELevel existing = null;
		// Creates a record on first completion. Otherwise the ForEach picks the matching record,
		// or the last one if several share the id.
		if (StaticGameUtility.completedPVELevels.Find (x => x.levelId == levelId) == null) {
			existing = new StaticGameUtility.CompletedPVELevel ();
			existing.levelId = levelId;
			StaticGameUtility.completedPVELevels.Add (existing);
		} else {
			StaticGameUtility.completedPVELevels.ForEach (x => {
				if(x.levelId == levelId) {
					existing = x;
				}
			});
		}
		if (existing != null) {
			SetLevelInfo (existing, stars, lootedMana, lootedGold);
			NetworkManager.GetSingleton ().DoSavePVEInformation (levelId);
		}

		// Listeners are notified on every completion, including repeats of an already completed
		// level.
		GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPVELevelCompleted> ((x, y) => {
			x.PVELevelCompleted ();
		});
	}
}
