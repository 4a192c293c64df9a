/*
 * Keeps its own GameObject and every object listed in objectsToSave alive across scene loads.
 */
using UnityEngine;

public class StayAlive : MonoBehaviour
{
    public GameObject[] objectsToSave;

    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
        foreach (GameObject obj in objectsToSave)
        {
            DontDestroyOnLoad(obj.gameObject);
        }
    }
}
