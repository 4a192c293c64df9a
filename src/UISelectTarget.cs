using UnityEngine;

/// <summary>
/// Controller for the select target window.
/// </summary>
public class UISelectTarget : GameViewBehaviour, IPVELevelSelected {

	/// <summary>
	/// Select the PVE target.
	/// </summary>
	/// <param name='level'>
	/// Level name.
	/// </param>
	public void SelectPVETarget(string level)
	{
		// Without troop housing, no attack starts. The attempt is logged and the no-ammo animation
		// is triggered.
		if (!CanAttack())
		{
			LoggingHelper.Logger.Log(
				"attacking_no_ammo", new System.Collections.Generic.Dictionary<string, object>
			    {
					{ "target", "pve" }
				});
			animator.SetTrigger("no_ammo");
			return;
		}
		// These static fields pass the choice to UIFindOpponent, so they must be set before
		// RequestGameView.
		UIFindOpponent.randomOpponent = false;
		UIFindOpponent.levelToAttack = level;
		
		LoggingHelper.Logger.Log(
			"attacking_pve_level", new System.Collections.Generic.Dictionary<string, object>
		    {
				{ "level", level }
			});
		RequestGameView(GameViewController.GameView.FindOpponent, GameViewController.GameViewChangeSource.UI);
	}

	/// <summary>
	/// Select the PVP target.
	/// </summary>
	public void SelectPVPTarget()
	{
		if (!CanAttack())
		{
			LoggingHelper.Logger.Log(
				"attacking_no_ammo", new System.Collections.Generic.Dictionary<string, object>
			    {
					{ "target", "pvp" }
				});
			animator.SetTrigger("no_ammo");
			return;
		}

		LoggingHelper.Logger.Log("attacking_pvp_level");
		UIFindOpponent.randomOpponent = true;
		RequestGameView(GameViewController.GameView.FindOpponent, GameViewController.GameViewChangeSource.UI);
	}

	/// <summary>
	/// Determines whether this instance can attack.
	/// </summary>
	/// <returns><c>true</c> if this instance can attack; otherwise, <c>false</c>.</returns>
	private bool CanAttack() {
		// In the editor, attacking is always allowed.
		if (GameEditorSettings.IS_EDITOR) {
			return true;
		}
		// An attack needs at least one troop housing in the economy data.
		var troopHousingModels = StaticGameUtility.economyData.troopHousings;
		return troopHousingModels.Count > 0;
	}
}
