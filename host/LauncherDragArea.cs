// Stands in for the EventTrigger component on the Attack view's launcher drop area: it hands the area's drags and taps to the launchers.
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The scene wires the drop area's EventTrigger to AerialLauncher.BeginDrag, Drag, EndDrag
/// (the flick launcher, which throws ammo) and Tap (the drop launcher, which drops troops).
/// With ammo for the drop launcher selected, a tap goes there; everything else goes to the
/// flick launcher, which also tells the player when no ammo is selected.
/// </summary>
public class LauncherDragArea : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler, ISelectAmmoHandler {
    public AerialLauncher flickLauncher;
    public AerialLauncher dropLauncher;

    private bool dropSelected;
    private bool dragging;

    public void OnAmmoSelected(AerialLauncher.AmmoType ammoType) {
        AttackInventory inventory = AttackInventory.GetSingleton();
        AttackInventory.AmmoConfig config = inventory != null ? inventory.GetAmmoConfig(ammoType) : null;
        dropSelected = config != null && !config.useLauncher;
    }

    public void OnClearAmmoSelection() {
        dropSelected = false;
    }

    public void OnBeginDrag(PointerEventData eventData) {
        if (dropSelected || flickLauncher == null) {
            return;
        }
        dragging = true;
        flickLauncher.BeginDrag(eventData);
    }

    public void OnDrag(PointerEventData eventData) {
        if (dragging) {
            flickLauncher.Drag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData) {
        if (dragging) {
            dragging = false;
            flickLauncher.EndDrag(eventData);
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        if (dropSelected && dropLauncher != null) {
            dropLauncher.Tap(eventData);
        }
    }
}
