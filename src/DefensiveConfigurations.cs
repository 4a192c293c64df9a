/*
 * Copies one level of a defensive tower's stats onto the ShootingDefense. The building type is
 * found through the BuildingPiece on the same object, which therefore has to be present.
 */
using UnityEngine;
using System.Xml.Serialization;

public class DefensiveConfigurations{

	public static void SetConfigs(ShootingDefense tower, int level){
        Configurations.DefensiveConfiguration configurations = Configurations.GetSingleton().GetDefensiveTowerConfigurations(tower.GetComponent<BuildingPiece>().type, level);
		tower.reloadTime = configurations.reloadTime;
		tower.minRange = configurations.minRange;
		tower.maxRange = configurations.maxRange;
		tower.damage = configurations.damage;
		tower.splashRadius = configurations.splashRadius;
        tower.supportInDirect = configurations.supportInDirect;
        tower.supportDirect = configurations.supportDirect;
        tower.explosiveForce = configurations.explosiveForce;
        // This is the preferredTargets list for this level, parsed when the building asset was
        // loaded.
        tower.preferredTarget = configurations.preferredTargetsArray;
	}
}
