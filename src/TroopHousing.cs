using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A room feature that houses trained troops up to its capacity (from its level's configuration),
/// counted by unit size. The static HasRoom/House act on every built housing of the castle; the
/// housed troops are saved with the economy.
/// </summary>
public class TroopHousing : BuildingFeature
{
    public int capacity;
    public List<AerialLauncher.AmmoType> housedTroops = new List<AerialLauncher.AmmoType>();

    void Start() {
        Configure();
    }

    protected override void SetConfigs(int level) {
        HousingConfigurations.SetConfigs(this, level);
    }

    /// <summary>
    /// The space the housed troops take, by unit size.
    /// </summary>
    public int GetHousedCount() {
        int count = 0;
        foreach (AerialLauncher.AmmoType type in housedTroops) {
            count += GetUnitSize(type);
        }
        return count;
    }

    public bool HasRoomFor(AerialLauncher.AmmoType type) {
        return isBuilt && GetHousedCount() + GetUnitSize(type) <= capacity;
    }

    public static int GetUnitSize(AerialLauncher.AmmoType type) {
        int level = UpgradeManager.GetSingleton() != null ? UpgradeManager.GetSingleton().GetTroopLevel(type) : 1;
        return Configurations.GetSingleton().GetBaseTrainedConfigurations(type, level).size;
    }

    /// <summary>
    /// True when a built housing of the castle has space for one unit of the type.
    /// </summary>
    public static bool HasRoom(AerialLauncher.AmmoType type) {
        return FindHousingFor(type) != null;
    }

    /// <summary>
    /// Puts one unit of the type into the first built housing with space for it.
    /// </summary>
    public static void House(AerialLauncher.AmmoType type) {
        TroopHousing housing = FindHousingFor(type);
        if (housing == null) {
            Debug.LogWarning("No housing has room for " + type);
            return;
        }
        housing.housedTroops.Add(type);
        SaveGameStateManager saver = SaveGameStateManager.GetSingleton();
        if (saver != null) {
            saver.OnEconomyChanged();
        }
    }

    static TroopHousing FindHousingFor(AerialLauncher.AmmoType type) {
        foreach (TroopHousing housing in FindObjectsOfType<TroopHousing>()) {
            if (housing.HasRoomFor(type)) {
                return housing;
            }
        }
        return null;
    }
}
