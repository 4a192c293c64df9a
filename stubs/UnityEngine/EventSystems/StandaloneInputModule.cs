// Stand-in for Unity's StandaloneInputModule (UnityEngine.EventSystems): sends the left mouse button's press, release
// and click to the UI object under the pointer.
namespace UnityEngine.EventSystems {
    public class StandaloneInputModule : PointerInputModule {
        public override void Process() {
            MouseState mouse = GetMousePointerEventData(0);
            PointerEventData data = mouse.GetData(PointerEventData.InputButton.Left);
            PointerEventData.FramePressState state = mouse.GetState(PointerEventData.InputButton.Left);
            if (data == null) return;
            GameObject hit = data.pointerCurrentRaycast.gameObject;

            if (state == PointerEventData.FramePressState.Pressed || state == PointerEventData.FramePressState.PressedAndReleased) {
                data.pressPosition = data.position;
                data.eligibleForClick = true;
                GameObject down = ExecuteEvents.GetEventHandler<IPointerDownHandler>(hit);
                if (down != null) ExecuteEvents.Execute(down, data, ExecuteEvents.pointerDownHandler);
                // The object that takes the press: the down handler, else the click handler.
                data.pointerPress = down != null ? down : ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
            }

            if (state == PointerEventData.FramePressState.Released || state == PointerEventData.FramePressState.PressedAndReleased) {
                if (data.pointerPress != null) ExecuteEvents.Execute(data.pointerPress, data, ExecuteEvents.pointerUpHandler);
                // A click when the release is over the object that took the press.
                GameObject click = ExecuteEvents.GetEventHandler<IPointerClickHandler>(hit);
                if (click != null && click == data.pointerPress && data.eligibleForClick) {
                    ExecuteEvents.Execute(click, data, ExecuteEvents.pointerClickHandler);
                }
                data.pointerPress = null;
                data.eligibleForClick = false;
            }
        }
    }
}
