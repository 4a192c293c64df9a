using UnityEngine;

[ExecuteInEditMode]
public class SkyWheel : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Pitch is tied to depth: moving 1 unit in z turns it -4 degrees around x.
        transform.rotation = Quaternion.Euler(transform.position.z * -4, 0, 0);
    }
}
