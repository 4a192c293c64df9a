/*
 * Abstract component base for receiving move and selection notifications.
 */
using UnityEngine;

public abstract class MoveObserver : MonoBehaviour {
	public abstract void OnMoveCompleted();
	public abstract void OnMoved();
	public abstract void OnSelect();
	public abstract void OnDeselect();
}
