using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// The ammo and troops the player can use in one attack: the troops housed in the castle's
/// housings plus whatever was granted for this attack (the tutorial's stones and dragons).
/// Spending takes granted units first, then removes the unit from its housing, so the economy
/// data saved after the attack holds only what is left.
/// </summary>
public class AttackInventory : MonoBehaviour, IAttackHandler {

    [Serializable]
    public class AmmoConfig {
        public AerialLauncher.AmmoType type;
        // True for ammo thrown with the Flick launcher, false for troops dropped with the Drop one.
        public bool useLauncher;
        public GameObject ammoPrefab;
    }

    public List<AmmoConfig> ammoConfigs = new List<AmmoConfig>();

    private static AttackInventory singleton;

    private List<SaveGameStateManager.TroopHousingData> troopHousings = new List<SaveGameStateManager.TroopHousingData>();
    private Dictionary<AerialLauncher.AmmoType, int> granted = new Dictionary<AerialLauncher.AmmoType, int>();

    public static AttackInventory GetSingleton() {
        if (singleton == null) {
            singleton = FindObjectOfType<AttackInventory>();
        }
        return singleton;
    }

    public void SetTroopHousings(List<SaveGameStateManager.TroopHousingData> housings) {
        // The list is kept by reference: spending removes units from the economy data itself.
        troopHousings = housings ?? new List<SaveGameStateManager.TroopHousingData>();
    }

    public AmmoConfig GetAmmoConfig(AerialLauncher.AmmoType type) {
        return ammoConfigs.Find(x => x.type == type);
    }

    public int GetCurrentCount(AerialLauncher.AmmoType type) {
        int count = 0;
        granted.TryGetValue(type, out count);
        foreach (var housing in troopHousings) {
            foreach (var troop in housing.housedTroops) {
                if (troop == type) {
                    count++;
                }
            }
        }
        return count;
    }

    /// <summary>
    /// Types with at least one unit, in AmmoType order; the attack UI shows a button for each.
    /// </summary>
    public List<AerialLauncher.AmmoType> GetAvailableTypes() {
        var types = new List<AerialLauncher.AmmoType>();
        foreach (AerialLauncher.AmmoType type in Enum.GetValues(typeof(AerialLauncher.AmmoType))) {
            if (GetCurrentCount(type) > 0) {
                types.Add(type);
            }
        }
        return types;
    }

    public bool CanSpawn(AerialLauncher.AmmoType type) {
        return GetAmmoConfig(type) != null && GetCurrentCount(type) > 0;
    }

    public bool Spend(AerialLauncher.AmmoType type) {
        if (!CanSpawn(type)) {
            return false;
        }
        int grantedCount;
        if (granted.TryGetValue(type, out grantedCount) && grantedCount > 0) {
            granted[type] = grantedCount - 1;
            return true;
        }
        foreach (var housing in troopHousings) {
            if (housing.housedTroops.Remove(type)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True when nothing at all is left to launch or drop.
    /// </summary>
    public bool IsDepleted() {
        foreach (var config in ammoConfigs) {
            if (GetCurrentCount(config.type) > 0) {
                return false;
            }
        }
        return true;
    }

    public void AddToInventory(AerialLauncher.AmmoType type, int count) {
        int current;
        granted.TryGetValue(type, out current);
        granted[type] = current + count;
    }

    public void OnAttackStarted(AttackManager attackManager) {
    }

    /// <summary>
    /// Granted units last one attack; the housed ones stay in their housings.
    /// </summary>
    public void OnAttackEnded(AttackManager attackManager, bool victory) {
        granted.Clear();
    }

    public void OnStarAchieved(int stars) {
    }
}
