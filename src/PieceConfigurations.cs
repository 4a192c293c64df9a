/*
 * Applies one level of a construction piece's configuration to the piece and its Rigidbody2D. For
 * levels below MaxLevel it also records the next level's material multiplier as the upgrade value.
 */
using UnityEngine;
using System.Xml.Serialization;

public class PieceConfigurations{

	public static void SetConfigs(ConstructionPiece piece, int level){
		Configurations.PieceConfiguration configurations = Configurations.GetSingleton().GetPieceConfigurations(piece.type, level);
		piece.forceToEndure = configurations.hitpoints;
		piece.hingeBreakAngle = configurations.hingeBreakAngle;
		piece.hingeBreakForce = configurations.hingeBreakForce;
		piece.hingeMotorTorque = configurations.hingeMotorForce;
		piece.buildingCost = configurations.buildingCost;
		piece.materialMultiplier = configurations.materialMultiplier;
		piece.onlyVertical = configurations.onlyVertical;
		// Mass scales with the piece's vertical size: localScale.y 2 and massPerMeter 5 give mass
		// 10.
		piece.GetComponent<Rigidbody2D>().mass = piece.transform.localScale.y * configurations.massPerMeter;

		// Only the next level's material multiplier is read. At the top level
		// upgradeMaterialMultiplier keeps its previous value.
		if(level < MaxLevel(piece)){
			Configurations.PieceConfiguration nextLevelConfigurations = Configurations.GetSingleton().GetPieceConfigurations(piece.type, level + 1);
			piece.upgradeMaterialMultiplier = nextLevelConfigurations.materialMultiplier;
		}
	}

	public static int MaxLevel(ConstructionPiece piece){
		return Configurations.GetSingleton().MaxLevel(piece.type);
	}
}
