using UnityEngine;

/// <summary>
/// Shows the range of the selected defence: the indicator is set on the defence and scaled to
/// its maximum range (the indicator's model is 1 unit across), and hidden when it is deselected.
/// </summary>
public class UIDefenseRange : MonoBehaviour, IDefenseSelectHandler
{
    public GameObject rangeIndicator;

    public ShootingDefense shownDefense;

    void Start()
    {
        if (rangeIndicator != null) {
            rangeIndicator.SetActive(false);
        }
    }

    void Update()
    {
        // The indicator follows a defence that moves and goes with one that is destroyed.
        if (shownDefense == null) {
            if (rangeIndicator != null && rangeIndicator.activeSelf) {
                rangeIndicator.SetActive(false);
            }
            return;
        }
        if (rangeIndicator != null) {
            rangeIndicator.transform.position = shownDefense.transform.position;
        }
    }

    public void OnDefenseSelected(ShootingDefense defense)
    {
        shownDefense = defense;
        if (rangeIndicator == null) {
            return;
        }
        rangeIndicator.transform.position = defense.transform.position;
        float diameter = defense.maxRange * 2f;
        rangeIndicator.transform.localScale = new Vector3(diameter, diameter, 1f);
        rangeIndicator.SetActive(true);
    }

    public void OnDefenseDeselected()
    {
        shownDefense = null;
        if (rangeIndicator != null) {
            rangeIndicator.SetActive(false);
        }
    }
}
