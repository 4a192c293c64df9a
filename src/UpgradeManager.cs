/*
 * Holds troop upgrade records and returns a troop type's level, with 1 as the default. A scene
 * instance, found on first use, serves as the shared access point.
 */
using System.Collections.Generic;
using UnityEngine;

public class UpgradeManager : MonoBehaviour
{
    [HideInInspector]
    public List<TroopUpgradeModel> troopUpgrades = new List<TroopUpgradeModel>();

    private static UpgradeManager singleton;
    public static UpgradeManager GetSingleton()
    {
        // Unity's null check also catches a destroyed instance, so the lookup runs again; the
        // result is null if no instance is in the scene.
        if (singleton == null)
        {
            singleton = FindObjectOfType<UpgradeManager>();
        }
        return singleton;
    }

    public int GetTroopLevel(AerialLauncher.AmmoType soldierType)
    {
        foreach (TroopUpgradeModel upgradeModel in troopUpgrades)
        {
            if (upgradeModel.type == soldierType)
            {
                return upgradeModel.level;
            }
        }
        return 1;
    }
}
