using UnityEngine;

public class DisableFrustumCulling : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		Mesh mesh = GetComponent<MeshFilter> ().sharedMesh;
		// Huge bounds stop culling, and the change applies to the shared mesh for every user.
		mesh.bounds = new Bounds (Vector3.zero, new Vector3 (10000, 10000, 10000));
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
