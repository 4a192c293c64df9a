/*
 * Sends HTTP requests to the server one at a time. Callers enqueue messages with AddItem, and
 * Update starts the head message only when nothing is in flight and the network is not blocked.
 * WaitForFinish keeps that message at the head until the response is judged. A JSON object
 * carrying the expected marker flag is accepted: successful replies are dequeued and called back,
 * and server-reported errors go to HandleServerError. Other failures either call back, or resend
 * the same message on later frames until a timeout shows a sync error or drops it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using dtos.toClient;
using dtos.toServer;
using FullSerializer;

public class MessageQueue : GameViewBehaviour {

	public enum Method {
		GET,
		POST
	}

	public enum ServerBlocksReason{
		ClientTooOld,
		PlayerUnderAttack
	}

	private struct Message {
		public string uri;
		public string contentType;
		public string body;
		public MessageCallback callback;
		public bool callbackOnFail;
		public bool throwErrorOnFail;
		public Method method;
	}

	public delegate void MessageCallback (WWW www);

	/// <summary>
	/// Measured from the first failure of the current head message.
	/// </summary>
	private const double secondsUntilTimeout = 45;

	public static string serverUrl = System.Environment.GetEnvironmentVariable ("GAME_SERVER_URL") ?? "http://203.0.113.11:80";
	private static MessageQueue singleton;

	private Queue<Message> queue = new Queue<Message>();
	/// <summary>
	/// True while a request is in flight; Update starts nothing new until WaitForFinish clears it.
	/// </summary>
	private bool operating = false;

	/// <summary>
	/// Time of the first failure in the current run of failures, or null after a success or a drop.
	/// </summary>
	private double? firstFailed = null;

	/// <summary>
	/// Reuses an instance already in the scene, otherwise creates a GameObject carrying the
	/// component.
	/// </summary>
	public static MessageQueue GetSingleton () {
		if (!singleton) {
			singleton = FindObjectOfType<MessageQueue>();
		}
		if (!singleton) {
			GameObject go = new GameObject();
			go.name = typeof(MessageQueue).Name;
			singleton = go.AddComponent<MessageQueue>();
		}
		return singleton;
	}
	
	void Awake () {
		base.Awake ();
		DontDestroyOnLoad (gameObject);
	}

	void Update () {
		// While blocked, queued messages just wait.
		if (NetworkManager.blockNetwork) {
			return;
		}
		if (!operating && queue.Count > 0) {
			operating = true;
			// Peek rather than Dequeue: the message stays at the head so a failed attempt can be
			// resent.
			Message m = queue.Peek ();
			switch (m.method) {
			case Method.GET:
				StartCoroutine (WaitForFinish (Get (m.uri)));
				break;
			case Method.POST:
				StartCoroutine (WaitForFinish (Post (m.uri, m.contentType, m.body)));
				break;
			default:
				Debug.LogError ("HTTP method not supported: " + m.method.ToString());
				queue.Dequeue ();
				break;
			}
		}
	}

	IEnumerator WaitForFinish (WWW www) {
		yield return www;
		
		operating = false;
		bool error = false;

		// Same message Update peeked, since only this coroutine removes entries while a request is
		// in flight.
		Message m = queue.Peek ();
		
		if (www.error == null) {
			Debug.Log ("WWW Ok! to " + www.url);
			fsData data = new fsData ();
			// An unparsable body, or one that is not an object, leaves dict empty and so counts as
			// an error below.
			bool parsed = fsJsonParser.Parse (www.text, out data).Succeeded && data.IsDictionary;
			Dictionary<string, fsData> dict = parsed ? data.AsDictionary : new Dictionary<string, fsData> ();
			bool isZentalor = dict.ContainsKey ("is_zentalor") && dict ["is_zentalor"].AsBool;
			if (isZentalor) {
				// Server-reported failures are dequeued in HandleServerError and not treated as
				// errors, so firstFailed is cleared.
				if (dict.ContainsKey("failed") && dict["failed"].AsBool) {
					HandleServerError(dict["error"].AsString);
				} else {
					queue.Dequeue ();
					if (m.callback != null) {
						m.callback (www);
					}
				}
			} else {
				Debug.Log ("WWW Error: Response was not from Zentalor");
				error = true;
			}
		} else {
			error = true;
		}

		if (error) {
			if (m.callbackOnFail) {
				queue.Dequeue ();
				m.callback (www);
			} else {
				// Example: a first failure at t=100 records 100, and a failure at t=140 just
				// retries. A failure at t=146 passes 145 and triggers the timeout handling.
				if(firstFailed == null) {
					firstFailed = Helper.GetDebuggedTimestamp();
				} else {
					if(firstFailed + secondsUntilTimeout < Helper.GetDebuggedTimestamp()) {
						// This branch neither dequeues nor resets firstFailed, so each further
						// failure requests the view again.
						if(m.throwErrorOnFail) {
							RequestGameView(GameViewController.GameView.ServerSyncError, GameViewController.GameViewChangeSource.System);
						} else {
							queue.Dequeue();
							firstFailed = null;
						}
					}
				}
			}
		} else {
			firstFailed = null;
		}
	}

	private void HandleServerError(string error) {
		queue.Dequeue ();
		// Prefixes 6 and 7 both show the blocks view; only 7 sets blockNetwork, which halts
		// Update's sending.
		if (error.StartsWith ("6:")) {
			RequestGameView (GameViewController.GameView.ServerBlocks, GameViewController.GameViewChangeSource.System);
			BroadcastToAllGameObjectsWithInterface<IServerBlocksHandler>(delegate(IServerBlocksHandler x, bool y){
				x.OnServerBlocks(ServerBlocksReason.PlayerUnderAttack);
			});
		} else if (error.StartsWith ("7:")) {
			NetworkManager.blockNetwork = true;
			RequestGameView (GameViewController.GameView.ServerBlocks, GameViewController.GameViewChangeSource.System);
			BroadcastToAllGameObjectsWithInterface<IServerBlocksHandler>(delegate(IServerBlocksHandler x, bool y){
				x.OnServerBlocks(ServerBlocksReason.ClientTooOld);
			});
		} else if(error.StartsWith ("8:")) {
			Debug.Log ("Suitable opponent was not found" );
			BroadcastToAllGameObjectsWithInterface<IFindOpponentHandler>(delegate(IFindOpponentHandler x, bool y){
				x.OnOpponentNotFound();
			});
		} else if(error.StartsWith ("10:")) {
			Debug.Log ("Invalid username");
			// Passes the text after "10:", e.g. "10:name taken" gives "name taken".
			string msg = error.Substring (error.IndexOf ("10:") + "10:".Length);
			BroadcastToAllGameObjectsWithInterface<IGameLoginHandler>(delegate(IGameLoginHandler x, bool y){
				x.OnRegisterFailed(msg);
			});
		} else {
			Debug.Log ("Server send an error");
			RequestGameView (GameViewController.GameView.ServerSyncError, GameViewController.GameViewChangeSource.System);
		}
	}

	/// <summary>
	/// Defaults: a POST that neither calls back on failure nor is dropped quietly after timing out.
	/// </summary>
	public void AddItem (string uri, string contentType, string body, MessageCallback callback, Method method = Method.POST, bool callbackOnFail = false, bool throwErrorOnFail = true) {
		if (GameEditorSettings.NETWORKING_ENABLED) {
			Message m = new Message ();
			m.uri = uri;
			m.contentType = contentType;
			m.body = body;
			m.callback = callback;
			m.callbackOnFail = callbackOnFail;
			m.throwErrorOnFail = throwErrorOnFail;
			m.method = method;
			queue.Enqueue (m);
		} else {
			Debug.LogError ("Networking not enabled and trying to send message");
		}
	}

	WWW Get (string path) {
		return new WWW (serverUrl + path);
	}

	WWW Post (string path, string contentType, string body) {
		Dictionary<string, string> headers = new Dictionary<string, string>();
		headers.Add ("Content-Type", contentType);
		// Content-Length is the UTF-8 byte count, which exceeds body.Length for non-ASCII text.
		byte[] postBody = System.Text.Encoding.UTF8.GetBytes (body.ToCharArray ());
		headers.Add ("Content-Length", postBody.Length.ToString ());
		return new WWW (serverUrl + path, postBody, headers);
	}
}
