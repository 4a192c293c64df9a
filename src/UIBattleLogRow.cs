using UnityEngine;
using UnityEngine.UI;
using gameConfig;

public class UIBattleLogRow : MonoBehaviour {

    public Text attacker;
    public Text outcome;
    public Text stolenGold;
    public Text stolenMana;
    public Text when;
    public GameObject newMarker;

    /// <summary>
    /// Fills the row from the defender's side: an attacker's victory is a lost defence.
    /// </summary>
    public void SetBattleLog(StaticGameUtility.BattleLogLine line) {
        attacker.text = line.attackerName;
        outcome.text = line.outcome == GameConfigs.Outcome.VICTORY ? "Defeat" : "Victory";
        stolenGold.text = line.stolenGold.ToString();
        stolenMana.text = line.stolenMana.ToString();
        when.text = Helper.WhenHappened(line.timestamp);
        if (newMarker != null) {
            newMarker.SetActive(line.isNew);
        }
    }
}
