using UnityEngine;

public class AlwaysAbove : MonoBehaviour {
    //position of the thing in local space to it's parent's
    public Vector3 localPosition;

    void Start()
    {
        // Placed once at start; later moves of the parent are not followed.
        transform.position = transform.parent.position + localPosition;
    }
	// Update is called once per frame
	void Update () {
	}
}
