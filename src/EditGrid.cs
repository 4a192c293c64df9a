/*
 * Fills a 22 by 16 block of grid tiles spaced 8 units apart. Each physics step then snaps the grid
 * to the multiple of 8 nearest the camera, so the grid seems endless. For example, a camera x of
 * 13 gives round(1.625) = 2, which puts the grid at x = 16.
 */
using UnityEngine;

public class EditGrid : MonoBehaviour {
    public GameObject gridPrefab;
    public GameObject linePrefab;
    public GameObject thickLinePrefab;
    public Camera cameraToFollow;
    // Use this for initialization
    void Start () {
        for (int x = -11; x < 11; x++)
        {
            for (int y = -8; y < 8; y++)
            {
                var grid = GameObject.Instantiate(gridPrefab);
                grid.SetActive(true);
                grid.transform.parent = transform;
                grid.transform.localPosition += new Vector3((x * 8) - 2, y * 8, 10);
            }
        }
    }

    void FixedUpdate()
    {
        var cameraPos = cameraToFollow.transform.position;
        transform.position = new Vector3(Mathf.Round(cameraPos.x * 0.125f) / 0.125f, Mathf.Round(cameraPos.y * 0.125f) / 0.125f, transform.position.z);
    }
}
