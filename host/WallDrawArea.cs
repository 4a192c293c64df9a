// Stands in for the EventTrigger component on the Build view's drawing area: it hands the area's drags to ConstructionSingleton.
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// The scene wires the Build view's drawing area's EventTrigger (begin drag, drag, end drag) to
/// ConstructionSingleton.BeginDraw, Draw and EndDraw: a drag on empty space draws a wall.
/// </summary>
public class WallDrawArea : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {
    public ConstructionSingleton construction;

    public void OnBeginDrag(PointerEventData eventData) {
        construction.BeginDraw(eventData);
    }

    public void OnDrag(PointerEventData eventData) {
        construction.Draw(eventData);
    }

    public void OnEndDrag(PointerEventData eventData) {
        construction.EndDraw(eventData);
    }
}
