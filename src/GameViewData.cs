/*
 * Keeps the last value reported for each resource and each piece of player info, and passes
 * changes to the handlers that say they are interested. Update reads the player info from
 * StaticGameUtility every frame, but it is only passed on when the text differs from the last
 * value. Resources are passed on with every SetResource call, along with the previous value.
 * GetSingleton finds an existing instance or creates one, and Awake claims the first instance.
 * GetRoomInfo builds a room's description from localized texts and its level-one configuration.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

/// <summary>
/// What the UI shows about the player: resources, player info and room descriptions. Data owners
/// report changes here and it tells the interested labels and bars.
/// </summary>
public class GameViewData : MonoBehaviour {

	public enum PlayerInfo {
		Username,
		CastleLevel,
		BattleLogNotification
	}

	public enum Resource {
		GOLD,
		MANA,
		CRYSTAL
	}

	// Numbered as ConstructionPiece.PieceType, which UIBuild casts to and from.
	public enum BuildMaterial {
		WOOD = 0,
		STONE = 1,
		STEEL = 2,
		ROPE = 3
	}

	public class RoomInfo {
		public BuildingPiece.BuildingType buildingType;
		public string displayName;
		public string description;
		public int buildTime;
	}

	private static GameViewData singleton;

	/// <summary>
	/// This is static, so the last resource values outlive any one instance, while the player info
	/// values below belong to the instance.
	/// </summary>
	private static Dictionary<Resource, float> resourceValues = new Dictionary<Resource, float>();
	private Dictionary<PlayerInfo, string> playerInfoValues = new Dictionary<PlayerInfo, string>();

	public static GameViewData GetSingleton() {
		if (singleton == null) {
			singleton = FindObjectOfType<GameViewData>();
		}
		if (singleton == null) {
			singleton = new GameObject("GameViewData").AddComponent<GameViewData>();
		}
		return singleton;
	}

	void Awake() {
		if (singleton == null) {
			singleton = this;
		}
	}

	// The player info lives in StaticGameUtility; its changes are picked up here.
	void Update() {
		// Polling every frame stays cheap for the listeners, because SetPlayerInfo returns early
		// when the text is unchanged.
		SetPlayerInfo(PlayerInfo.Username, StaticGameUtility.username ?? string.Empty);
		SetPlayerInfo(PlayerInfo.CastleLevel, StaticGameUtility.castleLevel.ToString());
		SetPlayerInfo(PlayerInfo.BattleLogNotification, StaticGameUtility.newBattleLog ? "new" : string.Empty);
	}

	public RoomInfo GetRoomInfo(BuildingPiece.BuildingType type) {
		// For a type X the keys are "building.x.name" and "building.x.description". The name falls
		// back to Helper.GetBuildingName when no localized name exists, but the description has no
		// fallback.
		string typeKey = "building." + type.ToString().ToLower();
		RoomInfo info = new RoomInfo();
		info.buildingType = type;
		info.displayName = LanguageController.HasText(typeKey + ".name") ? LanguageController.GetText(typeKey + ".name") : Helper.GetBuildingName(type);
		info.description = LanguageController.GetText(typeKey + ".description");

		Configurations.BuildingConfiguration levelOne;
		// buildTime stays 0 when the type has no level-one configuration or no building time.
		if (Configurations.GetSingleton().GetLevelOneConfigs().TryGetValue(type, out levelOne) && levelOne.buildingTime != null) {
			info.buildTime = levelOne.buildingTime.ToInt();
		}
		return info;
	}

	#region reporting

	// Tells the player info labels when a value differs from the last one they were told.
	public static void SetPlayerInfo(PlayerInfo infoType, string value) {
		GameViewData data = GetSingleton();
		string oldValue;
		// On the first report TryGetValue fails and leaves oldValue null, so the handlers receive
		// null as the old value.
		if (data.playerInfoValues.TryGetValue(infoType, out oldValue) && oldValue == value) {
			return;
		}
		data.playerInfoValues[infoType] = value;

		GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IPlayerInfoChangedHandler>((x, y) => {
			if (x.AmIInterestedIn(infoType)) {
				x.OnPlayerInfoChanged(infoType, oldValue, value);
			}
		});
	}

	public static void SetResource(Resource resource, float value, float minimumValue, float maximumValue) {
		float oldValue;
		// On a resource's first report the old value equals the new one. Unlike player info, an
		// unchanged value is still passed on.
		if (!resourceValues.TryGetValue(resource, out oldValue)) {
			oldValue = value;
		}
		resourceValues[resource] = value;

		GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IResourceChangedHandler>((x, y) => {
			if (x.AmIInterestedIn(resource)) {
				x.OnResourceChanged(resource, oldValue, value, minimumValue, maximumValue);
			}
		});
	}

	public static void SetResource(ResourceManager.ResourceType type, float value, float minimumValue, float maximumValue) {
		SetResource(ToResource(type), value, minimumValue, maximumValue);
	}

	public static void ReportInsufficientResource(Resource resource, float currentValue, float requiredValue) {
		GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<IInsufficientResourceHandler>((x, y) => {
			if (x.AmIInterestedIn(resource)) {
				x.OnInsufficientResource(resource, currentValue, requiredValue);
			}
		});
	}

	public static void ReportInsufficientResource(ResourceManager.ResourceType type, float currentValue, float requiredValue) {
		ReportInsufficientResource(ToResource(type), currentValue, requiredValue);
	}

	public static Resource ToResource(ResourceManager.ResourceType type) {
		// Matches the ResourceManager type's name case-insensitively, so a name "Gold" maps to
		// GOLD. A name with no match makes Enum.Parse throw.
		return (Resource)Enum.Parse(typeof(Resource), type.ToString(), true);
	}

	#endregion
}
