/*
 * Shows the battle log notification image only while the player's BattleLogNotification info holds
 * a non-empty value, and ignores every other kind of player info.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleLogNotification : GameViewBehaviour, IPlayerInfoChangedHandler {

	public Image image;

	void Awake () {
		base.Awake();
		if (image == null) {
			image = GetComponent<Image>();
		}
	}

	public bool AmIInterestedIn(GameViewData.PlayerInfo playerInfo) {
		return playerInfo == GameViewData.PlayerInfo.BattleLogNotification;
	}
	
	public void OnPlayerInfoChanged(GameViewData.PlayerInfo infoType, string oldValue, string newValue) {
		image.gameObject.SetActive(!string.IsNullOrEmpty(newValue));
	}
}
