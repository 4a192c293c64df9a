/*
 * Restarts the game from scratch on Start: it clears the logging session, destroys every
 * GameObject, resets the current view and loads the Init scene.
 */
using UnityEngine;

public class SyncError : MonoBehaviour {
	// Use this for initialization
	void Start () {

		RestartGame ();
	}

	public static void RestartGame()
	{
		LoggingHelper.ClearSessionId ();

		GameObject[] objects = GameObject.FindObjectsOfType (typeof(GameObject)) as GameObject[];

		for(int i = 0; i < objects.Length; i++)
		{
			GameObject.Destroy (objects[i]);
		}

		GameViewBehaviour.currentGameView = GameViewController.GameView.None;

		Application.LoadLevel ("Init");
	}
}
