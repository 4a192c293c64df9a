/*
 * Base for pointer-driven game objects: the event system calls OnPointerDown and OnPointerUp,
 * which route to overridable hooks. A press within 0.35 seconds of the previous press raises
 * DoOnDoubleClick instead of DoOnMouseDown.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class InputObject : GameViewBehaviour, IPointerClickHandler, IPointerUpHandler, IPointerDownHandler {

	private bool blockingTouchDown;

	private float lastPointerDownAt = 0;

	protected bool blockOnlyInBuild = true;

	protected virtual void DoOnMouseDown() {
	}

	protected virtual void DoOnMouseUp() {
	}

	protected virtual void DoOnDoubleClick() {
	}

	public void OnPointerDown(PointerEventData data) 
	{
		//Is double click?
		if(Time.time - lastPointerDownAt < 0.35f) {
			DoOnDoubleClick();
		} else {
			DoOnMouseDown();
		}
		// The time is recorded after either branch, so a third quick press also counts as a double
		// click.
		lastPointerDownAt = Time.time;
	}

	public void OnPointerUp(PointerEventData data) {
		DoOnMouseUp();
	}

	protected virtual void LateUpdate ()
	{

	}

	void OnDestroy()
	{
		base.OnDestroy();
		// If this object holds a touch block, it is released on destroy so PinchZoom is not left
		// blocked.
		if (blockingTouchDown) {
			blockingTouchDown = false;
			PinchZoom.GetSingleton().BlockingTouchReleased ();
		}
	}

	#region IPointerClickHandler implementation
	
	public void OnPointerClick (PointerEventData eventData)
	{
		
	}
	#endregion

}
