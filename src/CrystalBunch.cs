using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// A bunch of crystals lying in the world; a tap picks it up into the player's crystals.
/// </summary>
public class CrystalBunch : MonoBehaviour, IPointerClickHandler
{
    public int amount = 1;
    private bool picked;

    public void OnPointerClick(PointerEventData eventData) {
        PickUp();
    }

    public void PickUp() {
        if (picked) {
            return;
        }
        picked = true;
        ResourceManager manager = ResourceManager.GetSingleton();
        if (manager != null) {
            manager.AddResource(ResourceManager.ResourceType.CRYSTAL, amount);
        } else {
            StaticGameUtility.AddResource(ResourceManager.ResourceType.CRYSTAL, amount);
        }
        GameViewBehaviour.BroadcastToAllGameObjectsWithInterface<ICrystalBunchPickHandler>((x, y) => {
            x.OnCrystalBunchEffect(amount, transform);
            x.OnCrystalBunchPickUp(this);
        });
        Destroy(gameObject);
    }
}
