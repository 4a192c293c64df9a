/*
 * Event-system camera callbacks: pan to a transform with an offset, move to a world point, zoom,
 * and reset the pan; the pan's last two arguments are optional.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public interface IPanCameraToTargetHandler : IEventSystemHandler {
	void OnPanCameraToTarget(Transform target, Vector3 offset, bool tapAnywhereToCancel = false
	                        , Action notifyWhenPanResets = null);
	void OnMoveCameraToTarget(Vector3 worldPosition);
	void OnZoomCameraBy (float zoom);
	void OnResetCameraPan();
}
