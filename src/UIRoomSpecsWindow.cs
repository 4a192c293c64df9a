using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Controller for the room spec window.
/// </summary>
public class UIRoomSpecsWindow : GameViewBehaviour, IDisplayBuyRoomHandler {

	/// <summary>
	/// The name of the room.
	/// </summary>
	public Text roomName;

	/// <summary>
	/// The room description.
	/// </summary>
	public Text roomDescription;

	/// <summary>
	/// The room price.
	/// </summary>
	public Text roomPrice;

	/// <summary>
	/// The room time.
	/// </summary>
	public Text roomTime;

	/// <summary>
	/// The room sprite.
	/// </summary>
	public Image roomSprite;

	/// <summary>
	/// The buy button.
	/// </summary>
	public Button buyButton;

	/// <summary>
	/// The available count.
	/// </summary>
	public Text availableCount;

	/// <summary>
	/// The type of the current room.
	/// </summary>
	private GameViewData.RoomInfo currentRoomInfo;

	/// <summary>
	/// Room icon.
	/// </summary>
	[Serializable]
	public class RoomIcon
	{
		/// <summary>
		/// The type of the building.
		/// </summary>
		public BuildingPiece.BuildingType buildingType;

		/// <summary>
		/// The icon.
		/// </summary>
		public Sprite icon;
	}
	
	/// <summary>
	/// The room icons.
	/// </summary>
	public List<RoomIcon> roomIcons;

	/// <summary>
	/// The gold icon.
	/// </summary>
	public Image goldIcon;

	/// <summary>
	/// The mana icon.
	/// </summary>
	public Image manaIcon;

	/// <summary>
	/// Raises the awake event.
	/// </summary>
	private new void Awake ()
	{
		// The base class is initialised before Hide broadcasts.
		base.Awake ();
		// Hide broadcasts OnHideBuyRoom to all handlers, this window included, so the window
		// starts closed.
		Hide ();
	}

	/// <summary>
	/// Raises the display buy room event.
	/// </summary>
	/// <param name="roomInfo">Room info.</param>
	public void OnDisplayBuyRoom(GameViewData.RoomInfo roomInfo) {
		currentRoomInfo = roomInfo;
		roomName.text = roomInfo.displayName;
		roomDescription.text = roomInfo.description;
		roomTime.text = "" + FormatTime(roomInfo.buildTime, false);
		animator.SetBool("showing", true);
		// The price shown is the level-1 configuration, which is the cost of a new room.
		Configurations.BuildingConfiguration configuration = Configurations.GetSingleton().GetBuildingConfigurations(roomInfo.buildingType, 1);
		roomPrice.text = "" + configuration.buildingCost;
		if (configuration.costResource == ResourceManager.ResourceType.GOLD) {
			DyeToGold(roomPrice);
		} else if (configuration.costResource == ResourceManager.ResourceType.MANA) {
			DyeToMana(roomPrice);
		}
		goldIcon.enabled = configuration.costResource == ResourceManager.ResourceType.GOLD;
		manaIcon.enabled = configuration.costResource == ResourceManager.ResourceType.MANA;
		KeyValuePair<int, int> countAndLimit = ConstructionSingleton.GetSingleton().GetBuildingCountAndLimit(
			roomInfo.buildingType);
		// Shown as built count over limit, e.g. 2/3.
		availableCount.text = "" + countAndLimit.Key + "/" + countAndLimit.Value;
		// If several entries share a type, the last match wins. With no match, the previous sprite
		// stays.
		for (int i = 0; i < roomIcons.Count; i++) {
			if (roomIcons[i].buildingType == roomInfo.buildingType) {
				roomSprite.sprite = roomIcons[i].icon;
				roomSprite.SetNativeSize();
			}
		}
		// In the editor, buying ignores the count limit.
		if (GameEditorSettings.IS_EDITOR) {
			buyButton.interactable = true;
		} else {
			// Buying is allowed only while the count is below the limit.
			buyButton.interactable = countAndLimit.Key < countAndLimit.Value;
		}
		BroadcastToAllGameObjectsWithInterface<ITakeBlurSnapshotHandler>(delegate(ITakeBlurSnapshotHandler x, bool y) {
			x.OnTakeBlurSnapshot();
		});
	}

	/// <summary>
	/// Raises the hide buy room event.
	/// </summary>
	public void OnHideBuyRoom() {
		animator.SetBool("showing", false);
	}

	/// <summary>
	/// Hide window.
	/// </summary>
	public void Hide() {
		BroadcastToAllGameObjectsWithInterface<IDisplayBuyRoomHandler>(delegate(IDisplayBuyRoomHandler x, bool y) {
			x.OnHideBuyRoom();
		});
	}
}
