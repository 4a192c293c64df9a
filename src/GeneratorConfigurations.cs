/*
 * Sets a resource generator's hourly income and capacity from the entry for its building type and
 * level.
 */
using UnityEngine;
using System.Xml.Serialization;

public class GeneratorConfigurations{

	public static void SetConfigs(ResourceGenerator gen, int level){
		Configurations.GeneratorConfiguration configurations = Configurations.GetSingleton().GetGeneratorConfigurations(gen.GetComponent<BuildingPiece>().type, level);
		gen.resourcesPerHour = configurations.incomePerHour;
		gen.capacity = configurations.capacity;
	}
}
