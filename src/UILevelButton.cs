using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// One PvE level in the level list: its name, icon and stars, clickable once the levels before it
/// are completed; a click attacks it through UISelectTarget.
/// </summary>
public class UILevelButton : MonoBehaviour, IPVELevelCompleted {

    public enum LevelIconType {
        Village,
        Castle,
        Fortress,
        Tower,
        Boss
    }

    // Index into PveLevelConfigs.
    public int levelIndex;

    public Text nameLabel;
    // Star i is shown when the level has more than i stars.
    public List<GameObject> stars = new List<GameObject>();
    // One object per LevelIconType, in enum order; only the level's own is shown.
    public List<GameObject> icons = new List<GameObject>();
    public GameObject lockedMark;

    void Start() {
        Refresh();
    }

    public void PVELevelCompleted() {
        Refresh();
    }

    public string GetLevelId() {
        return PVEProgressionHelper.GetLevelIdFor(levelIndex);
    }

    public void Refresh() {
        var levels = Configurations.GetSingleton().GetLevelConfigs();
        if (levels == null || levelIndex < 0 || levelIndex >= levels.Count) {
            gameObject.SetActive(false);
            return;
        }
        Configurations.LevelConfiguration config = PVEProgressionHelper.GetLevelInfoFor(levelIndex);
        bool playable = PVEProgressionHelper.IsPlayable(levelIndex);
        int starCount = PVEProgressionHelper.GetStarsForLevel(levelIndex);

        if (nameLabel != null) {
            nameLabel.text = config.name;
        }
        for (int i = 0; i < stars.Count; i++) {
            stars[i].SetActive(i < starCount);
        }
        for (int i = 0; i < icons.Count; i++) {
            icons[i].SetActive(i == (int)config.iconType);
        }
        if (lockedMark != null) {
            lockedMark.SetActive(!playable);
        }
        var button = GetComponent<Button>();
        if (button != null) {
            button.interactable = playable;
        }
    }

    /// <summary>
    /// Wired to the button's onClick in the scene.
    /// </summary>
    public void OnClick() {
        if (!PVEProgressionHelper.IsPlayable(levelIndex)) {
            return;
        }
        var selectTarget = FindObjectOfType<UISelectTarget>();
        if (selectTarget != null) {
            selectTarget.SelectPVETarget(GetLevelId());
        }
    }
}
