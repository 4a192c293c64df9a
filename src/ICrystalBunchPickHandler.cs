/*
 * Event-system callbacks for a crystal bunch: an effect with an amount and a transform, and a
 * pick-up.
 */
using UnityEngine.EventSystems;

public interface ICrystalBunchPickHandler : IEventSystemHandler
{
    void OnCrystalBunchEffect(int amount, UnityEngine.Transform transform);
    void OnCrystalBunchPickUp(CrystalBunch bunch);
}
