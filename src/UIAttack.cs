using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The Attack view's HUD: one ammo button per ammo type the inventory holds, the opponent's name,
/// the time left and the stars, the retreat button during the fight and the return button after
/// it, and a hint when the player aims without ammo.
/// </summary>
public class UIAttack : GameViewBehaviour, IAttackHandler, INoAmmoSelectedHandler {

    // Template of the ammo buttons (needs a Button and an Animator); each copy's onClick is wired here.
    public UIAmmoButton ammoButtonPrefab;
    public Transform ammoButtonParent;

    public GameObject retreatButton;
    public GameObject returnButton;

    // Hidden during the tutorial's cinematic attack.
    public List<GameObject> hud = new List<GameObject>();

    public GameObject noAmmoHint;
    public float noAmmoHintSeconds = 2f;

    public Text opponentLabel;
    public Text timeLabel;
    // Star i is shown once i + 1 stars are earned.
    public List<GameObject> stars = new List<GameObject>();

    List<UIAmmoButton> ammoButtons = new List<UIAmmoButton>();
    AttackManager attackManager;
    bool fighting;
    float hideHintAt;

    void Start() {
        if (noAmmoHint != null) {
            noAmmoHint.SetActive(false);
        }
        ShowStars(0);
        SetFighting(false);
    }

    void Update() {
        if (noAmmoHint != null && noAmmoHint.activeSelf && Time.time > hideHintAt) {
            noAmmoHint.SetActive(false);
        }
        if (currentGameView != GameViewController.GameView.Attack || attackManager == null) {
            return;
        }
        // Ammo granted during the fight (the tutorial's) gets its button too.
        UpdateAmmoButtons();
        if (timeLabel != null && fighting) {
            double left = attackManager.battleLastsSeconds - (Helper.GetDebuggedTimestamp() - attackManager.startTime);
            timeLabel.text = FormatTime(Mathf.Max(0, (int)left), false);
        }
    }

    void UpdateAmmoButtons() {
        var inventory = AttackInventory.GetSingleton();
        if (inventory == null || ammoButtonPrefab == null) {
            return;
        }
        foreach (var type in inventory.GetAvailableTypes()) {
            if (inventory.GetAmmoConfig(type) == null || ammoButtons.Exists(x => x != null && x.ammoType == type)) {
                continue;
            }
            UIAmmoButton button = Instantiate(ammoButtonPrefab);
            button.transform.SetParent(ammoButtonParent != null ? ammoButtonParent : transform, false);
            button.gameObject.SetActive(true);
            foreach (Graphic graphic in button.GetComponentsInChildren<Graphic>(true)) {
                graphic.enabled = true;
            }
            button.SetAmmoType(type);
            var onClick = button.GetComponent<Button>().onClick;
            onClick.RemoveAllListeners();
            onClick.AddListener(button.OnClick);
            ammoButtons.Add(button);
        }
    }

    void ClearAmmoButtons() {
        foreach (var button in ammoButtons) {
            if (button != null) {
                Destroy(button.gameObject);
            }
        }
        ammoButtons.Clear();
    }

    public List<UIAmmoButton> GetAmmoButtons() {
        return ammoButtons;
    }

    void SetFighting(bool fighting) {
        this.fighting = fighting;
        if (retreatButton != null) {
            retreatButton.SetActive(fighting);
        }
        if (returnButton != null) {
            returnButton.SetActive(!fighting && attackManager != null);
        }
    }

    void ShowStars(int count) {
        for (int i = 0; i < stars.Count; i++) {
            stars[i].SetActive(i < count);
        }
    }

    void SetHudVisible(bool visible) {
        foreach (var item in hud) {
            item.SetActive(visible);
        }
    }

    /// <summary>
    /// The tutorial's first attack is watched, not fought: the HUD stays hidden.
    /// </summary>
    public void HideForCinematic() {
        SetHudVisible(false);
    }

    /// <summary>
    /// Wired to the retreat button.
    /// </summary>
    public void Retreat() {
        if (attackManager != null && fighting) {
            attackManager.Retreat();
        }
    }

    /// <summary>
    /// Wired to the return button: back home after the fight.
    /// </summary>
    public void Return() {
        if (attackManager != null) {
            var manager = attackManager;
            attackManager = null;
            SetFighting(false);
            ClearAmmoButtons();
            manager.Return();
        }
    }

    public void OnAttackStarted(AttackManager attackManager) {
        this.attackManager = attackManager;
        ClearAmmoButtons();
        UpdateAmmoButtons();
        ShowStars(0);
        SetHudVisible(!AttackManager.tutorialCinematic);
        SetFighting(true);
        if (opponentLabel != null && StaticGameUtility.targetCastle != null) {
            opponentLabel.text = StaticGameUtility.targetCastle.name;
        }
    }

    public void OnAttackEnded(AttackManager attackManager, bool victory) {
        SetFighting(false);
    }

    public void OnStarAchieved(int stars) {
        ShowStars(stars);
    }

    public void OnNoAmmoSelected() {
        if (noAmmoHint != null) {
            noAmmoHint.SetActive(true);
            hideHintAt = Time.time + noAmmoHintSeconds;
        }
        foreach (var button in ammoButtons) {
            if (button != null && button.animator != null) {
                button.animator.SetTrigger("Alarmed");
            }
        }
    }
}
