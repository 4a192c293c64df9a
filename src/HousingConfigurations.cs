/*
 * Sets a troop housing's capacity from the housing entry for its building type and level.
 */
using UnityEngine;
using System.Xml.Serialization;

public class HousingConfigurations{

	public static void SetConfigs(TroopHousing housing, int level){
		Configurations.HousingConfiguration configurations = Configurations.GetSingleton().GetHousingConfigurations(housing.GetComponent<BuildingPiece>().type, level);
		housing.capacity = configurations.capacity;
	}
}
