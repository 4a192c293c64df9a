/*
 * Closes a dialog by destroying the whole GameObject this component is on.
 */
using UnityEngine;

public class ClosableDialog : MonoBehaviour {

	public void Close()
    {
        Destroy(gameObject);
    }
}
