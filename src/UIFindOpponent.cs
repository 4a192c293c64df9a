/*
 * Prepares an attack target, then switches to the Attack view no sooner than waitForAtLeast
 * seconds after this view was shown. For a random opponent it asks NetworkManager to start the
 * attack, and the result comes back through OnOpponentFound or OnOpponentNotFound. A named level
 * is instead loaded from Resources, parsed as construction data and stored in
 * StaticGameUtility.targetCastle, with its loot reduced by what was already taken. The static
 * randomOpponent and levelToAttack must be set before the view is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

using System;
using System.Collections;


public class UIFindOpponent : GameViewBehaviour, 
IEventSystemHandler, 
IFindOpponentHandler,
IUIGameViewHandler   {

    public static bool randomOpponent;
    public static string levelToAttack;
    private float started;
    private int dialogId;
    private const float waitForAtLeast = 3f;


    public void OnGameViewShown() {

        started = Time.time;
        if (randomOpponent) {
            NetworkManager.GetSingleton().DoStartAttack();
        } else {
            // levelToAttack is matched against the config ids. If nothing matches, it is used
            // directly as the file name under PvE castles.
            Configurations.LevelConfiguration config = Configurations.GetSingleton().GetLevelConfigs().Find(x => x.id == levelToAttack);
            string loadFilename = (config == null ? levelToAttack : config.fileName);
            UnityEngine.Object castleAsset = Resources.Load("PvE castles/" + loadFilename);

            SaveGameStateManager.ConstructionData newBaseData = SaveGameStateManager.ParseXMLData<SaveGameStateManager.ConstructionData>(castleAsset.ToString());

            StaticGameUtility.PveCastleToAttack castle = new StaticGameUtility.PveCastleToAttack();

            castle.levelId = levelToAttack;
            castle.data = newBaseData;

            if (config != null) {
                int collectedGold = 0;
                int collectedMana = 0;
                StaticGameUtility.CompletedPVELevel pveLevelInfo = PVEProgressionHelper.GetLevelProgressionInfo(levelToAttack);
                if (pveLevelInfo != null) {
                    collectedGold = pveLevelInfo.lootedGold;
                    collectedMana = pveLevelInfo.lootedMana;
                }
                // Remaining loot is the config total minus what was already looted, floored at
                // zero. For example, gold 500 with 350 looted gives 150, and with 600 looted gives
                // 0.
                castle.gold = Mathf.Max(0, config.gold - collectedGold);
                castle.mana = Mathf.Max(0, config.mana - collectedMana);
                castle.name = config.name;
                castle.castleLevel = config.castleLevel;
            } else {
                castle.gold = 0;
                castle.mana = 0;
                castle.name = string.Empty;
                castle.castleLevel = 0;
            }

            // Trophy is set to 0 for both configured and unconfigured levels.
            castle.trophy = 0;

            StaticGameUtility.targetCastle = castle;
            ReadyToAttack();
        }
    }
    public void OnGameViewHidden() {

    }

    public void OnOpponentFound() {
        ReadyToAttack();
    }

    public void OnOpponentNotFound() {
        started = 0;
        dialogId = ShowDialogWindow(GetLocalizedText("find_opponent.opponent_not_found"), new System.Collections.Generic.List<DialogButton>() {
            new DialogButton(GetLocalizedText("find_opponent.go_back"), GoBack, true)
        });
    }

    private void GoBack() {
        HideDialogWindow(dialogId);
        RequestGameView(GameViewController.GameView.Main, GameViewController.GameViewChangeSource.UI);
    }


    private void ReadyToAttack() {
        StartCoroutine(StartAttackAfterDelay());
    }

    private IEnumerator StartAttackAfterDelay() {
        // Pads the delay so the screen stays up at least 3 seconds in all. Shown at 10s and ready
        // at 11.2s gives a 1.8s wait; ready after 13s gives 0.
        float wait = Mathf.Max(0, waitForAtLeast - (Time.time - started));
        yield return new WaitForSeconds(wait);
        RequestGameView(GameViewController.GameView.Attack, GameViewController.GameViewChangeSource.System);
    }
}
