/*
 * Player info changes as old and new strings; AmIInterestedIn picks the info types.
 */
using UnityEngine.EventSystems;

public interface IPlayerInfoChangedHandler : IEventSystemHandler {
	bool AmIInterestedIn(GameViewData.PlayerInfo infoType);
	void OnPlayerInfoChanged(GameViewData.PlayerInfo infoType, string oldValue, string newValue);
}
