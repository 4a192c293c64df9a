/*
 * When the attack view closes, clears the saved camera position preferences and saves troop
 * housing data after the attack.
 */
using UnityEngine;
using UnityEngine.UI;
public class AttackGUIView : GUIViewController
{
	protected override void OnLeaveView ()
	{
		base.OnLeaveView ();
		//reset the camera data
		PlayerPrefs.DeleteKey (cameraXPosPref);
		PlayerPrefs.DeleteKey (cameraYPosPref);

		SaveGameStateManager.GetSingleton ().SaveTroopHousingDataAfterAttack ();
	}
}
