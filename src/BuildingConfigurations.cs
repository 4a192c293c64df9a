/*
 * Applies one level of a building's loaded configuration to a BuildingPiece. Hit points and mass
 * are scaled on the way in, and when a higher level exists, that level's cost and time are copied
 * in as the upgrade values.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;

public class BuildingConfigurations{

	public static void SetConfigs(BuildingPiece build, int level){
		Configurations.BuildingConfiguration configurations = Configurations.GetSingleton().GetBuildingConfigurations(build.type, level);
		build.costResource = configurations.costResource;
		build.buildingCost = configurations.buildingCost;
		build.buildingTime = configurations.buildingTime.ToInt();
		build.targetTags = new List<Target.TargetTag>();
        build.targetTags.AddRange(configurations.targetTagsArray);
		// Example: hitPoints 100 gives forceToEndure 300 and roomContentHealth 200, and mass 10
		// gives a body mass of 15.
		build.forceToEndure = 3f*configurations.hitPoints;
		build.roomContentHealth = 2f*configurations.hitPoints;
		build.GetComponent<Rigidbody2D>().mass = 1.5f*configurations.mass;

		// At the top level (level equal to MaxLevel) upgradeCost and upgradeTime are left as they
		// were, because no level + 1 entry exists to read.
		if(level < MaxLevel(build)){
			Configurations.BuildingConfiguration nextLevelConfigurations = Configurations.GetSingleton().GetBuildingConfigurations(build.type, level + 1);
			build.upgradeCost = nextLevelConfigurations.buildingCost;
			build.upgradeTime = nextLevelConfigurations.buildingTime.ToInt();
		}
	}

	public static int MaxLevel(BuildingPiece build){
		return Configurations.GetSingleton().MaxLevel(build.type);
	}
}
