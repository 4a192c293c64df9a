/*
 * Shows a text value for one kind of player info: AmIInterestedIn matches the configured type, and
 * each change writes the new value into the label, which is taken from this object if unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIPlayerInfoLabel : GameViewBehaviour, IPlayerInfoChangedHandler
{
	public GameViewData.PlayerInfo infoType;


	public Text label;

	void Awake()
	{
		base.Awake();
		if (label == null)
		{
			label = GetComponent<Text>();
		}
	}

	public bool AmIInterestedIn(GameViewData.PlayerInfo playerInfo)
	{
		return playerInfo == infoType;
	}
	public void OnPlayerInfoChanged (GameViewData.PlayerInfo infoType, string oldValue, string newValue)
	{
		label.text = newValue;
	}
}
